/*
 * Shows three resource bars, each with an amount text, a fill slider against a limit, a green
 * overflow bar and an icon, plus a tip while a bar's button is held. By default the bars show
 * items 1 to 3 (gold, fuel, steel) with limits. With the gangwan flag they show items 21 to 23
 * with no limit and hidden overflow parts. ShowUI loads and parents the panel; OnVisible rolls
 * each queued change in ResChangeDic through UpdateResourceAnim or refreshes every bar through
 * UpdateResource. InitResData writes one bar, and PlayNumberScroll hands animated values to a
 * NumberScroll component.
 */
using Game.Config;
using Game.UI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 资源Item
/// </summary>
public class ResourceItemUI : UIBase<ResourceItemUI>
{
    #region 公共变量
    /// <summary>
    /// Keys 0 to 2 match the children named "0" to "2" in the prefab; entries are built in OnLoad
    /// and removed in OnUnLoad.
    /// </summary>
    public Dictionary<int, ResourceItem> resItemDic = new Dictionary<int, ResourceItem>();//key:0 高达资源 1 油 2 钢材

    //高达页面时，开启动画使用,key：资源type value：获得资源量
    Dictionary<uint, int> resChangeDic = new Dictionary<uint, int>();
    #endregion

    #region 私有变量
    private Transform resourceTipPare;
    private Text tipOilText;
    private Text tipSteelText;
    private Text tipGoodsText;
    private Text diamondText;
    private Text tipResName;
    private Text tipResDes;
    private Text tipResGet;
    private string tipFormate;

    private ResourceItemController controller;

    //是否钢弹资源显示
    private bool isGangwan = false;
    /// <summary>
    /// Amount text colour when an amount is not below the base value; HLColor marks highlighted
    /// amounts, and noralColor is the in-range colour used by ShowCurResourceTipsInfo.
    /// </summary>
    private Color numNoralColor = new Color32(235, 235, 235, 255);
    private Color noralColor = new Color32(41, 40, 46, 255);
    private Color HLColor = new Color32(255, 84, 48, 255);

    /// <summary>
    /// Item ids shown in place of 1, 2 and 3 when isGangwan is set, indexed by bar.
    /// </summary>
    private List<int> list_ResGangwan;
    #endregion

    #region 属性
    public override string ComponentName { get { return "ResourceItemUI"; } }

    protected override string ComponentPath { get { return "ResourceItemUI"; } }
    public override EnumUIType ComponentType { get { return EnumUIType.Camp; } }

    /// <summary>
    /// Callers fill this before the panel is shown; OnVisible reads it, and this class empties it
    /// only in OnUnLoad.
    /// </summary>
    public Dictionary<uint, int> ResChangeDic
    {
        get { return resChangeDic; }
    }
    #endregion

    public override void SetController(Controller c)
    {
        controller = c as ResourceItemController;
    }

    protected override void OnLoad()
    {
        base.OnLoad();

        list_ResGangwan = new List<int>();
        list_ResGangwan.Add(21);
        list_ResGangwan.Add(22);
        list_ResGangwan.Add(23);

        // Only missing keys are built, so a repeated OnLoad does not rebind a bar twice; each
        // bar's ShowTipBtn gets press and release handlers that show and hide the tip.
        for (int i = 0; i < 3; i++)
        {
            if (!resItemDic.ContainsKey(i))
            {
                ResourceItem resItem = new ResourceItem();
                resItem.inText = GetUIObject(i + "/Text_in").GetComponent<Text>();
                resItem.slider = GetUIObject(i + "").GetComponent<Slider>();
                resItem.greedObj = GetUIObject(i + "/green_load_group");
                resItem.addText = GetUIObject(i + "/Text_out").GetComponent<Text>();
                resItem.maxText = GetUIObject(i + "/Text_max").GetComponent<Text>();
                resItem.icon_resource = GetUIObject(i + "/icon_resource").GetComponent<Image>();
                resItemDic.Add(i, resItem);

                GameObject go = GetUIObject(i + "/ShowTipBtn");
                PointerEventTrigger.Get(go).onDown = ResourceBtnDownClick;
                PointerEventTrigger.Get(go).onUp = ResourceBtnUp;
            }
        }

        // One shared tip panel serves all three bars and is moved under whichever button is
        // pressed.
        resourceTipPare = GetUIObject("ResourceTips").transform;
        tipGoodsText = GetUIObject(resourceTipPare, "Goods/NumText").GetComponent<Text>();
        tipOilText = GetUIObject(resourceTipPare, "Oil/NumText").GetComponent<Text>();
        tipSteelText = GetUIObject(resourceTipPare, "Steel/NumText").GetComponent<Text>();
        tipResName = GetUIObject(resourceTipPare, "name").GetComponent<Text>();
        tipResDes = GetUIObject(resourceTipPare, "info").GetComponent<Text>();
        tipResGet = GetUIObject(resourceTipPare, "tip").GetComponent<Text>();

        tipFormate = DataCenter.Instance.GetConfigData<TextConfig>(1228).text;
    }

    protected override void OnUnLoad()
    {
        base.OnUnLoad();
        // Clearing thisGameObject makes the next ShowUI call Load again.
        thisGameObject = null;
        resItemDic.Clear();
        resChangeDic.Clear();
    }

    protected override void OnVisible()
    {
        base.OnVisible();
        // With queued changes, only those bars are animated; with none, every bar is written at
        // once without animation.
        if (resChangeDic.Count > 0)
        {//打开此ui时，先播放增加资源动画
            foreach (KeyValuePair<uint, int> item in resChangeDic)
            {
                UpdateResourceAnim((int)item.Key, item.Value);
            }
        }
        else
        {
            UpdateResource();
        }

        // With a base of 0, an amount is highlighted only when it is negative.
        SetNumTextColor(0);

        bool isAddScale = false;
        Sprite icon = null;

        for (int i = 0; i < resItemDic.Count; i++)
        {

            if (!isGangwan)
            {
                // The icon item id is the bar index plus one by default, so bar 0 uses item 1;
                // otherwise it is the matching entry of list_ResGangwan.
                icon = CommonFunction.GetItemBigIcon(i + 1, out isAddScale);
            }
            else
            {
                icon = CommonFunction.GetItemBigIcon(list_ResGangwan[i], out isAddScale);
            }

            resItemDic[i].icon_resource.sprite = icon;
        }
    }

    public void ShowUI(Transform resParent, bool gangwan = false)
    {
        // isGangwan must be set before showing, because UpdateResource, InitResData and the tip
        // handler all branch on it; it stays set until this overload is called again.
        isGangwan = gangwan;
        ShowUI(resParent, Vector3.zero);
        thisTransform.localScale = Vector3.one;
    }

    public void ShowUI(Transform resParent, Vector3 pos)
    {
        // Loads on demand; after OnUnLoad has cleared thisGameObject, the panel is rebuilt here.
        if (thisGameObject == null)
        {
            Load();
        }
        SetVisible(true);
        thisTransform.SetParent(resParent);
        thisTransform.localPosition = pos;
        thisTransform.localScale = Vector3.one;
    }

    public void UpdateResourceAnim(int id, int addNum)
    {
        // Nothing happens for a non-positive change or before OnLoad has built the bars.
        if (addNum <= 0 || resItemDic.Count == 0)
        {
            return;
        }

        float max = 0f;
        int cur = 0;
        ResourceItem resItem = null;

        if (!isGangwan)
        {
            // Ids 1, 2 and 3 pick gold, fuel and steel with their limits and bars 0, 1 and 2; any
            // other id leaves resItem null, and no bar is updated.
            switch (id)
            {
                case 1:
                    max = Singleton<UserManager>.Instance.GetGoldNumLimit();
                    cur = Singleton<UserManager>.Instance.GetResouceAmount(EnumItemType.Money);
                    resItem = resItemDic[0];
                    break;
                case 2:
                    max = Singleton<UserManager>.Instance.GetFuelNumLimit();
                    cur = Singleton<UserManager>.Instance.GetResouceAmount(EnumItemType.Oil);
                    resItem = resItemDic[1];
                    break;
                case 3:
                    max = Singleton<UserManager>.Instance.GetMaterialNumLimit();
                    cur = Singleton<UserManager>.Instance.GetResouceAmount(EnumItemType.Steel);
                    resItem = resItemDic[2];
                    break;
            }
        }
        else
        {
            // In gangwan mode no bar is chosen, so the amount read here is not shown.
            cur = Singleton<UserManager>.Instance.GetResouceAmount(EnumItemType.Money);
        }

        // Only gold, fuel and steel have an item here; the new amount rolls up against the limit.
        if (resItem != null)
        {
            // A bar built new shows no numbers yet: they are set before the change rolls.
            if (resItem.inText.text == "")
            {
                UpdateResource();
            }
            // isAnim passes cur and max to NumberScroll and shows addNum as the gain.
            InitResData(max, cur, true, resItem, addNum);
        }
    }

    public void UpdateResource()
    {
        if (resItemDic.Count == 0)
        {
            return;
        }

        // Default mode reads each amount and its limit; for example, 250 gold against a limit of
        // 1000 fills bar 0 to 0.25.
        if (!isGangwan)
        {
            int goldNum = Singleton<UserManager>.Instance.GetResouceAmount(EnumItemType.Money);
            int fuelNum = Singleton<UserManager>.Instance.GetResouceAmount(EnumItemType.Oil);
            int matNum = Singleton<UserManager>.Instance.GetResouceAmount(EnumItemType.Steel);

            int goldLimit = Singleton<UserManager>.Instance.GetGoldNumLimit();
            int fuelLimit = Singleton<UserManager>.Instance.GetFuelNumLimit();
            int matLimit = Singleton<UserManager>.Instance.GetMaterialNumLimit();
            InitResData(goldLimit, goldNum, false, resItemDic[0]);
            InitResData(fuelLimit, fuelNum, false, resItemDic[1]);
            InitResData(matLimit, matNum, false, resItemDic[2]);
        }
        else
        {
            // Gangwan items pass a limit of 0, so InitResData leaves the fill slider unchanged and
            // hides the limit parts.
            for (int i = 0; i < 3; i++)
            {
                InitResData(0, Singleton<UserManager>.Instance.GetResouceAmount((uint)list_ResGangwan[i]), false, resItemDic[i]);
            }
        }
    }

    public void InitResData(float max, int cur, bool isAnim, ResourceItem resItem, int addNum = 0)
    {
        //最大值
        TranslationConfig conifg = DataCenter.Instance.GetConfigData<TranslationConfig>(78802);
        // The limit is written through translation 78802 whenever that entry exists, even in
        // gangwan mode, where the text is hidden at the end.
        if (conifg != null)
        {
            conifg.SetText(resItem.maxText, max.ToString());
        }

        //输入框前部分
        if (cur < max && !isGangwan)
        {
            // Below the limit, a static refresh hides the overflow bar; an animated refresh leaves
            // it as it is.
            if (!isAnim && resItem.greedObj != null)
            {
                resItem.greedObj.SetActive(false);
            }
        }
        else
        {
            if (resItem.maxText != null)
            {
                resItem.maxText.gameObject.SetActive(true);
            }

            // At or over the limit, the overflow slider shows the excess as a share of the limit:
            // cur 1500 with max 1000 gives 0.5, and cur equal to max gives 0.
            if (!isAnim)
            {
                if (resItem.greedObj != null)
                {
                    resItem.greedObj.SetActive(true);
                }

                Slider sdr = resItem.greedObj.GetComponent<Slider>();
                if (!isGangwan)
                {
                    sdr.value = 1.0f * (cur - max) / max; //左侧value
                }
                else
                {
                    // Gangwan bars get a full value, though the bar is hidden at the end of this
                    // method.
                    sdr.value = 1.0f;
                }
            }
        }

        //输入框
        if (isAnim)
        {
            //数字滚动
            PlayNumberScroll(resItem.inText.gameObject, cur, resItem.slider, max, resItem.addText);

            if (addNum > 0)
            {//初始化后进入此界面，由于滚动动画结束后把update回调设为null了，再开启动画会显示首次的数字依次变化，这里做了处理
                TranslationConfig addTxtConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(78801);
                if (addTxtConfig != null)
                {
                    addTxtConfig.SetText(resItem.addText, addNum.ToString());
                }
                resItem.addText.gameObject.SetActive(true);
            }
            else
            {
                resItem.addText.gameObject.SetActive(false);
            }
        }
        else
        {
            // A static refresh writes the amount through format 78800 and sets the fill slider to
            // cur/max unless max is 0.
            TranslationConfig txtConf = DataCenter.Instance.GetConfigData<TranslationConfig>(78800);
            if (txtConf != null)
            {
                txtConf.SetText(resItem.inText, cur.ToString());
            }

            if (max != 0)
            {
                resItem.slider.value = (1.0f * cur) / max;//左侧value
            }
        }

        // In gangwan mode the limit text, the overflow bar and its sibling named zhezhao are
        // hidden last, after any branch above has shown them.
        if (isGangwan)
        {
            resItem.maxText.gameObject.SetActive(false);
            resItem.greedObj.gameObject.SetActive(false);
            resItem.greedObj.transform.parent.Find("zhezhao").gameObject.gameObject.SetActive(false);
        }
    }

    public void PlayNumberScroll(GameObject go, int iNumber, Slider slider, float fMaxNum, Text addText)
    {
        NumberScroll numberScroll = null;
        // An existing component is reused, so repeated calls drive one NumberScroll instead of
        // adding more.
        numberScroll = go.GetComponent<NumberScroll>();
        if (numberScroll == null)
        {
            numberScroll = go.AddComponent<NumberScroll>();
        }

        numberScroll.PlayNumberScroll(iNumber, slider, fMaxNum, addText);
    }

    private void ResourceBtnDownClick(PointerEventData eventData)
    {
        // The pointer-down handler of the hit object is the ShowTipBtn, and its parent is the bar
        // named 0, 1 or 2.
        Transform parent = ExecuteEvents.GetEventHandler<IPointerDownHandler>(eventData.pointerCurrentRaycast.gameObject).transform;
        resourceTipPare.SetParent(parent);
        // The tip sits at a fixed offset under the pressed button and stays parented there after
        // release.
        resourceTipPare.localPosition = new Vector3(-415f, -225f, 0f);
        resourceTipPare.gameObject.SetActive(true);

        if (!isGangwan)
        {
            // Bar names map to item ids: "0" to 1, "1" to 2 and "2" to 3; in gangwan mode the name
            // indexes list_ResGangwan, so bar "1" shows item 22.
            switch (parent.parent.name)
            {
                case "0":
                    ShowTipsInfo(1);
                    break;
                case "1":
                    ShowTipsInfo(2);
                    break;
                case "2":
                    ShowTipsInfo(3);
                    break;
            }
        }
        else
        {
            ShowTipsInfo(list_ResGangwan[int.Parse(parent.parent.name)]);
        }
    }

    private void ShowTipsInfo(int key)
    {
        // Fills the tip from the item's config: the name through format 78806, the description
        // through 78803 and the sources through 78804.
        ItemConfig config = DataCenter.Instance.GetConfigData<ItemConfig>(key);
        //名称
        TranslationConfig nameConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(78806);
        TranslationConfig desConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(78803);
        TranslationConfig sourceConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(55000);

        if (nameConfig != null)
        {
            nameConfig.SetText(tipResName, config.itemName);
        }

        if (desConfig != null)
        {
            desConfig.SetText(tipResDes, config.itemDes);
        }

        tipResGet.text = String.Empty;
        string getWayStr = String.Empty;
        // Sources are the 55000 text followed by each get-way translation and a comma; with two
        // ways A and B this gives the prefix then "A,B,".
        getWayStr += sourceConfig.text;

        for (int i = 0; i < config.GetWayList.Count; i++)
        {
            getWayStr += DataCenter.Instance.GetConfigData<TranslationConfig>(config.GetWayList[i]).text;
            getWayStr += ",";
        }

        TranslationConfig getConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(78804);
        if (getConfig != null)
        {
            getConfig.SetText(tipResGet, getWayStr);
        }
    }

    private void ResourceBtnUp(PointerEventData eventData)
    {
        // Releasing hides the tip, which keeps its last parent until the next press.
        resourceTipPare.gameObject.SetActive(false);
    }

    private void ShowCurResourceTipsInfo(Text numText, int cur, int max)
    {
        // Amounts up to max use noralColor, and anything above it uses HLColor.
        if (cur <= max)
        {
            numText.color = noralColor;
        }
        else
        {
            numText.color = HLColor;
        }
    }

    //资源界面打开的时候，最大量是否可以高亮的设置
    public void SetNumTextColor(int baseValue)
    {
        int curFuel = Singleton<UserManager>.Instance.GetResouceAmount(EnumItemType.Oil);
        int curMaterial = Singleton<UserManager>.Instance.GetResouceAmount(EnumItemType.Steel);

        for (int i = 0; i < resItemDic.Count; i++)
        {
            // Bar i reads item i+1, or list_ResGangwan[i] in gangwan mode; an amount below
            // baseValue is highlighted.
            int curNum = Singleton<UserManager>.Instance.GetResouceAmount((uint)(i + 1));
            if (isGangwan)
            {
                curNum = Singleton<UserManager>.Instance.GetResouceAmount((uint)list_ResGangwan[i]);
            }
            //保证基础值。。。 显然不是生产值而是基础值
            if (curNum < baseValue)
            {
                resItemDic[i].inText.color = HLColor;
            }
            else
            {
                resItemDic[i].inText.color = numNoralColor;
            }
        }
    }

    #region 内部类
    /// <summary>
    /// Widget references for one bar; greedObj is the overflow bar and carries the Slider that
    /// InitResData sets when the amount is at or over the limit.
    /// </summary>
    public class ResourceItem
    {
        public Text inText;
        public Slider slider;
        public GameObject greedObj;
        public Text addText;
        public Text maxText;
        public Image icon_resource;
    }
    #endregion
}
