/*
 * Holds one dormitory spawn point and the model standing on it. CreateModel copies PointId into
 * the model's posId, so PointId should be set first. ChangeModel and RefreshSpine need a created
 * model.
 */
using UnityEngine;

public class Live2DPit
{
    public int PointId;
    public GameObject PointGO;
    public Live2DModel Model;
    public Live2DPit(GameObject pointGO)
    {
        PointGO = pointGO;
    }

    public void CreateModel(ulong warShipId, int warShipTId)
    {
        Model = new Live2DModel();
        Model.posId = PointId;
        Model.Create(warShipId, warShipTId, PointGO);
    }

    public void ChangeModel(ulong warShipId)
    {
        // Only the id changes; the skeleton stays until RefreshSpine runs.
        Model.warShipId = warShipId;
    }

    public void DestroyModel()
    {
        if (Model != null)
        {
            Model.Destroy();
            Model = null;
        }
    }

    public void RefreshSpine(ulong id, int tid)
    {
        Model.RefreshSpine(id, tid);
    }
}
