/*
 * Supports strengthening a ship's accessory slots. IsCanStrFittingSlot decides whether the slot at
 * a 1-based position can be strengthened. It uses the ship's slot data, the fitted accessory, a
 * ship level limit per grid level from MiscellaneousConfig 33, and the owned amount of the slot's
 * first material. The attribute methods compute a grid level's bonus. Replies to the evolution
 * request either update UserManager and refresh the UI, or show the error's translated text.
 */
using UnityEngine;
using NetProto;
using NetProto.Api;
using NetProto.Dispatcher;
using NetProto.Proto;
using UnityEngine.UI;
using System.Collections.Generic;
using Game.Event;
using Game.UI;
using Game.Config;
using System;

public class WarShipFittingSlotStrController : Controller
{
    private CampMediator mediator;

    public WarShipFittingSlotStrController()
    {

    }

    public override void Enter(global::IMediator m)
    {
        base.Enter(m);
        mediator = m as CampMediator;

        WarShipFittingSlotStrUI.Instance.SetController(this);
    }

    protected override void OnRegisterNetHandler()
    {
        NetCore.Instance.RegisterHandler(ENetMsgId.accessories_evolution_success_ack, ReceiveFittingStrSuccess);
        NetCore.Instance.RegisterHandler(ENetMsgId.accessories_evolution_failed_ack, ReceiveFittingStrFailed);
    }

    public override void Exit()
    {
        base.Exit();
    }

    public CampMediator Mediator
    {
        get
        {
            return mediator;
        }
    }

    #region 相应UI接口

    public float GetFittedAttri(WarShipProfile profile, int pos, int index, int curGridStrLv)
    {
        //单个强化格子上属性提升的数值=（此格子上装备的某项属性固定值*全部强化属性总加成）*此强化等级的属性强化加成
        float effectValue = 0f;
        if (profile != null)
        {
            shipAccessories acc = GetHaveAccessoriesPos(profile, (ushort)pos);
            AccessoriesProfile accProfile = UserManager.Instance.GetAccesoriesProfile(acc.acs_id);
            double attri = accProfile.AttriList[index].value;
            // pos is 1-based while the profile's fitting data is 0-based, hence pos - 1.
            float singleFittingAttri = profile.CalculateFittingAttri(pos - 1, curGridStrLv);
            effectValue = (float)(attri * singleFittingAttri);
        }
        return effectValue;
    }

    public float GetStrEffect(WarShipProfile profile, int pos, int curGridStrLv)
    {
        float effectValue = 0f;
        if (profile != null)
        {
            effectValue = profile.CalculateFittingAttri(pos - 1, curGridStrLv);
        }
        return effectValue;
    }

    public shipAccessories GetHaveAccessoriesPos(WarShipProfile profile, ushort pos)
    {
        // Linear search that returns the first accessory at pos, or null when none is fitted.
        for (int i = 0; i < profile.ShipAccessoriesList.Count; i++)
        {
            if (profile.ShipAccessoriesList[i].pos == pos)
            {
                return profile.ShipAccessoriesList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 判断是否可强化
    /// </summary>
    /// <param name="profile">舰船属性</param>
    /// <param name="pos">配件槽位置，等于索引+1</param>
    /// <returns>1.表示可强化; 0.舰船等级不足; -1.到达设置固定等级; -2.材料不足; -3.无配件; -4.已达此级满级; -5.远征中</returns>
    public int IsCanStrFittingSlot(WarShipProfile profile, ushort pos)
    {
        int gridLv = profile.GetGridStrLv(pos);
        int maxGridLv;
        maxGridLv = profile.AccessoriesSlotList[pos - 1].maxStrLv;
        int openLv;
        openLv = profile.AccessoriesSlotList[pos - 1].level;
        // The check order decides the result: slot not yet open 0, empty slot -3, level cap -4,
        // slot maximum -1, too few materials -2, expedition -5, otherwise 1. A ship on expedition
        // that also lacks materials reports -2.
        if (profile.Level < openLv)
        {
            return 0;
        }

        if (GetHaveAccessoriesPos(profile, pos) == null)
        {
            return -3;
        }

        if (IsCurMaxLevel(profile, gridLv))
        {
            return -4;
        }

        if (gridLv >= maxGridLv)
        {
            return -1;
        }
        else
        {
            // The cost of the next grid level is rounded down before it is compared with the owned
            // amount.
            int count = (int)Math.Floor(profile.CalculateFittingStrCost(pos - 1, gridLv + 1));
            int itemId = profile.MaterialsList[pos - 1][0].itemid;
            {
                int result = UserManager.Instance.GetResouceAmount((uint)itemId);
                if (result < count)
                {
                    return -2;
                }
                if(profile.CurrentSelfState == EnumOwnedShipState.Expedition)
                {
                    return -5;
                }
                return 1;
            }
        }
    }
    //加成attri名字
    public string GetSuitName(int suitId)
    {
        return mediator.GetShipAttriNameBySuitId(suitId);
    }

    public void GetShipBGSpriteNameByStarts(Image iconBg, int starNum)
    {
        mediator.GetShipBGSpriteNameByStarts(iconBg, starNum);
    }

    public string convertToString(int num)
    {
        TextConfig textConfig = DataCenter.Instance.GetConfigData<TextConfig>(1816);
        string strUnit = textConfig.text;
        string str = string.Empty;
        // Values above 10000 are shown in units of 10000 with one decimal, plus the unit from
        // TextConfig 1816. For example, 12345 gives 1.2, while exactly 10000 stays 10000. Decimal
        // rounding sends halves to even, so 12500 also gives 1.2.
        if (num > 10000)
        {
            str = Math.Round((decimal)num / 10000, 1) + strUnit;
        }
        else
        {
            str = num.ToString();
        }
        return str;
    }

    #endregion

    #region 强化处理逻辑相关

    public bool IsCurMaxLevel(WarShipProfile profile, int gridLv)
    {
        // The entry at the current grid level is the ship level needed to go further. With [10,
        // 20, 30], grid level 1 and ship level 15 return true. Grid levels past the end of the
        // list are not capped here.
        if (gridLv + 1 <= LimitLevelList.Count)
        {
            int limitLv = LimitLevelList[gridLv];
            return profile.Level < limitLv;
        }
        return false;
    }
    public List<int> LimitLevelList
    {
        get
        {
            // Read from config on every access, so IsCurMaxLevel performs two lookups.
            MiscellaneousConfig config = DataCenter.Instance.GetConfigData<MiscellaneousConfig>(33);
            return config.Condition2List;
        }
    }

    #endregion

    #region 消息处理

    //收到配件强化成功后处理数据
    public object ReceiveFittingStrSuccess(byte[] data)
    {
        ByteArray buffer = new ByteArray(data);
        warship_change_succeed proto = warship_change_succeed.UnPack(buffer);
        UserManager.Instance.ChangeItemInfo(proto.itemchange);
        UserManager.Instance.AddWarShip(proto.warship);
        WarShipFittingSlotStrUI.Instance.OnReceiveRefreshCell();
        return null;
    }
    //收到配件强化失败业务报错
    public object ReceiveFittingStrFailed(byte[] data)
    {
        ByteArray buffer = new ByteArray(data);
        error_info proto = error_info.UnPack(buffer);
        // The server error code is used directly as the translation id.
        TranslationConfig text = DataCenter.Instance.GetConfigData<TranslationConfig>(proto.code);
        ShowTipsUI.Instance.ShowTips(text.text);
        return null;
    }

    #endregion


}
