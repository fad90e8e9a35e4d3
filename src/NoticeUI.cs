/*
 * Shows the notice board: a scrolling list of notice entries for the current channel, a detail
 * panel for one notice, and a row of banner pictures with dots for the activities that are
 * running. OnLoad filters the notice configs and finds the widgets; OnVisible resets the list,
 * hides the detail panel and rebuilds the banners; clicking a list entry fills the detail panel.
 * The list order is set once by ShowItemInfoPlayAnim: important notices first, each group by
 * index. List item names are their positions in that order, which ItemClick relies on. Banners,
 * dots and sprites are kept in three parallel lists, one entry per picture.
 */
using Game.UI;
using Game.Config;
using System.Collections;
using System.Collections.Generic;
using Summoner;
using Manager;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;

public class NoticeUI : UIBase<NoticeUI>
{
    #region property

		public override string ComponentName
		{
			get
			{
				return "NoticeUI";
			}
		}
		public override EnumUIType ComponentType{
			get
			{
				return EnumUIType.Camp;
			}
		}	

		protected override string ComponentPath
		{
			get{
				return "Notice";
			}
		}

    #endregion
    private ActivityFramUIController controller;
    
    private NoticeItem curNoticeItem = null;
    private List<IConfig> noticeConfigList = new List<IConfig>();
    private UIWarpContent warpContent;
    private GameObject itemParent;
    private GameObject ScrollbarVertical;
    private int maxNum;

    #region 活动公告插画
    /// <summary>
    /// Picture names of running activities, in ascending activity id order; GetActiveBoard appends
    /// to it and ClearBanners empties it, so the clear must come first.
    /// </summary>
    private List<string> _displayActiveDataList = new List<string>();
    private List<GameObject> _BannerList = new List<GameObject>();
    private List<GameObject> _DotList = new List<GameObject>();
    private List<Sprite> _SpriteList = new List<Sprite>();
    
    private GameObject _Content;
    private GameObject _Dots;
    
    private string noticeBannerPrefabName = "NoticeBanner";
    private string noticeDotPrefabName = "NoticeDot";

    /// <summary>
    /// Height of the detail text background as laid out in the prefab; SetItemStatus never makes
    /// the message shorter than this.
    /// </summary>
    private float noticMinHeight;
    /// <summary>
    /// True when the server time lies within startTime and endTime, both ends included.
    /// </summary>
    private bool IsInActiveTime(ActiveDataItem time)
    {
        System.DateTime now = TimeManager.Instance.ServerTime;
        int result1 = System.DateTime.Compare(now, time.startTime);
        int result2 = System.DateTime.Compare(now, time.endTime);
        if (result1 >= 0 && result2 <= 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Compares the server's day of the week, where Sunday is 0, with start and end parsed from
    /// strings, both inclusive; for example start "1" and end "5" accepts Monday through Friday and
    /// rejects Sunday.
    /// </summary>
    private bool IsInWeekTime(TimeItem time)
    {
        System.DateTime now = TimeManager.Instance.ServerTime;
        int nowTime = (int)now.DayOfWeek;
        int start = int.Parse(time.start);
        int end = int.Parse(time.end);
        if (start <= nowTime && end >= nowTime)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Orders activity type configs by ascending id, so the banner row follows activity id order.
    /// </summary>
    static System.Comparison<ActivityTypeConfig> comparison = (ActivityTypeConfig left, ActivityTypeConfig right) =>
    {
        if (left.id != right.id)
        {
            return left.id > right.id ? 1 : -1;
        }
        else
        {
            return 0;
        }
    };

    /// <summary>
    /// Looks up the type config of each running activity. It keeps those whose pictureMax is not
    /// the literal text "null", sorts them by id and appends their picture names for
    /// GenerateBanner.
    /// </summary>
    private void GetActiveBoard()
    {
        ActivityTypeConfig type = null;
        List<ActivityTypeConfig> tempList = new List<ActivityTypeConfig>();
        for (int i = 0; i < controller.RunningList.Count; i++)
        {
            type = DataCenter.Instance.GetConfigData<ActivityTypeConfig>((int)controller.RunningList[i].activityId);
            if (type != null)
            {
                if (type.pictureMax != "null")
                {
                    tempList.Add(type);
                }
            }
        }

        tempList.Sort(comparison);
        for (int i = 0; i < tempList.Count; i++)
        {
            _displayActiveDataList.Add(tempList[i].pictureMax);
        }
        tempList = null;
        type = null;
    }

    /// <summary>
    /// Unparents every banner and dot before handing it to AssetManager.DeleteAsset, so it leaves
    /// the content and dot rows whatever DeleteAsset does with it. All three parallel lists end up
    /// empty.
    /// </summary>
    private void ClearBanners()
    {
        _displayActiveDataList.Clear();
        if (_BannerList.Count > 0)
        {
            for (int i = 0; i < _BannerList.Count; i++)
            {
                _BannerList[i].transform.SetParent(null);
                AssetManager.DeleteAsset(_BannerList[i]);
            }
            _BannerList.Clear();
        }

        if (_DotList.Count > 0)
        {
            for (int i = 0; i < _DotList.Count; i++)
            {
                _DotList[i].transform.SetParent(null);
                AssetManager.DeleteAsset(_DotList[i]);
            }
            _DotList.Clear();
        }

        _SpriteList.Clear();
    }

    /// <summary>
    /// Adds one banner, one dot and one sprite for a picture name, keeping the three lists in step.
    /// Nothing is created while either container is missing, as before OnLoad has found them.
    /// </summary>
    private void CreateBanner(string name)
    {
        if (_Content != null && _Dots != null)
        {
            GameObject banner = AssetManager.LoadGameObjectPooledSync(noticeBannerPrefabName, true);
            // SetParent keeps world scale by default, so local scale is reset to one to match the
            // prefab's size.
            banner.transform.SetParent(_Content.transform);
            banner.transform.localScale = Vector3.one;
            _BannerList.Add(banner);

            GameObject dot = AssetManager.LoadGameObjectPooledSync(noticeDotPrefabName, true);
            dot.transform.SetParent(_Dots.transform);
            dot.transform.localScale = Vector3.one;
            _DotList.Add(dot);

            Sprite spr = AssetManager.LoadSpriteSync(name);
            _SpriteList.Add(spr);

            Image banner_image = banner.GetComponent<Image>();
            if (banner_image != null)
            {
                banner_image.sprite = spr;
            }
        }
    }

    private void GenerateBanner()
    {
        string name = null;
        for (int i = 0; i < _displayActiveDataList.Count; i++)
        {
            name = _displayActiveDataList[i];
            CreateBanner(name);
        }
    }

    #endregion

    protected override void OnVisible()
    {
        // The notice panel takes no activity replies, so it drops the hooks an activity panel such
        // as PlayerLevelUI installs on the shared controller.
        this.controller.receiveActivityInfo = null;
        this.controller.RefreshActivity = null;

        // Recycles the old list items and rebuilds for the current notice count; the first build
        // triggers OnFirstInitItem.
        this.warpContent.Recycle();
        this.warpContent.Init(this.noticeConfigList.Count);

        // Passing null is allowed because CloseCurItemClick ignores its argument.
        this.CloseCurItemClick(null);

        // Old banners are removed before the running activities are read again, so each showing
        // starts from an empty banner row.
        ClearBanners();

        GetActiveBoard();
        GenerateBanner();
    }

    protected override void OnDisVisible()
    {
        ClearBanners();
    }

    public override void SetController(Controller c)
    {
        this.controller = c as ActivityFramUIController;
    }


    /// <summary>
    /// Keeps only the notices whose channeltype equals the SDK channel id. It caches the detail
    /// panel widgets in curNoticeItem and wires the warp content callbacks. maxNum is the number of
    /// list items that exist at once, viewCount times maxPerLine.
    /// </summary>
    protected override void OnLoad()
    {
        List<IConfig> temp = new List<IConfig>();

        temp = DataCenter.Instance.GetConfigList<NoticeConfig>();
        int chnnel = Game.SDK.SDKManager.ChannelId;
        for (int i = 0; i < temp.Count; i++)
        {
            if ((temp[i] as NoticeConfig).channeltype == chnnel)
            {
                this.noticeConfigList.Add(temp[i]);
            }
        }

        this.ScrollbarVertical = this.GetUIObject(@"Scrollbar Vertical");

        this.curNoticeItem = new NoticeItem();

        this.curNoticeItem.obj = this.GetUIObject(@"ShowItem");
        this.curNoticeItem.left = this.GetUIObject(@"ShowItem/left").GetComponent<Toggle>();
        this.curNoticeItem.right = this.GetUIObject(@"ShowItem/right").GetComponent<Toggle>();
        this.curNoticeItem.tip = this.GetUIObject(@"ShowItem/left/Text").GetComponent<Text>();
        this.curNoticeItem.time = this.GetUIObject(this.curNoticeItem.obj.transform, "time").GetComponent<Text>();
        this.curNoticeItem.time.gameObject.SetActive(false);
        this.curNoticeItem.title = this.GetUIObject(this.curNoticeItem.obj.transform, "title").GetComponent<Text>();
        // Read before any text is set, so it is the layout height from the prefab.
        noticMinHeight = GetUIObject(this.curNoticeItem.obj.transform, "down/bg1").GetComponent<RectTransform>().rect.height;
        this.curNoticeItem.msg = this.GetUIObject(this.curNoticeItem.obj.transform, "down/bg1/Text_neirong").GetComponent<Text>();

        PointerEventTrigger.Get(this.GetUIObject(@"ShowItem/down/bg3")).onClick = this.CloseCurItemClick;

        this.warpContent = this.GetUIObject("BgBottom/ScrollView").GetComponent<UIWarpContent>();
        this.itemParent = this.GetUIObject("BgBottom/ScrollView/ScrollRect/ItemParent");
        
        this._Content = this.GetUIObject("ScrollView/Viewport/Content");
        this._Dots = this.GetUIObject("ScrollView/dots");

        this.warpContent.goItemPrefab = @"NoticeItem";
        this.warpContent.onFirstInitializeItem = this.OnFirstInitItem;
        this.warpContent.onInitializeItem = this.RefreshCardInfo;

        this.maxNum = this.warpContent.viewCount * this.warpContent.maxPerLine;
    }

    protected override void OnUnLoad()
    {
        base.OnUnLoad();
        noticeConfigList.Clear();
        AssetManager.ClearObjectPool(noticeBannerPrefabName);
        AssetManager.ClearObjectPool(noticeDotPrefabName);
    }

    /// <summary>
    /// Runs the list ordering and first fill on the coroutine manager rather than on this panel.
    /// </summary>
    private void OnFirstInitItem()
    {
        CoroutineManager.Instance.StartCoroutine(this.ShowItemInfoPlayAnim());
    }

    /// <summary>
    /// Sorts by index and then splits into important and other notices, keeping that order in each
    /// part. For example, indexes 3 (important), 1 and 2 (important) become 2, 3, 1. Only the first
    /// maxNum items are filled, found under itemParent by their position as name.
    /// </summary>
    private IEnumerator ShowItemInfoPlayAnim()
    {
        noticeConfigList.Sort((no1, no2) =>
        {
            return (no1 as NoticeConfig).index.CompareTo((no2 as NoticeConfig).index);
        });

        List<IConfig> noticImport = new List<IConfig>();
        List<IConfig> notic = new List<IConfig>();
        for (int i = 0; i < noticeConfigList.Count; i++)
        {
            if ((noticeConfigList[i] as NoticeConfig).important > 0)
            {
                noticImport.Add(noticeConfigList[i]);
            }
            else
            {
                notic.Add(noticeConfigList[i]);
            }
        }
        noticeConfigList.Clear();
        noticeConfigList.AddRange(noticImport);
        noticeConfigList.AddRange(notic);

        for (int i = 0; i < noticeConfigList.Count; i++)
        {
            if(i >= this.maxNum)
                continue;
            GameObject item = this.GetUIObject(this.itemParent.transform, i.ToString());
            RefreshCardInfo(item, i, i);

        }

        yield return null;
    }

    /// <summary>
    /// Fills one list item from the notice at dataIndex: its title, and an important style on both
    /// toggles and the tip text only when important is exactly 1. It also hooks the click that
    /// opens the detail panel.
    /// </summary>
    private void RefreshCardInfo(GameObject item, int dataIndex, int realIndex)
    {
        NoticeConfig config = noticeConfigList[dataIndex] as NoticeConfig;
        Text time = this.GetUIObject(item.transform, "time").GetComponent<Text>();
        time.gameObject.SetActive(false);
        Text title = this.GetUIObject(item.transform, "title").GetComponent<Text>();
        TranslationConfig titleTran = DataCenter.Instance.GetConfigData<TranslationConfig>(78019);
        if (titleTran != null)
        {
            titleTran.SetText(title, config.title);
        }

        Toggle tog1 = this.GetUIObject(item.transform, "left").GetComponent<Toggle>();
        Toggle tog2 = this.GetUIObject(item.transform, "right").GetComponent<Toggle>();
        Text tip = this.GetUIObject(item.transform, "left/Text").GetComponent<Text>();
        TranslationConfig tipTran = DataCenter.Instance.GetConfigData<TranslationConfig>(78018);
        
        if (config.important == 1)
        {
            tog1.isOn = true;
            tog2.isOn = true;
            TranslationConfig tempTransConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(74120);
            if (tipTran != null && tempTransConfig != null)
            {
                tipTran.SetText(tip, tempTransConfig.text);
            }
        }
        else
        {
            tog1.isOn = false;
            tog2.isOn = false;
            TranslationConfig tempTransConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(74079);
            if (tipTran != null && tempTransConfig != null)
            {
                tipTran.SetText(tip, tempTransConfig.text);
            }
        }

        PointerEventTrigger.Get(item).onClick = this.ItemClick;
    }

    public void OpenUI(Transform form)
    {
        SetVisible(true, 0);
        thisTransform.SetParent(form);
    }

    /// <summary>
    /// Returns a callback that ignores its int argument, shows the panel under form and stretches
    /// it to the parent's edges with zero offsets at scale one.
    /// </summary>
    public System.Action<int> OpenAction(Transform form)
    {
        return (int i) => 
        {
            OpenUI(form);
            RectTransform rect = thisTransform.GetComponent<RectTransform>();
            rect.offsetMax = Vector3.zero;
            rect.offsetMin = Vector3.zero;
            thisTransform.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
        };
    }

    /// <summary>
    /// Returns a callback that hides the panel and moves it back under form.
    /// </summary>
    public System.Action CloseAction(Transform form)
    {
        return () => 
        {
            SetVisible(false,0);
            thisTransform.SetParent(form);
        };
    }

    /// <summary>
    /// The pressed item's name is its position in noticeConfigList, so parsing it selects the
    /// matching notice; a name that is not a number makes int.Parse throw.
    /// </summary>
    public void ItemClick(PointerEventData data)
    {
        int index = int.Parse(data.pointerPress.transform.name);
        SetItemStatus(noticeConfigList[index] as NoticeConfig);
    }

    /// <summary>
    /// Hides the detail panel and its scrollbar and moves the message down to y -1000 until the
    /// next notice is shown.
    /// </summary>
    public void CloseCurItemClick(PointerEventData data)
    {
        this.curNoticeItem.obj.SetActive(false);
        this.curNoticeItem.msg.transform.localPosition = new Vector3(this.curNoticeItem.msg.transform.localPosition.x, -1000, this.curNoticeItem.msg.transform.localPosition.z);
        this.ScrollbarVertical.SetActive(false);
    }

    /// <summary>
    /// Shows the detail panel for one notice with the same title and importance styling as the list
    /// item. The literal text "/n" in des is replaced by a newline before it is shown.
    /// </summary>
    private void SetItemStatus(NoticeConfig config)
    {
        this.curNoticeItem.obj.SetActive(true);
        this.ScrollbarVertical.SetActive(true);
        TranslationConfig trans = DataCenter.Instance.GetConfigData<TranslationConfig>(78019);
        if (trans != null)
        {
            trans.SetText(this.curNoticeItem.title, config.title);
        }

        TranslationConfig problemTranConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(78018);

        if (config.important == 1)
        {
            this.curNoticeItem.left.isOn = true;
            this.curNoticeItem.right.isOn = true;
            TranslationConfig tempTransConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(74120);
            if (problemTranConfig != null && tempTransConfig != null)
            {
                problemTranConfig.SetText(curNoticeItem.tip, tempTransConfig.text);
            }
        }
        else
        {
            this.curNoticeItem.left.isOn = false;
            this.curNoticeItem.right.isOn = false;
            TranslationConfig tempTransConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(74079);
            if (problemTranConfig != null && tempTransConfig != null)
            {
                problemTranConfig.SetText(curNoticeItem.tip, tempTransConfig.text);
            }
        }

        string des = config.des;
        des = des.Replace("/n", "\n");
        TranslationConfig title = DataCenter.Instance.GetConfigData<TranslationConfig>(78022);
        if (title != null)
        {
            title.SetText(this.curNoticeItem.msg, des);
        }
        // The message height is its preferred height but at least noticMinHeight; for example a
        // preferred height of 300 with a minimum of 420 gives 420.
        this.curNoticeItem.msg.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, this.curNoticeItem.msg.preferredHeight < this.noticMinHeight ? this.noticMinHeight : this.curNoticeItem.msg.preferredHeight);
    }

    /// <summary>
    /// Holds references to the detail panel's widgets, found once in OnLoad and refilled by
    /// SetItemStatus.
    /// </summary>
    public class NoticeItem
    {
        public GameObject obj = null;
        public Text title;
        public Text time;
        public Text msg;
        public Toggle left;
        public Toggle right;
        public Text tip;
        public NoticeConfig noticeConfig;
    }

}
