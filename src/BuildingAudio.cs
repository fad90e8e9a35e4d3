/*
 * Turns building clicks into voice requests. Init subscribes OnBuildingCliked to the ClickBuilding
 * event and Exit removes the same handler, so the two are called as a pair. Each click casts the
 * event parameter to a BuildingProfile. It then looks up voice entries in the "Ingame_Ship" group
 * and forwards them as OldVersionVoice events, which another listener handles.
 */
using System;
using Game.Battle;
using Game.Event;
using Game.UI;
using UnityEngine;
using Game.Config;

/// <summary>
/// 建筑音效表现
/// </summary>
public class BuildingAudio : IDisposable
{
    
    public void Init()
    {
        EventCenter.Instance.RegisterListener(EnumEventType.ClickBuilding, OnBuildingCliked);
    }

    public void Exit()
    {
        EventCenter.Instance.UnRegisterListener(EnumEventType.ClickBuilding, OnBuildingCliked);
    }

    private void OnBuildingCliked(GameEvent ev)
    {
        BuildingProfile building = ev.Param as BuildingProfile;
        PlayClickVoice(building);
    }

    /// <summary>
    /// Sends three OldVersionVoice events per click, one after each group of checks. The groups
    /// test the resource output item (Money, Oil, Steel), then the building class (Facility,
    /// Defense), then the building type (11000, 11800).
    /// </summary>
    private void PlayClickVoice(BuildingProfile building)
    {
        #region
        OldVersionVoiceInfo info = null;
        //资源
        if (building.ResourceOutput.ItemId == (int)EnumItemType.Money)
        {
            info = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("BASE_Material", "Ingame_Ship");
        }
        else if (building.ResourceOutput.ItemId == (int)EnumItemType.Oil)
        {
            info = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("BASE_Fuel", "Ingame_Ship");
        }
        else if (building.ResourceOutput.ItemId == (int)EnumItemType.Steel)
        {
            info = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("BASE_Steel", "Ingame_Ship");
        }
        EventCenter.Instance.SendEvent(EnumEventType.OldVersionVoice, info);

        //设施
        if (building.Class == EnumBuildClassify.Facility)
        {
            info = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("BASE_Factory","Ingame_Ship");
        }
        else if (building.Class == EnumBuildClassify.Defense)
        {
            info = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("BASE_Defence", "Ingame_Ship");
        }
        EventCenter.Instance.SendEvent(EnumEventType.OldVersionVoice, info);

        //特殊
        if (building.Type == 11000)
        {
            info = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("BASE_Port", "Ingame_Ship");
        }
        else if(building.Type == 11800)
        {
            info = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("BASE_Airport", "Ingame_Ship");
        }
        EventCenter.Instance.SendEvent(EnumEventType.OldVersionVoice, info);

        #endregion
    }


    #region IDisposable Support
    /// <summary>
    /// Set by the first Dispose(bool) call, so later calls do nothing. The disposing branch
    /// releases nothing, and Dispose does not unregister the click listener, so Exit is still
    /// needed for that.
    /// </summary>
    private bool disposedValue = false;

    protected virtual void Dispose(bool disposing)
    {
        if (!disposedValue)
        {
            if (disposing)
            {
            }

            disposedValue = true;
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
    #endregion
}
