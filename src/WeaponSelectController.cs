/*
 * Backs the weapon selection list in the refit screen. It binds WeaponSelectUI to itself and fills
 * the list when WeaponReformSelect arrives. It asks the detail screen to show a chosen weapon
 * through WeaponReformSet, either directly or after an unload step. Helpers turn config ids into
 * icons and shorten names for display.
 */
using System.Collections.Generic;
using NetProto;
using NetProto.Proto;
using Game.Event;
using Game.UI;
using Game.Config;
using UnityEngine.UI;
using NetProto.Api;


public class WeaponSelectController : Controller
{
	public CampMediator camp;
    public override void Enter(IMediator m)
    {
		base.Enter (m);
		camp = m as CampMediator;
        UIBase<WeaponSelectUI>.Instance.SetController(this);
        Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.WeaponReformSelect, CreateSelect);
    }
    public override void Exit()
    {
        base.Exit();
    }

    public void CreateSelect(GameEvent e)
    {
        ReformDetailInfo info = (ReformDetailInfo)e.Param;
        UIBase<WeaponSelectUI>.Instance.SetSelectID(info.weaponID, info.haveInsID);
    }

    public void OpenInfo(ulong instanceID)
    {
        ReformDetailInfo info = new ReformDetailInfo();
        info.instanceID = instanceID;
        // After the unload is handled, the callback closes the select list and then sends
        // WeaponReformSet with the same info.
        info.callBack = () =>
        {
            UIBase<WeaponSelectUI>.Instance.UnLoad();
            Singleton<EventCenter>.Instance.SendEvent(EnumEventType.WeaponReformSet, info);
        };
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.WeaponReformUnload, info);
    }
    public void SetInfo(ulong instanceID)
    {
        ReformDetailInfo info = new ReformDetailInfo();
        info.instanceID = instanceID;
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.WeaponReformSet, info);
    }

    public UnityEngine.Sprite GetWeaponSprite(int id)
    {
        WeaponConfig wc = Singleton<DataCenter>.Instance.GetConfigData<WeaponConfig>(id);
        // Two lookups: the weapon's figureId selects the WeaponFigureConfig, whose icon names the
        // sprite to load.
        WeaponFigureConfig figureConfig = Singleton<DataCenter>.Instance.GetConfigData<WeaponFigureConfig>(wc.figureId);
        return Summoner.AssetManager.LoadSpriteSync(figureConfig.icon);
    }

    public string ShortenName(string name)
    {
        string nameString = string.Empty;
        // Names of seven or more characters keep their first six plus "..."; for example,
        // "ABCDEFGH" becomes "ABCDEF...", while a six-character name is unchanged.
        if (name.Length >= 7)
        {
            nameString = name.Remove(6)+ "...";
        }
        else
        {
            nameString = name;
        }
        return nameString;
    }


    List<WeaponProfile> GetWeaponList()
    {
       List<WeaponProfile> list =  new List<WeaponProfile>(Singleton<UserManager>.Instance.GetWeaponProfileList());
       return list;
    }
    public List<WeaponProfile> GetWeaponProfileListByID(int chooseID)
    {
        // Works on a copy so removing locked weapons leaves UserManager's list as it is. Walking
        // backward keeps removals from skipping items.
        List<WeaponProfile> list = new List<WeaponProfile>(Singleton<UserManager>.Instance.GetWeaponProfileListByID(chooseID));
        for (int i = list.Count - 1; i >= 0; i--)
        {
            if (list[i].IsLock)
            {
                list.Remove(list[i]);
            }
        }
        return list;
    }

}
