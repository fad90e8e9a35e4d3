/*
 * Loads a dormitory prefab by id and indexes its parts: the children of "gifts" as GiftGO
 * wrappers, the children of "foreprops" as background objects, and its first seven children as
 * model pits. Create calls Destroy first, so creating again replaces the previous dormitory.
 * Destroy unloads the assets and tears down every pit's model.
 */
using UnityEngine;
using NetProto;
using Game.Event;

public class Live2DRoot
{
    Live2DPit[] live2DPitList;
    public Live2DPit[] Live2DPitList{get{return live2DPitList;}}
    
    GameObject root;

    GameObject bgParentGO;
    public GameObject BGParentGO{get{return bgParentGO;}}
    GameObject giftParentGO;
    public GameObject GiftParentGO{get{return giftParentGO;}}

    GiftGO[] giftGOs;
    public GiftGO[] GiftGOs{get{return giftGOs;}}

    GameObject[] bgGOs;
    public GameObject[] BGGOs{get{return bgGOs;}}

    Skybox skyBox;

    int dormitoryId;

    public Live2DRoot()
    {
        // An empty array lets Destroy run before any Create without touching null.
        live2DPitList = new Live2DPit[0];
    }

    public void Create(int dormitoryId, GameObject parentGO, Skybox skyBox)
    {
        Destroy();
        this.dormitoryId = dormitoryId;
        this.skyBox = skyBox;
        root = Summoner.AssetManager.LoadGameObjectSync("Dormitory_" + dormitoryId);
        root.transform.parent = parentGO.transform;
        root.transform.localPosition = Vector3.zero;
        root.transform.localEulerAngles = Vector3.zero;
        root.transform.localScale = Vector3.one;
        bgParentGO = root.transform.Find("foreprops").gameObject;
        giftParentGO = root.transform.Find("gifts").gameObject;
        int giftCount = giftParentGO.transform.childCount;

        giftGOs = new GiftGO[giftCount];
        for (var i = 0; i < giftCount; i++)
        {
            // Each gift child needs a "paopao" child, which GiftGO looks up.
            giftGOs[i] = new GiftGO(giftParentGO.transform.GetChild(i).gameObject);
        }

        int bgCount = bgParentGO.transform.childCount;
        bgGOs = new GameObject[bgCount];

        for (var i = 0; i < bgCount; i++)
        {
            bgGOs[i] = (bgParentGO.transform.GetChild(i).gameObject);
        }

        // The first seven root children become pits with PointId 1 to 7 in child order, so the
        // prefab needs at least seven children.
        live2DPitList = new Live2DPit[7];
        for (var i = 0; i < 7; i++)
        {
            var pointGO = root.transform.GetChild(i).gameObject;
            var pit = new Live2DPit(pointGO);
            pit.PointId = i + 1;
            live2DPitList[i] = pit;
        }
    }
    
    public void Destroy()
    {
        if(root != null)
        {
            // Unloads two names built from the id; for id 3 these are "Dormitory_3" and
            // "dormitory3".
            Summoner.AssetManager.Unload("Dormitory_" + dormitoryId);
            Summoner.AssetManager.Unload("dormitory" + dormitoryId);
            Summoner.AssetManager.DeleteAsset(root);

            

            root = null;
            if (skyBox != null)
            {
                skyBox.material = null;
            }
            
        }
        // Runs even when root is already null, clearing models on the pits from the last Create.
        for (var i = 0; i < live2DPitList.Length; i++)
        {
            live2DPitList[i].DestroyModel();
        }
        giftGOs = new GiftGO[0];
        giftGOs = new GiftGO[0];
    }
    /// <summary>
    /// Only hides the root; models and loaded assets stay in place.
    /// </summary>
    public void CloseDormitory()
    {
        if(root != null)
        {
            root.SetActive(false);
        }
    }
}

/// <summary>
/// Pairs a gift object with its "paopao" child.
/// </summary>
public class GiftGO
{
    public GameObject giftGO;
    public GameObject effectGO;

    public GiftGO(GameObject giftGO)
    {
        this.giftGO = giftGO;
        effectGO = giftGO.transform.Find("paopao").gameObject;
    }
}
