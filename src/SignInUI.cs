/*
 * Runs the daily sign-in panel, which has a grid of day cells and a cumulative-reward section.
 * OnLoad wraps each child of ItemGroup in a SignInItem. On each show, InitSignInList styles the
 * cells from controller.SignInList and InitRewardUI fills the reward section from
 * SignInUIController. The panel then sends a check-in request if today is not yet signed.
 * ReceiveSignIn records today's entry in UserManager, redraws both parts and reports an analytics
 * event. SetController must run before the panel is shown, because InitSignInList reads
 * controller. Pressing a cell or the reward icon shows a tip, and releasing hides it.
 */
using System;
using System.Collections.Generic;
using Game.SDK.Analyse;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Game.UI;
using Game.Config;
using Summoner;
using Game.Event;
using NetProto;
using NetProto.Api;
using NetProto.Proto;
using Game;
using Manager;

public class SignInUI : UIBase<SignInUI>
{
	/// <summary>
	/// Assigned by SetController with an "as" cast, so it is null if another Controller type is
	/// passed.
	/// </summary>
	private SignInUIController controller;

	private Text SignInDays;
	private Text calculateDays;
	private Text Number;
	private Image RewardIcon;
	private Image RewardRole;
	private Image havegetI;
	private GameObject ItemGroup;
	/// <summary>
	/// One wrapper per ItemGroup child, in child order; entry i displays SignInList[i].
	/// </summary>
	private List<SignInItem> itemGropList = new List<SignInItem>();
	/// <summary>
	/// Last day number requested through SignInButton.
	/// </summary>
	private int curSelectDay;

	public override string ComponentName
	{
		get
		{
			return "SignInUI";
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
			return "SignInUI";
		}
	}

	protected override void OnVisible()
	{
		InitSignInList();
		InitRewardUI();
		// The check-in request goes out only when today is not already signed, after the panel has
		// been drawn from the current data.
		if (!SignInUIController.IsCurrentDaySignIn())
		{
			PS_NET_SignIn();
		}
	}

	protected override void OnDisVisible()
	{
	}

	public override void SetController(Controller c)
	{
		controller = c as SignInUIController;
	}

	protected override void OnLoad()
	{
		thisTransform.localScale = new Vector3(1f, 1f, 1f);
		Transform transform = thisTransform;
		ItemGroup = GetUIObject(transform, "ItemRewardGroup/ItemGroup");
		SignInDays = GetUIObject(transform, "BgBottom/SignInReward/ButtnBg/SignInDays").GetComponent<Text>();
		calculateDays = GetUIObject(transform, "BgBottom/SignInReward/calculateDays").GetComponent<Text>();
		RewardIcon = GetUIObject(transform, "BgBottom/SignInReward/ButtnBg/RewardIconBg/RewardIcon").GetComponent<Image>();
		RewardRole = GetUIObject(transform, "BgBottom/SignInReward/ButtnBg/RewardIconBg/RewardRoleMask/RewardRole").GetComponent<Image>();
		havegetI = GetUIObject(transform, "BgBottom/SignInReward/ButtnBg/RewardIconBg/havegetI").GetComponent<Image>();
        Number = GetUIObject(transform, "BgBottom/SignInReward/ButtnBg/RewardIconBg/Number").GetComponent<Text>();
		
		
			// Cleared first so a repeated OnLoad does not double the cells.
			itemGropList.Clear();
		for (int i = 0; i < ItemGroup.transform.childCount; i++)
		{
			SignInItem item = new SignInItem(ItemGroup.transform.GetChild(i));
			itemGropList.Add(item);
		}
	}

	public void OpenUI(Transform form)
	{
		SetVisible(true, 0);
		thisTransform.SetParent(form);
	}

	/// <summary>
	/// The returned callback ignores its int argument. It reparents the panel under form and zeroes
	/// the offsets so the rect's edges sit on its anchors. Scale is reset because SetParent keeps
	/// world scale by default, which can change local scale.
	/// </summary>
	public Action<int> OpenAction(Transform form)
	{
		return delegate
		{
			OpenUI(form);
			RectTransform rect = thisTransform.GetComponent<RectTransform>();
			rect.offsetMax = Vector3.zero;
			rect.offsetMin = Vector3.zero;
			thisTransform.localScale = new Vector3(1f, 1f, 1f);
		};
	}

	/// <summary>
	/// Reparents under form before hiding.
	/// </summary>
	public Action CloseAction(Transform form)
	{
		return delegate
		{
			thisTransform.SetParent(form);
			SetVisible(false, 0);
		};
	}

	public void InitSignInList()
	{
		List<SignInInfo> signInList = controller.SignInList;
		int currentDay = SignInUIController.CurrentDay;
		TranslationConfig configData = DataCenter.Instance.GetConfigData<TranslationConfig>(11022020);
		// Cells beyond the length of SignInList are hidden; the others are restyled from their
		// entry.
		for (int i = 0; i < itemGropList.Count; i++)
		{
			if (i < signInList.Count)
			{
				itemGropList[i].Trans.gameObject.SetActive(true);
				if (configData != null)
				{
					configData.SetText(itemGropList[i].Text_number, signInList[i].reward.itemcnt.ToString());
				}
				ItemConfig configData2 = DataCenter.Instance.GetConfigData<ItemConfig>(signInList[i].reward.itemid);
				if (configData2 != null)
				{
					// Items whose UseType contains Use are drawn as a box, with a background
					// picked by quality ("box_colour" + quality) from the ShopBox sprites. Other
					// items show their big icon, in the masked role image when isSpecial is set
					// and in the plain resource image otherwise.
					if (configData2.UseType.Count > 0 && configData2.UseType.Contains(EnumItemUseType.Use))
					{
						itemGropList[i].boxBgImg.sprite = AssetManager.FetchSpriteSync("ShopBox", "box_colour" + configData2.quality);
						itemGropList[i].boxImg.sprite = AssetManager.FetchSpriteSync("ShopBox", configData2.icon);
						itemGropList[i].boxBgImg.gameObject.SetActive(true);
						itemGropList[i].rewardResourceImg.gameObject.SetActive(false);
						itemGropList[i].shipMaskImg.gameObject.SetActive(false);
					}
					else
					{
						bool isSpecial = false;
						Sprite itemBigIcon = CommonFunction.GetItemBigIcon(signInList[i].reward.itemid, out isSpecial);
						itemGropList[i].boxBgImg.gameObject.SetActive(false);
						if (isSpecial)
						{
							itemGropList[i].shipMaskImg.sprite = itemBigIcon;
							itemGropList[i].shipImg.sprite = itemBigIcon;
							itemGropList[i].shipMaskImg.gameObject.SetActive(true);
							itemGropList[i].rewardResourceImg.gameObject.SetActive(false);
						}
						else
						{
							itemGropList[i].rewardResourceImg.sprite = itemBigIcon;
							itemGropList[i].shipMaskImg.gameObject.SetActive(false);
							itemGropList[i].rewardResourceImg.gameObject.SetActive(true);
						}
					}
				}
				int itemStars = CommonFunction.GetItemStars(signInList[i].reward.itemid);
				SetIconBgByStar(itemGropList[i].iconbg, itemStars);
				// Press shows the tip and release hides it.
				PointerEventTrigger.Get(itemGropList[i].iconbg.gameObject).onDown = OnClickShowTips;
				PointerEventTrigger.Get(itemGropList[i].iconbg.gameObject).onUp = OnClickCloseTips;
				// There are three states. A signed day shows done and the highlight at half alpha.
				// A cell whose index is below currentDay % 28 shows the highlight and unSignIn at
				// half alpha. Any later cell is shown at full alpha. For example, currentDay 30
				// gives 30 % 28 = 2, so cells 0 and 1 take the middle state if unsigned.
				if (SignInUIController.GetDayIsSignIn(signInList[i].id))
				{
					itemGropList[i].done.gameObject.SetActive(true);
					itemGropList[i].HLImg.gameObject.SetActive(true);
					itemGropList[i].unSignIn.gameObject.SetActive(false);
					SetAlpha(itemGropList[i], 0.5f);
				}
				else if (i < currentDay % 28)
				{
					itemGropList[i].HLImg.gameObject.SetActive(true);
					itemGropList[i].unSignIn.gameObject.SetActive(true);
					SetAlpha(itemGropList[i], 0.5f);
				}
				else
				{
					itemGropList[i].done.gameObject.SetActive(false);
					itemGropList[i].unSignIn.gameObject.SetActive(false);
					itemGropList[i].HLImg.gameObject.SetActive(false);
					SetAlpha(itemGropList[i], 1f);
				}
				// Both tag sprites are looked up by the sign-in entry id, not the item id. A null
				// result hides that tag.
				Sprite airTypeSprite = CommonFunction.GetAirTypeSprite(signInList[i].id);
				Sprite weaponTagSprite = CommonFunction.GetWeaponTagSprite(signInList[i].id);
				itemGropList[i].typeGO.SetActive(weaponTagSprite != null);
				itemGropList[i].typeImage.sprite = weaponTagSprite;
				itemGropList[i].airTypeImage.gameObject.SetActive(airTypeSprite != null);
				itemGropList[i].airTypeImage.sprite = airTypeSprite;
			}
			else
			{
				itemGropList[i].Trans.gameObject.SetActive(false);
			}
		}
	}

	public void InitRewardUI()
	{
		// Uses only the first entry of the current reward list and the first item in it.
		List<IConfig> curTypeRewardList = SignInUIController.GetCurTypeRewardList();
		CheckInRewardConfig checkInRewardConfig = curTypeRewardList[0] as CheckInRewardConfig;
		ItemConfig configData = DataCenter.Instance.GetConfigData<ItemConfig>(checkInRewardConfig.itemList[0].itemid);
		bool isSpecial = false;
		Image image;
		Sprite sprite = CommonFunction.GetItemBigIcon(checkInRewardConfig.itemList[0].itemid, out isSpecial);
		// Special items show in the role image under its mask parent; others use the plain icon.
		// The chosen image receives the press handlers and dimming below.
		if (!isSpecial)
		{
			RewardIcon.sprite = sprite;
			image = RewardIcon;
			RewardRole.transform.parent.gameObject.SetActive(false);
			RewardIcon.gameObject.SetActive(true);
		}
		else
		{
			RewardRole.sprite = sprite;
			image = RewardRole;
			RewardIcon.gameObject.SetActive(false);
			RewardRole.transform.parent.gameObject.SetActive(true);
		}
		TranslationConfig configData2 = DataCenter.Instance.GetConfigData<TranslationConfig>(78026);
		if (configData2 != null)
		{
			configData2.SetText(Number, checkInRewardConfig.itemList[0].itemcnt.ToString());
		}
		// The signed-day count comes from UserManager's list, so entries added by ReceiveSignIn
		// show up here on the next redraw.
		int count = Singleton<UserManager>.Instance.SignInDaysArrayList.Count;
		string text = DataCenter.Instance.GetConfigData<TranslationConfig>(66103).text;
		SignInDays.text = string.Format(text, checkInRewardConfig.condition.ToString());
		TranslationConfig configData3 = DataCenter.Instance.GetConfigData<TranslationConfig>(11022021);
		if (configData3 != null)
		{
			configData3.SetText(calculateDays, count.ToString());
		}
		havegetI.gameObject.SetActive(SignInUIController.CheckIsDrawReward());
		PointerEventTrigger.Get(image.gameObject).onDown = OnClickShowTip;
		PointerEventTrigger.Get(image.gameObject).onUp = OnClickCloseTips;
		// Once the reward is drawn, the icon dims to 0.3 alpha and the received mark shows.
		if (SignInUIController.CheckIsDrawReward())
		{
			image.color = new Color(1f, 1f, 1f, 0.3f);
		}
		else
		{
			image.color = new Color(1f, 1f, 1f, 1f);
		}
	}

	public void OnClickShowTips(PointerEventData data)
	{
		OldVersionVoiceInfo oldVersionVoiceInfo = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("UI_Click", "Ingame_Ship", null, null, null, false, false, 1);
		Singleton<EventCenter>.Instance.SendEvent(EnumEventType.OldVersionVoice, oldVersionVoiceInfo);
		GameObject selectedObject = data.selectedObject;
		Vector3 position = new Vector3(selectedObject.transform.localPosition.x - 200f, selectedObject.transform.localPosition.y + 50f, 0f);
		string name = selectedObject.transform.parent.name;
		// The day is parsed from the parent's name, starting at character index 10. It is 1-based,
		// hence day - 1 when indexing SignInList.
		string text = name.Substring(10);
		int day = int.Parse(text);
		int itemid = controller.SignInList[day - 1].reward.itemid;
		int itemStars = CommonFunction.GetItemStars(itemid);
		bool isSpecial = false;
		// Called only to obtain isSpecial; the sprite is discarded. Special items pass a star
		// count to the tip, others pass false.
		CommonFunction.GetItemSmallIcon(itemid, out isSpecial);
		if (isSpecial)
		{
			AccessoriesTipsUI.Instance.ShowTipsInfo(itemid, selectedObject.transform.parent, position, itemStars);
		}
		else
		{
			AccessoriesTipsUI.Instance.ShowTipsInfo(itemid, selectedObject.transform.parent, position, false);
		}
	}

	/// <summary>
	/// Tip for the cumulative reward. It is placed 300 left and 80 below the pressed object, and
	/// shown only when the reward list is not empty.
	/// </summary>
	public void OnClickShowTip(PointerEventData data)
	{
		OldVersionVoiceInfo oldVersionVoiceInfo = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("UI_Click", "Ingame_Ship", null, null, null, false, false, 1);
		Singleton<EventCenter>.Instance.SendEvent(EnumEventType.OldVersionVoice, oldVersionVoiceInfo);
		GameObject selectedObject = data.selectedObject;
		Vector3 position = new Vector3(selectedObject.transform.localPosition.x - 300f, selectedObject.transform.localPosition.y - 80f, 0f);
		List<IConfig> curTypeRewardList = SignInUIController.GetCurTypeRewardList();
		if (curTypeRewardList.Count > 0)
		{
			CheckInRewardConfig checkInRewardConfig = curTypeRewardList[0] as CheckInRewardConfig;
			int itemStars = CommonFunction.GetItemStars(checkInRewardConfig.itemList[0].itemid);
			bool isSpecial = false;
			CommonFunction.GetItemSmallIcon(checkInRewardConfig.itemList[0].itemid, out isSpecial);
			if (isSpecial)
			{
				AccessoriesTipsUI.Instance.ShowTipsInfo(checkInRewardConfig.itemList[0].itemid, selectedObject.transform.parent, position, itemStars);
			}
			else
			{
				AccessoriesTipsUI.Instance.ShowTipsInfo(checkInRewardConfig.itemList[0].itemid, selectedObject.transform.parent, position, false);
			}
		}
	}

	/// <summary>
	/// Hides the tip on release whichever object was pressed.
	/// </summary>
	public void OnClickCloseTips(PointerEventData data)
	{
		GameObject selectedObject = data.selectedObject;
		AccessoriesTipsUI.Instance.HideTipsInfo();
	}

	public void DrawRewardButton(PointerEventData data)
	{
	}

	public void SignInButton(PointerEventData data)
	{
		string name = data.pointerPress.transform.name;
		// The pressed object's name must be a plain integer day, or int.Parse throws.
		curSelectDay = int.Parse(name);
		PS_NET_SupSignIn(curSelectDay);
	}

	public void SetIconBgByStar(Image image, int star)
	{
		// The background is chosen by star count. For example, 3 stars loads "com_6sebg03".
		image.sprite = AssetManager.LoadSpriteSync("com_6sebg0" + star);
	}

	/// <summary>
	/// Changes only the alpha and keeps each color's RGB. At full alpha, numbg keeps a fixed
	/// 0.5019608 alpha instead of 1.
	/// </summary>
	private void SetAlpha(SignInItem item, float alpha)
	{
		item.iconbg.color = new Color(item.iconbg.color.r, item.iconbg.color.g, item.iconbg.color.b, alpha);
		item.rewardResourceImg.color = new Color(item.rewardResourceImg.color.r, item.rewardResourceImg.color.g, item.rewardResourceImg.color.b, alpha);
		item.Text_number.color = new Color(item.Text_number.color.r, item.Text_number.color.g, item.Text_number.color.b, alpha);
		if (alpha == 1f)
		{
			item.numbg.color = new Color(item.numbg.color.r, item.numbg.color.g, item.numbg.color.b, 0.5019608f);
		}
		else
		{
			item.numbg.color = new Color(item.numbg.color.r, item.numbg.color.g, item.numbg.color.b, alpha);
		}
		item.HLImg.color = new Color(item.HLImg.color.r, item.HLImg.color.g, item.HLImg.color.b, alpha);
	}

	public void PS_NET_SignIn()
	{
		// The check-in request carries an empty payload.
		null_struct proto_object = new null_struct();
		NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.user_check_in_req, proto_object);
	}

	public void ReceiveSignIn()
	{
		int currentDay = SignInUIController.CurrentDay;
		// Appends today's entry id to the shared signed-day list before redrawing, so the redraw
		// includes today.
		int id = SignInUIController.GetSomeDayData(currentDay).id;
		Singleton<UserManager>.Instance.SignInDaysArrayList.Add(id);
		InitSignInList();
		InitRewardUI();
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		// The analytics key names the day. For example, day 5 sends {"day5": 1} under "DailySign".
		dictionary.Add("day" + currentDay, 1);
		AnalyseManager.OnEvent("DailySign", dictionary);
	}

	public void PS_NET_SupSignIn(int day)
	{
		checkIn_id checkIn_id = new checkIn_id();
		// The day is narrowed to ushort, so values above 65535 wrap.
		checkIn_id.id = (ushort)day;
		NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.retroactive_req, checkIn_id);
	}

	
	/// <summary>
	/// Caches one day cell's child components by fixed relative paths. Every path must exist under
	/// the cell, or GetComponent is called on a null Find result and throws.
	/// </summary>
	public class SignInItem
	{
		public Transform Trans;

		public Image boxBgImg;

		public Image boxImg;

		public Image rewardResourceImg;

		public Image shipMaskImg;

		public Image shipImg;

		public Text Text_number;

		public Image HLImg;
		
		public Image done;

		public Image iconbg;

		public GameObject unSignIn;

		public Image numbg;

		public GameObject typeGO;
		public Image typeImage;
		
		public Image airTypeImage;

		public SignInItem(Transform trans)
		{
			Trans = trans;
			rewardResourceImg = trans.Find("rewardResourceImg").GetComponent<Image>();
			boxBgImg = trans.Find("ICONBag").GetComponent<Image>();
			boxImg = trans.Find("ICONBag/img").GetComponent<Image>();
			shipMaskImg = trans.Find("iconRoleMask").GetComponent<Image>();
			shipImg = trans.Find("iconRoleMask/iconRole").GetComponent<Image>();
			Text_number = trans.Find("Text_number").GetComponent<Text>();
			HLImg = trans.Find("HLImg").GetComponent<Image>();
			done = trans.Find("done").GetComponent<Image>();
			iconbg = trans.Find("iconbg").GetComponent<Image>();
			unSignIn = trans.Find("unSignIn").gameObject;
			numbg = trans.Find("numbg").GetComponent<Image>();
			typeGO = trans.transform.Find("T").gameObject;
			typeImage = trans.transform.Find("T/num").GetComponent<Image>();
			airTypeImage = trans.transform.Find("airtypeBg/airtype").GetComponent<Image>();
		}
	}
}
