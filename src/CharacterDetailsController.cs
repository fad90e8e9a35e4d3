/*
 * Serves the two character-detail screens, which `Enter` points at this controller, by sending
 * accessory-fit requests and turning the success or failure replies into user-data updates, a
 * refreshed ship profile or a tip. It also builds a ship's distinct accessory list and works out a
 * favor state and threshold from the config lists. Most other methods pass straight through to the
 * camp mediator or `CommonFunction`. Every mediator-backed call depends on `Enter` having stored
 * the mediator first.
 */
using Game.Config;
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

public class CharacterDetailsController : Controller
{
    /// <summary>
    /// Set only in `Enter`. If the mediator passed in is not a `CampMediator`, the `as` cast leaves
    /// this null, and every forwarding method below throws on use.
    /// </summary>
    private CampMediator mediator;
    /// <summary>
    /// One list reused by every `GetPartItemData` call. Callers get this same instance back, so its
    /// contents change on the next call.
    /// </summary>
    private List<AccessoriesProfile> mPartItemIDList = new List<AccessoriesProfile>();
    /// <summary>
    /// One payload object reused for every fit request. Each send overwrites all three fields
    /// before passing it to `Send`.
    /// </summary>
    acs_fit_payload acs_fit_payload = new acs_fit_payload();
    /// <summary>
    /// Binds both detail UI singletons to this controller after the mediator is stored, so their
    /// callbacks can reach mediator-backed methods.
    /// </summary>
    public override void Enter(IMediator m)
    {
        base.Enter(m);
        mediator = m as CampMediator;
        UIBase<CharacterDetailsUI>.Instance.SetController(this);
        UIBase<CharacterDetailsViewUI>.Instance.SetController(this);
    }

    public override void Exit()
    {
        base.Exit();
    }

    /// <summary>
    /// Registers only the two accessory-fit replies. The base registration runs first.
    /// </summary>
    protected override void OnRegisterNetHandler()
    {
        base.OnRegisterNetHandler();
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.accessories_fit_succeed_ack, GetAccessoryFitSucceed);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.accessories_fit_faild_ack, GetAccessoryFitFailed);
    }
    /// <summary>
    /// Fills the shared payload and sends it. The outcome arrives later through
    /// `GetAccessoryFitSucceed` or `GetAccessoryFitFailed`, not as a return value.
    /// </summary>
    public void SendAccessoryFitReq(ulong shipId, ushort pos, ulong acsId)
    {
        acs_fit_payload.ship_id = shipId;
        acs_fit_payload.pos = pos;
        acs_fit_payload.acs_id = acsId;
        NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.accessories_fit_req, acs_fit_payload);
    }
    /// <summary>
    /// Stores the returned ship and each returned accessory in `UserManager` before notifying the
    /// UI. The handler result is always null.
    /// </summary>
    public object GetAccessoryFitSucceed(byte[] data)
    {
        ByteArray ba = new ByteArray(data);
        acs_fit_response response = acs_fit_response.UnPack(ba);
        Singleton<UserManager>.Instance.AddWarShip(response.ship_info);
        for (int i = 0; i < response.acs_infos.Length; i++)
        {
            Singleton<UserManager>.Instance.AddAccessories(response.acs_infos[i]);
        }
        // Reads the profile back by id after storing it, so the UI gets the profile now held by
        // `UserManager` rather than the raw packet data.
        WarShipProfile profile = Singleton<UserManager>.Instance.GetShipData(response.ship_info.warshipId);
        UIBase<CharacterDetailsUI>.Instance.ShipFitAccessSuccess(profile);
        return null;
    }
    public object GetAccessoryFitFailed(byte[] data)
    {
        ByteArray ba = new ByteArray(data);
        error_index response = error_index.UnPack(ba);

        // The server error code is used directly as a translation config id. The resulting text is
        // shown as a tip with mode 1.
        string msg = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(response.code).text;
        UIBase<ShowTipsUI>.Instance.ShowTips(msg, 1);
        return null;
    }

    public void GetShipTypeText(ShipType type, Text mText)
    {
        CommonFunction.GetShipTypeText(type, UITextIDEnum.CharacterDetailsUI, mText);
    }

    /// <summary>
    /// Resolves each slot's `acs_id` to a profile and keeps the first occurrence of each profile.
    /// Profiles whose `ConfigID` is 0 are skipped. Example: slots resolving to A, A and B, where B
    /// has ConfigID 0, give [A].
    /// </summary>
    public List<AccessoriesProfile> GetPartItemData(WarShipProfile curShipProfile)
    {
        mPartItemIDList.Clear();
        for (int i = 0; i < curShipProfile.ShipAccessoriesList.Count; i++)
        {
            AccessoriesProfile profile = Singleton<UserManager>.Instance.GetAccesoriesProfile(curShipProfile.ShipAccessoriesList[i].acs_id);
            int potid = profile.ConfigID;
            if (!mPartItemIDList.Contains(profile) && potid != 0)
            {
                mPartItemIDList.Add(profile);
            }
        }
        return mPartItemIDList;
    }

    public GameObject CreatWeaponItem(Transform parent, string path, EnumAssetType type = EnumAssetType.Default)
    {
        return mediator.CreatPrefab(parent, path, type);
    }

    public GameObject CreatBigFigure(Transform parent, string path)
    {
        return mediator.CreatPrefab(parent, path);
    }


    /// <summary>
    /// The model must exist before the mediator can attach weapons to it, hence this order.
    /// </summary>
    public GameObject CreatShipMode(WarShipProfile shipProfile, Transform parent, string shipName)
    {
        GameObject go = CommonFunction.CreatShipMode(parent, shipName);
        mediator.CreateShipWeapon(shipProfile, go);
        return go;
    }
    /// <summary>
    /// Removes the model first, then the weapons recorded under the same name.
    /// </summary>
    public void DeleteShipMode(WarshipConfig config, GameObject model, string name)
    {
        mediator.DeleteShipMode(model, name);
        mediator.DestroyShipWeapon(config, name);
    }

    public Camera RenderModelCamera()
    {
        return CommonFunction.RenderModelCamera();
    }
    public void GetSmallBGSpriteNameByStarts(Image img, int starNum)
    {
        mediator.GetSmallBGSpriteNameByStarts(img, starNum);
    }


    public void GetPlayStartOrBackAnimation(Animation ani, string name, bool isPlayReverse)
    {
        CommonFunction.PlayStartOrBackAnimation(ani, name, isPlayReverse);
    }

    /// <summary>
    /// Sorts the caller's list in place by ascending `pos` and returns that same list. `List.Sort`
    /// does not keep the order of equal positions.
    /// </summary>
    public List<shipAccessories> GetSortShipAccessories(List<shipAccessories> acceList)
    {
        acceList.Sort((shipAccessories a, shipAccessories b) =>
        {

            int re = a.pos.CompareTo(b.pos);

            return re;
        });
        return acceList;
    }

    public void GetFittingDesBySize(byte type, Text text)
    {
        mediator.GetFittingDesBySize(type, text, EnumUIFittingTypeId.CharacterDetails);
    }
    public string AccessTypeIcon(int index)
    {
        return mediator.AccessTypeIcon(index);
    }

    public void GetFunctionOpenBtnState(Transform btnParent, FunctionOpenConfig openConfig)
    {
        mediator.GetFunctionOpenBtnState(btnParent, openConfig);
    }

    public bool ShowLockTipInfo(List<FunctionOpenConfig> openConfigList, int id, bool showTips = true, bool text_tran = false)
    {
        return mediator.ShowLockTipInfo(openConfigList, id, showTips, text_tran);
    }


    /// <summary>
    /// Returns the favor state and sets `limitValue` to the threshold of the band that `curValue`
    /// falls in. A missing config gives Friendly with a limit of 100. A value of 0 gives Friendly
    /// with the first happiness threshold, or 100 if there are none. Otherwise the first threshold
    /// at or above the value picks state i+1. Example: thresholds [50,100,200] and value 120 match
    /// index 2, giving state 3 and limit 200.
    /// </summary>
    public FavorState GetFavorState(float curValue, int homeDollId, bool[] breakLimits, ref int limitValue)
    {
        FavorState state = FavorState.Friendly;
        limitValue = -1;
        DormFavorConfig config = Singleton<DataCenter>.Instance.GetConfigData<DormFavorConfig>(homeDollId);
        if (config == null)
        {
            limitValue = 100;
            return state;
        }
        if (curValue == 0)
        {
            if (config.HappinessLimitList.Count > 0)
            {
                limitValue = config.HappinessLimitList[0];
            }
            else
            {
                limitValue = 100;
            }
            return state;
        }
        bool isFoundValue = false;
        // Thresholds are taken to be ascending. The first one at or above `curValue` wins, so a
        // value equal to a threshold stays in that band.
        for (int i = 0; i < config.HappinessLimitList.Count; i++)
        {
            if (curValue <= config.HappinessLimitList[i])
            {
                state = (FavorState)(i+1);
                limitValue = config.HappinessLimitList[i];
                isFoundValue = true;
                break;

            }
        }

        if(!isFoundValue)//HappinessLimit不满足，BreakLimit满足
        {
            // This branch indexes the last happiness threshold and `BreakLimitList[0]`, so both
            // lists must be non-empty. `temp` starts at 1 only when the first break limit is above
            // the last happiness threshold.
            int temp = config.BreakLimitList[0] <= config.HappinessLimitList[config.HappinessLimitList.Count - 1] ? 0 : 1;
            int breakItemNum = 0;
            // Each set flag moves one entry further into `BreakLimitList` and adds 1 to `temp`
            // when that entry exceeds the last happiness threshold. `BreakLimitList` therefore
            // needs one more entry than the number of set flags.
            for (int i = 0; i < breakLimits.Length; i++)
            {
                if (breakLimits[i])
                {
                    breakItemNum++;
                    if (config.BreakLimitList[breakItemNum] > config.HappinessLimitList[config.HappinessLimitList.Count - 1])
                    {
                        temp++;
                    }
                }
            }
            limitValue = config.BreakLimitList[breakItemNum];
            // Example: thresholds [50,100,200], break limits [200,300,400], flags [true,false] and
            // value 250. `temp` starts at 0, the first flag moves to 300 (above 200, so `temp`
            // becomes 1), the limit becomes 300 and the state is 3-1+1+1, which is 4.
            state = (FavorState)(config.HappinessLimitList.Count - 1 + temp + 1);
        }

        return state;
    }

    /// <summary>
    /// The sprite name is "close0" followed by the state's integer value, so state 3 loads
    /// "close03" from the "dorm" bundle.
    /// </summary>
    public Sprite GetFaceSprite(FavorState state)
    {
        return Summoner.AssetManager.FetchSpriteSync("dorm", "close0" + (int)state);
    }

    /// <summary>
    /// Only the five listed states have text. Any other value returns an empty string.
    /// </summary>
    public string GetFavorText(FavorState state)
    {
        string text = string.Empty;
        switch (state)
        {
            case FavorState.Friendly:
                text = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(100029).text;
                break;
            case FavorState.Closely:
                text = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(100030).text;
                break;
            case FavorState.Dependly:
                text = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(100031).text;
                break;
            case FavorState.Lovely:
                text = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(100032).text;
                break;
            case FavorState.Declaration:
                text = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(100033).text;
                break;
        }
        return text;
    }
    /// <summary>
    /// 获取属性
    /// </summary>
    public float GetAtt(int suitId, WarshipAttrConfig shipAttConfig)
    {
        // The `suitId` argument is reinterpreted as an attribute type by a plain enum cast. There
        // is no range check.
        return shipAttConfig.GetAttributeByType((EnumShipAttrType)suitId);
    }
    
    public float GetAttriByWarshipProfie(int suitId ,WarShipProfile shipProfile)
    {
        return shipProfile.GetAttri((EnumShipAttrType)suitId);
    }

    public bool CheckIsExistFitting(WarShipProfile shipProfile, byte type)
    {
        return mediator.CheckIsExistFitting(shipProfile, type);
    }
    public bool CheckIsCanStrAccessory(WarShipProfile shipProfile)
    {
        return mediator.CheckIsExistStrSlot(shipProfile);
    }

    public Camera GetShipDetailCamer()
    {
        return mediator.GetShipDetailCamera();
    }

    public GameObject GetShipModelParent()
    {
        return mediator.GetShipModelParent();
    }

    public GameObject GetShipDetailParent()
    {
        return CommonFunction.GetShipDetalModelParent();
    }

    public string GetTiggerDes(SkillConfig config, int level)
    {
        return mediator.GetSkillTriggerDes(config, level);
    }

    /// <summary>
    /// Only values 0 to 3 map to a sprite. Any other value returns null.
    /// </summary>
    public Sprite GetPeopleLevelSprite(int people)
    {
        Sprite sp = null;
        switch (people)
        {
            case 0:
                sp = Summoner.AssetManager.FetchSpriteSync("peopleActive", "ship_class00");
                break;
            case 1:
                sp = Summoner.AssetManager.FetchSpriteSync("peopleActive", "ship_class01");
                break;
            case 2:
                sp = Summoner.AssetManager.FetchSpriteSync("peopleActive", "ship_class02");
                break;
            case 3:
                sp = Summoner.AssetManager.FetchSpriteSync("peopleActive", "ship_class03");
                break;
        }
        return sp;
    }

    public void playAnimation(Animation ani, string name, bool isPlayReverse)
    {
        CommonFunction.PlayStartOrBackAnimation(ani, name, isPlayReverse);
    }
}
