/*
 * Drives the skin screen. It sends wear requests for ship and weapon skins, applies the server's
 * acknowledgement to the user's ships, and works out each skin's Using, UnUse or UnGet state for
 * the UI. It also builds ship preview models, attaches or recolors weapon models on named mount
 * transforms, and stages a weapon-effect preview scene per button type; those scenes are cached in
 * effectViewResDic until DestoryWeaponRes clears them. The preview path runs CreatBulletEffect,
 * then either ReplacePlane for fighters or GetBullectConfig and CreatBullet. CreatBullet hands the
 * spawned projectile to a SkinBullet or SkinTorpedo, which moves it by coroutine toward the
 * scene's target and swaps it for a hit effect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Game;
using UI = Game.UI;
using Game.Config;
using Game.Event;
using Manager;
using NetProto;
using NetProto.Api;
using NetProto.Dispatcher;
using NetProto.Proto;
using UnityEngine;

public class SkinController : Controller
{
    /// <summary>
    /// Set in Enter by casting the mediator; it stays null if the mediator is not a CampMediator,
    /// and DeleteShipMode and RenderModelCamera both use it.
    /// </summary>
    private CampMediator iMediator;
    /// <summary>
    /// Reused buffer returned by GetWeaponSkinList; each call clears and refills it, so a caller
    /// holding the list from an earlier call sees its contents replaced.
    /// </summary>
    private List<WeaponSkinConfig> tempWeaponSkinConfig = new List<WeaponSkinConfig>();
    /// <summary>
    /// One request message reused by every SendShipSkinReq call; its fields are overwritten before
    /// each send.
    /// </summary>
    private ship_skin_info shipSkinInfo = new ship_skin_info();
    private weapon_skin_info weaponSkinInfo = new weapon_skin_info();

    /// <summary>
    /// Cache of preview scene objects, one per button type, filled lazily by GetResByType and
    /// emptied by DestoryWeaponRes.
    /// </summary>
    private Dictionary<EnumSkinBtnType, GameObject> effectViewResDic = new Dictionary<EnumSkinBtnType, GameObject>();


    public override void Enter(IMediator mediator)
    {
        base.Enter(mediator);
        iMediator = mediator as CampMediator;
        // Hands this controller to the SkinUI singleton so the UI can call the request, state and
        // preview methods.
        UI.UIBase<SkinUI>.Instance.SetController(this);
    }

    public override void Exit()
    {
        base.Exit();
    }


    protected override void OnRegisterNetHandler()
    {
        base.OnRegisterNetHandler();
        // The ship and weapon wear acknowledgements go to the same handler, so either success
        // refreshes the ships and shows the same tip.
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.wear_ship_skin_success_ack, ShipSkinSuccess);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.wear_weapon_skin_success_ack, ShipSkinSuccess);
    }

    public void SendShipSkinReq(ulong shipId, int girlSkinId, int shipSkinId)
    {
        // The message carries ship ids as an array; the single ship is wrapped as its one element.
        shipSkinInfo.shipid = new ulong[] { shipId };
        shipSkinInfo.girlskin = girlSkinId;
        shipSkinInfo.shipskin = shipSkinId;
        NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.wear_ship_skin_req, shipSkinInfo);
    }
    public void SendWeaponSkinReq(ulong shipId, int index, int weaponId)
    {
        weaponSkinInfo.shipid = shipId;
        weaponSkinInfo.subscript = index;
        // The four ids listed are sent as skin 0, matching GetUseWeaponSkinState, which treats
        // those same ids as in use when the current skin id is 0; any other id is sent as is.
        switch (weaponId)
        {
            case 300000:
            case 300100:
            case 300200:
            case 300300:
                weaponSkinInfo.weaponskin = 0;
                break;
            default:
                weaponSkinInfo.weaponskin = weaponId;
                break;
        }
        NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.wear_weapon_skin_req, weaponSkinInfo);
    }


    private object ShipSkinSuccess(byte[] data)
    {
        // The payload decodes to a ships_info whose ships are re-added to UserManager one by one,
        // so the stored ships carry the new skins before the UI is told.
        ByteArray ba = new ByteArray(data);
        ships_info sf = ships_info.UnPack(ba);
        for (int i = 0; i < sf.ships.Length; i++)
        {
            Singleton<UserManager>.Instance.AddWarShip(sf.ships[i], false, false);
        }
        //换装成功
        var pp = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(13071212);
        // The tip text comes from the translation config; if that entry is missing the tip is
        // skipped, but the UI refresh and the event still run.
        if (pp != null)
            UI.UIBase<ShowTipsUI>.Instance.ShowTips(pp.text, 1);

        UI.UIBase<SkinUI>.Instance.ChangeSkinSuccess();
        // The dormitory list event is sent with Param false after every successful wear.
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.ChangeDormitoryLive2DList, new Game.Event.GameEvent() { Param = false });


        return null;
    }

    /// <summary>
    /// 获取girlSkin状态
    /// </summary>
    public EnumSkinState GetUseGirlSkinState(GirlSkinConfig selectSkin, int curSkinId)
    {
        // A null config gives None. Id 0 is the default skin and needs no ownership check: it is
        // Using when curSkinId is also 0, otherwise UnUse. A nonzero id is Using when it equals
        // curSkinId; otherwise its Key is looked up among owned girl skins, giving UnUse if found
        // and UnGet if not. For example, id 5 with curSkinId 3 and an owned Key yields UnUse.
        if (selectSkin == null)
        {
            return EnumSkinState.None;
        }
        else if (selectSkin.id == 0)
        {
            if (selectSkin.id == curSkinId)
            {
                return EnumSkinState.Using;
            }
            else
            {
                return EnumSkinState.UnUse;
            }
        }
        else
        {
            if (selectSkin.id == curSkinId)
            {
                return EnumSkinState.Using;
            }

            // Ownership is keyed by the config's Key cast to uint, not by its id.
            var skinDic = Singleton<UserManager>.Instance.GetGirlSkinDic;
            if (skinDic.ContainsKey((uint)selectSkin.Key))
            {
                return EnumSkinState.UnUse;
            }
            else
            {
                return EnumSkinState.UnGet;
            }
        }
    }

    /// <summary>
    /// 获取shipSkin状态
    /// </summary>
    public EnumSkinState GetUseShipSkinState(ShipSkinConfig selectSkin, int curSkinId)
    {
        // Same rules as the girl skin check, but ownership is looked up among the owned ship
        // skins.
        if (selectSkin == null)
        {
            return EnumSkinState.None;
        }
        else if (selectSkin.id == 0)
        {
            if (selectSkin.id == curSkinId)
            {
                return EnumSkinState.Using;
            }
            else
            {
                return EnumSkinState.UnUse;
            }
        }
        else
        {
            if (selectSkin.id == curSkinId)
            {
                return EnumSkinState.Using;
            }

            var skinDic = Singleton<UserManager>.Instance.GetShipSkinDic;
            if (skinDic.ContainsKey((uint)selectSkin.Key))
            {
                return EnumSkinState.UnUse;
            }
            else
            {
                return EnumSkinState.UnGet;
            }
        }
    }


    /// <summary>
    /// 武器皮肤状态
    /// </summary>
    public EnumSkinState GetUseWeaponSkinState(WeaponSkinConfig selectSkin, int index, int curSkinId)
    {
        // The four listed ids stand for the default weapon skin. Whichever of them is selected, it
        // is Using exactly when curSkinId is 0, otherwise UnUse. Other ids follow the same Using,
        // UnUse or UnGet rule against the owned weapon skins.
        if (selectSkin == null)
        {
            return EnumSkinState.None;
        }
        else if (selectSkin.id == 300000 || selectSkin.id == 300100
            || selectSkin.id == 300200 || selectSkin.id == 300300)
        {
            if (curSkinId == 0)
            {
                return EnumSkinState.Using;
            }
            else
            {
                return EnumSkinState.UnUse;
            }
        }
        else
        {
            if (selectSkin.id == curSkinId)
            {
                return EnumSkinState.Using;
            }

            var skinDic = Singleton<UserManager>.Instance.GetWeaponSkinDic;
            if (skinDic.ContainsKey((uint)selectSkin.Key))
            {
                return EnumSkinState.UnUse;
            }
            else
            {
                return EnumSkinState.UnGet;
            }
        }
    }

    /// <summary>
    /// 获取武器皮肤
    /// </summary>
    public List<WeaponSkinConfig> GetWeaponSkinList(int weaponType, List<WeaponSkinConfig> skinList)
    {
        // Filters by weaponType into the shared buffer; an empty or non-matching input returns an
        // empty list, and every call returns the same instance.
        tempWeaponSkinConfig.Clear();
        for (int i = 0; i < skinList.Count; i++)
        {
            if (skinList[i].weaponType == weaponType)
            {
                tempWeaponSkinConfig.Add(skinList[i]);
            }
        }

        return tempWeaponSkinConfig;
    }

    public GameObject GetShipDetailParent()
    {
        return CommonFunction.GetShipDetalModelParent();
    }
    public GameObject CreatShipMode(Transform parent, string shipName)
    {
        return CommonFunction.CreatShipMode(parent, shipName);
    }

    public void DeleteShipMode(WarshipConfig warshipConfig, GameObject model)
    {
        // Weapons are destroyed by the warship config id before the mediator removes the model
        // itself.
        CommonFunction.DestroyWeapon(warshipConfig.id, model);
        iMediator.DeleteShipMode(model, model.name);
    }
    public Camera RenderModelCamera()
    {
        return iMediator.GetShipDetailCamera();
    }
    /// <summary>
    /// 根据船只ID生成船模型
    /// </summary>
    public GameObject CreateInitShipModel(Transform parent, WarShipProfile curShipProfile)
    {
        // The model name comes from the ShipFigureConfig keyed by WarshipConfigID, while weapons
        // are attached by ConfigId; that figure config must exist for modelMax to be read.
        var shipConfig = Singleton<DataCenter>.Instance.GetConfigData<ShipFigureConfig>(curShipProfile.WarshipConfigID);
        var wshipGO = CommonFunction.CreatShipMode(parent, shipConfig.modelMax);
        CommonFunction.SetWeapon(curShipProfile.ConfigId, wshipGO);
        return wshipGO;
    }


    public GameObject CreateNewShipModel(Transform parent, WarShipProfile curShipProfile, ShipSkinConfig skinConfig)
    {
        // Any null argument returns null without creating a model.
        if (skinConfig == null || curShipProfile == null || parent == null)
        {
            return null;
        }
        var wshipGO = CommonFunction.CreatShipMode(parent, skinConfig.modelMax);
        CommonFunction.SetWeapon(curShipProfile.ConfigId, wshipGO);
        // After the weapons are attached, their meshes get skin-specific materials from
        // ReplaceWeaponMaterial.
        ReplaceWeaponMaterial(wshipGO, curShipProfile.warshipConfig);
        return wshipGO;
    }

    public void ReplacePlane(WarShipProfile profile, GameObject shipModel, List<WeaponFigureItem> figureList)
    {
        // Existing weapon models are removed first, so the figure list's models replace them
        // rather than stacking on them.
        CommonFunction.DestroyWeapon(profile.ConfigId, shipModel);
        SetWeapon(profile.ConfigId, shipModel, figureList);
    }
    private void SetWeapon(int warShipTId, GameObject warShipGO, List<WeaponFigureItem> figureList)
    {
        if (warShipGO == null || figureList == null)
        {
            return;
        }

        // Walks the warship's slots. A main slot has one mount named arms_m_00 plus its Pos; a
        // paired slot has left and right mounts under zygomorphic_00 plus Pos, so Pos 2 gives
        // zygomorphic_002/l_002 and zygomorphic_002/r_002.
        WarshipConfig wConfig = Singleton<DataCenter>.Instance.GetConfigData<WarshipConfig>(warShipTId);
        List<WeaponSlot> slots = wConfig.GetWeaponSlots();
        for (int i = 0; i < slots.Count; i++)
        {
            Transform[] weaponParent = null;
            if (slots[i].IsMain)
            {
                weaponParent = new Transform[1];
                weaponParent[0] = warShipGO.transform.Find("arms_m_00" + slots[i].Pos);
            }
            else
            {
                weaponParent = new Transform[2];
                weaponParent[0] = warShipGO.transform.Find("zygomorphic_00" + slots[i].Pos + "/l_00" + slots[i].Pos);
                weaponParent[1] = warShipGO.transform.Find("zygomorphic_00" + slots[i].Pos + "/r_00" + slots[i].Pos);
            }

            List<GameObject> weaponReses = new List<GameObject>();
            // Slots whose default weapon has no config are skipped.
            WeaponConfig wc = Singleton<DataCenter>.Instance.GetConfigData<WeaponConfig>(slots[i].DefaultWeaponTId);
            if (wc == null)
            {
                continue;
            }

            WeaponFigureItem wfi = null;
            // There is no break, so when several figure items match the default weapon's type and
            // size, the last match is used.
            for (int j = 0; j < figureList.Count; j++)
            {
                if (wc.Type == figureList[j].WeaponType && wc.Size == figureList[j].WeaponSize)
                {
                    wfi = figureList[j];
                }
            }

            if (wfi == null)
            {
                continue;
            }

            WeaponFigureConfig fc = Singleton<DataCenter>.Instance.GetConfigData<WeaponFigureConfig>(wfi.id);
            // One model instance is loaded per mount and named after its model path; each is then
            // parented at its mount's origin with identity rotation and a scale taken from the
            // slot size.
            for (int j = 0; j < weaponParent.Length; j++)
            {
                GameObject pb = Summoner.AssetManager.LoadGameObjectSync(fc.weaponModel);
                pb.name = fc.weaponModel;
                weaponReses.Add(pb);
            }

            if (weaponReses.Count == 0)
            {
                continue;
            }
            for (int j = 0; j < weaponParent.Length; j++)
            {
                GameObject weaponGo = weaponReses[j];
                weaponGo.transform.parent = weaponParent[j];
                weaponGo.transform.localPosition = Vector3.zero;
                weaponGo.transform.localRotation = Quaternion.identity;
                weaponGo.transform.localScale = CommonFunction.GetWeaponScale(slots[i].Size);
            }
        }
    }


    //获取武器发射的位置
    public Transform GetWeaponFirePos(GameObject shipModel, WarShipProfile profile)
    {
        // Returns the first child of the first main mount that has a child. For a paired slot,
        // both mounts must have a child, and the left one is returned. Returns null when no slot
        // qualifies.
        List<WeaponSlot> slots = profile.WeaponSlots;
        for (int i = 0; i < slots.Count; i++)
        {
            if (slots[i].IsMain)
            {
                Transform tran = shipModel.transform.Find("arms_m_00" + slots[i].Pos);
                if (tran.childCount > 0)
                {
                    Transform t1 = tran.GetChild(0);
                    return t1;
                }
            }
            else
            {
                Transform tranL = shipModel.transform.Find("zygomorphic_00" + slots[i].Pos + "/l_00" + slots[i].Pos);
                Transform tranR = shipModel.transform.Find("zygomorphic_00" + slots[i].Pos + "/r_00" + slots[i].Pos);
                if (tranL.childCount > 0 && tranR.childCount > 0)
                {
                    Transform t1, t2;
                    t1 = tranL.GetChild(0);
                    t2 = tranR.GetChild(0);
                    return t1;
                }
            }
        }

        return null;
    }


    private void ReplaceWeaponMaterial(GameObject shipModel, WarshipConfig warshipConfig)
    {
        if (warshipConfig == null || shipModel == null)
        {
            return;
        }

        // Air weapons (fighter, bomber and torpedo plane) are skipped; for every other weapon, the
        // mesh two levels below each mount gets a material.
        List<WeaponSlot> slots = warshipConfig.GetWeaponSlots();
        for (int i = 0; i < slots.Count; i++)
        {
            WeaponConfig wc = Singleton<DataCenter>.Instance.GetConfigData<WeaponConfig>(slots[i].DefaultWeaponTId);
            if (wc == null)
            {
                continue;
            }
            bool isAirWeapon = (wc.Type == EnumWeaponType.Fighter || wc.Type == EnumWeaponType.Bomber ||
                        wc.Type == EnumWeaponType.TorpedoPlane);
            if (isAirWeapon)
            {
                continue;
            }
            if (slots[i].IsMain)
            {
                Transform tran = shipModel.transform.Find("arms_m_00" + slots[i].Pos);
                if (tran == null)
                {
                    continue;
                }
                if (tran.childCount > 0)
                {
                    Transform t1 = tran.GetChild(0);
                    if (t1 == null)
                    {
                        continue;
                    }
                    Transform t2 = t1.GetChild(0);
                    if (t2 == null)
                    {
                        continue;
                    }
                    // The material name joins the first five characters of the weapon child's name
                    // with the ship model's name, so child "abcdeX" on model "ShipA" gives
                    // "abcdeShipA"; the child name needs at least five characters for Substring.
                    // If no material loads, the mesh keeps its own.
                    string materialName = t1.name.Substring(0, 5) + shipModel.name;
                    Material material = Summoner.AssetManager.LoadMaterialSync(materialName);
                    if (material)
                    {
                        MeshRenderer mr = t2.GetComponent<MeshRenderer>();
                        if (mr)
                        {
                            mr.material = material;
                        }
                    }
                }
            }
            else
            {
                Transform tran1 = shipModel.transform.Find("zygomorphic_00" + slots[i].Pos + "/l_00" + slots[i].Pos);
                Transform tran2 = shipModel.transform.Find("zygomorphic_00" + slots[i].Pos + "/r_00" + slots[i].Pos);
                if (tran1 == null || tran2 == null)
                {
                    continue;
                }
                if (tran1.childCount > 0 && tran2.childCount > 0)
                {
                    Transform t11 = tran1.GetChild(0);
                    Transform t22 = tran2.GetChild(0);
                    if (t11 == null || t22 == null)
                    {
                        continue;
                    }
                    Transform tt1 = t11.GetChild(0);
                    Transform tt2 = t22.GetChild(0);
                    if (tt1 == null || tt2 == null)
                    {
                        continue;
                    }
                    // Both sides of a paired mount share one material named from the left child,
                    // and each side's renderer is set only if it has one.
                    string materialName = t11.name.Substring(0, 5) + shipModel.name;
                    Material material = Summoner.AssetManager.LoadMaterialSync(materialName);
                    if (material)
                    {
                        MeshRenderer mr1 = tt1.GetComponent<MeshRenderer>();
                        MeshRenderer mr2 = tt2.GetComponent<MeshRenderer>();
                        if (mr1)
                        {
                            mr1.material = material;
                        }
                        if (mr2)
                        {
                            mr2.material = material;
                        }
                    }
                }
            }
        }
    }

    public void DestoryWeaponRes()
    {
        // Each cached view's name is read, then the view is deleted and unloaded by that name;
        // clearing the cache afterwards makes GetResByType load fresh objects next time.
        var enumerator = effectViewResDic.GetEnumerator();

        while (enumerator.MoveNext())
        {
            if (enumerator.Current.Value)
            {
                string assetName = enumerator.Current.Value.name;
                Summoner.AssetManager.DeleteAsset(enumerator.Current.Value);
                Summoner.AssetManager.Unload(assetName, false);
            }

        }
        enumerator.Dispose();
        effectViewResDic.Clear();
    }
    private GameObject GetResByType(EnumSkinBtnType type)
    {
        // Every cached view is hidden first, so only the one returned here is shown once the
        // caller activates it.
        HideAllEffectRes();
        if (effectViewResDic.ContainsKey(type))
        {
            return effectViewResDic[type];
        }
        else
        {
            // Each of four button types maps to its own prefab, which is loaded once and cached;
            // any other type returns null and caches nothing.
            switch (type)
            {
                case EnumSkinBtnType.GunSkin:
                    GameObject go1 = Summoner.AssetManager.LoadGameObjectSync("View01");
                    effectViewResDic.Add(type, go1);
                    return go1;
                case EnumSkinBtnType.Torpedo:
                    GameObject go2 = Summoner.AssetManager.LoadGameObjectSync("View02");
                    effectViewResDic.Add(type, go2);
                    return go2;
                case EnumSkinBtnType.Arogun:
                    GameObject go3 = Summoner.AssetManager.LoadGameObjectSync("View03");
                    effectViewResDic.Add(type, go3);
                    return go3;
                case EnumSkinBtnType.Fighter:
                    GameObject go4 = Summoner.AssetManager.LoadGameObjectSync("View04");
                    effectViewResDic.Add(type, go4);
                    return go4;
                default:
                    return null;
            }
        }
    }

    private void HideAllEffectRes()
    {
        var enumerator = effectViewResDic.GetEnumerator();

        while (enumerator.MoveNext())
        {
            if (enumerator.Current.Value)
            {
                enumerator.Current.Value.SetActive(false);
            }
        }
        enumerator.Dispose();
    }

    /// <summary>
    /// 生成子弹效果
    /// </summary>
    public void CreatBulletEffect(WeaponSkinConfig seleWeaponSkinConfig,
        WarShipProfile curShipProfile,
        ref GameObject warter,
        ref Camera shipCamera,
        EnumSkinBtnType curBtnType,
        GameObject shipModel,
        RenderTexture weaponTexture)
    {
        GameObject root = GetResByType(curBtnType);
        //隐藏其他发射器
        if (root == null)
        {
            return;
        }

        // The preview root is moved to a fixed offset, and the ship model is reparented under the
        // root's "My" child at its local origin.
        root.transform.localPosition = new Vector3(100, 0, 100);
        Transform weaponTran = root.transform.Find("My");
        shipModel.transform.parent = weaponTran;
        shipModel.transform.localRotation = Quaternion.identity;
        shipModel.transform.localPosition = Vector3.zero;

        string cameraPath;
        // Fighter scenes keep their camera one level deeper, under "Camera".
        if (curBtnType == EnumSkinBtnType.Fighter)
        {
            cameraPath = "Camera/MainCamera";
        }
        else
        {
            cameraPath = "MainCamera";
        }
        Transform camera = root.transform.Find(cameraPath);
        // The preview camera draws into weaponTexture, while the ship detail camera passed by ref
        // is disabled.
        camera.GetComponent<Camera>().targetTexture = weaponTexture;
        root.SetActive(true);
        shipModel.SetActive(true);
        shipCamera.gameObject.SetActive(false);

        // The water object is loaded only once; the caller keeps it between calls through the ref
        // parameter.
        if (warter == null)
        {
            warter = Summoner.AssetManager.LoadGameObjectSync("View_water");
        }

        // Fighter previews swap the plane models; other types pick a bullet config and fire a
        // projectile only if one is found.
        if (curBtnType == EnumSkinBtnType.Fighter)
        {
            ReplacePlane(curShipProfile, shipModel, seleWeaponSkinConfig.WeaponFigureList);
        }
        else
        {
            BulletConfig bulletConfig = GetBullectConfig(seleWeaponSkinConfig, curShipProfile);
            if (bulletConfig != null)
            {
                CreatBullet(shipModel, root, bulletConfig, curShipProfile, curBtnType);
            }
        }
    }

    private WeaponFigureConfig GetWeaponFigureConfig(WeaponSkinConfig skinConfig, WarShipProfile profile)
    {
        // Returns the figure config for the first figure item whose weapon type matches any of the
        // ship's weapons, or null if none does.
        WeaponFigureConfig wfc = null;

        List<WeaponProfile> sProfiles = profile.GetAllWeapon();
        List<WeaponFigureItem> figureItems = skinConfig.WeaponFigureList;
        for (int i = 0; i < figureItems.Count; i++)
        {
            for (int j = 0; j < sProfiles.Count; j++)
            {
                if (figureItems[i].WeaponType == sProfiles[j].Type)
                {
                    wfc = Singleton<DataCenter>.Instance.GetConfigData<WeaponFigureConfig>(figureItems[i].id);
                    return wfc;
                }
            }
        }
        return wfc;

    }

    private BulletConfig GetBullectConfig(WeaponSkinConfig seleWeaponSkinConfig, WarShipProfile curShipProfile)
    {
        BulletConfig bulletConfig = null;
        //有且只有一个combination的时候
        List<BulletItem> bItems = seleWeaponSkinConfig.BulletItemList;
        // With exactly one bullet item, that item is used without matching. Otherwise an item
        // matches a ship weapon when type, size and strength agree, where strength is the last
        // digit of the weapon's ConfigId (40213 gives 3). The break leaves only the inner loop, so
        // a later matching item overwrites an earlier one. A null list or no match gives null.
        if (bItems != null && bItems.Count == 1)
        {
            bulletConfig = Singleton<DataCenter>.Instance.GetConfigData<BulletConfig>(bItems[0].id);
        }
        else if (bItems != null)
        {
            for (int i = 0; i < bItems.Count; i++)
            {
                List<WeaponProfile> proList = curShipProfile.GetAllWeapon();
                for (int j = 0; j < proList.Count; j++)
                {
                    int strength = proList[j].ConfigId % 10;
                    if ((int)proList[j].Type == bItems[i].Type && proList[j].Size == bItems[i].Size && strength == bItems[i].Strength)
                    {
                        bulletConfig = Singleton<DataCenter>.Instance.GetConfigData<BulletConfig>(bItems[i].id);
                        break;
                    }
                }
            }
        }
        return bulletConfig;
    }



    private void CreatBullet(GameObject mShipModel, GameObject root, BulletConfig bulletConfig, WarShipProfile curShipProfile, EnumSkinBtnType curBtnType)
    {
        // The resource path list needs at least four entries; the literal string "null" in an
        // entry means that effect is skipped.
        if (mShipModel == null || root == null || bulletConfig.ResourcePathList.Count < 4)
        {
            return;
        }

        List<string> resPath = bulletConfig.ResourcePathList;

        // The fire position can be null; SetResInitPos then logs an error and leaves the effect
        // where it spawned.
        Transform weaponFire = GetWeaponFirePos(mShipModel, curShipProfile);
        // Entry 3 is spawned at the fire point and deleted one second later by a coroutine.
        if (resPath[3] != "null")
        {

            var pb3 = Summoner.AssetManager.LoadGameObjectPooledSync(resPath[3], true);
            Singleton<CoroutineManager>.Instance.StartCoroutine(DestroyRes(pb3, 1f));
            SetResInitPos(pb3, weaponFire);
        }

        // Entry 0 is the projectile; it starts at the fire point and flies toward the "enemy05"
        // child of the preview root.
        if (resPath[0] != "null")
        {

            var pbCannon = Summoner.AssetManager.LoadGameObjectPooledSync(resPath[0], true);
            SetResInitPos(pbCannon, weaponFire);

            Transform enTran = root.transform.Find("enemy05");
            SkinBulletBase skinBullet = null;

            // Only the gun and torpedo buttons get a mover; for other types, the projectile stays
            // where it spawned.
            switch (curBtnType)
            {
                case EnumSkinBtnType.GunSkin:
                    skinBullet = new SkinBullet();
                    break;
                case EnumSkinBtnType.Torpedo:
                    skinBullet = new SkinTorpedo();
                    break;
            }
            if (skinBullet != null)
            {
                // The button type's numeric value is passed on unchanged as the weapon type.
                skinBullet.SetParam(enTran.position, enTran.eulerAngles, bulletConfig, pbCannon.transform, (EnumWeaponType)curBtnType);
                skinBullet.Move();
            }
        }

    }

    /// <summary>
    /// 延时销毁生成的资源
    /// </summary>
    /// <param name="go"></param>
    /// <param name="time"></param>
    public IEnumerator DestroyRes(GameObject go, float time)
    {
        // Runs on CoroutineManager, so the object is deleted after the wait regardless of this
        // controller.
        yield return new WaitForSeconds(time);
        Summoner.AssetManager.DeleteAsset(go);
    }

    private void SetResInitPos(GameObject effect, Transform effectParent)
    {
        if (effectParent == null)
        {
            UDebug.LogError("effect parent is null");
            return;
        }
        // Copies the world position and rotation only; the effect is not parented to the fire
        // point.
        effect.transform.position = effectParent.position;
        effect.transform.rotation = effectParent.rotation;
    }
}

/// <summary>
/// Holds a projectile, its target point and its bullet config. SetParam stores them and immediately
/// runs Init, and Move then starts the motion, so subclasses find the fields set in both hooks.
/// </summary>
public class SkinBulletBase
{
    public Vector3 targetPos;
    public BulletConfig bulletConfig;
    public GameObject bullet;
    public EnumWeaponType weaponType;
    public void SetParam(Vector3 mTargetPos, Vector3 angle, BulletConfig mConfig, Transform mBullet, EnumWeaponType type)
    {
        targetPos = mTargetPos;
        bulletConfig = mConfig;
        bullet = mBullet.gameObject;
        weaponType = type;
        Init();
    }
    protected virtual void Init()
    {
    }
    public virtual void Move()
    {
    }
    protected virtual void Exit()
    {
    }
}

public class SkinTorpedo : SkinBulletBase
{
    protected override void Init()
    {
        base.Init();
        // Turns the torpedo to face the target once; it is not re-aimed while moving.
        Vector3 dir = targetPos - bullet.transform.position;

        Quaternion newQuartenion = Quaternion.LookRotation(dir);

        bullet.transform.rotation = newQuartenion;
    }
    public override void Move()
    {
        base.Move();
        Singleton<CoroutineManager>.Instance.StartCoroutine(UpdateMove());
    }
    IEnumerator UpdateMove()
    {
        // Moves straight forward at 10 units per second until it is within 3 units of the target
        // or the object is gone.
        while (bullet && Vector3.Distance(targetPos, bullet.transform.position) > 3)
        {
            bullet.transform.Translate(Vector3.forward * Time.deltaTime * 10);
            yield return null;
        }

        // The position is read before deletion so the hit effect (entry 1 of the path list) can
        // spawn where the torpedo stopped. That effect is created only while bullet still tests as
        // alive after DeleteAsset, and it is removed after one second.
        Vector3 pos = bullet.transform.position;
        Summoner.AssetManager.DeleteAsset(bullet);
        var res = bulletConfig.ResourcePathList;
        if (bullet && res.Count > 1)
        {
            string hitRes = res[1];
            var hit = Summoner.AssetManager.LoadGameObjectPooledSync(hitRes, true);
            hit.transform.position = pos;
            yield return new WaitForSeconds(1f);
            Summoner.AssetManager.DeleteAsset(hit);
        }
    }

}

public class SkinBullet : SkinBulletBase
{
    /// <summary>
    /// Turn rate in degrees per second used to pace the steering.
    /// </summary>
    private float rotSpeed = 240f;
    protected override void Init()
    {
        base.Init();
        Vector3 dir = targetPos - bullet.transform.position;

        Quaternion newQuartenion = Quaternion.LookRotation(dir);

        bullet.transform.rotation = newQuartenion;
    }
    public override void Move()
    {
        base.Move();
        Singleton<CoroutineManager>.Instance.StartCoroutine(UpdateMove());
    }
    IEnumerator UpdateMove()
    {
        while (bullet && Vector3.Distance(targetPos, bullet.transform.position) > 3)
        {
            // Homing step: timeT is the time needed to turn through the remaining angle at
            // rotSpeed. Above 0.1 s the forward vector slerps by DeltaTime/timeT; a 60° gap gives
            // 0.25 s, so with a DeltaTime of 0.02 the fraction is 0.08. At 0.1 s or less it snaps
            // straight to the target direction.
            Vector3 tempVec = (targetPos - bullet.transform.position);
            Vector3 target = tempVec.normalized;
            float angle = Vector3.Angle(bullet.transform.forward, target);
            float timeT = angle / rotSpeed;
            if (timeT > 0.1f || timeT < -0.1f)
                bullet.transform.forward = Vector3.Slerp(bullet.transform.forward, target, TimeManager.DeltaTime / timeT).normalized;
            else
                bullet.transform.forward = Vector3.Slerp(bullet.transform.forward, target, 1f).normalized;
            // Advances 35 units per second along the new forward, stopping once within 3 units of
            // the target.
            bullet.transform.position += bullet.transform.forward * 35 * TimeManager.DeltaTime;
            yield return null;
        }

        // Same end handling as the torpedo: the hit effect from entry 1 spawns at the last
        // position and is removed after one second.
        Vector3 pos = bullet.transform.position;
        Summoner.AssetManager.DeleteAsset(bullet);
        var res = bulletConfig.ResourcePathList;
        if (bullet && res.Count > 1)
        {
            string hitRes = res[1];
            var hit = Summoner.AssetManager.LoadGameObjectPooledSync(hitRes, true);
            hit.transform.position = pos;
            yield return new WaitForSeconds(1f);
            Summoner.AssetManager.DeleteAsset(hit);
        }
    }
}
