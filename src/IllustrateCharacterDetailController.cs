/*
 * Backs the character detail view of the illustrated book. It builds and removes the 3D ship model
 * with its weapons, reports ownership, and picks which owned copy of a ship to show. Enter stores
 * the CampMediator that DeleteShipMode, CreatBigFigure and GetTiggerDes forward to, and registers
 * this controller with the IllustrateCharacterDetailUI singleton.
 */
using System;
using System.Collections.Generic;
using Game.UI;
using UnityEngine;
using UnityEngine.UI;
using Game.Config;
using Object = UnityEngine.Object;

public class IllustrateCharacterDetailController : Controller
{
    CampMediator iMediator;

    public IllustrateCharacterDetailController()
    {
    }

    public override void Enter(IMediator m)
    {
        base.Enter(m);
        iMediator = m as CampMediator;
        UIBase<IllustrateCharacterDetailUI>.Instance.SetController(this);
    }

    public override void Exit()
    {
        base.Exit();
    }

    protected override void OnRegisterNetHandler()
    {
    }


    public void GetShipTypeText(ShipType type, Text mText)
    {
        CommonFunction.GetShipTypeText(type, UITextIDEnum.IllustrateCharacterDetailUI, mText);
    }

    public GameObject CreatShipMode(Game.Config.WarshipConfig config, Transform parent, string shipName)
    {
        // The model is created first because SetWeapon attaches the weapons to that model.
        GameObject model = CommonFunction.CreatShipMode(parent, shipName);
        //这里加入挂件
        CommonFunction.SetWeapon(config.id, model);
        return model;
    }

    public void DeleteShipMode(Game.Config.WarshipConfig config, GameObject model, string name)
    {
        if (model == null)
        {
            return;
        }

        // Weapons are removed before the mediator deletes the model itself. A null model returns
        // before either step.
        CommonFunction.DestroyWeapon(config.id, model);
        iMediator.DeleteShipMode(model, name);
    }

    public Camera RenderModelCamera()
    {
        return CommonFunction.RenderModelCamera();
    }

    public bool IsOwnShip(int shipId)
    {
        bool isOwn = false;
        // The id is cast to uint to match the dictionary's key type.
        if (Singleton<UserManager>.Instance.OwnShipIdDic.ContainsKey((uint)shipId))
            isOwn = true;
        return isOwn;
    }

    /// <summary>
    /// Returns the owned ship with this config id and the highest CurrentExp. Starting maxExp at -1
    /// lets a ship with 0 exp qualify. A tie keeps the earlier ship in list order, and no match
    /// returns null.
    /// </summary>
    public WarShipProfile InAllShipMaxExpeShip(int configId)
    {
        WarShipProfile profile = null;
        int maxExp = -1;
        List<WarShipProfile> allShipList = Singleton<UserManager>.Instance.GetAllWarShipList();
        for (int i = 0; i < allShipList.Count; i++)
        {
            if (allShipList[i].ConfigId == configId && maxExp < allShipList[i].CurrentExp)
            {
                maxExp = allShipList[i].CurrentExp;
                profile = allShipList[i];
            }
        }
        return profile;
    }

    public GameObject CreatBigFigure(Transform parent, string path)
    {
        return iMediator.CreatPrefab(parent, path);
    }

    public GameObject GetShipDetailModelParent()
    {
        return CommonFunction.GetShipDetalModelParent();
    }

    public string GetTiggerDes(Game.Config.SkillConfig config, int level)
    {
        return iMediator.GetSkillTriggerDes(config, level);
    }
}
