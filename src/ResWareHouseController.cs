/*
 * Builds the warehouse tab lists shown by ResWareHouseUI and handles dismantle and lock traffic
 * for weapons and accessories. Each tab list comes from ByTypeGetResourceList, which reads the
 * player's holdings from UserManager, filters them through ItemConfig and fills a shared scratch
 * list. Each tab getter then copies that scratch list into its own list. GetDisHarvestList totals
 * the items a chosen set of weapons or accessories would yield. Dismantle replies from the server
 * update UserManager first and then call back into ResWareHouseUI. Enter must run first, because
 * it binds the mediator and hands this controller to the UI.
 */
using Game.Config;
using Game.UI;
using NetProto;
using NetProto.Api;
using NetProto.Proto;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 资源仓库控制器
/// </summary>
public class ResWareHouseController : Controller
{
    /// <summary>
    /// Set in Enter. It is null if the mediator passed there is not a CampMediator; then Mediator
    /// returns null, and GetShipBGSpriteNameByStarts and GetTypeImage throw a
    /// NullReferenceException.
    /// </summary>
    private CampMediator mediator;
    /// <summary>
    /// Scratch list reused by every ByTypeGetResourceList call. It is cleared and refilled for each
    /// known type, so a list returned straight from that method changes on the next call.
    /// </summary>
    List<ResWareHouseUI.ResourceData> resourceList = new List<ResWareHouseUI.ResourceData>();

    //道具的List
    List<ResWareHouseUI.ResourceData> resPropList = new List<ResWareHouseUI.ResourceData>();

    //材料的List
    List<ResWareHouseUI.ResourceData> resMatList = new List<ResWareHouseUI.ResourceData>();

    //武器的List
    List<ResWareHouseUI.ResourceData> resWeaponList = new List<ResWareHouseUI.ResourceData>();

    //配件的List
    List<ResWareHouseUI.ResourceData> resAccessorList = new List<ResWareHouseUI.ResourceData>();

    /// <summary>
    /// One request object shared by both lock senders. Each send overwrites its id with the target
    /// instance before sending.
    /// </summary>
    private entity_id shipId = new entity_id();

    #region 公共方法

    /// <summary>
    /// 进入
    /// </summary>
    /// <param name="m"></param>
    public override void Enter(IMediator m)
    {
        base.Enter(m);
        mediator = m as CampMediator;
        UIBase<ResWareHouseUI>.Instance.SetController(this);
    }

    /// <summary>
    /// 退出
    /// </summary>
    public override void Exit()
    {
        base.Exit();
        // Clearing here drops all cached entries, so a later Enter starts from empty lists until
        // the getters refill them.
        resourceList.Clear();
        resPropList.Clear();
        resMatList.Clear();
        resWeaponList.Clear();
        resAccessorList.Clear();
    }

    protected override void OnRegisterNetHandler()
    {
        // Six replies are bound: dismantle success and failure for accessories and for weapons,
        // plus weapon lock success and failure. Each handler unpacks its own raw bytes.
        NetCore.Instance.RegisterHandler(ENetMsgId.accessories_disintegration_success_ack, GetAccessoriesDismantleSucceed);
        NetCore.Instance.RegisterHandler(ENetMsgId.accessories_disintegration_failed_ack, GetAccessoriesDismantleFailed);
        NetCore.Instance.RegisterHandler(ENetMsgId.weapon_remove_succeed_ack, GetWeaponDismantleSucceed);
        NetCore.Instance.RegisterHandler(ENetMsgId.weapon_remove_faild_ack, GetWeaponDismantleFailed);
        NetCore.Instance.RegisterHandler(ENetMsgId.weapon_lock_success_ack, GetWeaponLockSucceed);
        NetCore.Instance.RegisterHandler(ENetMsgId.weapon_lock_failed_ack, GetWeaponLockFailed);
    }
    #endregion

    #region 设置舰船背景色差图片
    public void GetShipBGSpriteNameByStarts(Image gradientScript, int starNum)
    {
        // Passes the Image and star count straight to the mediator; this controller adds no logic
        // of its own.
        mediator.GetShipBGSpriteNameByStarts(gradientScript, starNum);
    }

    #endregion

    #region 属性访问器
    public CampMediator Mediator
    {
        get { return mediator; }
    }
    #endregion

    #region 根据选择的相应页面获取对应的资源List
    //获得道具List
    public List<ResWareHouseUI.ResourceData> GetResPropList()
    {
        // Cleared first so the tab holds only current contents. It is then filled by copying from
        // the shared scratch list, so a later call for another type does not change what this tab
        // returned. The other three getters follow the same pattern.
        resPropList.Clear();
        List<ResWareHouseUI.ResourceData> ResListData = ByTypeGetResourceList(EnumResourceType.Res_Prop);
        for (int i = 0; i < ResListData.Count; i++)
        {
            resPropList.Add(ResListData[i]);
        }
        return resPropList;
    }
    //获得材料List
    public List<ResWareHouseUI.ResourceData> GetResMatList()
    {
        resMatList.Clear();
        List<ResWareHouseUI.ResourceData> ResListData = ByTypeGetResourceList(EnumResourceType.Res_Materials);
        for (int i = 0; i < ResListData.Count; i++)
        {
            resMatList.Add(ResListData[i]);
        }
        return resMatList;
    }
    /// <summary>
    /// 获得武器List
    /// </summary>
    /// <returns></returns>
    public List<ResWareHouseUI.ResourceData> GetResWeaponList()
    {
        resWeaponList.Clear();
        List<ResWareHouseUI.ResourceData> ResListData = ByTypeGetResourceList(EnumResourceType.Res_Weapon);
        for (int i = 0; i < ResListData.Count; i++)
        {
            resWeaponList.Add(ResListData[i]);
        }
        return resWeaponList;
    }
    /// <summary>
    /// 获得配件List
    /// </summary>
    /// <returns></returns>
    public List<ResWareHouseUI.ResourceData> GetResAccessorList()
    {
        resAccessorList.Clear();
        List<ResWareHouseUI.ResourceData> ResListData = ByTypeGetResourceList(EnumResourceType.Res_Accessories);
        for (int i = 0; i < ResListData.Count; i++)
        {
            resAccessorList.Add(ResListData[i]);
        }
        return resAccessorList;
    }

    /// <summary>
    /// 根据单一类型获取资源列表
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public List<ResWareHouseUI.ResourceData> ByTypeGetResourceList(EnumResourceType type)
    {
        // Each known case clears resourceList before filling it. An unknown type only logs an
        // error and returns resourceList as the previous call left it.
        switch (type)
        {
            case EnumResourceType.Res_Prop:
                // Props and materials read the same warehouse id list, and pageType splits them: 1
                // here, 2 for materials, 3 for weapons, 4 for accessories. showType 0 hides an
                // item from every tab.
                List<uint> resPropList = UserManager.Instance.GetItemWarehouse();
                resourceList.Clear();
                for (int i = 0; i < resPropList.Count; i++)
                {
                    ItemConfig resTemp = DataCenter.Instance.GetConfigData<ItemConfig>((int)resPropList[i]);
                    //资源显示类型为0不显示并且分页为道具
                    if (resTemp.showType != 0 && resTemp.pageType == 1)
                    {
                        // Stackable entries carry the owned amount as their count, with instance
                        // id 0, no lock and no fitting config.
                        int amount = UserManager.Instance.GetResouceAmount(resTemp.id);
                        ResWareHouseUI.ResourceData ResDataTemp = new ResWareHouseUI.ResourceData(resTemp, amount, 0, false, null);
                        resourceList.Add(ResDataTemp);
                    }
                }
                break;
            case EnumResourceType.Res_Materials:
                List<uint> resMatList = UserManager.Instance.GetItemWarehouse();
                resourceList.Clear();
                for (int i = 0; i < resMatList.Count; i++)
                {
                    ItemConfig resTemp = DataCenter.Instance.GetConfigData<ItemConfig>((int)resMatList[i]);
                    if (resTemp.showType != 0 && resTemp.pageType == 2)
                    {
                        int amount = UserManager.Instance.GetResouceAmount(resTemp.id);
                        ResWareHouseUI.ResourceData ResDataTemp = new ResWareHouseUI.ResourceData(resTemp, amount, 0, false, null);
                        resourceList.Add(ResDataTemp);
                    }
                }
                break;
            case EnumResourceType.Res_Weapon:
                List<WeaponProfile> resWeaponList = UserManager.Instance.GetWeaponProfileList();
                resourceList.Clear();
                for (int i = 0; i < resWeaponList.Count; i++)
                {
                    ItemConfig resTemp = DataCenter.Instance.GetConfigData<ItemConfig>(resWeaponList[i].ConfigId);
                    // Weapons are listed one entry per instance with count 1, and only when
                    // DisassemblyAble is set. The entry keeps the weapon's instance id and lock
                    // flag.
                    if (resTemp.showType != 0 && resTemp.pageType == 3 && resWeaponList[i].DisassemblyAble)
                    {
                        ResWareHouseUI.ResourceData ResDataTemp = new ResWareHouseUI.ResourceData(resTemp, 1, resWeaponList[i].InstanceId, resWeaponList[i].IsLock, null);
                        resourceList.Add(ResDataTemp);
                    }
                }
                break;
            case EnumResourceType.Res_Accessories:
                List<AccessoriesProfile> resAccessoriesList = UserManager.Instance.GetAllAccesoriesProfileList();
                resourceList.Clear();
                for (int i = 0; i < resAccessoriesList.Count; i++)
                {
                    ItemConfig resTemp = DataCenter.Instance.GetConfigData<ItemConfig>(resAccessoriesList[i].ConfigID);
                    // Accessories appear only when FittedShipInstanceID is 0, so ones fitted to a
                    // ship are left out. Each entry keeps its instance id, lock flag and
                    // FittingConfig.
                    if (resTemp.showType != 0 && resTemp.pageType == 4 && resAccessoriesList[i].FittedShipInstanceID == 0)
                    {
                        ResWareHouseUI.ResourceData ResDataTemp = new ResWareHouseUI.ResourceData(resTemp, 1, resAccessoriesList[i].InstanceID, resAccessoriesList[i].Islock, resAccessoriesList[i].FittingConfig);
                        resourceList.Add(ResDataTemp);
                    }
                }
                break;
            default:
                UDebug.LogError("Type is Error !");
                break;
        }
        return resourceList;
    }

    /// <summary>
    /// Totals what dismantling the selected instances would yield, merged by item id. For example,
    /// two weapons that each list item 5 with count 3 give one entry for item 5 with num 6. A new
    /// list is built on every call, and any type other than weapon or accessories returns it empty.
    /// </summary>
    public List<ResWareHouseUI.ResourceData> GetDisHarvestList(List<ulong> list, EnumResourceType type)
    {
        ///用来记录拆解可获得资源
        List<ResWareHouseUI.ResourceData> disHarvestResList = new List<ResWareHouseUI.ResourceData>();
        disHarvestResList.Clear();

        //是武器
        if (type == EnumResourceType.Res_Weapon)
        {
            //遍历选择的武器列表
            for (int i = 0; i < list.Count; i++)
            {
                int quality = 0;
                //通过ID获取对应的武器信息
                WeaponProfile weaponTemp = UserManager.Instance.GetWeaponProfileByID(list[i]);
                quality = weaponTemp.Quality;
                //遍历武器Dismantle_iterm
                for (int j = 0; j < weaponTemp.DismantleItem.Length; j++)
                {
                    ///如果List中包含这个可拆解物资则数量相加
                    if (!CheckListIsContain(disHarvestResList, quality, weaponTemp.DismantleItem[j], type))
                    {
                        ItemConfig resTemp = DataCenter.Instance.GetConfigData<ItemConfig>(weaponTemp.DismantleItem[j].itemid);
                        ResWareHouseUI.ResourceData resDataTemp = new ResWareHouseUI.ResourceData(resTemp, weaponTemp.DismantleItem[j].itemcnt, 0, false, null);
                        disHarvestResList.Add(resDataTemp);
                    }
                }
            }

        }
        else if (type == EnumResourceType.Res_Accessories)
        {
            for (int i = 0; i < list.Count; i++)
            {
                //通过ID获取对应的配件信息
                AccessoriesProfile accessorTemp = UserManager.Instance.GetAccesoriesProfile(list[i]);
                for (int j = 0; j < accessorTemp.AwardList.Count; j++)
                {
                    ///如果List中包含这个可拆解物资则数量相加
                    if (!CheckListIsContain(disHarvestResList, accessorTemp.AccessorStar, accessorTemp.AwardList[j], type))
                    {
                        ItemConfig resTemp = DataCenter.Instance.GetConfigData<ItemConfig>(accessorTemp.AwardList[j].itemid);
                        ResWareHouseUI.ResourceData resDataTemp = new ResWareHouseUI.ResourceData(resTemp, accessorTemp.AwardList[j].itemcnt, 0, false, null);
                        disHarvestResList.Add(resDataTemp);
                    }
                }
            }
        }
        return disHarvestResList;
    }

    /// <summary>
    /// Searches the list linearly by item config id. On a match it adds item.itemcnt to that
    /// entry's num for the weapon or accessories type and returns true; for any other type it
    /// returns true without adding. With no match it returns false and leaves the list unchanged.
    /// </summary>
    bool CheckListIsContain(List<ResWareHouseUI.ResourceData> list, int star, Item item, EnumResourceType type)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].itemConfig.id == item.itemid)
            {
                if (type == EnumResourceType.Res_Accessories)
                {
                    list[i].num += item.itemcnt;
                }
                else if (type == EnumResourceType.Res_Weapon)
                {
                    list[i].num += item.itemcnt;
                }
                return true;
            }
        }
        return false;
    }

    #endregion

    #region 配件拆解
    /// <summary>
    /// 发送配件拆解请求
    /// </summary>
    public void SendAccessoriesDismantleReq(ulong[] id)
    {
        // Wraps all selected instance ids in one entity_id_array, so a single request covers the
        // whole batch.
        entity_id_array data = new entity_id_array();
        data.ids = id;
        NetCore.Instance.Send(ENetMsgId.accessories_disintegration_req, data);
    }
    /// <summary>
    /// 发送武器拆解请求
    /// </summary>
    public void SendWeaponDismantleReq(ulong[] id)
    {
        entity_id_array data = new entity_id_array();
        data.ids = id;
        NetCore.Instance.Send(ENetMsgId.weapon_remove_req, data);
    }


    /// <summary>
    /// 发送配件锁定／上锁 请求
    /// </summary>
    public void SendAccessoriesLockReq(ulong instanceId)
    {
        shipId.id = instanceId;
        NetCore.Instance.Send(ENetMsgId.accessories_lock_req, shipId);
    }
    /// <summary>
    /// 发送武器锁定／上锁 请求
    /// </summary>
    public void SendWeaponLockReq(ulong instanceId)
    {
        shipId.id = instanceId;
        NetCore.Instance.Send(ENetMsgId.weapon_lock_req, shipId);
    }

    /// <summary>
    /// 配件拆解返回处理
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public object GetAccessoriesDismantleSucceed(byte[] data)
    {
        // A dismantle from the dock's accessory tab is that tab's own reply.
        if (!UIBase<ResWareHouseUI>.Instance.IsVisible)
        {
            return null;
        }
        ByteArray readBuff = new ByteArray(data);
        // The reply is unpacked as item_change_info and applied to UserManager before the UI
        // callback runs. The player's holdings are therefore already updated when
        // OnGetDismantleSucceed is called.
        item_change_info info = item_change_info.UnPack(readBuff);
        UserManager.Instance.ChangeItemInfo(info);
        UIBase<ResWareHouseUI>.Instance.OnGetDismantleSucceed(info);
        return null;
    }

    /// <summary>
    /// 配件拆解返回失败处理
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public object GetAccessoriesDismantleFailed(byte[] data)
    {
        // Same visibility guard as the success path: while the warehouse UI is hidden, the failure
        // is ignored here.
        if (!UIBase<ResWareHouseUI>.Instance.IsVisible)
        {
            return null;
        }
        ByteArray readBuff = new ByteArray(data);
        // The accessory failure is unpacked as error_info and the weapon failure as error_index.
        // In both, the code is the TranslationConfig key for the tip text shown with ShowTips.
        error_info info = error_info.UnPack(readBuff);
        Game.Config.TranslationConfig resTemp = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(info.code);
        UIBase<ShowTipsUI>.Instance.ShowTips(resTemp.text, 1);
        UIBase<ResWareHouseUI>.Instance.OnGetDismantleFailed();
        return null;
    }

    /// <summary>
    /// 武器拆解返回处理
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public object GetWeaponDismantleSucceed(byte[] data)
    {
        // Unlike the accessory handlers, the weapon replies are handled whether or not the
        // warehouse UI is visible.
        ByteArray readBuff = new ByteArray(data);
        item_change_info info = item_change_info.UnPack(readBuff);
        UserManager.Instance.ChangeItemInfo(info);
        UIBase<ResWareHouseUI>.Instance.OnGetDismantleSucceed(info);
        return null;
    }

    /// <summary>
    /// 武器拆解返回失败处理
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public object GetWeaponDismantleFailed(byte[] data)
    {
        ByteArray readBuff = new ByteArray(data);
        error_index info = error_index.UnPack(readBuff);
        string tips = DataCenter.Instance.GetConfigData<TranslationConfig>(info.code).text;
        UIBase<ShowTipsUI>.Instance.ShowTips(tips, 1);
        UIBase<ResWareHouseUI>.Instance.OnGetDismantleFailed();
        return null;
    }

    /// <summary>
    /// 武器锁定成功返回处理
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public object GetWeaponLockSucceed(byte[] data)
    {
        ByteArray readBuff = new ByteArray(data);
        return null;
    }

    /// <summary>
    /// 武器锁定失败返回处理
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public object GetWeaponLockFailed(byte[] data)
    {
        ByteArray readBuff = new ByteArray(data);
        return null;
    }
    #endregion



    /// <summary>
    /// Passes the type straight to the mediator's GetWarshipType and returns its sprite.
    /// </summary>
    public Sprite GetTypeImage(int type)
    {
        return mediator.GetWarshipType(type);
    }

}
