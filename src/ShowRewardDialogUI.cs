/*
 * Shows won items as a card popup that deals the cards in with animation. OnLoad caches the scene
 * nodes and builds two ordered slot lists, one for each layout. ShowUI uses the single layout for
 * an odd item count and the double layout for an even one. It creates one hidden card per item and
 * starts CardAnimation, which reveals the cards in timed steps. Only after the last step does it
 * set isOnClick and show CloseBtn, so CloseUI ignores taps until then. OnDisVisible destroys the
 * cards created here, so each ShowUI starts from empty slots.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Game;
using Game.Config;
using Game.Event;
using Game.UI;
using Manager;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ShowRewardDialogUI : UIBase<ShowRewardDialogUI>
{
	/// <summary>
	/// Set by ShowUI. CloseUI invokes it at most once, then clears it.
	/// </summary>
	private Action closeUICall;

	private GameObject CloseBtn;
	private Text TextTitle;
	private Text TextTitleBlack;
	private Animation ResultAwardGroup;
	private Animation TextClick;
	private Animation Bright_light;

	private GameObject cards_Single;
	private GameObject cards_Double;
	private int propCount;
	private List<GameObject> singleItemList = new List<GameObject>();
	private List<GameObject> doubleItemList = new List<GameObject>();
	private List<GameObject> curItemList = new List<GameObject>();
	/// <summary>
	/// Gate for CloseUI. ShowUI sets it false, and only the last step of CardAnimation sets it back
	/// to true.
	/// </summary>
	private bool isOnClick = true;
	private GameObject _itemProfab;
	private GameObject _TempProfab;
	private TranslationConfig font_Title;
	private TranslationConfig font_TitleBlack;

	/// <summary>
	/// Slot child names in fill order: item i goes to the child with the name at index i, so the
	/// first item lands in "04" and the second in "03". Each array's length caps how many cards its
	/// layout can show.
	/// </summary>
	private string[] singleItemArr = new string[7] { "04", "03", "05", "02", "06", "01", "07" };
	private string[] doubleItemArr = new string[8] { "04", "05", "03", "06", "02", "07", "01", "08" };
	/// <summary>
	/// Clip suffix for item i, appended to "ShowReward_kapais". For example, item 1 in the odd
	/// layout plays "ShowReward_kapais01".
	/// </summary>
	private string[] singleItemAnimation = new string[7] { "02", "01", "03", "01", "03", "01", "03" };
	private string[] doubleItemAnimation = new string[8] { "01", "03", "01", "03", "01", "03", "01", "03" };

	public override string ComponentName
	{
		get { return "ShowRewardDialogUI"; }
	}

	protected override string ComponentPath
	{
		get { return "ShowRewardDialogUI"; }
	}

	public override EnumUIType ComponentType
	{
		get { return EnumUIType.Tips; }
	}

	/// <summary>
	/// Resets the title, decorations and light so the next ShowUI animates them from a blank,
	/// transparent state.
	/// </summary>
	protected override void OnVisible()
	{
		GetUIObject("ResultAwardGroup/icon").SetActive(false);
		GetUIObject("ResultAwardGroup/CardsBg").SetActive(false);
		GetUIObject("ResultAwardGroup/ImageResult").SetActive(false);
		TextTitleBlack.gameObject.SetActive(false);
		Bright_light.GetComponent<Image>().color = new Color(1, 1, 1, 0);
	}

	protected override void OnDisVisible()
	{
		for (int i = 0; i < singleItemList.Count; i++)
		{
			// The count is read once because each DestroyImmediate removes a child at once and
			// shrinks childCount.
			int childCount = singleItemList[i].transform.childCount;

			for (int j = 0; j < childCount; j++)
			{
				// Always index 0: destroying immediately shifts the remaining children down, so
				// repeating this childCount times empties the slot.
				UnityEngine.Object.DestroyImmediate(singleItemList[i].transform.GetChild(0).gameObject);
			}
		}
		for (int i = 0; i < doubleItemList.Count; i++)
		{
			int childCount = doubleItemList[i].transform.childCount;

			for (int j = 0; j < childCount; j++)
			{
				UnityEngine.Object.DestroyImmediate(doubleItemList[i].transform.GetChild(0).gameObject);
			}
		}
		Bright_light.gameObject.SetActive(false);
		TextClick.gameObject.SetActive(false);
	}

	protected override void OnUnLoad()
	{
		singleItemList.Clear();
		doubleItemList.Clear();
	}

	protected override void OnLoad()
	{
		singleItemList.Clear();
		doubleItemList.Clear();
		font_Title = DataCenter.Instance.GetConfigData<TranslationConfig>(11012229);
		font_TitleBlack = DataCenter.Instance.GetConfigData<TranslationConfig>(11012230);
		Transform transform = thisGameObject.transform;
		CloseBtn = GetUIObject(transform, "CloseBtn");
		ResultAwardGroup = GetUIObject(transform, "ResultAwardGroup").GetComponent<Animation>();
		TextClick = GetUIObject(transform, "TextClick").GetComponent<Animation>();
		Bright_light = GetUIObject(transform, "Cards/Bright_light").GetComponent<Animation>();
		cards_Single = GetUIObject(transform, "Cards/cards_Single");
		cards_Double = GetUIObject(transform, "Cards/cards_Double");
		TextTitle = GetUIObject(transform, "ResultAwardGroup/TextTitleBlack/TextTitle").GetComponent<Text>();
		TextTitleBlack = GetUIObject(transform, "ResultAwardGroup/TextTitleBlack").GetComponent<Text>();
		_itemProfab = GetUIObject(transform, "Cards/items");
		_TempProfab = GetUIObject(transform, "Cards/temp");
		if (CloseBtn != null)
		{
			PointerEventTrigger.Get(CloseBtn).onClick = CloseUI;
		}
		// The loop runs childCount times but indexes singleItemArr, so cards_Single must have no
		// more children than that array has entries (7). The same holds for cards_Double with 8.
		for (int i = 0; i < cards_Single.transform.childCount; i++)
		{
			GameObject item = GetUIObject(cards_Single.transform, singleItemArr[i]);
			singleItemList.Add(item);
		}
		for (int i = 0; i < cards_Double.transform.childCount; i++)
		{
			GameObject item = GetUIObject(cards_Double.transform, doubleItemArr[i]);
			doubleItemList.Add(item);
		}
	}
	/// <summary>
	/// 显示列表
	/// </summary>
	public void ShowUI(List<PropData> propList, List<int> newItemList = null, Action mCloseCall = null , EnumShowRewardTitle titleEnum = EnumShowRewardTitle.GXHD)
	{
		isOnClick = false;
		closeUICall = mCloseCall;
		SetVisible(true, 1);
		ResultAwardGroup.Play();
		Bright_light.Play();
		Bright_light.gameObject.SetActive(true);
		string quanxian = GetTitleTranslation(titleEnum).text;
		font_Title.SetText(TextTitle, quanxian);
		font_TitleBlack.SetText(TextTitleBlack, quanxian);
		curItemList.Clear();
		// Caps the count at the capacity of the chosen layout. The layout is picked by the parity
		// of propList.Count, not of the capped value. For example, 9 items gives odd, so 7 slots
		// and propCount 7. 10 items gives even, so 8 slots and propCount 8. 4 items stays 4.
		propCount = propList.Count > (propList.Count % 2 != 0 ? singleItemList.Count : doubleItemList.Count)
			? (propList.Count % 2 != 0 ? singleItemList.Count : doubleItemList.Count)
			: propList.Count;
		for (int i = 0; i < propCount; i++)
		{
			GameObject curGameObject = propList.Count % 2 != 0 ? singleItemList[i] : doubleItemList[i];
			bool isTemp = false;
			// Warships whose class is anything other than DogShip get the _TempProfab template.
			// All other items use _itemProfab.
			if (propList[i].itemType == ItemType.Warship.ToString())
			{
				var shipObj = DataCenter.Instance.GetConfigData<WarshipConfig>(propList[i].itemId);
				isTemp = shipObj.Class != ShipType.DogShip;
			}

			GameObject itemProfab = UnityEngine.Object.Instantiate<GameObject>(isTemp ? _TempProfab : _itemProfab, curGameObject.transform);
			// Scale and position are reset so the card sits at its slot's origin, whatever the
			// template carried.
			itemProfab.transform.localScale = Vector3.one;
			itemProfab.transform.localPosition = Vector3.zero;
			Animation itemProfabAnim = itemProfab.GetComponent<Animation>();
			itemProfabAnim.clip = itemProfabAnim.GetClip("ShowReward_kapais" + (propList.Count % 2 != 0
				? singleItemAnimation[i]
				: doubleItemAnimation[i]));
			curItemList.Add(itemProfab);
			// newItemList is read in parallel with propList, and a value of 1 marks the item as
			// new.
			if (newItemList != null)
			{
				PropIconHandle.Instance.SetPropIcon(propList[i], itemProfab, newItemList[i] == 1);
			}
			else
			{
				PropIconHandle.Instance.SetPropIcon(propList[i], itemProfab);
			}
			// Kept hidden so CardAnimation can reveal it in order.
			itemProfab.SetActive(false);
		}
		CloseBtn.SetActive(false);
		PlayCardAnimation();
	}

	public void PlayCardAnimation()
	{
		Singleton<CoroutineManager>.Instance.StartCoroutine(CardAnimation());
	}

	/// <summary>
	/// Waits 1.1s. For an odd count the first card is shown alone, then 0.1s passes. The rest
	/// appear in pairs with 0.12s between pairs. For 5 cards: card 0, 0.1s, cards 1–2, 0.12s, cards
	/// 3–4.
	/// </summary>
	IEnumerator CardAnimation()
	{
		yield return StaticCoroutine.WaitForSecond(1.1f);
		int goCount = 0;
		for (int i = 0; i < propCount; i++)
		{
			if (i == 0 && propCount % 2 != 0)
			{
				curItemList[i].SetActive(true);
				curItemList[i].GetComponent<Animation>().Play();
				yield return StaticCoroutine.WaitForSecond(0.1f);
			}
			else
			{
				if (goCount == 2)
				{
					yield return StaticCoroutine.WaitForSecond(0.12f);
					goCount = 0;
				}
				curItemList[i].SetActive(true);
				curItemList[i].GetComponent<Animation>().Play();
				goCount++;
			}
		}
		// Integer division runs before the multiply. For 5 cards this is (4/2)*0.12+0.1 = 0.34s;
		// for 4 cards it is 2*0.12 = 0.24s.
		float time = propCount % 2 != 0
			? ((propCount - 1) / 2 * 0.12f + 0.1f)
			: (propCount / 2 * 0.12f);
		yield return StaticCoroutine.WaitForSecond(time);
		TextClick.Play();
		TextClick.gameObject.SetActive(true);
		// Close becomes possible 0.5s after the tap hint appears.
		yield return StaticCoroutine.WaitForSecond(0.5f);
		isOnClick = true;
		CloseBtn.SetActive(true);
	}

	/// <summary>
	/// Hides the popup without checking isOnClick, running the callback or sending the guide event.
	/// </summary>
	public void DisConnectCloseUI()
	{
		if (this.IsLoad || this.IsVisible)
		{
			this.SetVisible(false, 0);
		}

	}

	public void CloseUI(PointerEventData data)
	{
		if (!isOnClick)
		{
			return;
		}
		if (closeUICall != null)
			closeUICall();
		// Cleared so a later close cannot run the same callback again.
		closeUICall = null;
		SetVisible(false);

		// Notifies listeners of GuideMoveNext on every accepted close.
		Singleton<EventCenter>.Instance.SendEvent(EnumEventType.GuideMoveNext);
	}

	/// <summary>
	/// CJCG has its own translation entry. GXHD and any other value share the default entry.
	/// </summary>
	public TranslationConfig GetTitleTranslation(EnumShowRewardTitle titleEnum)
	{
		TranslationConfig config=null;
		switch (titleEnum)
		{
			case EnumShowRewardTitle.GXHD:
			{
				config = DataCenter.Instance.GetConfigData<TranslationConfig>(73063);
				break;
			}
			case EnumShowRewardTitle.CJCG:
			{
				config = DataCenter.Instance.GetConfigData<TranslationConfig>(73064);
				break;
			}
			default :
			{
				config = DataCenter.Instance.GetConfigData<TranslationConfig>(73063);
				break;
			}
		}

		return config;
	}

}
