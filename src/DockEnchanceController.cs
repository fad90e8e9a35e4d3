/*
 * Runs the ship strengthening screen: it sends strengthen requests, handles the server's success
 * and failure replies, loads card and ship textures, and computes projected attribute values from
 * config constants. StartEnhance sends the request, and the registered ack handler updates
 * UserManager before telling DockEnchanceUI the strengthen succeeded. Every texture loaded through
 * GetCardSprite or GetShipImage is recorded in _textureList, and Exit unloads that list.
 * EnhancedValue resets and refills expAll, so EnhancedAddExp only reflects the most recent
 * EnhancedValue call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Config;
using UnityEngine;
using UnityEngine.UI;
using NetProto;

public class DockEnchanceController : Controller
{
	protected override void OnRegisterNetHandler()
	{ 
        base.OnRegisterNetHandler();
		NetProto.Singleton<NetCore>.Instance.RegisterHandler(NetProto.Api.ENetMsgId.warship_evolution_succeed_ack, StartEnhanceSucceed);
		NetProto.Singleton<NetCore>.Instance.RegisterHandler(NetProto.Api.ENetMsgId.warship_evolution_faild_ack, StartEnhanceFailed);
	}
	private CampMediator mediator;
	public DockEnchanceController()
	{

	}
	/// <summary>
	/// The mediator is cast with "as", so it is null if Enter receives anything other than a
	/// CampMediator. Binding the UI here lets DockEnchanceUI call back into this controller.
	/// </summary>
	public override void Enter(IMediator m)
	{
		base.Enter(m);
		mediator = m as CampMediator;
		Game.UI.UIBase<DockEnchanceUI>.Instance.SetController(this);
	}
	/// <summary>
	/// Unloads every texture name recorded while the screen was open, then clears the list so the
	/// next Enter starts empty.
	/// </summary>
	public override void Exit()
	{
		base.Exit();
        for (int i = 0; i < _textureList.Count; i++)
		{
            Summoner.AssetManager.UnloadTexture(_textureList[i]);
        }
        _textureList.Clear();
	}

    /// <summary>
    /// Names of textures loaded through this controller. The Contains checks keep each name in the
    /// list once, so Exit unloads each name a single time.
    /// </summary>
    List<string> _textureList = new List<string>();
	/// <summary>
	/// Loads the ship's skin texture. If that load returns null, it falls back to "Role_temporary".
	/// It records whichever name was actually loaded so Exit can unload it.
	/// </summary>
	public Texture GetCardSprite(WarShipProfile profile)
	{
		Texture icon = Summoner.AssetManager.LoadTextureSync(profile.SkinRoleName);
		if (icon == null)
		{
			icon = Summoner.AssetManager.LoadTextureSync("Role_temporary");
			if (_textureList.Contains("Role_temporary")==false )
			{
				_textureList.Add("Role_temporary");
			}
		}
		else
		{
			if (!_textureList.Contains(profile.SkinRoleName))
			{
				_textureList.Add(profile.SkinRoleName);
			}
		}
		return icon;
	}
	/// <summary>
	/// Builds the texture name as a type prefix plus pos. Types 1 to 6 map onto four prefixes, and
	/// any other type adds no prefix, so the name is just pos. For example, type 3 with pos "a"
	/// gives "xunyang_a".
	/// </summary>
	public Texture GetShipImage(Texture oldTexture, byte type, string pos)
	{
		Texture texture = null;
		System.Text.StringBuilder path = new System.Text.StringBuilder(10);
		if (type==1)
		{
			path.Append("quzhu_");
		}
		else if (type == 2 || type == 3)
		{
			path.Append("xunyang_");
		}
		else if (type == 4)
		{
			path.Append("zhanlie_");
		}
		else if (type == 5 || type == 6)
		{
			path.Append("hangmu_");
		}
		path.Append(pos);
		// If oldTexture already has the wanted name, it is returned as is and no new load is made.
		if (oldTexture == null || path.ToString() != oldTexture.name)
		{
			if (!_textureList.Contains(path.ToString()))
			{
				_textureList.Add(path.ToString());
			}
			texture = Summoner.AssetManager.LoadTextureSync(path.ToString());
		}
		else
		{
			texture = oldTexture;
		}
		return texture;
	}

	/// <summary>
	/// Colours the first star entries white and the rest black. A star of zero or less makes all of
	/// them black, and a star at or above the list count makes all of them white.
	/// </summary>
	public void SetStar(List<GameObject> starList, int star)
	{
		for (int i = 0; i < starList.Count; i++)
		{
			if (i < star)
			{
				starList[i].GetComponent<Image>().color = Color.white;
			}
			else
			{
				starList[i].GetComponent<Image>().color = Color.black;
			}
		}
	}
	/// <summary>
	/// Only sends the request. The outcome arrives later through StartEnhanceSucceed or
	/// StartEnhanceFailed.
	/// </summary>
	public void StartEnhance(ulong id, ulong[] type)
	{
		NetProto.Proto.warship_evolution_info message = new NetProto.Proto.warship_evolution_info();
		message.id = id;
		message.type = type;
		NetProto.Singleton<NetCore>.Instance.Send(NetProto.Api.ENetMsgId.warship_evolution_req, message);
	}

	/// <summary>
	/// Applies the item changes and stores the returned warship in UserManager. It then advances
	/// the guide and lets the UI refresh.
	/// </summary>
	object StartEnhanceSucceed(byte[] data)//开始强化成功
	{
		UDebug.Log("舰船强化成功!!!");
		NetProto.Proto.ByteArray byteArray = new NetProto.Proto.ByteArray(data);
		NetProto.Proto.warship_change_succeed msg = NetProto.Proto.warship_change_succeed.UnPack(byteArray);
		Singleton<UserManager>.Instance.ChangeItemInfo(msg.itemchange);
		Singleton<UserManager>.Instance.AddWarShip(msg.warship);
		Singleton<Game.Event.EventCenter>.Instance.SendEvent(Game.Event.EnumEventType.GuideMoveNext);
		Game.UI.UIBase<DockEnchanceUI>.Instance.EnhanceSuccess();
		return null;
	}
	/// <summary>
	/// Looks up the server's error code in TranslationConfig and shows that text as a tip.
	/// </summary>
	object StartEnhanceFailed(byte[] data)//开始强化失败
	{
		NetProto.Proto.ByteArray byteArray = new NetProto.Proto.ByteArray(data);
		NetProto.Proto.error_info errorinfo = NetProto.Proto.error_info.UnPack(byteArray);
		UDebug.Log("errorinfo.code: " + errorinfo.code + "errorinfo.msg" + errorinfo.msg);
		Game.Config.TranslationConfig translation = Singleton<DataCenter>.Instance.GetConfigData<Game.Config.TranslationConfig>(errorinfo.code);
		Game.UI.UIBase<ShowTipsUI>.Instance.ShowTips(translation.text);
		return null;
	}
	object PauseEnhanceSucceed(byte[] data)//暂停强化成功
	{
		NetProto.Proto.ByteArray byteArray = new NetProto.Proto.ByteArray(data);
		NetProto.Proto.warship_change_succeed msg = NetProto.Proto.warship_change_succeed.UnPack(byteArray);
		Singleton<UserManager>.Instance.ChangeItemInfo(msg.itemchange);
		Singleton<UserManager>.Instance.AddWarShip(msg.warship);
		return null;
	}
	object PauseEnhanceFailed(byte[] data)//暂停强化失败
	{
		NetProto.Proto.ByteArray byteArray = new NetProto.Proto.ByteArray(data);
		NetProto.Proto.error_info errorinfo = NetProto.Proto.error_info.UnPack(byteArray);
		UDebug.Log("errorinfo.code: " + errorinfo.code + "errorinfo.msg" + errorinfo.msg);
		Game.Config.TranslationConfig translation = Singleton<DataCenter>.Instance.GetConfigData<Game.Config.TranslationConfig>(errorinfo.code);
		Game.UI.UIBase<ShowTipsUI>.Instance.ShowTips(translation.text);
		return null;
	}

	/// <summary>
	/// Ships whose warshipInfo.shiplv is below 100 are always kept. Other ships are dropped if
	/// CurrentEvolutionLv has reached Level or they have no SkillUpPropertyList. Otherwise they are
	/// kept only if at least one listed attribute is still below its GetMaxValue ceiling.
	/// </summary>
	public List<WarShipProfile> WarShipNeedEvolutionList(List<WarShipProfile> list)
	{
		List<WarShipProfile> onRepairingNlist = new List<WarShipProfile>();
		for (int i = 0; i < list.Count; i++)
		{
			WarShipProfile warship = list[i];
			if (warship.warshipInfo.shiplv < 100)
			{
				onRepairingNlist.Add(warship);
			}
			else
			{
				if (warship.CurrentEvolutionLv >= warship.Level)//强化级数满了
				{
					continue;
				}
				else//强化级数还没满  再看是否有属性没满
				{
					bool isAddToList = false;
					List<int> SkillUpProperty = warship.SkillUpPropertyList;
					if (SkillUpProperty == null)
					{
						continue;
					}
					for (int j = 0; j < SkillUpProperty.Count; j++)
					{
						int curProfileValue = CurrentProfileValue(warship, SkillUpProperty[j]);
						// The ceiling is computed as if the ship went from CurrentEvolutionLv up
						// to its full Level.
						int maxValue = GetMaxValue(warship, SkillUpProperty[j], warship.Level, warship.CurrentEvolutionLv);
						if (curProfileValue < maxValue)
						{
							isAddToList = true;
							break;
						}
					}
					if (isAddToList)
					{
						onRepairingNlist.Add(warship);
					}
				} 
			} 
		}
		return onRepairingNlist;
	}
	/// <summary>
	/// Linear search by InstanceId. When nothing matches, index stays 0 and the method returns
	/// false, so check the return value before using index.
	/// </summary>
	public bool IsInSelectList(List<WarShipProfile> selectList, WarShipProfile curSelect, out int index)
	{
		index = 0;
		bool isIn = false;
		for (int i = 0; i < selectList.Count; i++)
		{
			if (selectList[i].InstanceId == curSelect.InstanceId)
			{
				isIn = true;
				index = i;
				break;
			}
		}

		return isIn;
	}

	/// <summary>
	/// Total experience from the material ships, summed by the last EnhancedValue call.
	/// </summary>
	private float expAll = 0f;
	public int EnhancedAddExp 
	{
		get { return (int)expAll; }
	}
	/// <summary>
	/// Simulates feeding each non-DogShip material ship in order. Each one yields star^C4 × (L^-C1
	/// + C2/L + C3), where L is the truncated current level plus one, and raises the fractional
	/// level by exp / ConstStrNum. Example with C4=2, C1=1, C2=C3=0, ConstStrNum=10, starting at
	/// level 0 with a 2-star material: L=1 and exp=4, so the level becomes 0.4. The result is the
	/// projected attribute value, capped by GetEnhancedMax.
	/// </summary>
	public int EnhancedValue(WarShipProfile shipProfile, List<WarShipProfile> shipProfileList, int attrId)
	{ 
		int atrrValue = 0;
		// Reset here so EnhancedAddExp never carries over experience from an earlier selection.
		expAll = 0f;
		float numberConstStrNum = Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstStrNum").value;
		float numberConstStrNum1 = Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstStrNum1").value;
		float numberConstStrNum2 = Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstStrNum2").value;
		float numberConstStrNum3 = Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstStrNum3").value;
		float numberConstStrNum4 = Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstStrNum4").value;
		float enhanceLevel = shipProfile.CurrentEvolutionLv;
		for (int i = 0; i < shipProfileList.Count; i++)
		{
			if (shipProfileList[i].Class == ShipType.DogShip)
			{
				continue;
			}
			int star = shipProfileList[i].WarshipStar;
			// Truncation means a level such as 1.4 still counts as L=2, since (int)(1.4+1)=2.
			int strengthLevel = (int)(enhanceLevel + 1);
			float everyExp = (float)Math.Pow(star, numberConstStrNum4) * ((float)Math.Pow(strengthLevel, (0 - numberConstStrNum1)) + numberConstStrNum2 / strengthLevel + numberConstStrNum3);
			expAll += everyExp;
			// The level stays fractional between materials, so later materials are scored at a
			// higher L once it crosses an integer.
			enhanceLevel += everyExp / numberConstStrNum;
		}

		int curEnhanced = GetCurEnhanced(shipProfile, attrId, shipProfile.CurrentEvolutionLv, enhanceLevel);
		int enhanceMax = GetEnhancedMax(shipProfile, attrId);
		
		// Clamps the projection so it never exceeds the value reachable at ConstMaxLevel.
		atrrValue = Math.Min(curEnhanced, enhanceMax);

		return atrrValue;
	}
	/// <summary>
	/// Returns the current value, plus growth up to level, minus the truncated growth already
	/// applied at beforlevel. Example: current 100, A=50, ratio 1, ConstMaxLevel 10, level 4,
	/// beforlevel 2 gives 100 + 20 − 10 = 110.
	/// </summary>
	public int GetMaxValue(WarShipProfile shipProfile, int attrId, float level, float beforlevel)
	{
		float curProfileValue = CurrentProfileValue(shipProfile, attrId);
		float attrValue = (float)shipProfile.GetA(shipProfile, attrId);
		ShipStrengthenConfig shipStrengthenConfig = Singleton<DataCenter>.Instance.GetConfigData<ShipStrengthenConfig>(shipProfile.WarshipConfigID);
		float shipRatio = shipStrengthenConfig.ratio;
		float maxLevel = shipProfile.ConstMaxLevel;
		float value = curProfileValue + attrValue * level * shipRatio / maxLevel - (int)(attrValue * beforlevel * shipRatio / maxLevel);
		return (int)value;
	}
	/// <summary>
	/// Same formula as GetMaxValue, evaluated at the fractional level that EnhancedValue simulated.
	/// </summary>
	int GetCurEnhanced(WarShipProfile shipProfile, int attrId, float beforlevel, float curlevel)
	{
		float curProfileValue = CurrentProfileValue(shipProfile, attrId);
		float attrValue = shipProfile.GetA(shipProfile, attrId);
		float levelValue = curlevel - beforlevel;
		ShipStrengthenConfig shipStrengthenConfig = Singleton<DataCenter>.Instance.GetConfigData<ShipStrengthenConfig>(shipProfile.WarshipConfigID);
		float shipRatio = shipStrengthenConfig.ratio;
		float maxLevel = shipProfile.ConstMaxLevel;
		float value = curProfileValue + attrValue * curlevel * shipRatio / maxLevel - (int)(attrValue * beforlevel * shipRatio / maxLevel);
		return (int)value;
	}
	int GetEnhancedMax(WarShipProfile shipProfile, int attrId)
	{
		float curProfileValue = CurrentProfileValue(shipProfile, attrId);
		float attrValue = shipProfile.GetA(shipProfile, attrId);
		ShipStrengthenConfig shipStrengthenConfig = Singleton<DataCenter>.Instance.GetConfigData<ShipStrengthenConfig>(shipProfile.WarshipConfigID);
		float shipRatio = shipStrengthenConfig.ratio;
		float maxLevel = shipProfile.ConstMaxLevel;
		// Ceiling is the current value plus attrValue × ratio, which is the growth at level
		// ConstMaxLevel, minus the truncated growth already applied at the current strengthen level.
		float value = curProfileValue + attrValue * shipRatio - (int)(attrValue * shipProfile.CurrentEvolutionLv * shipRatio / maxLevel);
		return (int)value;
	}
	/// <summary>
	/// A second projection that uses the WarshipAttrConfig attribute and ConstMaxGrowUp instead of
	/// GetA. It adds the growth at level and subtracts the growth already applied at the truncated
	/// current level.
	/// </summary>
	public int GetAttrConfigValue(WarShipProfile shipProfile, int attrId, float level)
	{
		int attrValue = 0;
		int curProfileValue = CurrentProfileValue(shipProfile, attrId);
		float attrConfigProperty = GetAttrConfigProperty(shipProfile, attrId);
		attrValue = curProfileValue + GetFormula(shipProfile, level, attrConfigProperty) - CurEnhanceLv_FormulaValue(shipProfile, attrConfigProperty);
		return attrValue;
	}
	/// <summary>
	/// Growth is ratio × attrValue × ConstMaxGrowUp / ConstMaxLevel × enhanceLv, truncated to int.
	/// </summary>
	private int GetFormula(WarShipProfile shipProfile, float enhanceLv, float attrValue)
	{
		ShipStrengthenConfig shipStrengthenConfig = Singleton<DataCenter>.Instance.GetConfigData<ShipStrengthenConfig>(shipProfile.WarshipConfigID);
		float constMaxGrowUp = Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstMaxGrowUp").value;
		float strengthenProperty = shipStrengthenConfig.ratio * attrValue * constMaxGrowUp / shipProfile.ConstMaxLevel * enhanceLv;
		return (int)strengthenProperty;
	}
	/// <summary>
	/// CurrentEvolutionLv is truncated before the formula, so fractional progress is not counted as
	/// already applied.
	/// </summary>
	private int CurEnhanceLv_FormulaValue(WarShipProfile shipProfile, float attrValue)
	{
		return GetFormula(shipProfile, (int)shipProfile.CurrentEvolutionLv, attrValue);
	}
	/// <summary>
	/// Returns null if attrId has no ShipAttrIdConfig entry.
	/// </summary>
	public Sprite CurrentPropertySprite(WarShipProfile shipProfile, int attrId)
	{
		Sprite attrSprite = null;
		ShipAttrIdConfig shipAttrIdConfig = Singleton<DataCenter>.Instance.GetConfigData<ShipAttrIdConfig>(attrId);
		if (shipAttrIdConfig != null)
		{
			attrSprite = Summoner.AssetManager.FetchSpriteSync("OutCombat_all", shipAttrIdConfig.icon);
		}
		return attrSprite;
	}
	/// <summary>
	/// Maps an attribute id to the matching profile field. Ids not listed give 0, MaxHp reads
	/// CurrentHp, and the non-int fields are truncated.
	/// </summary>
	public int CurrentProfileValue(WarShipProfile shipProfile, int attrId)
	{
		int profileValue = 0;
		EnumShipAttrType attrType = (EnumShipAttrType)attrId;
		switch (attrType)
		{
			case EnumShipAttrType.MaxHp:
				profileValue = shipProfile.CurrentHp;
				break;
			case EnumShipAttrType.Armor:
				profileValue = shipProfile.Armor;
				break;
			case EnumShipAttrType.TorpedoArmor:
				profileValue = shipProfile.TorpedoArmor;
				break;
			case EnumShipAttrType.Dodge:
				profileValue = shipProfile.Dodge;
				break;
			case EnumShipAttrType.GunPower:
				profileValue = shipProfile.GunPower;
				break;
			case EnumShipAttrType.TorpedoPower:
				profileValue = shipProfile.TorpedoPower;
				break;
			case EnumShipAttrType.AaPower:
				profileValue = shipProfile.AntiAirPower;
				break;
			case EnumShipAttrType.AircraftPower:
				profileValue = shipProfile.AircraftPower;
				break;
			case EnumShipAttrType.Hit:
				profileValue = shipProfile.Hit;
				break;
			case EnumShipAttrType.Reload:
				profileValue = (int)shipProfile.Reload;
				break;
			case EnumShipAttrType.Ap:
				profileValue = (int)shipProfile.ArmorPiercing;
				break;
			case EnumShipAttrType.TorpedoAp:
				profileValue = (int)shipProfile.TorpedoArmorPiercing;
				break;
		}
		return profileValue;
	}

	/// <summary>
	/// Returns 0 if the warship has no WarshipAttrConfig entry.
	/// </summary>
	public float GetAttrConfigProperty(WarShipProfile shipProfile, int attrId)
	{
		WarshipAttrConfig warshipAttrConfig = Singleton<DataCenter>.Instance.GetConfigData<WarshipAttrConfig>(shipProfile.WarshipConfigID);
		float value = 0;
		if (warshipAttrConfig != null)
		{
			value = warshipAttrConfig.GetAttributeByType((EnumShipAttrType)attrId);
		}
		return value;
	}
}
