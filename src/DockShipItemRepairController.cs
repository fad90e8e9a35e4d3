/*
 * Supplies the repair variant of the dock ship item UI with sprites, ship type text and the pair
 * of colors for an energy level. Enter stores the CampMediator that the background sprite and
 * order text calls forward to, and registers this controller with the DockShipItemRepairUI
 * singleton, so it must run before those calls.
 */
using System;
using System.Collections.Generic;
using Game.UI;
using UnityEngine;
using UnityEngine.UI;
using Game.Config;
using Object = UnityEngine.Object;


public class DockShipItemRepairController : Controller
{
    CampMediator iMediator;

    public DockShipItemRepairController()
    {
    }

    public override void Enter(IMediator m)
    {

        base.Enter(m);
        iMediator = m as CampMediator;
        UIBase<DockShipItemRepairUI>.Instance.SetController(this);
    }



    public override void Exit()
    {
        base.Exit();
    }


    public void ButtonClickAndLongPress(GameObject ga, CampMediator.OnButtonListener onLongPress)
    {
    }

    public void GetShipBGSpriteNameByStarts(Image gradientScript, int starNum)
    {
        iMediator.GetShipBGSpriteNameByStarts(gradientScript, starNum);
    }

    public Sprite ShowFormationIndexSprite(ulong index)
    {
        UDebug.Log("ShowFormationIndexSprite:::" + index);
        // The index is appended as digits, so index 3 asks for "bd_icon_biandui3" in the
        // OutCombat_all atlas.
        string spName = "bd_icon_biandui" + index;
        return Summoner.AssetManager.FetchSpriteSync("OutCombat_all", spName);
    }

    public void GetShipTypeText(ShipType type, Text mText)
    {
        CommonFunction.GetShipTypeText(type, UITextIDEnum.DockShipItemRepairUI, mText);
    }

    public TranslationConfig GetOrderTypeText(CardOrderType type)
    {
        return iMediator.GetOrderTypeText(type);
    }



    /// <summary>
    /// Builds a new two-entry list on each call: a bright shade first, then a darker shade of the
    /// same hue. Green, for example, gives (90,226,68) then (15,91,13). Any other enum value gets
    /// two opaque whites, so the list always has exactly two entries.
    /// </summary>
    public List<Color32> GetEnergyColor(EnergyPlanConfig.EnumEnergyColor colorful)
    {
        List<Color32> colorList = new List<Color32>();
        switch (colorful)
        {
            case EnergyPlanConfig.EnumEnergyColor.Green:
                colorList.Add(new Color32(90, 226, 68, 255));
                colorList.Add(new Color32(15, 91, 13, 255));
                break;
            case EnergyPlanConfig.EnumEnergyColor.Yellow:
                colorList.Add(new Color32(253, 209, 35, 255));
                colorList.Add(new Color32(119, 98, 16, 255));
                break;
            case EnergyPlanConfig.EnumEnergyColor.Red:
                colorList.Add(new Color32(240, 49, 49, 255));
                colorList.Add(new Color32(136, 60, 60, 255));
                break;
            default:
                colorList.Add(new Color32(255, 255, 255, 255));
                colorList.Add(new Color32(255, 255, 255, 255));
                break;
        }
        return colorList;
    }
}
