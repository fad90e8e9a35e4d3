/*
 * Static helpers that check a player's formations and the selected level before campaign actions,
 * and then either run a caller's callback at once or show a two-button tip box. Fleet, level and
 * point state comes from the UserManager singleton, and config and translation text come from the
 * DataCenter singleton. The story checks hand the callback to StoryManager when a plot fires. The
 * energy check reads stage ranges that EnergyStageData caches from EnergyPlanConfig the first time
 * its singleton instance is used.
 */
using Game.Config;
using Game.Story;
using Game.UI;
using System;
using System.Collections.Generic;
using UnityEngine;
public class CampaignFunction
{
	/// <summary>
	/// Copies every EnergyPlanConfig entry into three parallel lists, so index j in enStage, colour
	/// and rewardBuff all come from the same config entry.
	/// </summary>
	public class EnergyStageData : Singleton<EnergyStageData>
	{
		/// <summary>
		/// Each Vector2 is a range, as CheckFormationEnergyOnStage reads it: y is the inclusive
		/// lower energy bound and x is the exclusive upper bound.
		/// </summary>
		public List<Vector2> enStage = new List<Vector2>();
		public List<EnergyPlanConfig.EnumEnergyColor> colour = new List<EnergyPlanConfig.EnumEnergyColor>();
		public List<List<EnergyPlanConfig.RewardBuff>> rewardBuff = new List<List<EnergyPlanConfig.RewardBuff>>();
		public EnergyStageData()
		{
			List<IConfig> configList = Singleton<DataCenter>.Instance.GetConfigList<EnergyPlanConfig>();
			for (int i = 0; i < configList.Count; i++)
			{
				EnergyPlanConfig energyPlanConfig = (EnergyPlanConfig)configList[i];
				this.enStage.Add(energyPlanConfig.EnStage);
				this.colour.Add(energyPlanConfig.Color);
				this.rewardBuff.Add(energyPlanConfig.RewardBuffd);
			}
		}
	}
	/// <summary>
	/// If the formation is low on fuel, the action runs only from the right-button callback of the
	/// tip box, and the left button gets null. Otherwise the action runs at once.
	/// </summary>
	public static void CheckFormationFuel(byte teamID, Action action)
	{
		FormationProfile formationProfile = Singleton<UserManager>.Instance.GetFormationProfile(teamID);
		if (formationProfile.IsLittleFuel)
		{
			string message = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(50162).text;
			string rightBtnName = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(50041).text;
			string leftBtnName = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(50042).text;
			UIBase<ToolTipBoxUI>.Instance.Show(EnumContentTipsType.SmallChara, EnumBtnTipsType.TwoBtn, message, string.Empty, leftBtnName, rightBtnName, null, delegate
			{
				if (action != null)
				{
					action();
				}
			}, false, false, string.Empty, 1);
		}
		else if (action != null)
		{
			action();
		}
	}
	/// <summary>
	/// Ships are scanned in list order against every stage. The first ship whose energy falls in a
	/// stage range of the given colour shows the tip and returns, leaving both callbacks to the
	/// box. For example, with stage (50,30), an energy of 40 matches and an energy of 50 does not.
	/// If nothing matches, sureCallback runs directly.
	/// </summary>
	public static void CheckFormationEnergyOnStage(List<WarShipProfile> shipList, EnergyPlanConfig.EnumEnergyColor colorStage, int tipID, Action cancelCallback, Action sureCallback)
	{
		for (int i = 0; i < shipList.Count; i++)
		{
			for (int j = 0; j < Singleton<EnergyStageData>.Instance.enStage.Count; j++)
			{
				if (Singleton<EnergyStageData>.Instance.enStage[j].x > shipList[i].CurrentEnergy && shipList[i].CurrentEnergy >= Singleton<EnergyStageData>.Instance.enStage[j].y && Singleton<EnergyStageData>.Instance.colour[j] == colorStage)
				{
					string message = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(tipID).text;
					string leftBtnName = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(50042).text;
					string rightBtnName = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(50041).text;
					UIBase<ToolTipBoxUI>.Instance.Show(EnumContentTipsType.SmallChara, EnumBtnTipsType.TwoBtn, message, string.Empty, leftBtnName, rightBtnName, cancelCallback, sureCallback, false, false, string.Empty, 1);
					return;
				}
			}
		}
		if (sureCallback != null)
		{
			sureCallback();
		}
	}
	/// <summary>
	/// Reasons are checked in a fixed priority: empty group, then expedition, then each ship in
	/// order. The first ship that is repairing or at zero HP decides the tip. tipId stays 0 only
	/// when battle is allowed, and it is read only when battle is not allowed.
	/// </summary>
	public static bool IsFormationCanBattle(FormationProfile profile, bool showTips = false)
	{
		List<WarShipProfile> warshipGroup = profile.WarshipGroup;
		int tipId = 0;
		bool canBattle = true;
		if (warshipGroup.Count == 0)
		{
			tipId = 73842;
			canBattle = false;
		}
		else if (profile.Expedition)
		{
			tipId = 67992;
			canBattle = false;
		}
		else
		{
			for (int i = 0; i < warshipGroup.Count; i++)
			{
				if (warshipGroup[i].CurrentSelfState == EnumOwnedShipState.Repairing)
				{
					tipId = 73841;
					canBattle = false;
					break;
				}
				if (warshipGroup[i].CurrentHp == 0)
				{
					tipId = 73840;
					canBattle = false;
					break;
				}
			}
		}
		if (!canBattle && showTips)
		{
			string text = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(tipId).text;
			UIBase<ShowTipsUI>.Instance.ShowTips(text, 1);
		}
		return canBattle;
	}
	public static void CheckChapterStory(int levelID, string componentName, Action callBack)
	{
		LevelConfig configData = Singleton<DataCenter>.Instance.GetConfigData<LevelConfig>(levelID);
		// When TriggerPlot reports a plot, the callback is registered with StoryManager instead of
		// being run here. The same pattern repeats in the two methods below.
		bool triggered = Game.Plot.PlotTrigger.Instance.TriggerPlot(configData.PlotTriggeredIdList, componentName);
		if (triggered)
		{
			StoryManager.Instance.RegisterCallBack(callBack);
		}
		else if (callBack != null)
		{
			callBack();
		}
	}
	public static void CheckLevelStory(string componentName, Action callBack)
	{
		// Uses the currently selected level instead of a level passed in by the caller.
		LevelConfig configData = Singleton<DataCenter>.Instance.GetConfigData<LevelConfig>(Singleton<UserManager>.Instance.CurrentSelectLevelId);
		bool triggered = Game.Plot.PlotTrigger.Instance.TriggerPlot(configData.PlotTriggeredIdList, componentName);
		if (triggered)
		{
			StoryManager.Instance.RegisterCallBack(callBack);
		}
		else if (callBack != null)
		{
			callBack();
		}
	}
	public static void CheckPointStory(string componentName, Action callBack)
	{
		LevelPointConfig configData = Singleton<DataCenter>.Instance.GetConfigData<LevelPointConfig>(Singleton<UserManager>.Instance.CurrentSelectPointId);
		bool triggered = Game.Plot.PlotTrigger.Instance.TriggerPlot(configData.PlotTriggeredIdList, componentName);
		if (triggered)
		{
			StoryManager.Instance.RegisterCallBack(callBack);
		}
		else if (callBack != null)
		{
			callBack();
		}
	}
	public static bool IsWeaponOrShipOverLimit(bool showTipBox = false)
	{
		int id = 0;
		Action comfirmCallback = null;
		bool result = false;
		// Weapons are checked first, so the ship limit decides the result only when weapons are
		// under their limit.
		if (Singleton<UserManager>.Instance.IsWeaponOverLimit())
		{
			id = 11022504;
			comfirmCallback = delegate
			{
				UIBase<ResWareHouseUI>.Instance.OpenUI();
			};
			result = true;
		}
		else if (Singleton<UserManager>.Instance.IsShipOverLimit())
		{
			id = 11022505;
			comfirmCallback = delegate
			{
				UIBase<DockUI>.Instance.OpenUI();
			};
			result = true;
		}
		// The box appears only if the lookup for id returns an entry. Its right button opens the
		// warehouse or dock screen that matches the limit hit.
		if (showTipBox)
		{
			TranslationConfig configData = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(id);
			if (configData != null)
			{
				string rightBtnName = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(50041).text;
				string leftBtnName = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(50042).text;
				UIBase<ToolTipBoxUI>.Instance.Show(EnumContentTipsType.SmallChara, EnumBtnTipsType.TwoBtn, configData.text, string.Empty, leftBtnName, rightBtnName, null, comfirmCallback, false, false, string.Empty, 1);
			}
		}
		return result;
	}
	/// <summary>
	/// Counts formations that have ships, are not on expedition and have no repairing ship. HP is
	/// not checked here, and the result is true when at least one formation qualifies.
	/// </summary>
	public static bool HaveIdleFormation()
	{
		List<FormationProfile> formationList = Singleton<UserManager>.Instance.GetFormationList();
		uint idleCount = 0u;
		for (int i = 0; i < formationList.Count; i++)
		{
			List<WarShipProfile> warshipGroup = formationList[i].WarshipGroup;
			bool idle = true;
			for (int j = 0; j < warshipGroup.Count; j++)
			{
				if (warshipGroup[j].CurrentSelfState == EnumOwnedShipState.Repairing)
				{
					idle = false;
					break;
				}
			}
			if (warshipGroup.Count == 0 || formationList[i].Expedition)
			{
				idle = false;
			}
			if (idle)
			{
				idleCount += 1u;
			}
		}
		return idleCount > 0;
	}
}
