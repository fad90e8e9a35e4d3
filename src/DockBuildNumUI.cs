/*
 * Drives a ship-building panel: the player picks free build slots from a row of ten images and
 * sets a per-slot amount of three resources on stepped sliders, and the panel shows the combined
 * cost and sends one build request for all picked slots. slotArr holds each unlocked slot's state
 * (1 taken by a ship being built or queued, 2 picked, 3 free). SetRightIconState rebuilds it on
 * each show, the ImgArrCoroutine animation changes it, and UpdateImgArr, SetCostNum and
 * BuildClicked read it. Slider changes go through SetSlideValue, which writes the per-slot amounts
 * into the controller and starts the SliderItemMove arrow animation. isPlayText2Anim blocks the
 * close, record, build, slider-release and slider-toggle handlers from the moment a request is
 * sent until BuildSuccess or BuildFailed clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Game.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Game.SDK.Analyse;
using NetProto;
using NetProto.Proto;


using Manager;
using Game.Event;
using Game.Config;

using Summoner;



public class DockBuildNumUI : UIBase<DockBuildNumUI> 
{
	/// <summary>
	/// One phase of the pulsing alpha of a slot image: index moves between 0 and 10, and isAdd
	/// gives the direction.
	/// </summary>
	class colorA{
		public int index;
		public bool isAdd;
	}

    private List<Text> percentList = new List<Text>();

    private Coroutine imgArrCoroutine;
    private DockBuildNumController controller;
    private ShapeRender shapeRender;
    private Transform cloneResParent;

    private GameObject textAnim1Obj;
    private GameObject textAnim2Obj;

    private Text mostTypeText;
    private Text mostPercentText;
    private Text goodNum;
    private Text fuelNum;
    private Text steelNum;
    private Text paperText;

    private int curGood;
    private int curFuel;
    private int curSteel;

    /// <summary>
    /// Set when a build request is sent and cleared by BuildSuccess or BuildFailed; while true,
    /// most click handlers return early.
    /// </summary>
    bool isPlayText2Anim = false;

    private Text text_num;
	/// <summary>
	/// Keys run from 1 to the unlocked slot count; values are 1 (taken), 2 (picked) or 3 (free).
	/// </summary>
	[HideInInspector]
	public Dictionary<int,int> slotArr = new Dictionary<int, int>();
    List<GameObject> imgArr = new List<GameObject>();
    /// <summary>
    /// Seconds between single-slot steps of the selection animation.
    /// </summary>
    private float delayTime = 0.02f;

	Color numNoralColor = new Color(235, 235, 235, 255);
	Color HLColor = new Color32(255,84,48,255);

    private List<SlideItem> slideItemList = new List<SlideItem>();

	List<colorA> listColor = new List<colorA>();

    public class SlideItem
    {
        public GameObject obj;
        public GameObject percentObj;
        public Text percentText;

        public List<GameObject> gridList;
        public Slider slider;

        public int typeIndex;
        public Coroutine sliderMove;
        /// <summary>
        /// Slider step from 1 to 10; step n means a per-slot amount of 50 + 100 * (n - 1).
        /// </summary>
        public int percentIndex = 1;
        /// <summary>
        /// True while SliderItemMove is running; SetSlideValue ignores input during that time.
        /// </summary>
        public bool isMoving = false;
        /// <summary>
        /// Remembered visibility of this slider, flipped by OnItemClicked and applied by
        /// SliderState on the next show.
        /// </summary>
        public bool openSlider = true; 
    }

    public override string ComponentName
    {
         get { return "DockBuildNumUI"; }
    }

	GameObject gb_notice;


    public override void SetController(Controller c)
    {
        controller = c as DockBuildNumController;
    }
    protected override string ComponentPath
    {
        get { return "DockBuildNumUI"; }
    }

    public override Game.UI.EnumUIType ComponentType
    {
        get
        {
            return Game.UI.EnumUIType.Camp;
        }
    }


    /// <summary>
    /// Caches widgets by path, builds the six percent labels and three SlideItems with ten arrows
    /// each, and wires the handlers.
    /// </summary>
    protected override void OnLoad()
    {
        text_num = GetUIObject("right/btn1/btnCreat/Text_num").GetComponent<Text>();
        cloneResParent = GetUIObject("R_resource/Res").transform;
        paperText = GetUIObject("R_resource/Paper/num").GetComponent<Text>();
        mostTypeText = GetUIObject("left/type").GetComponent<Text>();
        mostPercentText = GetUIObject("left/allPercent").GetComponent<Text>();
        goodNum = GetUIObject("left/num1").GetComponent<Text>();
        fuelNum = GetUIObject("left/num2").GetComponent<Text>();
        steelNum = GetUIObject("left/num3").GetComponent<Text>();

        shapeRender = GetUIObject("left/bg/Quad").GetComponent<ShapeRender>();

        textAnim1Obj = GetUIObject("right/imgTxt01");
        textAnim2Obj = GetUIObject("right/imgTxt02");
		gb_notice = GetUIObject("right/btn2/btnRecord/notice");

        EventTriggerListener.Get(GetUIObject("Title_noclose/CloseBtn")).onClick = OnCloseClicked;
        EventTriggerListener.Get(GetUIObject("right/btn2/btnRecord")).onClick = RecordClicked;
        EventTriggerListener.Get(GetUIObject("right/btn1/btnCreat")).onClick = BuildClicked;

        percentList.Clear();
        for (int i = 0; i < 6; i++)
        {
            Text percentText = GetUIObject("left/percent" + (i + 1)).GetComponent<Text>();
            percentList.Add(percentText);
        }
        
        slideItemList.Clear();
        for (int i = 1; i <= 3; i++)
        {
            SlideItem item = new SlideItem();
            item.typeIndex = i;
            item.obj = GetUIObject("right/resource/icon" + i + "/slide");
            item.percentObj = GetUIObject(item.obj.transform, "presentbg");
            item.percentText = GetUIObject(item.percentObj.transform, "Text").GetComponent<Text>();
            item.gridList = new List<GameObject>();
            for (int j = 0; j < 10; j++)
            {
                GameObject gb = GetUIObject(item.obj.transform, "arrow" + j);
                item.gridList.Add(gb);
            }
            slideItemList.Add(item);

            item.slider = GetUIObject(item.obj.transform, "Slider").GetComponent<Slider>();
            // item is declared inside the loop body, so each closure updates its own slider type
            // (0, 1 or 2).
            item.slider.onValueChanged.AddListener((a) =>
            {
                SetSlideValue(item.typeIndex - 1, item.slider.value);
            });

            // Releasing a slider only hides its percent bubble; the value itself was already
            // applied through onValueChanged.
            EventTriggerListener.Get(item.slider.gameObject).onUp = OnClickSlideUp;
            EventTriggerListener.Get(GetUIObject("right/resource/bg" + i)).onClick = OnItemClicked;
        }
    }


	protected override void OnUnLoad()
    {
        // The shared resource bar was shown under this panel in OnVisible, so it is hidden and
        // unloaded here before the base unload.
        if (ResourceItemUI.Instance.IsLoad)
        {
            ResourceItemUI.Instance.SetVisible(false);
            ResourceItemUI.Instance.UnLoad();
        }
        base.OnUnLoad();
    }

	int m_oldClick = 0;

    protected override void OnVisible()
    {
		// Resetting the last clicked slot makes the next selection animation run forward from slot
		// 1.
		m_oldClick = 0;
        ResourceItemUI.Instance.ShowUI(cloneResParent);
        UpdateRes();

        curGood = UserManager.Instance.GetResouceAmount(EnumItemType.Money);
        curFuel = UserManager.Instance.GetResouceAmount(EnumItemType.Oil);
        curSteel = UserManager.Instance.GetResouceAmount(EnumItemType.Steel);

        textAnim1Obj.SetActive(true);
        textAnim2Obj.SetActive(false);
        // Runs before SetRightIconState rebuilds slotArr, so it uses the previous state;
        // SetRightIconState ends by calling UpdateImgArr, which refreshes the cost again.
        SetCostNum();

        controller.CheckBuild();
        SliderState();
        SetRightIconState();

		CheckNoticeShow();

		// Staggered starting phases make the ten free slots pulse as a wave instead of in step.
		listColor.Clear();
		listColor.Add (new colorA () { index = 9, isAdd = true});
		listColor.Add (new colorA () { index = 7, isAdd = true});
		listColor.Add (new colorA () { index = 5, isAdd = true});
		listColor.Add (new colorA () { index = 3, isAdd = true});
		listColor.Add (new colorA () { index = 1, isAdd = true});

		listColor.Add (new colorA () { index = 0, isAdd = true});
		listColor.Add (new colorA () { index = 8, isAdd = true});
		listColor.Add (new colorA () { index = 6, isAdd = true});
		listColor.Add (new colorA () { index = 4, isAdd = true});
		listColor.Add (new colorA () { index = 2, isAdd = true});
		coroutine_color = CoroutineManager.Instance.StartCoroutine (funColorChange ());
    }

	Coroutine coroutine_color;

	/// <summary>
	/// Every 0.1 s each phase moves one step and bounces at the ends, e.g. 9, 10, 9, 8 … 0, 1. Free
	/// slots (state 3) get alpha (125 + index * 12.5) / 255, from 125/255 up to 250/255, and every
	/// other slot is drawn opaque.
	/// </summary>
	IEnumerator funColorChange ()
	{
		while (true) {
			yield return new WaitForSeconds (0.1f);
			colorA info = null;
			for (int i = 0; i < 10; i++) {
				info = listColor [i];
				if(info.isAdd)
				{
					if (info.index < 10) {
						info.index++;
					} else {
						info.index = 9;
						info.isAdd = false;
					}
				}
				else
				{
					if (info.index > 0) {
						info.index--;
					} else {
						info.index = 1;
						info.isAdd = true;
					}
				}
			}

			int count = imgArr.Count;
			Image img = null;
			for (int i = 0; i < count; i++) {
				img = imgArr [i].GetComponent<Image> ();
				int state;
				if (slotArr.TryGetValue (i + 1, out state) && state == 3) {
					img.color = new Color (1, 1, 1, (125 + listColor[i].index * 12.5f) / 255);
				} else {
					img.color = new Color (1, 1, 1, 1);
				}
			}
		}
	}

	/// <summary>
	/// Shows the notice dot on the record button when any activity of type 12 passes
	/// CommonBuildRecord.CheckHuodong.
	/// </summary>
	void CheckNoticeShow()
	{
		bool state = false;

		List<IConfig> tempConfigList = DataCenter.Instance.GetConfigList<ActivityTypeConfig> ();
		for (int i = 0; i < tempConfigList.Count; i++) {
			ActivityTypeConfig tempConfig = tempConfigList [i] as ActivityTypeConfig;
			if (tempConfig.activityType == 12 && CommonBuildRecord.CheckHuodong (tempConfig.Key)) {
				state = true;
				break;
			}
		}
		gb_notice.SetActive (state);
	}

    /// <summary>
    /// Ships in Building or Confirm state are the ones that hold a build slot.
    /// </summary>
    List<WarShipProfile> GetBuildingList()
    {
        List<WarShipProfile> resultList = new List<WarShipProfile>();

        List<WarShipProfile> tempWarShipList = UserManager.Instance.GetAllWarShipList();
        for (int i = 0; i < tempWarShipList.Count; i++)
        {
            if (tempWarShipList[i].CurrentState == EnumWarshipState.Building
                || tempWarShipList[i].CurrentState == EnumWarshipState.Confirm)
                resultList.Add(tempWarShipList[i]);
        }

        return resultList;
    }

    /// <summary>
    /// Config 18's itemId gives the number of unlocked slots. Images past that number are hidden,
    /// but all ten get a click handler.
    /// </summary>
    void SetRightIconState()
    {
        MiscellaneousConfig tempMNConfig = DataCenter.Instance.GetConfigData<MiscellaneousConfig>(18);
		imgArr.Clear ();
        int maxState = tempMNConfig.itemId;

        GameObject selectImg = null;
        for (int i = 1; i <= 10; i++)
        {
			selectImg = GetUIObject("right/choose/" + i + "/img");
            selectImg.SetActive(i <= maxState);
			EventTriggerListener.Get (selectImg.transform.parent.gameObject).onClick = OnClickImg;
			imgArr.Add (selectImg);
        }

		// Every unlocked slot starts as free, then slots used by building ships or by the waiting
		// queue are marked taken; picks from an earlier show are dropped.
		slotArr.Clear ();
		for (int i = 1; i <= maxState; i++) {
			slotArr.Add (i, 3);
		} 

        List<WarShipProfile> tempWarShipList = GetBuildingList();
        int count = tempWarShipList.Count;
        for (int i = 0; i < count; i++)
        {
            int slot = tempWarShipList[i].warshipInfo.slotNo;
			Debug.Log ("slot:::"+slot);
            // A slot number of 0 or less means the ship holds no slot.
            if (slot > 0)
                slotArr[slot] = 1;
        }
        List<int> tempQueueList = UserManager.Instance.waitingQueue;
        count = tempQueueList.Count;
        for (int i = 0; i < count; i++)
        {
            slotArr[tempQueueList[i]] = 1;
        }

		UpdateImgArr ();
    }

	/// <summary>
	/// The sprite name swaps states 1 and 3 before use, so a taken slot loads the "_3" sprite and a
	/// free one the "_1" sprite. Slot 4 picked gives "04_2"; slot 10 is not zero-padded. It also
	/// counts picked slots for the "X" label and refreshes the cost.
	/// </summary>
	void UpdateImgArr ()
	{
		int count2 = 0;

		for (int i = 1; i <= slotArr.Count; i++) {
			int value = slotArr [i];
			if (value == 1) {
				value = 3;
			} else if(value == 3) {
				value = 1;
			}
			if (value == 2) {
				count2++;
			}

            string index = i + "_" + value;
            if (i < 10)
                index = "0" + index;
            imgArr[i - 1].GetComponent<Image>().sprite = AssetManager.FetchSpriteSync("CreatCharacter3", index);
        }

        text_num.text = "X" + count2;
        SetCostNum();
	}

	/// <summary>
	/// Opens the first free slot as if clicked. The animation then picks every free slot up to that
	/// one.
	/// </summary>
	public void ImgOpenDefault()
	{
        for (int i = 1, count = slotArr.Count; i <= count; i++)
		{
			if (slotArr [i] == 3) {
				m_nowClick = i;
                OnClickImg2(m_nowClick);//打开一个新的
				break;
			}
		}
	}

	/// <summary>
	/// The handler sits on each image's parent, whose name is the slot number ("1" to "10").
	/// </summary>
	void OnClickImg (PointerEventData data)
	{
        Debug.Log("OnClickImg");
		m_nowClick = int.Parse(data.pointerPress.name);
		OnClickImg2 (m_nowClick);
	}

	int m_nowClick;
	bool imgArrDone;

	/// <summary>
	/// Clicks on taken slots are ignored, and so are clicks while a selection animation is running.
	/// </summary>
	public void OnClickImg2(int nowClick)
	{
		if(slotArr[nowClick] == 1)
		{
			return;
		}

		if (imgArrCoroutine != null) {
			Debug.Log ("正在播放动画");
			return;
		}

		// If the coroutine reaches its end before StartCoroutine returns, it has already cleared
		// imgArrCoroutine; the flag keeps that finished handle from being stored.
		imgArrDone = false;
		Coroutine started = CoroutineManager.Instance.StartCoroutine (ImgArrCoroutine ());
		if (!imgArrDone)
			imgArrCoroutine = started;
	}

	/// <summary>
	/// Clicking past the last click picks free slots from 1 up to the clicked one, one every
	/// delayTime; otherwise it frees picked slots from the top down to just above the clicked one.
	/// For example, last click 3 and click 6 picks the free slots among 1–6. Last click 6 and click
	/// 2 frees the picked slots among 10–3.
	/// </summary>
	IEnumerator ImgArrCoroutine()
	{
		bool isAdd = m_oldClick < m_nowClick;
		int count = slotArr.Count;
		if (isAdd) {
			for (int i = 1; i <= count; i++) {
				if (i <= m_nowClick) {
					if (slotArr [i] == 3) {
						slotArr [i] = 2;

						UpdateImgArr ();
						if (i == count) {
							StopImgArrCoroutine ();
						} else {
							yield return new WaitForSeconds (delayTime);
						}
					}
				} else {
					// Past the clicked slot the walk is over, so the coroutine stops itself
					// through its handle.
					StopImgArrCoroutine ();
				}
			}
		} else {
			for (int i = count; i >= 1; i--) {
				if (i > m_nowClick) {
					if (slotArr [i] == 2) {
						slotArr [i] = 3;
						UpdateImgArr ();
						yield return new WaitForSeconds (delayTime);
					}
				} else {
					StopImgArrCoroutine ();
				}
			}
		}
		m_oldClick = m_nowClick;
		imgArrDone = true;
		imgArrCoroutine = null;
	}

	/// <summary>
	/// Clears the handle so that clicks and the build button are accepted again.
	/// </summary>
	void StopImgArrCoroutine()
	{
		if (imgArrCoroutine != null) {
			CoroutineManager.Instance.StopCoroutine (imgArrCoroutine);
			imgArrCoroutine = null;
		}
	}

	int GetImgState2Num()
	{
		int selected = 0;
        for (int i = 1, count=slotArr.Count; i <= count; i++)
		{
			if (slotArr [i] == 2) {
				selected++;
			}
		}
		return selected;
	}

    /// <summary>
    /// True while the player's slot number (shipslotnum) is greater than the number of taken or
    /// picked slots.
    /// </summary>
    bool CheckCanBuild()
    {
        int count = 0;

        for (int i = 1; i <= slotArr.Count; i++)
        {
            if (slotArr[i] != 3)
                count++;
        }

        int temp = UserManager.Instance.SlotInfo.shipslotnum;

        if (temp > count)
        {
            return true;
        }
        return false;
    }


    /// <summary>
    /// Both looping coroutines run on CoroutineManager rather than on this panel, so they are
    /// stopped here explicitly.
    /// </summary>
    protected override void OnDisVisible()
    {
		if (imgArrCoroutine != null) {
			CoroutineManager.Instance.StopCoroutine (imgArrCoroutine);
			imgArrCoroutine = null;
		}
		if (coroutine_color!=null) {
			CoroutineManager.Instance.StopCoroutine (coroutine_color);
		}

        textAnim1Obj.SetActive(false);
        textAnim2Obj.SetActive(false);
    }

    void SliderState()
    {
        for (int i = 0; i < slideItemList.Count; i++)
        {
            slideItemList[i].obj.SetActive(slideItemList[i].openSlider);
        }
    }

    /// <summary>
    /// Turns a per-slot amount into a slider step, rounding up. For example, 250 gives (200 / 100)
    /// + 1 = 3, so 0.3; 260 gives 2 + 1 + 1 = 4, so 0.4, which maps back to 350. The true flag
    /// makes SetSlideValue floor instead of ceil, so the step is kept.
    /// </summary>
    void SetSlider(int index, int num)
    {
        int newNum = num - 50;
        int i = newNum / 100;
        i++;
        if (newNum % 100 != 0)
            i++;
        SetSlideValue(index, i / 10f, true);
    }

    void UpdateRes()
    {
        int cur = UserManager.Instance.GetResouceAmount(5001);

        TranslationConfig temp = DataCenter.Instance.GetConfigData<TranslationConfig>(78044);
        if (temp != null)
            temp.SetText(paperText, "" + cur);
        // A zero or negative amount turns the paper count to the highlight colour.
        SetPaperNumColor(cur);

        ResourceItemUI.Instance.UpdateResource();
        ResourceItemUI.Instance.SetNumTextColor(50);
    }

    void SetPaperNumColor(int cur)
    {
        if (cur <= 0)
            paperText.color = HLColor;
        else
            paperText.color = numNoralColor;
    }

    /// <summary>
    /// Draws the ship-type chart and fills the percentage labels and the leading type from the same
    /// data.
    /// </summary>
    public void RenderShape(Dictionary<byte, int> dic)
    {
        shapeRender.Draw(dic);
        SetPercent(dic);
        SetMostInfo(dic);
    }

    void SetPercent(Dictionary<byte, int> dic)
    {
        TranslationConfig temp = DataCenter.Instance.GetConfigData<TranslationConfig>(78045);

        for (int i = 0; i < percentList.Count; i++)
        {
            int percentNum = 0;
            // Types are keys 1 to 6; a missing key or a 0 value is shown as "<1%".
            byte key = (byte)(i + 1);
            if (dic.ContainsKey(key))
            {
                percentNum = dic[key];
            }

            if (temp != null)
            {
                if (percentNum == 0)
                    temp.SetText(percentList[i], "<1%");
                else
                    temp.SetText(percentList[i], percentNum + "%");
            }
        }
    }

    /// <summary>
    /// Picks the largest value, keeping the first one found on ties. An empty or all-zero
    /// dictionary gives type 0 and "0%".
    /// </summary>
    void SetMostInfo(Dictionary<byte, int> dic)
    {
        int maxKey = 0;
        int maxNum = 0;
        foreach (var item in dic)
        {
            if (item.Value > maxNum)
            {
                maxKey = item.Key;
                maxNum = item.Value;
            }
        }
        
        controller.GetShipTypeText((ShipType)maxKey, mostTypeText);
        mostPercentText.text = "" + maxNum + "%";
    }

    /// <summary>
    /// Each total is the per-slot amount times the number of picked slots. It turns red when the
    /// player holds less than that total.
    /// </summary>
    void SetCostNum()
    {
        int selectedCount = GetImgState2Num();

        TranslationConfig temp = DataCenter.Instance.GetConfigData<TranslationConfig>(78046);
        if (temp != null)
        {
            temp.SetText(goodNum,""+ controller.GoodNum * selectedCount);
            temp.SetText(fuelNum, "" + controller.FuelNum * selectedCount);
            temp.SetText(steelNum, "" + controller.SteelNum * selectedCount);
        }
        if (controller.GoodNum * selectedCount > UserManager.Instance.GetResouceAmount(EnumItemType.Money))
        {
            goodNum.color = Color.red;
        }
        else
        {
            goodNum.color = new Color(0.447F, 0.984F, 0.976F);
        }
        if (controller.FuelNum * selectedCount > UserManager.Instance.GetResouceAmount(EnumItemType.Oil))
        {
            fuelNum.color = Color.red;
        }
        else
        {
            fuelNum.color = new Color(0.447F, 0.984F, 0.976F);
        }
        if (controller.SteelNum * selectedCount > UserManager.Instance.GetResouceAmount(EnumItemType.Steel))
        {
            steelNum.color = Color.red;
        }
        else
        {
            steelNum.color = new Color(0.447F, 0.984F, 0.976F);
        }
    }

	/// <summary>
	/// Applies a preset of three per-slot amounts to the sliders, but only if the player holds at
	/// least each amount. Otherwise it shows tip 50017.
	/// </summary>
	public void UserExmple(int good, int fuel, int steel)
	{
		int cur_good = UserManager.Instance.GetResouceAmount(EnumItemType.Money);
		int cur_fuel = UserManager.Instance.GetResouceAmount(EnumItemType.Oil);
		int cur_steel = UserManager.Instance.GetResouceAmount(EnumItemType.Steel);
        bool isCanUse = (good <= cur_good && fuel <= cur_fuel && steel <= cur_steel);
        if ( isCanUse)
		{
			SetSlider(0, good);
			SetSlider(1, fuel);
			SetSlider(2, steel);
        }
        else
        {
			string showText = DataCenter.Instance.GetConfigData<TranslationConfig>(50017).text;
			ShowTipsUI.Instance.ShowTips (showText, 1);
        }
    }

    /// <summary>
    /// A slider value becomes a step by value * 10, rounded up (a value of 0.35 gives step 4) or
    /// floored for presets, with a floor of 1. An unchanged step, or any change while the arrows
    /// are moving, is dropped. The step then sets the label ("40%"), the controller amount and the
    /// cost.
    /// </summary>
    void SetSlideValue(int index, float value, bool userOtherData = false)
    {
        if (slideItemList[index].isMoving)
            return;

		int newValue = 0;
		if (userOtherData) {
			newValue = Mathf.FloorToInt (value * 10);
		} else {
			newValue = (int)Math.Ceiling (value * 10);
		}
        if (newValue < 1)
            newValue = 1;
        if (newValue == slideItemList[index].percentIndex)
            return;

        bool add = (newValue - slideItemList[index].percentIndex > 0);
        if (slideItemList[index].sliderMove != null)
        {
            CoroutineManager.Instance.StopCoroutine(slideItemList[index].sliderMove);
        }
        slideItemList[index].sliderMove = CoroutineManager.Instance.StartCoroutine(SliderItemMove(index, newValue, add));
        // The percent bubble shows only for slider drags, not for presets.
        slideItemList[index].percentObj.SetActive(!userOtherData);

        TranslationConfig temp = DataCenter.Instance.GetConfigData<TranslationConfig>(78047);
        if (temp != null)
            temp.SetText(slideItemList[index].percentText, "" + newValue * 10 + "%");
        slideItemList[index].percentIndex = newValue;

		// Step 1 gives 50 and step 10 gives 950; index 0, 1 and 2 are goods, fuel and steel.
		int userNum = 50 + 100 * (newValue - 1);
		userNum = Mathf.Max (userNum, 50);

		if (index == 0) {
			controller.GoodNum = userNum;
		} else if (index == 1) {
			controller.FuelNum = userNum;
		} else if (index == 2) {
			controller.SteelNum = userNum;
		}
        SetCostNum();
    }

    /// <summary>
    /// Arrow k is shown when the step is above k. Going from step 3 to 6 shows arrows 3, 4 and 5,
    /// and going from 6 to 2 hides arrows 5 down to 2, one every 0.05 s. Arrow 0 is never changed
    /// here.
    /// </summary>
    IEnumerator SliderItemMove(int index, int num, bool add)
    {
        Debug.Log("index:::" + index + "num:::" +num+"add:::"+add);
        slideItemList[index].isMoving = true;
        if (add)
        {
            for (int i = slideItemList[index].percentIndex; i < num; i++)
            {
                slideItemList[index].gridList[i].SetActive(true);
                yield return StaticCoroutine.WaitForSecond(0.05f);
            }
        }
        else
        {
            for (int i = slideItemList[index].percentIndex - 1; i >= num; i--)
            {
                slideItemList[index].gridList[i].SetActive(false);
                yield return StaticCoroutine.WaitForSecond(0.05f);
            }
        }
        slideItemList[index].isMoving = false;

        yield return null;
    }

    void OnClickSlideDown(PointerEventData data)
    {
        UDebug.Log("OnClickSlideDown!!!!!!!" + data.pointerPress.transform.parent.name);
    }

    /// <summary>
    /// pointerDrag is the Slider; its grandparent "icon1" to "icon3" gives the index from its last
    /// character.
    /// </summary>
    void OnClickSlideUp(PointerEventData data)
    {
        if (isPlayText2Anim)
            return;

        string name = data.pointerDrag.transform.parent.parent.name;
        int index = int.Parse(name.Substring(name.Length - 1, 1)) - 1;
        slideItemList[index].percentObj.SetActive(false);
    }

    /// <summary>
    /// The clicked object is "bg1" to "bg3"; its last digit picks the slider whose visibility is
    /// toggled.
    /// </summary>
    void OnItemClicked(PointerEventData data)
    {
        if (isPlayText2Anim)
            return;
        string name = data.pointerPress.transform.name;
        int index = int.Parse(name.Substring(name.Length - 1, 1)) - 1;
        slideItemList[index].obj.SetActive(!slideItemList[index].obj.activeSelf);
        slideItemList[index].openSlider = !slideItemList[index].openSlider;
    }

    void RecordClicked(PointerEventData eventData)
    {
        if (isPlayText2Anim)
            return;
        CommonBuildRecord.Instance.InitRecordUI(thisGameObject.transform, 1);
    }

    /// <summary>
    /// The build button is refused while slots are animating, when nothing is picked, or while a
    /// request is already pending.
    /// </summary>
    void BuildClicked(PointerEventData eventData)
    {
        if (imgArrCoroutine != null) {
            Debug.Log ("正在播放动画");
            return;
        }

        int tNum = GetImgState2Num();
        if (tNum <= 0)
        {
            return;
        }
        UDebug.Log("isPlayText2Anim::" + isPlayText2Anim);
        if (isPlayText2Anim)
            return;

		NewVersionVoiceInfo voiceInfo = NewVersionVoiceInfo.Instance.GetNewVersionVoiceInfo (EnumUIVoice.ResearchBuildClickBtnVoice);
		EventCenter.Instance.SendEvent (EnumEventType.NewVersionVoice, voiceInfo);

        int paperValue = UserManager.Instance.GetResouceAmount(5001);
        // Each picked slot costs one unit of item 5001; a forced guide skips this check and the
        // resource check below.
        if (paperValue >= tNum || GuideController.Instance.IsInForceGuide)
        {
			int cur_good = UserManager.Instance.GetResouceAmount(EnumItemType.Money);
			int cur_fuel = UserManager.Instance.GetResouceAmount(EnumItemType.Oil);
			int cur_steel = UserManager.Instance.GetResouceAmount(EnumItemType.Steel);

			bool isHasResource = (cur_good > 0 && cur_fuel > 0 && cur_steel > 0);
			bool isResourceOk = (controller.GoodNum * tNum <= cur_good && controller.FuelNum * tNum <= cur_fuel && controller.SteelNum * tNum <= cur_steel);

			// && binds tighter than ||, so the forced guide alone is enough to send.
			if (isHasResource && isResourceOk || GuideController.Instance.IsInForceGuide)
            {
				textAnim2Obj.SetActive(false);
				// Locks the panel until the server answer calls BuildSuccess or BuildFailed.
				isPlayText2Anim = true;

				ship_build_req_info shipInfo = new ship_build_req_info();
				shipInfo.gold = controller.GoodNum * tNum;
				shipInfo.fuel = controller.FuelNum * tNum;
				shipInfo.material = controller.SteelNum * tNum;

				// Picked slots are collected in ascending order. The array length equals the
				// picked count, so every entry is filled.
				short[] slotNos = new short[tNum];
				int index = 0;
				for (int i = 0; i < slotArr.Count; i++)
				{
					if (slotArr [i + 1] == 2) {
						slotNos [index] = (short)(i + 1);
						index++;
					}
				}
				shipInfo.slotNolist = slotNos;
				DockBuildUI.Instance.SendWarShipBuildListReq (shipInfo);

				Dictionary<string, object> data = new Dictionary<string, object>();
				data.Add("Food", controller.GoodNum*tNum);
				data.Add("Fuel", controller.FuelNum*tNum);
				data.Add("Steel", controller.SteelNum*tNum);
				// The analytics event reports the same totals sent in the request.
				AnalyseManager.OnEvent("ShipBuild", data);
            }
			else
			{
				string showText = DataCenter.Instance.GetConfigData<TranslationConfig>(50017).text;
				ShowTipsUI.Instance.ShowTips (showText, 1);
			}
        }
        else
        {
			string numMaxInfo = null;
			numMaxInfo = DataCenter.Instance.GetConfigData<TextConfig>(1224).text;
			ShowTipsUI.Instance.ShowTips (numMaxInfo, 1);
        }
    }

    /// <summary>
    /// On success the panel refreshes the paper count, unlocks and returns to the previous UI.
    /// </summary>
    public void BuildSuccess()
    {
        UpdateRes();
        isPlayText2Anim = false;
        UIManager.Instance.Backward();
    }

	/// <summary>
	/// On failure the panel stays open and unlocks, keeping the current picks.
	/// </summary>
	public void BuildFailed()
	{
		isPlayText2Anim = false;
		textAnim2Obj.SetActive(false);
	}

    void OnCloseClicked(PointerEventData eventData)
    {
        if (isPlayText2Anim)
            return;
        UIManager.Instance.Backward();
    }
}
