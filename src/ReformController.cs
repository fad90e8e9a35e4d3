/*
 * Backs the ship refit screen: it supplies the ship and weapon lists the screen shows, narrows and
 * orders them against the ship being edited (cacheWarShip), loads icons and talks to the server.
 * Enter wires up the screen and two game events that refresh the weapon list; Exit destroys the
 * edited ship and removes those listeners. SendReformWarShip sends the edited ship's slot changes
 * as one fit request. The success reply applies item changes, calls Change on the cache and
 * refreshes the screen, while the failure reply calls Revoke. Most list methods filter or sort the
 * given list in place and return that same list.
 */
using Game.Config;
using Game.Event;
using Game.SDK.Analyse;
using Game.UI;
using NetProto;
using NetProto.Api;
using NetProto.Dispatcher;
using NetProto.Proto;
using Summoner;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ReformController : Controller
{
    public CampMediator mediator;
    /// <summary>
    /// Ship being edited; the weapon filters and sorts compare slot owners against
    /// cacheWarShip.WarShip, so it must be set before they run. Exit destroys it and clears the
    /// field.
    /// </summary>
    public CacheWarShip cacheWarShip;

    public override void Enter(IMediator m)
    {
        base.Enter(m);
        this.mediator = (m as CampMediator);
        UIBase<ReformUI>.Instance.SetController(this);
        Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.UnFitWeapon, new Action<GameEvent>(this.UnFitWeapon));
        Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.ShipFlushSlots, new Action<GameEvent>(this.ReformWeapon));
    }

    public override void Exit()
    {
        base.Exit();
        if (this.cacheWarShip != null)
        {
            this.cacheWarShip.Destroy();
            this.cacheWarShip = null;
        }
        Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.UnFitWeapon, new Action<GameEvent>(this.UnFitWeapon));
        Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.ShipFlushSlots, new Action<GameEvent>(this.ReformWeapon));
    }

    private void UnFitWeapon(GameEvent obj)
    {
        // Refreshes only while the screen is visible; the event's parameter is read as a
        // WeaponProfile.
        WeaponProfile weaponProfile = obj.Param as WeaponProfile;
        if (UIBase<ReformUI>.Instance.IsVisible)
        {
            UIBase<ReformUI>.Instance.UnFitWeaponRefeshWeaponPitList(weaponProfile.InstanceId);
        }
    }

    private void ReformWeapon(GameEvent obj)
    {
        if (UIBase<ReformUI>.Instance.IsVisible)
        {
            // The parameter is an array of weapon ids from flushed slots, and each id gets the
            // same refresh as a single unfit.
            ulong[] ids = obj.Param as ulong[];
            for (int i = 0; i < ids.Length; i++)
            {
                ulong id = ids[i];
                UIBase<ReformUI>.Instance.UnFitWeaponRefeshWeaponPitList(id);
            }
        }
    }

    protected override void OnRegisterNetHandler()
    {
        // Success and failure replies to the fit request sent by SendReformWarShip.
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.weapon_fit_succeed_ack, new MsgHandler(this.ReceiveReformWarShipSuccess));
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.weapon_fit_faild_ack, new MsgHandler(this.ReceiveReformWarShipFailure));
    }

    public uint GetWarShipNumMax()
    {
        return Singleton<UserManager>.Instance.SlotInfo.shipCap;
    }

    public TranslationConfig GetQualityColor(int quality)
    {
        return this.mediator.GetQualityColor(quality);
    }

    public List<WarShipProfile> GetAllWarShip()
    {
        List<WarShipProfile> list = new List<WarShipProfile>();
        List<WarShipProfile> allWarShipList = Singleton<UserManager>.Instance.GetAllWarShipList();
        foreach (WarShipProfile current in allWarShipList)
        {
            // Keeps only owned ships, and skips any ship whose config id has no WarshipConfig
            // entry.
            WarshipConfig configData = Singleton<DataCenter>.Instance.GetConfigData<WarshipConfig>(current.ConfigId);
            if (configData != null)
            {
                if (current.CurrentState == EnumWarshipState.Own)
                {
                    list.Add(current);
                }
            }
        }
        return list;
    }

    public List<WarShipProfile> SortWarShip(List<WarShipProfile> warShipList, ShipType showType, CardOrderType orderType)
    {
        // Filters by display type first, then orders what remains.
        warShipList = CommonFunction.GetShipProfileByDisplayType(warShipList, showType);
        warShipList = CommonFunction.GetShipProfileByOrderType(warShipList, orderType, false);
        return warShipList;
    }

    public List<WeaponProfile> SortWeaponByWarShip(List<WeaponProfile> weaponList)
    {
        // Walks backwards so RemoveAt does not skip the element after a removed one. Drops weapons
        // already sitting in any cached slot of the edited ship.
        for (int i = weaponList.Count - 1; i >= 0; i--)
        {
            bool fitted = false;
            for (int j = 0; j < this.cacheWarShip.cacheWeaponSlots.Count; j++)
            {
                if (this.cacheWarShip.cacheWeaponSlots[j].Weapon != null && weaponList[i].InstanceId == this.cacheWarShip.cacheWeaponSlots[j].Weapon.InstanceId)
                {
                    fitted = true;
                    break;
                }
            }
            if (fitted)
            {
                weaponList.RemoveAt(i);
            }
        }
        return weaponList;
    }

    public List<WeaponProfile> SortWeapon(List<WeaponProfile> weaponList)
    {
        List<WeaponProfile> list = new List<WeaponProfile>();
        List<List<WeaponProfile>> groups = new List<List<WeaponProfile>>();
        // Builds ten groups: unfitted weapons of sizes 1 to 5, then fitted weapons of sizes 1 to
        // 5. Weapons of any other size are dropped.
        for (int i = 0; i < 2; i++)
        {
            for (int j = 0; j < 5; j++)
            {
                List<WeaponProfile> item = this.FilterWeapon(weaponList, i == 1, j + 1);
                groups.Add(item);
            }
        }
        // Bubble-sorts each group by ascending ConfigId before the groups are joined in order.
        for (int k = 0; k < groups.Count; k++)
        {
            List<WeaponProfile> group = groups[k];
            for (int l = 0; l < group.Count - 1; l++)
            {
                for (int m = 0; m < group.Count - 1 - l; m++)
                {
                    if (group[m].ConfigId > group[m + 1].ConfigId)
                    {
                        WeaponProfile value = group[m];
                        group[m] = group[m + 1];
                        group[m + 1] = value;
                    }
                }
            }
        }
        for (int n = 0; n < groups.Count; n++)
        {
            list.AddRange(groups[n]);
        }
        // Adjacent swaps move each weapon fitted on the edited ship ahead of those that are not,
        // keeping the order within both sets. For example, [A, B*, C, D*] becomes [B*, D*, A, C].
        for (int pass = 0; pass < list.Count - 1; pass++)
        {
            for (int index = 0; index < list.Count - 1 - pass; index++)
            {
                if (list[index].Slot == null || (list[index].Slot != null && list[index].Slot.Owner != this.cacheWarShip.WarShip))
                {
                    if (list[index + 1].Slot != null && list[index + 1].Slot.Owner == this.cacheWarShip.WarShip)
                    {
                        WeaponProfile value2 = list[index];
                        list[index] = list[index + 1];
                        list[index + 1] = value2;
                    }
                }
            }
        }
        return list;
    }

    public List<WeaponProfile> FilterWeapon(List<WeaponProfile> weaponList, bool isEquip, int size)
    {
        List<WeaponProfile> list = new List<WeaponProfile>();
        for (int i = 0; i < weaponList.Count; i++)
        {
            // isEquip picks fitted weapons (Slot set) or unfitted ones; both branches also require
            // an exact size match.
            if (isEquip)
            {
                if (weaponList[i].Slot != null && weaponList[i].Size == size)
                {
                    list.Add(weaponList[i]);
                }
            }
            else if (weaponList[i].Slot == null && weaponList[i].Size == size)
            {
                list.Add(weaponList[i]);
            }
        }
        return list;
    }

    public List<WeaponProfile> SortWeaponByShowType(List<WeaponProfile> weaponList, WeaponShowType showType)
    {
        // A show type with no case below leaves matches false and so removes every weapon.
        for (int i = weaponList.Count - 1; i >= 0; i--)
        {
            bool matches = false;
            switch (showType)
            {
                case WeaponShowType.All:
                    matches = true;
                    break;
                case WeaponShowType.Gun:
                    if (weaponList[i].Type == EnumWeaponType.Gun || weaponList[i].Type == EnumWeaponType.Laser || weaponList[i].Type == EnumWeaponType.Center)
                    {
                        matches = true;
                    }
                    break;
                case WeaponShowType.Torpedo:
                    if (weaponList[i].Type == EnumWeaponType.Torpedo)
                    {
                        matches = true;
                    }
                    break;
                case WeaponShowType.AA:
                    if (weaponList[i].Type == EnumWeaponType.AA)
                    {
                        matches = true;
                    }
                    break;
                case WeaponShowType.Fighter:
                    if (weaponList[i].Type == EnumWeaponType.Fighter || weaponList[i].Type == EnumWeaponType.Bomber || weaponList[i].Type == EnumWeaponType.TorpedoPlane)
                    {
                        matches = true;
                    }
                    break;
            }
            if (!matches)
            {
                weaponList.RemoveAt(i);
            }
        }
        return weaponList;
    }

    public List<WeaponProfile> SortWeaponBySlot(List<WeaponProfile> weaponList, WeaponSlot slot)
    {
        for (int i = weaponList.Count - 1; i >= 0; i--)
        {
            // Keeps only weapons that slot.CanEquip accepts; backwards iteration keeps indices
            // valid after removal.
            if (!slot.CanEquip(weaponList[i], true))
            {
                weaponList.RemoveAt(i);
            }
        }
        return weaponList;
    }

    public List<WeaponProfile> SortWeaponByIncludeEquiped(List<WeaponProfile> weaponList, bool includeEquiped)
    {
        for (int i = weaponList.Count - 1; i >= 0; i--)
        {
            // First drops weapons fitted on ships whose state is not Own, whatever includeEquiped
            // is.
            if (weaponList[i].Slot != null)
            {
                WarShipProfile warShipProfile = weaponList[i].Slot.Owner as WarShipProfile;
                if (warShipProfile.CurrentState != EnumWarshipState.Own)
                {
                    weaponList.RemoveAt(i);
                }
            }
        }
        // Then, when equipped weapons are excluded, drops those fitted to other ships; unfitted
        // weapons and those on the edited ship stay.
        if (!includeEquiped)
        {
            for (int j = weaponList.Count - 1; j >= 0; j--)
            {
                if (weaponList[j].Slot != null && weaponList[j].Slot.Owner != this.cacheWarShip.WarShip)
                {
                    weaponList.RemoveAt(j);
                }
            }
        }
        return weaponList;
    }

    public List<WeaponProfile> SortWeaponByQualitys(List<WeaponProfile> weaponList, List<int> qualitys)
    {
        for (int i = weaponList.Count - 1; i >= 0; i--)
        {
            // An empty quality list removes every weapon.
            if (!qualitys.Contains(weaponList[i].Quality))
            {
                weaponList.RemoveAt(i);
            }
        }
        return weaponList;
    }

    public List<WeaponProfile> SortWeaponNormal(List<WeaponProfile> weaponList)
    {
        weaponList.Sort((a, b) =>
        {
            // bool.CompareTo orders false before true, so comparing b against a puts weapons
            // fitted on the screen's current ship first. For example, a fitted there and b not
            // gives false.CompareTo(true) = -1, placing a earlier.
            int result = ((b.Slot == null || b.Slot.Owner.InstanceId != UIBase<ReformUI>.Instance.currentWarShip.InstanceId) ? false : true).CompareTo(a.Slot != null && a.Slot.Owner.InstanceId == UIBase<ReformUI>.Instance.currentWarShip.InstanceId);
            // Ties fall through to unfitted weapons before weapons fitted elsewhere, then larger
            // size, higher quality and higher ConfigId first.
            int result2 = (b.Slot != null ? false : true).CompareTo(a.Slot == null);
            int result3 = b.Size.CompareTo(a.Size);
            int result4 = b.Quality.CompareTo(a.Quality);
            int result5 = b.ConfigId.CompareTo(a.ConfigId);
            return (result != 0) ? result : ((result2 != 0) ? result2 : ((result3 != 0) ? result3 : ((result4 != 0) ? result4 : result5)));
        }
        );
        return weaponList;
    }

    public Sprite GetWeaponSprite(int id)
    {
        // Two lookups: the weapon config gives a figureId, and the figure config gives the icon
        // path, which is loaded synchronously.
        WeaponConfig configData = Singleton<DataCenter>.Instance.GetConfigData<WeaponConfig>(id);
        WeaponFigureConfig configData2 = Singleton<DataCenter>.Instance.GetConfigData<WeaponFigureConfig>(configData.figureId);
        return AssetManager.LoadSpriteSync(configData2.icon);
    }

    public Sprite GetWeaponSizeSprite(int size)
    {
        Sprite sprite = null;
        // Sizes 1 to 5 map to card sprites; any other size returns null after logging a warning.
        switch (size)
        {
            case 1:
                sprite = AssetManager.FetchSpriteSync("card", "type_s");
                break;
            case 2:
                sprite = AssetManager.FetchSpriteSync("card", "type_m");
                break;
            case 3:
                sprite = AssetManager.FetchSpriteSync("card", "type_l");
                break;
            case 4:
                sprite = AssetManager.FetchSpriteSync("card", "type_xl");
                break;
            case 5:
                sprite = AssetManager.FetchSpriteSync("card", "type_a");
                break;
        }
        if (sprite == null)
        {
            UDebug.LogWarning("Sprite NULL");
        }
        return sprite;
    }

    public Sprite GetWeaponTagSprite(int tag)
    {
        Sprite result = null;
        // Tags 1 to 3 map to sprites; any other tag returns null without a warning.
        switch (tag)
        {
            case 1:
                result = AssetManager.FetchSpriteSync("card", "t1");
                break;
            case 2:
                result = AssetManager.FetchSpriteSync("card", "t2");
                break;
            case 3:
                result = AssetManager.FetchSpriteSync("card", "t3");
                break;
        }
        return result;
    }

    public Sprite GetAirTypeSprite(int type)
    {
        Sprite result = null;
        // Only types 4, 5 and 6 have sprites; the rest return null.
        switch (type)
        {
            case 4:
                result = AssetManager.FetchSpriteSync("card", "t_air_zhan");
                break;
            case 5:
                result = AssetManager.FetchSpriteSync("card", "t_air_bao");
                break;
            case 6:
                result = AssetManager.FetchSpriteSync("card", "t_air_gong");
                break;
        }
        return result;
    }

    public Sprite GetShipSprite(WarShipProfile profile)
    {
        return AssetManager.LoadSpriteSync(profile.SkinIconMax);
    }

    public void GetShowTypeText(ShipType type, Text mText)
    {
        CommonFunction.GetShipTypeText(type, UITextIDEnum.ReformUI, mText);
    }

    public TranslationConfig GetOrderTypeText(CardOrderType type)
    {
        return this.mediator.GetOrderTypeText(type);
    }

    public TranslationConfig GetWeaponTypeText(WeaponShowType type)
    {
        return this.mediator.GetWeaponTypeText(type);
    }

    public void GetShipBGSpriteNameByStarts(Image image, int starNum)
    {
        // The sprite name is the prefix plus the star count, e.g. 3 gives com_6sebg03.
        image.sprite = AssetManager.LoadSpriteSync("com_6sebg0" + starNum);
    }

    public bool IsWeaponCanReform(int weaponTId)
    {
        return false;
    }

    public void SendSupplyPlane(WarShipProfile ship)
    {
        // Both this request and the lock request carry just the ship's instance id.
        entity_id entity_id = new entity_id();
        entity_id.id = ship.InstanceId;
        NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.manual_supply_weapon_bullet_req, entity_id);
    }

    public void SendLockWarShip(WarShipProfile warShip)
    {
        entity_id entity_id = new entity_id();
        entity_id.id = warShip.InstanceId;
        NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.warchip_lock_req, entity_id);
    }

    public void SendReformWarShip()
    {
        // Sends one weaponinfo per slot from ToChangeWarShip(false), each carrying the target
        // weapon id and the slot id narrowed to a byte.
        ChangeWarShip changeWarShip = this.cacheWarShip.ToChangeWarShip(false);
        List<ChangeWeaponSlot> changeWeaponSlots = changeWarShip.ChangeWeaponSlots;
        newWeapon_fit newWeapon_fit = new newWeapon_fit();
        newWeapon_fit.shipid = changeWarShip.warShipId;
        newWeapon_fit.weapons = new weaponinfo[changeWeaponSlots.Count];
        for (int i = 0; i < changeWeaponSlots.Count; i++)
        {
            weaponinfo weaponinfo = new weaponinfo();
            weaponinfo.weaponid = changeWeaponSlots[i].TargetWeaponId;
            weaponinfo.posid = (byte)changeWeaponSlots[i].SlotId;
            newWeapon_fit.weapons[i] = weaponinfo;
        }
        NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.weapon_fit_req, newWeapon_fit);
    }

    public object ReceiveReformWarShipSuccess(byte[] data)
    {
        ByteArray byteArray = new ByteArray(data);
        item_change_info content = item_change_info.UnPack(byteArray);
        // Item changes are applied to the user data before the cache and screen are touched, so
        // the refresh reads the updated state.
        Singleton<UserManager>.Instance.ChangeItemInfo(content);
        if (this.cacheWarShip != null)
        {
            this.cacheWarShip.Change();
        }
        if (UIBase<ReformUI>.Instance.IsVisible)
        {
            UIBase<ReformUI>.Instance.RefeshResource();
            UIBase<ReformUI>.Instance.RefeshCurrentWarShip();
            UIBase<ReformUI>.Instance.ChangeWeaponPitList(-1);
        }
        // Records an analytics event after every successful fit.
        AnalyseManager.OnEvent("WeaponModify", null);
        return null;
    }

    public object ReceiveReformWarShipFailure(byte[] data)
    {
        ByteArray byteArray = new ByteArray(data);
        error_index error_index = error_index.UnPack(byteArray);
        // Logs the server's error code; the cache is then revoked and only the current ship view
        // is refreshed, leaving resources untouched.
        UDebug.LogWarning("ReformFailure   " + error_index.code);
        if (this.cacheWarShip != null)
        {
            this.cacheWarShip.Revoke();
        }
        if (UIBase<ReformUI>.Instance.IsVisible)
        {
            UIBase<ReformUI>.Instance.RefeshCurrentWarShip();
        }
        return null;
    }
}
