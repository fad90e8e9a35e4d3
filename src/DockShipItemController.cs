/*
 * Computes the numbers a dock ship item panel shows: a ship's current attribute values, the value
 * after feeding it other ships, and the cap on that gain, plus icon and text lookups. Enter must
 * run first, because it stores the mediator that GetOrderTypeText forwards to and registers this
 * controller with the UI singleton. EnhancedValue simulates a level rise over the fed list.
 * GetCurEnhanced and GetEnhancedMax then turn the before and after levels into attribute values,
 * and the smaller one is returned. GetAttrConfigValue is a separate path that scales the
 * configured attribute by a growth constant and the level difference.
 */
using System;
using System.Collections.Generic;
using Game.UI;
using UnityEngine;
using UnityEngine.UI;
using Game.Config;
using Object = UnityEngine.Object;


public class DockShipItemController : Controller
{
    CampMediator iMediator;

    public DockShipItemController()
    {
    }

    public override void Enter(IMediator m)
    {

        base.Enter(m);
        iMediator = m as CampMediator;
        UIBase<DockShipItemUI>.Instance.SetController(this);
    }



    public override void Exit()
    {
        base.Exit();
    }



    public Sprite ShowFormationIndexSprite(ulong index)
    {
        // The index is appended as digits, so index 2 asks for sprite "bd_icon_biandui2" in the
        // OutCombat_all atlas.
        string spName = "bd_icon_biandui" + index;
        return Summoner.AssetManager.FetchSpriteSync("OutCombat_all", spName);
    }

    public void GetShipTypeText(ShipType type, Text mText)
    {
        CommonFunction.GetShipTypeText(type, UITextIDEnum.DockShipItemUI, mText);
    }

    public TranslationConfig GetOrderTypeText(CardOrderType type)
    {
        return iMediator.GetOrderTypeText(type);
    }

    /// <summary>
    /// Maps an attribute id onto the matching profile field. MaxHp reads CurrentHp, so the figure
    /// is the current hit points, not the maximum. Reload and the two piercing values are cast to
    /// int, which drops fractions, and an id with no case returns 0.
    /// </summary>
    public int CurrentProfileValue(WarShipProfile shipProfile, int attrId)
    {
        int myProfile = 0;
        switch ((EnumShipAttrType)attrId)
        {
            case EnumShipAttrType.MaxHp:
                myProfile = shipProfile.CurrentHp;
                break;

            case EnumShipAttrType.Armor:
                myProfile = shipProfile.Armor;
                break;

            case EnumShipAttrType.TorpedoArmor:
                myProfile = shipProfile.TorpedoArmor;
                break;

            case EnumShipAttrType.Dodge:
                myProfile = shipProfile.Dodge;
                break;

            case EnumShipAttrType.GunPower:
                myProfile = shipProfile.GunPower;
                break;

            case EnumShipAttrType.TorpedoPower:
                myProfile = shipProfile.TorpedoPower;
                break;

            case EnumShipAttrType.AaPower:
                myProfile = shipProfile.AntiAirPower;
                break;

            case EnumShipAttrType.AircraftPower:
                myProfile = shipProfile.AircraftPower;
                break;

            case EnumShipAttrType.Hit:
                myProfile = shipProfile.Hit;
                break;

            case EnumShipAttrType.Reload:
                myProfile = (int)shipProfile.Reload;
                break;

            case EnumShipAttrType.Ap:
                myProfile = (int)shipProfile.ArmorPiercing;
                break;

            case EnumShipAttrType.TorpedoAp:
                myProfile = (int)shipProfile.TorpedoArmorPiercing;
                break;
            default:
                break;
        }
        return myProfile;
    }

    /// <summary>
    /// Feeds each listed ship into a fractional level, in order. With s the fed ship's stars and r
    /// the integer part of the running level plus one, each step adds s^c4 * (r^-c1 + c2/r + c3) /
    /// c. Because r is recomputed on each pass, the step changes as the level climbs. An empty list
    /// leaves the level unchanged, so the result is the current value capped by the maximum.
    /// </summary>
    public int EnhancedValue(WarShipProfile shipProfile, List<WarShipProfile> shipProfileList, int attrId)
    {
        int totalEnhanced = 0;
        float c = DataCenter.Instance.GetConfigData<ConstConfig>("ConstStrNum").value;
        float c1 = DataCenter.Instance.GetConfigData<ConstConfig>("ConstStrNum1").value;
        float c2 = DataCenter.Instance.GetConfigData<ConstConfig>("ConstStrNum2").value;
        float c3 = DataCenter.Instance.GetConfigData<ConstConfig>("ConstStrNum3").value;
        float c4 = DataCenter.Instance.GetConfigData<ConstConfig>("ConstStrNum4").value;

        // The starting evolution level is also passed to GetCurEnhanced as the before level, so
        // only the simulated rise counts.
        float shipLv = (float)shipProfile.CurrentEvolutionLv;
        for (int i = 0; i < shipProfileList.Count; i++)
        {
            //被吃的装备的星数
            int s = shipProfileList[i].WarshipStar;
            //改造等级
            int r = (int)(shipLv + 1);
            float f = (float)Math.Pow(s, c4) * ((float)Math.Pow(r, -c1) + c2 / r + c3);
            shipLv = shipLv + f / c;
        }
        int curEnhanced = GetCurEnhanced(shipProfile, attrId, shipProfile.CurrentEvolutionLv, shipLv);
        int enhancedMax = GetEnhancedMax(shipProfile, attrId);
        totalEnhanced = Math.Min(curEnhanced, enhancedMax);
        return totalEnhanced;
    }

    #region
    /// <summary>
    /// Current value, plus growth A*ratio*level/ConstMaxLevel at the new level, minus the truncated
    /// growth at the old level. Example: current 100, A 50, ratio 1, ConstMaxLevel 10, levels 2 to
    /// 3.5 gives 100 + 17.5 - 10 = 107.5, returned as 107.
    /// </summary>
    int GetCurEnhanced(WarShipProfile shipProfile, int attrId, float beforlevel, float curlevel)
    {
        float age = CurrentProfileValue(shipProfile, attrId);
        float gettype = shipProfile.GetA(shipProfile, attrId);
        float beforurgeterrv = curlevel - beforlevel;
        var shipStrengthen = DataCenter.Instance.GetConfigData<ShipStrengthenConfig>(shipProfile.WarshipConfigID);
        float ratio = shipStrengthen.ratio;
        float constMaxLevel = shipProfile.ConstMaxLevel;
        float errv = age + gettype * curlevel * ratio / constMaxLevel - (int)(gettype * beforlevel * ratio / constMaxLevel);
        return (int)errv;
    }

    /// <summary>
    /// Cap used by EnhancedValue: the current value plus A times ratio, with no division by
    /// ConstMaxLevel. For current 100, A 50 and ratio 1 this is 150.
    /// </summary>
    int GetEnhancedMax(WarShipProfile shipProfile, int attrId)
    {
        float age = CurrentProfileValue(shipProfile, attrId);
        float gettype = shipProfile.GetA(shipProfile, attrId);
        var shipStrengthen = DataCenter.Instance.GetConfigData<ShipStrengthenConfig>(shipProfile.WarshipConfigID);
        float ratio = shipStrengthen.ratio;
        float constMaxLevel = shipProfile.ConstMaxLevel;
        float errv = age + gettype * ratio;
        return (int)errv;
    }
    #endregion
    /// <summary>
    /// Same formula as GetCurEnhanced, but public and with both levels supplied by the caller.
    /// </summary>
    public int GetMaxValueNew(WarShipProfile shipProfile, int attrId, float level, float beforlevel)
    {
        float age = CurrentProfileValue(shipProfile, attrId);
        float gettype = shipProfile.GetA(shipProfile, attrId);
        var shipStrengthen = DataCenter.Instance.GetConfigData<ShipStrengthenConfig>(shipProfile.WarshipConfigID);
        float ratio = shipStrengthen.ratio;
        float constMaxLevel = shipProfile.ConstMaxLevel;
        float errv = age + gettype * level * ratio / constMaxLevel - (int)(gettype * beforlevel * ratio / constMaxLevel);
        return (int)errv;
    }

    public int GetMaxValue(WarShipProfile shipProfile, int attrId, float level)
    {
        return (GetAttrConfigValue(shipProfile, attrId, level));
    }

    /// <summary>
    /// Current value, plus the formula at the given level, minus the formula at the ship's current
    /// evolution level. Passing the current level therefore returns the current value. Each formula
    /// term is truncated on its own before the subtraction.
    /// </summary>
    public int GetAttrConfigValue(WarShipProfile shipProfile, int attrId, float level)
    {
        int valueMax = 0;

        //玩家现在的值
        int current = CurrentProfileValue(shipProfile, attrId);

        float attrValue = GetAttrConfigProperty(shipProfile, attrId);
        valueMax = current + GetFormula(shipProfile, level, attrValue) - CurEnhanceLv_FormulaValue(shipProfile, attrValue);
        return valueMax;
    }

    private int GetFormula(WarShipProfile shipProfile, float enhanceLv, float attrValue)
    {
        ShipStrengthenConfig ssc = DataCenter.Instance.GetConfigData<ShipStrengthenConfig>(shipProfile.WarshipConfigID);
        float constM = DataCenter.Instance.GetConfigData<ConstConfig>("ConstMaxGrowUp").value;
        // Computes ratio * attribute * ConstMaxGrowUp / ConstMaxLevel * level, truncated. For
        // example, ratio 1, attribute 20, constant 2, max level 10 and level 5 give 20.
        return (int)(ssc.ratio * attrValue * constM / shipProfile.ConstMaxLevel * enhanceLv);
    }

    private int CurEnhanceLv_FormulaValue(WarShipProfile shipProfile, float attrValue)
    {
        return GetFormula(shipProfile, shipProfile.CurrentEvolutionLv, attrValue);
    }

    /// <summary>
    /// A missing WarshipAttrConfig gives 0, which makes both GetFormula terms 0 as well.
    /// </summary>
    public float GetAttrConfigProperty(WarShipProfile shipProfile, int attrId)
    {
        var attr = DataCenter.Instance.GetConfigData<WarshipAttrConfig>(shipProfile.WarshipConfigID);
        float value = 0;
        if (attr != null)
        {
            value = attr.GetAttributeByType((EnumShipAttrType)attrId);
        }
        return value;
    }
}
