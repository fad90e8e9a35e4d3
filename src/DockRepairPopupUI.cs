/*
 * A confirmation popup for repairing selected warships. It totals the resource cost and longest
 * repair time of the chosen ships and checks them against what the player owns. It also lets the
 * player switch to quick repair, which uses resource 5005 per ship, and sends the request through
 * DockRepairController. GetLoadObjInfo must run first to bind widgets, config constants and click
 * handlers; ShowUI then fills the texts and sets the bEnoughRepair and paperEnought flags that
 * SureBtnClick checks. Toggling quick repair re-runs the paper check but leaves the resource flag
 * as it was.
 */
using UnityEngine;
using System.Collections.Generic;
using Summoner;
using Game.UI;
using Game.Config;
using Game.Event;
using UnityEngine.UI;

public class DockRepairPopupUI : UIBase<DockRepairPopupUI>
{
	private DockRepairController controller;

	private Text repairPaperText;
	private GameObject selectObj;
	private Text timeText;
	private Text steelText;
	private Text goldText;
	private Text oilText;
	private Text title;

	private Text reqText;
	private Text btn;

	/// <summary>
	/// Read once in GetLoadObjInfo and not used again within this class.
	/// </summary>
	private float constFTMin;
	private float constFCMin;
	private float constMaxLevel;

	private Color32 normalColor = new Color32(255, 250, 245, 255);
	private Color32 hlColor = new Color32(210, 45, 10, 255);

	private Image sureBtnIcon;

	/// <summary>
	/// Not read or written anywhere in this class.
	/// </summary>
	private int repairNum = 0;
	/// <summary>
	/// Set to true at the start of ShowUI and cleared by any non-5005 resource that costs more than
	/// the player owns; paperEnought is maintained separately by CheckPaperEnough.
	/// </summary>
	private bool bEnoughRepair;
	private bool paperEnought = false;

	private List<ulong> selectShipIdList = new List<ulong>();

	/// <summary>
	/// Not reset in ShowUI unless opened from battle, so a toggle made in one opening carries over
	/// to the next.
	/// </summary>
	private bool isQuickRepair = false;
	private bool IsFromBattle = false;

	/// <summary>
	/// The formatted longest repair time, kept so SelectQuickRepairBtnClick can restore it when
	/// quick repair is switched off.
	/// </summary>
	public string repairTime;

	private GameObject thisParent;

	//==========================
	private TranslationConfig font_ResNumText;
	private TranslationConfig font_TimeText;
	private TranslationConfig font_NoneNumText;
	private TranslationConfig font_NoneTimeText;
	private TranslationConfig font_FastResNum;
	private TranslationConfig font_unenough_FastResNum;

	public override string ComponentName { get { return "DockRepairPopupUI"; } }
	protected override string ComponentPath { get { return "DockRepairPopupUI"; } }

	public override EnumUIType ComponentType { get { return EnumUIType.Camp; } }

	public override void SetController(Controller c)
	{
		controller = c as DockRepairController;
	}

	/// <summary>
	/// Must run before ShowUI or any click, since every widget field and the three click handlers
	/// are assigned only here.
	/// </summary>
	public void GetLoadObjInfo(Transform popupUIParent)
	{
		thisParent = popupUIParent.gameObject;
		repairPaperText = GetUIObject(popupUIParent, "Repairquickly/ka/num").GetComponent<Text>();
		selectObj = GetUIObject(popupUIParent, "Repairquickly/choose/right");
		Transform messageGroup = GetUIObject(popupUIParent, "item/message_group_up").transform;
		timeText = GetUIObject(messageGroup, "right/Text_right1").GetComponent<Text>();
		steelText = GetUIObject(messageGroup, "right/Text_right2").GetComponent<Text>();
		oilText = GetUIObject(messageGroup, "right/Text_right3").GetComponent<Text>();
		goldText = GetUIObject(messageGroup, "right/Text_right4").GetComponent<Text>();
		constFTMin = DataCenter.Instance.GetConfigData<ConstConfig>("ConstFTMin").value;
		constFCMin = DataCenter.Instance.GetConfigData<ConstConfig>("ConstFCMin").value;
		constMaxLevel = DataCenter.Instance.GetConfigData<ConstConfig>("ConstMaxLevel").value;
		sureBtnIcon = GetUIObject(popupUIParent, "item/Button_group1").GetComponent<Image>();
		title = GetUIObject(popupUIParent, "item/message_group_up/right/title").GetComponent<Text>();
		reqText = GetUIObject(popupUIParent, "Repairquickly/ka/KSWX").GetComponent<Text>();
		btn = GetUIObject(sureBtnIcon.transform, "Text").GetComponent<Text>();

		EventTriggerListener.Get(sureBtnIcon.gameObject).onClick = SureBtnClick;
		EventTriggerListener.Get(GetUIObject(popupUIParent, "But_close_group/But_close")).onClick = CancleBtnClick;
		EventTriggerListener.Get(GetUIObject(popupUIParent, "Repairquickly/choose")).onClick = SelectQuickRepairBtnClick;
	}

	public void SetRootObject(GameObject root)
	{
		thisParent = root;
	}

	/// <summary>
	/// Empties the ship list as well as unloading the atlas, so a later SureBtnClick has no ship to
	/// act on until ShowUI runs again.
	/// </summary>
	public void UnLoadInfo()
	{
		OnUnLoad();
		selectShipIdList.Clear();
		AssetManager.DeleteSpriteAtlas("OutCombat_all");
		AssetManager.Unload("OutCombat_all", false);
	}

	/// <summary>
	/// Translations are fetched here rather than at load, so SelectQuickRepairBtnClick relies on
	/// ShowUI having run first.
	/// </summary>
	public void ShowUI(List<WarShipProfile> selectShipList, bool isFromBattle = false)
	{
		font_ResNumText = DataCenter.Instance.GetConfigData<TranslationConfig>(11012418);
		font_TimeText = DataCenter.Instance.GetConfigData<TranslationConfig>(11012415);
		font_NoneNumText = DataCenter.Instance.GetConfigData<TranslationConfig>(11013006);
		font_NoneTimeText = DataCenter.Instance.GetConfigData<TranslationConfig>(11013005);
		font_FastResNum = DataCenter.Instance.GetConfigData<TranslationConfig>(11012414);
		font_unenough_FastResNum = DataCenter.Instance.GetConfigData<TranslationConfig>(11012416);

		DataCenter.Instance.GetConfigData<TranslationConfig>(50169).SetText(title);
		DataCenter.Instance.GetConfigData<TranslationConfig>(50170).SetText(btn);
		DataCenter.Instance.GetConfigData<TranslationConfig>(50179).SetText(reqText);
		
		selectShipIdList.Clear();
		thisParent.SetActive(true);
		bEnoughRepair = true;
		IsFromBattle = isFromBattle;
		// From battle, quick repair is forced on; otherwise the previous toggle state is kept.
		if (IsFromBattle)
		{
			isQuickRepair = isFromBattle;
		}
		selectObj.SetActive(isQuickRepair);

		float repairSteel = 0.0f;
		float repairOil = 0.0f;
		float repairCopper = 0.0f;
		// This local float shadows the public string field of the same name, which is why the
		// formatted result is written through this.repairTime.
		float repairTime = 0.0f;
		for (int i = 0; i < selectShipList.Count; i++)
		{
			selectShipIdList.Add(selectShipList[i].InstanceId);

			WarShipProfile ship = selectShipList[i];
			ShipFigureConfig shipConfig = DataCenter.Instance.GetConfigData<ShipFigureConfig>(ship.WarshipConfigID);
			//修理能量
			float energy1 = DataCenter.Instance.GetConfigData<ConstConfig>("ConstRepairEnergy1").value;
			float energy2 = DataCenter.Instance.GetConfigData<ConstConfig>("ConstRepairEnergy2").value;
			float energy3 = DataCenter.Instance.GetConfigData<ConstConfig>("ConstRepairEnergy3").value;
			float lv = DataCenter.Instance.GetConfigData<ConstConfig>("ConstRepairlv").value;
			// The missing energy is scaled by the larger of missing/energy1 and energy2, plus
			// energy3, then by level and repair factors. For example, missing 40 with energy1 20
			// and energy2 1 gives max(2, 1) = 2 before energy3 is added.
			float energyNum = (float)((ship.MaxEnergy - ship.CurrentEnergy) * (Mathf.Max(((ship.MaxEnergy - ship.CurrentEnergy) / energy1), energy2) + energy3) * (1 + ship.Level * lv) * ship.warshipConfig.repairExpend * ship.TotalRepairTime);

			float per = DataCenter.Instance.GetConfigData<ConstConfig>("ConstEnergyRatio").value;
			float ratio1 = DataCenter.Instance.GetConfigData<ConstConfig>("ConstReply1").value;
			float ratio2 = DataCenter.Instance.GetConfigData<ConstConfig>("ConstReply2").value;
			float ratio3 = DataCenter.Instance.GetConfigData<ConstConfig>("ConstReply3").value;
			// The cost grows with the square of the level. At level 10, per is multiplied by 100
			// before 1 is added.
			float resourceNum = (float)((ship.MaxEnergy - ship.CurrentEnergy) * ship.warshipConfig.repairExpend * (1 + Mathf.Pow(ship.Level, 2) * per));
			float steelNum = resourceNum * ratio1;
			float oilNum = resourceNum * ratio2;
			float copperNum = resourceNum * ratio3;

			repairSteel += steelNum;
			repairOil += oilNum;
			repairCopper += copperNum;

			// Ships are repaired side by side, so the displayed time is the maximum over ships,
			// while costs are summed.
			if (energyNum > repairTime)
			{
				repairTime = energyNum;
			}
		}

		this.repairTime = CommonFunction.GetTimeByFormat((long)repairTime);

		if (isQuickRepair)
		{
			font_TimeText.SetText(timeText, font_NoneTimeText.text);
		} else
		{
			font_TimeText.SetText(timeText, this.repairTime);
		}

		// Each call can clear bEnoughRepair, so all four calls must come before the button sprite
		// is chosen below. The casts to int truncate the float totals.
		ShowResUIInfo(goldText, 1u, (int)repairSteel);
		ShowResUIInfo(oilText, 2u, (int)repairOil);
		ShowResUIInfo(steelText, 3u, (int)repairCopper);
		// Asks for one unit of resource 5005 per selected ship. This call only changes the text
		// style; the sufficiency flag for it comes from CheckPaperEnough.
		ShowResUIInfo(repairPaperText, 5005u, selectShipList.Count);

		if (bEnoughRepair)
		{
			sureBtnIcon.sprite = AssetManager.FetchSpriteSync("NewFrame", "new_btn_G");
		}
		else
		{
			sureBtnIcon.sprite = AssetManager.FetchSpriteSync("NewFrame", "btn_close");
		}

		CheckPaperEnough();
	}

	public void HideUI()
	{
		thisParent.SetActive(false);
	}

	/// <summary>
	/// For resource 5005 it only picks an enough or not-enough text style. Every other id shows a
	/// none text when the cost is 0, turns the text red when the cost exceeds what is owned, and
	/// clears bEnoughRepair in that case.
	/// </summary>
	void ShowResUIInfo(Text resText, uint id, int constNum)
	{
		int owned = UserManager.Instance.GetResouceAmount(id);

		string tmpstr = string.Empty;
		TranslationConfig fontTmpstrConfig;
		switch (id)
		{
			case 5005u:
				{
					tmpstr = constNum.ToString();

					if (constNum <= owned)
					{
						fontTmpstrConfig = font_FastResNum;
					} else
					{
						fontTmpstrConfig = font_unenough_FastResNum;
					}

					fontTmpstrConfig.SetText(resText, tmpstr);
				}
				break;
			default:
				fontTmpstrConfig = font_ResNumText;
				if (constNum == 0)
				{
					tmpstr = font_NoneNumText.text;
				} else
				{
					tmpstr = constNum.ToString();
				}
				fontTmpstrConfig.SetText(resText, tmpstr);

				if (constNum <= owned)
				{
					resText.color = normalColor;
				} else
				{
					bEnoughRepair = false;
					resText.color = hlColor;
				}
				break;
		}
	}

	private void SureBtnClick(UnityEngine.EventSystems.PointerEventData data)
	{
		// Both the resource check from ShowUI and the quick repair paper check must pass;
		// otherwise an error tip and an error sound play and nothing is sent.
		if (bEnoughRepair && paperEnought)
		{
				if (selectShipIdList.Count > 0)
				{
					// The repair voice line is taken from the first selected ship only.
					WarShipProfile ship = UserManager.Instance.GetShipData(selectShipIdList[0]);
					ShipFigureConfig shipConfig = DataCenter.Instance.GetConfigData<ShipFigureConfig>(ship.FigureID);
					LineVoiceInfo repairNeedVoice = LineVoiceInfo.Instance.GetLineVoiceInfo(shipConfig.repairText);
					EventCenter.Instance.SendEvent(EnumEventType.PlayVoiceLines, repairNeedVoice, 0);
				}

				//修船
				if (IsFromBattle)
				{
					// If the first ship is already repairing, only that ship is sent a quick
					// repair request with false as the quick flag. Otherwise the whole list is
					// sent with the battle flag set.
					WarShipProfile ship = UserManager.Instance.GetShipData(selectShipIdList[0]);
					if(ship.CurrentSelfState == EnumOwnedShipState.Repairing)
					{
						controller.SendQuickRepairReq(selectShipIdList[0], false, true);
					}
					else
					{
						controller.SendWarShipRepairReq(selectShipIdList, isQuickRepair, true);
					}
				} else
				{
					controller.SendWarShipRepairReq(selectShipIdList, isQuickRepair, false);

					// Outside battle, a repair request is followed by removing auto events for the
					// same ships.
					controller.SendRemoveAutoEvent(selectShipIdList);
				}
		} else
		{
			string starvationStr = DataCenter.Instance.GetConfigData<TranslationConfig>(73005).text;
			UIBase<ShowTipsUI>.Instance.ShowTips(starvationStr, 1);

			OldVersionVoiceInfo starvationRepairInfo = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("UI_Error",
				"Ingame_Ship", null, null, null, false, false, 1);
			EventCenter.Instance.SendEvent(EnumEventType.OldVersionVoice, starvationRepairInfo);
		}
	}

	/// <summary>
	/// With quick repair, the check fails when there are more ships than owned 5005 units. For
	/// example, 3 ships with 2 owned fails. Without quick repair it always passes.
	/// </summary>
	private void CheckPaperEnough()
	{
		if (isQuickRepair)
		{
			int quickRepairNum = UserManager.Instance.GetResouceAmount(5005);
			if (selectShipIdList.Count > quickRepairNum)
			{
				paperEnought = false;
			} else
			{
				paperEnought = true;
			}
		} else
		{
			paperEnought = true;
		}
	}

	private void SelectQuickRepairBtnClick(UnityEngine.EventSystems.PointerEventData data)
	{
		// Quick repair is fixed on when opened from battle, so the toggle is ignored there.
		if (IsFromBattle)
			return;
		isQuickRepair = !isQuickRepair;
		// Refreshes the time text and the paper check but not the button sprite or bEnoughRepair,
		// which stay as ShowUI set them.
		selectObj.SetActive(isQuickRepair);

		if (isQuickRepair)
		{
			font_TimeText.SetText(timeText, font_NoneTimeText.text);
		} else
		{
			font_TimeText.SetText(timeText, repairTime);
		}
		CheckPaperEnough();
	}

	/// <summary>
	/// Only hides the popup; the selection list and flags stay until the next ShowUI or UnLoadInfo.
	/// </summary>
	private void CancleBtnClick(UnityEngine.EventSystems.PointerEventData data)
	{
		thisParent.SetActive(false);
	}
}
