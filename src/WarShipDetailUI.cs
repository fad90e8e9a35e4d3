/*
 * Shows a warship's detail panel: Show looks up the ship config by the stored id, sets the name
 * and class icon, then renders the description one character per loaded "Text" object under Desc.
 * OnLoad must run before Show, because it caches the references Show writes to. Each Show destroys
 * the character objects from the previous call before creating new ones.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;
using Game.Config;
using Game.UI;
using Summoner;

public class WarShipDetailUI : UIBase<WarShipDetailUI>
{
    private WarShipDetailController controller;
    /// <summary>
    /// Starts at 0; the parameterless Show uses whichever id was last stored here.
    /// </summary>
    private int warShipId = 0;

    private Text nameText;
    private Image typeImage;
    private GameObject descTextParent;
    /// <summary>
    /// Tracks every character object made by the last Show so the next call can destroy them.
    /// </summary>
    private List<GameObject> descTextList = new List<GameObject>();

    public override string ComponentName
    {
        get
        {
            return "WarShipDetailUI";
        }
    }

    public override EnumUIType ComponentType
    {
        get
        {
            return EnumUIType.Camp;
        }
    }

    protected override string ComponentPath
    {
        get
        {
            return "WarShipDetailUI";
        }
    }

    public override void SetController(Controller c)
    {
        // Left null if c is not a WarShipDetailController.
        controller = c as WarShipDetailController;
    }

    protected override void OnLoad()
    {
        nameText = GetUIObject("namebg/Text").GetComponent<Text>();
        typeImage = GetUIObject("namebg/type").GetComponent<Image>();
        descTextParent = GetUIObject("Desc");
        EventTriggerListener.Get(GetUIObject("ChangeButton")).onClick = (eventData) =>
        {
        };
    }
    protected override void OnVisible()
    {

    }

    protected override void OnDisVisible()
    {

    }

    protected override void OnUnLoad()
    {

    }

    public void Show(int warShipId)
    {
        this.warShipId = warShipId;
        Show();
    }

    public void Show()
    {
        SetVisible(true);

        WarshipConfig ship = Singleton<DataCenter>.Instance.GetConfigData<WarshipConfig>(warShipId);
        nameText.text = ship.name;
        CommonFunction.GetShipTypeIconNameByType(typeImage, ship.Class);

        for (int i = 0; i < descTextList.Count; i++)
        {
            GameObject.Destroy(descTextList[i]);
        }
        descTextList.Clear();
        // A five-character description yields five child objects; an empty one yields none.
        char[] chars = ship.des.ToCharArray();
        for (int i = 0; i < chars.Length; i++)
        {
            GameObject tmpGo = AssetManager.LoadGameObjectSync("Text");
            foreach (Text tmpText in tmpGo.GetComponentsInChildren<Text>())
            {
                // Every Text inside the object gets the same character.
                tmpText.text = chars[i].ToString();
            }
            // Assigning transform.parent keeps the world transform, so local scale, rotation and
            // position are reset afterwards.
            tmpGo.transform.parent = descTextParent.transform;
            tmpGo.transform.localScale = Vector3.one;
            tmpGo.transform.localEulerAngles = Vector3.zero;
            tmpGo.transform.localPosition = Vector3.zero;
            descTextList.Add(tmpGo);
        }
    }
}
