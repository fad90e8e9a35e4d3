/*
 * Drives the dormitory interaction panel for the controller's current ship: a header with name,
 * level and a favor bar, two tab buttons on the left and two content groups on the right (clothes
 * at index 0, gifts at index 1). OnLoad wires the tabs and the recycled scroll lists. OnVisible
 * rebuilds both lists, restarts the entry tweens, refreshes the header without animation and
 * leaves no tab selected. A gift cell sends one item to the current ship and remembers the clicked
 * cell so RefeshCurrentGiftItem can update its count afterwards. Show and OnDisVisible turn the UI
 * blur on and off as a pair.
 */
using System;
using System.Collections.Generic;
using Game.UI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using NetProto.Proto;
using DG.Tweening;
using Game.Config;

public class DormitoryInterUI : UIBase<DormitoryInterUI>
{
	private DormitoryInterUIController controller;
	private DOTweenAnimation interButtonTweenAnimation;
	private DOTweenAnimation interGroupTweenAnimation;
	private DOTweenAnimation titleTweenAnimation;

	private Text nameText;
	private Text levelText;
	private Text fravNameText;
	private Text fravValueText;
	private Image fravImage;
	private Image fravValueImage;
	/// <summary>
	/// Values kept from the last RefeshShipInfo. lastPercent and lastCurrent are the tweened values
	/// behind the bar and its text, and lastMax is compared against the next call's current value.
	/// </summary>
	private Sprite lastSrite;
	private float lastPercent;
	private string lastText;
	private string lastLine;
	private string lastAction;
	private float lastCurrent;
	private int lastMax;

    private List<InterButton> interButtons=new List<InterButton>(); 
    private List<InterGroup> interGroups=new List<InterGroup>();

	private List<GiftItem> giftItemList = new List<GiftItem>(); 
	private List<ClothItem> clothItemList = new List<ClothItem>(); 
	public DormitoryInterUI() { }

	public override string ComponentName
	{
		get { return "DormitoryInterUI"; }
	}

	public override EnumUIType ComponentType
	{
		get { return EnumUIType.Camp; }
	}

	
	protected override string ComponentPath
	{
		get { return "DormitoryInterUI"; }
	}

	public override void SetController(Controller c)
	{
		controller = c as DormitoryInterUIController;
	}

	protected override void OnLoad()
	{
		nameText = GetUIObject("ShipInfo/name").GetComponent<Text>();
		levelText = GetUIObject("ShipInfo/Lv").GetComponent<Text>();
		fravNameText = GetUIObject("ShipInfo/close/txt").GetComponent<Text>();
		fravValueText = GetUIObject("ShipInfo/close/num").GetComponent<Text>();
		fravImage = GetUIObject("ShipInfo/close/icon").GetComponent<Image>();
		fravValueImage = GetUIObject("ShipInfo/close/bloodbg/blood").GetComponent<Image>();
		titleTweenAnimation = GetUIObject("ShipInfo").GetComponent<DOTweenAnimation>();



		interButtonTweenAnimation = GetUIObject("left").GetComponent<DOTweenAnimation>();
		interGroupTweenAnimation = GetUIObject("Right").GetComponent<DOTweenAnimation>();


		// Element order sets the tab mapping: button and group 0 are clothes, 1 are gifts, and
		// ChangeInterContent pairs them by equal index.
		interButtons  = new List<InterButton>() { new InterButton(GetUIObject("left/1")), new InterButton(GetUIObject("left/2")) };
        interGroups = new List<InterGroup>() { new InterGroup(GetUIObject("Right/Clothes")), new InterGroup(GetUIObject("Right/Gifts")) };


		// Each tab restarts the right-side tween before switching, so the content animates in on
		// every click.
		EventTriggerListener.Get(interButtons[0].root).onClick = delegate(PointerEventData go){
			interGroupTweenAnimation.DORestart();
			ChangeInterContent(0);

		};
		EventTriggerListener.Get(interButtons[1].root).onClick = delegate(PointerEventData go)
		{
			interGroupTweenAnimation.DORestart();
			ChangeInterContent(1);
		};


		// Prefab names and per-cell callbacks are set here, before InitGiftList or InitClothList
		// calls Init on these scroll views.
		interGroups[0].warpContent.goItemPrefab = "DormClothItem";
        interGroups[1].warpContent.goItemPrefab = "DormGiftItem";

		interGroups[0].warpContent.onInitializeItem = RefeshClothItem;
        interGroups[1].warpContent.onInitializeItem = RefeshGiftItem;
	}

	protected override void OnVisible()
	{
		// Spacing is set before InitGiftList so the gift cells are laid out with it.
		interGroups[1].warpContent.cellHeightSpace= -350;
		InitGiftList();
		InitClothList();
		interButtonTweenAnimation.DORestart();
		interGroupTweenAnimation.DORestart();
		
		RefeshShipInfo(false);

        // -1 matches no tab, so every button is deselected and both groups stay hidden until a tab
        // is clicked.
        ChangeInterContent(-1);
		titleTweenAnimation.DORestart();
	}

	public void Show()
	{
		UIManager.Instance.SetBlurActive(true);
		SetVisible(true, (int)EnumDepth.DEPTH_1);

	}

	/// <summary>
	/// Gets favor data for the current ship from the controller and fills the header. With tween
	/// true, the bar fill and the current/max text animate over 3 seconds from their last values;
	/// otherwise they jump straight to the new ones.
	/// </summary>
	public void RefeshShipInfo(bool tween)
	{
		int max;
		WarShipProfile shipProfile = Singleton<UserManager>.Instance.GetShipData(controller.CurrentShipId);
		Sprite sprite;
		float percent;
		string action;
		string line;
		float current;
		TranslationConfig fravName;
		controller.GetFravInfo(shipProfile.InstanceId, shipProfile.ConfigId, out sprite, out percent, out fravName, out line, out action, out current, out max);
		lastSrite = sprite;
		lastLine = line;
		lastAction = action;

		TranslationConfig textConfig = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11022503);
		if (textConfig != null)
		{
			textConfig.SetText(fravNameText, fravName.text);
		}


		fravImage.sprite = sprite;
		TranslationConfig nameConfig = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(78130);
		nameConfig.SetText(nameText, shipProfile.UnitName);
		TranslationConfig levelConfig = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(78131);
		levelConfig.SetText(levelText, shipProfile.Level);

		// When the new value exceeds the previous maximum, both animated values restart from zero.
		// For example, lastMax 100 and current 120 fill the bar from empty rather than from its
		// old level. lastMax is updated only after this check.
		if (current > lastMax)
		{
			lastCurrent = 0;
			lastPercent = 0;
		}

		lastMax = max;
		if (tween)
		{

			// The tween writes lastPercent and the update callback copies it into the image, so a
			// later call starts from wherever this animation reached.
			DOTween.To(() => lastPercent, x => lastPercent = x, percent, 3f).OnUpdate(delegate()
			{
				fravValueImage.fillAmount = lastPercent;
			});
			TranslationConfig fillAmountConfig = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(78132);

			DOTween.To(() => lastCurrent, x => lastCurrent = x, current, 3f).OnUpdate(delegate()
			{
				// The text shows the animated value truncated to an int, with max captured from
				// this call.
				fillAmountConfig.SetText(fravValueText, (int)lastCurrent, max);
			});
		}
		else
		{
			lastPercent = percent;
			fravValueImage.fillAmount = lastPercent;
			lastCurrent = current;
			TranslationConfig fillAmountConfig = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(78132);
			fillAmountConfig.SetText(fravValueText, (int)lastCurrent, max);
		}

	}

	protected override void OnDisVisible()
	{
		UIManager.Instance.SetBlurActive(false);
	}


	protected override void OnUnLoad()
	{
	}



	/// <summary>
	/// The scroll view calls this for each cell it initializes. dataIndex indexes the user's gift
	/// id list, and that id looks up both the item config and the dorm gift config for the favor
	/// and exp values. A new GiftItem wraps the cell on every call and is appended to giftItemList.
	/// </summary>
	private void RefeshGiftItem(GameObject go, int dataIndex, int realIndex)
	{
		List<uint> giftIds = Singleton<UserManager>.Instance.GetItemGift();
        uint giftId = giftIds[dataIndex];
		ItemConfig itemConfig = Singleton<DataCenter>.Instance.GetConfigData<ItemConfig>((int)giftId);
		DormGiftConfig dormConfig = Singleton<DataCenter>.Instance.GetConfigData<DormGiftConfig>((int)giftId);
		int owned = Singleton<UserManager>.Instance.GetResouceAmount(itemConfig.id);
		string name = itemConfig.itemName;
		string icon = itemConfig.icon;
		string des = itemConfig.itemDes;

		GiftItem giftItem = new GiftItem(go);
        giftItem.giftId = giftId;

		TranslationConfig nameConfig = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11014106);
		nameConfig.SetText(giftItem.nameText, name);

		TranslationConfig numConfig = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11014105);
		numConfig.SetText(giftItem.numText, owned);
		giftItem.iconImage.sprite = Summoner.AssetManager.LoadSpriteSync(itemConfig.icon);
		TranslationConfig fravConfig = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11014107);
		fravConfig.SetText(giftItem.fravText, dormConfig.favorValue);
		TranslationConfig levelNConfig = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11014108);
		levelNConfig.SetText(giftItem.levelText, dormConfig.expValue);
		giftItemList.Add(giftItem);
		// Clicking records the cell for RefeshCurrentGiftItem, then sends one unit of this gift to
		// the current ship.
		PointerEventTrigger.Get(giftItem.button).onClick = delegate(PointerEventData g)
		{

			currentGiftItem = giftItem;
            controller.Send_GiveGift(controller.CurrentShipId, new gift_info[] { new gift_info() { tid = giftId, quanity = 1 }});


		};
	}

	private void RefeshClothItem(GameObject go, int dataIndex, int realIndex)
	{
		
	}

	
	/// <summary>
	/// Recycles the gift cells, then rebuilds the scroll view for the current gift count; the empty
	/// placeholder and the scroll view are toggled so exactly one of them shows.
	/// </summary>
	public void InitGiftList()
	{
		giftItemList.Clear();
		int giftCount= Singleton<UserManager>.Instance.GetItemGift().Count;
		interGroups[1].warpContent.Recycle();
		interGroups[1].warpContent.Init(giftCount);
		interGroups[1].emptyGO.SetActive(giftCount <= 0);
		interGroups[1].contentGO.SetActive(giftCount > 0);
	}

	public void InitClothList()
	{
        clothItemList.Clear();
		interGroups[0].warpContent.Recycle();
		int clothCount = 0;
		// Init runs only for a positive count; at zero the recycled view stays empty and the
		// placeholder shows.
		if (clothCount > 0)
		{
			interGroups[0].warpContent.Init(clothCount);
		}
		interGroups[0].emptyGO.SetActive(clothCount <= 0);
		interGroups[0].contentGO.SetActive(clothCount > 0);
	}


	private GiftItem currentGiftItem;
	/// <summary>
	/// Updates the last clicked gift cell from the owned amount. At zero the whole list is rebuilt
	/// from GetItemGift; otherwise only its count text is rewritten, as a bare number.
	/// </summary>
	public void RefeshCurrentGiftItem()
	{
		if (currentGiftItem != null)
		{
			int owned = Singleton<UserManager>.Instance.GetResouceAmount(currentGiftItem.giftId);
			if (owned == 0)
			{
				InitGiftList();
			}
			else
			{
				currentGiftItem.numText.text = owned.ToString();
			}

		}

	}


	/// <summary>
	/// Selects the tab at index and shows only its group. A button's change animation plays forward
	/// when selected and backward when deselected, and the select flag stops it replaying for a
	/// button already in that state.
	/// </summary>
	public void ChangeInterContent(int index)
	{
		for (int i = 0; i < interButtons.Count; i++)
		{
			if (i == index)
			{
				if (interButtons[i].select == false)
				{
					Util.PlayStartOrBackAnimation(interButtons[i].animation, "dorm_leftBtn_change", false);
					interButtons[i].select = true;
				}
			}
			else
			{
				if (interButtons[i].select == true)
				{
					Util.PlayStartOrBackAnimation(interButtons[i].animation, "dorm_leftBtn_change", true);
					interButtons[i].select = false;
				}

			}
		}
		for (int i = 0; i < interGroups.Count; i++)
		{
			interGroups[i].root.SetActive(i==index);
		}
	}
}

/// <summary>
/// One gift cell, with its widgets resolved by child path under the cell root; RefeshGiftItem sets
/// giftId.
/// </summary>
public class GiftItem
{
	public GameObject button;
	public GameObject root;
	public Image iconImage;
	public Text nameText;
	public Text numText;
	public Text fravText;
	public Text levelText;
	public uint giftId;

    public GiftItem() { }
    public GiftItem(GameObject root) 
    {

        this.root = root;
        iconImage = root.transform.Find("gift/item/icon/icom").GetComponent<Image>();
        nameText = root.transform.Find("gift/item/name").GetComponent<Text>();
        numText = root.transform.Find("gift/item/icon/num").GetComponent<Text>();
        button = root.transform.Find("gift").gameObject;
        fravText = root.transform.Find("gift/item/num").GetComponent<Text>();
        levelText = root.transform.Find("gift/item/addlvNum").GetComponent<Text>();
    }
}

public class ClothItem
{
	public GameObject button;
	public GameObject root;
	public Image iconImage;
	public Text name1Text;
	public Text name2Text;
	public int clothId;

    public ClothItem() { }
    public ClothItem(GameObject root)
    {

        this.root = root;
        iconImage = root.transform.Find("clothes/item/icon/icom").GetComponent<Image>();
        name1Text = root.transform.Find("clothes/item/name1").GetComponent<Text>();
        name2Text = root.transform.Find("clothes/item/name2").GetComponent<Text>();
        button = root.transform.Find("clothes").gameObject;
    }
}

/// <summary>
/// A left-side tab; select records whether its change animation was last played forward.
/// </summary>
public class InterButton
{
    public bool select;
    public GameObject root;
    public Animation animation;

    public InterButton(GameObject root)
    {
        this.root = root;
        animation = root.GetComponent<Animation>();
    }
}

/// <summary>
/// One right-side content group: a placeholder for the empty case and a scroll view whose
/// UIWarpContent builds the cells.
/// </summary>
public class InterGroup
{
    public GameObject root;
    public GameObject emptyGO;
    public GameObject contentGO;
    public UIWarpContent warpContent;

    public InterGroup(GameObject root)
    {
        this.root = root;
        emptyGO = root.transform.Find("Content/empty").gameObject;
        contentGO = root.transform.Find("Content/Scroll View").gameObject;
        warpContent = root.transform.Find("Content/Scroll View").GetComponent<UIWarpContent>();
    }
}
