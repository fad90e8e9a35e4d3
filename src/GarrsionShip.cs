/*
 * Displays one pooled warship model at a numbered mooring point of a building. Init stores the
 * building, warship and point and loads the low model. Recycle returns the model to the pool and
 * resets every field, and ClearTrail restarts the model's trail renderers.
 */
using UnityEngine;

public class GarrsionShip
{
    string modelName;
    BuildingProfile curBuilding;
    WarShipProfile curWarship;
    Transform curTrans;
    GameObject garrsionObj;


    int curPoint = 1;


    public void Init(BuildingProfile mBuilding, WarShipProfile mShip, int point)
    {
        curBuilding = mBuilding;
        curWarship = mShip;
        curPoint = point;
        curTrans = curBuilding.UnitController.UnitTransform;
        modelName = curWarship.ShipSkinLowModel;

        // With no building transform nothing is loaded, and a later Recycle only resets the
        // fields.
        if (curTrans == null)
            return;

        CreatTransportShip();
    }

    public void Recycle()
    {
        RecycleGarrsionShip();
    }

    private void CreatTransportShip()
    {
        curTrans = curBuilding.UnitController.UnitTransform;

        garrsionObj = Summoner.AssetManager.LoadGameObjectPooledSync(modelName);


        // The point is looked up as ship/p plus the number, so point 2 gives ship/p2. If it is
        // missing, the model stays loaded but is not positioned.
        var point = curTrans.Find("ship/p" + curPoint);
        if (point == null)
            return;


        garrsionObj.transform.SetParent(point.parent);
        garrsionObj.transform.position = new Vector3(point.position.x, point.position.y, point.position.z);
        garrsionObj.transform.rotation = point.rotation;
        garrsionObj.transform.Find("effect").gameObject.SetActive(false);
        garrsionObj.transform.Find("effect").gameObject.SetActive(true);
    }

    private void RecycleGarrsionShip()
    {
        if (garrsionObj != null)
        {
            garrsionObj.name = modelName;
            Summoner.AssetManager.DeleteAsset(garrsionObj);
        }

        garrsionObj = null;

        curTrans = null;
        curWarship = null;
        curBuilding = null;

        curPoint = 1;
    }
    //清除尾迹
    public void ClearTrail()
    {
        if (garrsionObj == null)
        {
            return;
        }
        foreach (var rt in garrsionObj.GetComponentsInChildren<RenderTrail>())
        {
            // Toggling enabled off and on makes each RenderTrail run its disable and enable
            // handlers again, which is how the trail is cleared here.
            rt.enabled = false;
            rt.enabled = true;
        }
    }
}
