/*
 * Shows an item tooltip near a given point and keeps it inside the visible canvas area. OnLoad has
 * to run before ShowTipsInfo, because it finds the text components and works out the clamp limits
 * once from the background size. ShowTipsInfo places the panel under the target parent and moves
 * it back to the canvas. It then clamps the position and fills the name, type, description and
 * source texts from item and translation config. When the diamond flag is set, it also shows the
 * two diamond balances and rebuilds their layout at the end of the frame.
 */
using System.Collections;
using System.Collections.Generic;
using Game.Config;
using Game.UI;
using Manager;
using UnityEngine;
using UnityEngine.UI;



public class AccessoriesTipsUI : UIBase<AccessoriesTipsUI>
{

    /// <summary>
    /// Clamp limits for the panel's local position inside canvasTrans, computed once in OnLoad;
    /// there is no bottom limit, so only left, right and top are enforced.
    /// </summary>
    private float leftPosX;
    private float topPosY;
    private float rightPosX;

    private Transform canvasTrans;
    private RectTransform recTrans;
    private RectTransform bgTrans;

    private Text nameText;
    private Text propertyText;
    private Text desText;
    private Text tips;
    private Transform Diamond;

    /// <summary>
    /// Filled with every child of StarGroup in OnLoad and emptied in OnUnLoad, so a reload does not
    /// add duplicates.
    /// </summary>
    private List<GameObject> starList = new List<GameObject>();

    public override string ComponentName { get { return "AccessoriesTipsUI"; } }
    protected override string ComponentPath { get { return "AccessoriesTipsUI"; } }
    public override EnumUIType ComponentType { get { return EnumUIType.Camp; } }

    protected override void OnInit()
    {
        base.OnInit();
    }

    protected override void OnLoad()
    {
        base.OnLoad();

        recTrans = thisTransform as RectTransform;


        bgTrans = GetUIObject("BG").GetComponent<RectTransform>();
        nameText = GetUIObject("NameText").GetComponent<Text>();
        propertyText = GetUIObject("PropertyText").GetComponent<Text>();
        desText = GetUIObject("layout/DesText").GetComponent<Text>();
        Diamond = GetUIObject("layout/dimaond").transform;
        tips = GetUIObject("tip").GetComponent<Text>();

        // Width is the 2208-unit reference width scaled by the device width percentage; the clamp
        // limits below are in those units.
        float HorizontalPercent = CommonFunction.GetDeviceWidthPercent();
        float Width = HorizontalPercent * 2208;

        // With Width 2208 and a 400-wide background, leftPosX = -1104 + 200 = -904 and rightPosX =
        // 904. For the height, Width is divided by the screen aspect: on 1920x1080, 2208 / 1.778 ≈
        // 1242, half is 621, and a 300-high background gives topPosY = 621 - 150 = 471.
        leftPosX  =  -Width / 2 + bgTrans.rect.width / 2;
        topPosY   =  Width / (1.0F * Screen.width / Screen.height) / 2 - bgTrans.rect.height / 2;
        rightPosX =  Width / 2 - bgTrans.rect.width / 2;

        // The parent at load time is kept so that ShowTipsInfo can return the panel to it after
        // positioning it relative to another parent.
        canvasTrans = recTrans.parent;

        Transform stars = GetUIObject("StarGroup").transform;
        for (int i = 0; i < stars.childCount;i++)
        {
            starList.Add(stars.GetChild(i).gameObject);
        }
        // OnInit runs again after loading, but here it only forwards to the base class.
        OnInit();
    }

    protected override void OnUnLoad()
    {
        base.OnUnLoad();
        starList.Clear();
    }

    public void ShowTipsInfo(int itemId, Transform parent, Vector3 localPos, bool isDamdon = false)
    {
        SetVisible(true, 0);
        if (isDamdon)
        {
            Diamond.gameObject.SetActive(true);
            // The coroutine runs on CoroutineManager's instance, not on this panel, so it keeps
            // running whatever this object's own coroutine state is.
            CoroutineManager.Instance.StartCoroutine(UpdateLayout(Diamond.parent.GetComponent<RectTransform>()));
            var config = DataCenter.Instance.GetConfigData<TranslationConfig>(11020063);
            config.SetText(GetUIObject("layout/dimaond/num1").GetComponent<Text>(), UserManager.Instance.GetNormalDiamond());
            var freeDiamondConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11020063);
            freeDiamondConfig.SetText(GetUIObject("layout/dimaond/num2").GetComponent<Text>(), UserManager.Instance.GetFreeDiamond());
        }
        else
        {
            Diamond.gameObject.SetActive(false);
        }
        // Parenting under the target first makes anchoredPosition3D relative to that parent; the y
        // offset of half the background height lifts the panel above the given point.
        thisTransform.SetParent(parent);
        recTrans.anchoredPosition3D = new Vector3(localPos.x, localPos.y + bgTrans.rect.height / 2, 0);
        // SetParent keeps the world position by default, so localPosition now holds the same spot
        // in canvas coordinates, which is what the clamp limits are measured in.
        thisTransform.SetParent(canvasTrans);

        //检测是否超出屏幕显示范围
        if (thisTransform.localPosition.x < leftPosX)
        {
            thisTransform.localPosition = new Vector3(leftPosX, thisTransform.localPosition.y, 0);
        }
        else if (thisTransform.localPosition.x > rightPosX)
        {
            thisTransform.localPosition = new Vector3(rightPosX, thisTransform.localPosition.y, 0);
        }

        // Only the top edge is checked; a panel placed below the screen is left where it is.
        if (thisTransform.localPosition.y > topPosY)
        {
            thisTransform.localPosition = new Vector3(thisTransform.localPosition.x, topPosY, 0);
        }        


        // itemConfig is dereferenced without a null check, so an unknown itemId throws here.
        var itemConfig = DataCenter.Instance.GetConfigData<ItemConfig>(itemId);

        var config1 = DataCenter.Instance.GetConfigData<TranslationConfig>(78060);
        if (config1 != null)
        {
            config1.SetText(this.nameText, itemConfig.itemName);
        }

        SetNameColorByStarts(nameText, itemConfig.quality);
        
        var config2 = DataCenter.Instance.GetConfigData<TranslationConfig>(78063);
        if (config2 != null)
        {
            config2.SetText(this.propertyText, itemConfig.itemType);
        }

        var config3 = DataCenter.Instance.GetConfigData<TranslationConfig>(78061);
        if (config3 != null)
        {
            config3.SetText(this.desText, AppendString(itemConfig));
        }

        tips.text = string.Empty;
        // The source line is the prompt text followed by each source name, comma-separated with no
        // trailing comma: sources [A, B, C] give prompt + "A,B,C", and an empty list gives just
        // the prompt.
        string log = string.Empty;

        var itemGotPromptConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(55000);

        log += itemGotPromptConfig.text;

        for (int i = 0; i < itemConfig.GetWayList.Count; i++)
        {
            log += DataCenter.Instance.GetConfigData<TranslationConfig>(itemConfig.GetWayList[i]).text;
            if (i != itemConfig.GetWayList.Count - 1)
            {
                log += ",";
            }
        }

        var config4 = DataCenter.Instance.GetConfigData<TranslationConfig>(78062);
        if (config4 != null)
        {
            config4.SetText(tips, log);
        }
        
    }

    /// <summary>
    /// Waits until the end of the frame, so the just-activated diamond nodes and their new texts
    /// are in place, then forces their parent layout to recalculate sizes at once.
    /// </summary>
    private IEnumerator UpdateLayout(RectTransform rect)
    {
        Debug.Log(rect.rect.width);
        yield return new WaitForEndOfFrame();
        LayoutRebuilder.ForceRebuildLayoutImmediate(rect);
    }

    /// <summary>
    /// This overload drops star and forwards with isDamdon false, so the diamond block is always
    /// hidden.
    /// </summary>
    public void ShowTipsInfo(int itemId, Transform parent, Vector3 localPos, int star)
    {
        ShowTipsInfo(itemId, parent, localPos);
    }

    /// <summary>
    /// 拥有多个星级的物品名字变个颜色
    /// </summary>
    /// <param name="text"></param>
    /// <param name="starNum"></param>
    private void SetNameColorByStarts(Text text, int starNum)
    {
        Color32 color = new Color32(255, 255, 255, 255);

        switch (starNum)
        {
            case 1:
                color = new Color32(255, 255, 255, 255);
                break;
            case 2:
                color = new Color32(134, 234, 219, 255);
                break;
            case 3:
                color = new Color32(130, 179, 236, 255);
                break;
            case 4:
                color = new Color32(170, 153, 242, 255);
                break;
            case 5:
                color = new Color32(255, 209, 98, 255);
                break;
            default:
                UDebug.LogWarning("GetShipBGSpriteNameByStarts failed");
                break;
        }
        text.color = color;
    }

    public void HideTipsInfo()
    {
        SetVisible(false, 0);
    }


    /// <summary>
    /// For "Box" items, itemDes is a format string whose arguments alternate between a content's
    /// item name and its quantity, so {0} is the first item's name, {1} its quantity, {2} the
    /// second name, and so on. A box with no contents returns an empty string rather than itemDes.
    /// Other types return itemDes unchanged.
    /// </summary>
    public string AppendString(ItemConfig config)
    {
        string str = string.Empty;
        //获取类型为宝箱类型的相应数量的物品
        if (config.itemType == "Box")
        {
            List<QItem> items = config.BoxInfoList;
            System.Collections.ArrayList list = new System.Collections.ArrayList();
            if (items != null && items.Count > 0)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    var translationConfig = DataCenter.Instance.GetConfigData<ItemConfig>(items[i].ItemId);
                    list.Add(translationConfig.itemName);
                    list.Add(items[i].ItemQuantity);
                }

                str = string.Format(config.itemDes,list.ToArray());
            }
        }
        else
        {
            str = config.itemDes;
        }

        return str;
    }
}
