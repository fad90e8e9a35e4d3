/*
 * Creates and places the scene objects for camp buildings. Build runs two phases in order.
 * BuildNew creates a controller with its model and places it from the grid. ConfirmBuild attaches
 * weapons, claims grid cells and adds a construction effect. Both phases are public, so they can
 * also run apart. The BuildNode parent is looked up lazily on the first CreateController and
 * forgotten by Clear. RemoveModel and ClearAllBuildingModel hand models back to the asset manager.
 */
using UnityEngine;
using Game.Config;
using Game.Battle;
using System.Collections.Generic;
using Game.GridObject;
using NetProto.Proto;

public class ConstructionBuilder
{
    private Transform rootObj;

    public ConstructionBuilder()
    {

    }
    private void LoadResources()
    {
        // If no active CampRoot object exists, GameObject.Find returns null and the .transform
        // access throws.
        rootObj = GameObject.Find("CampRoot").transform.Find("SceneRoot/MapNode/BuildNode");
    }

    public BuildingUnitController Build(BuildingProfile building)
    {
        BuildingUnitController controller = BuildNew(building);
        ConfirmBuild(controller);
        return controller;
    }

    public BuildingUnitController BuildNew(BuildingProfile building)
    {
        BuildingUnitController controller = CreateController(building);
        SetBuildingPosition(controller);
        return controller;
    }

    public BuildingUnitController CreateController(BuildingProfile building)
    {
        // The lookup runs on the first call and again after Clear has reset rootObj.
        if (rootObj == null)
        {
            LoadResources();
        }
        BuildingUnitController controller = new BuildingUnitController(building);
        controller.SetModel(CreateModel(building));
        return controller;
    }

    public void ConfirmBuild(BuildingUnitController building)
    {
        SetWeapon(building);
        SetBuildingGrids(building);
        SetBuildingEffect(building);
    }

    /// <summary>
    /// Returns null when the figure id has no config entry. Otherwise it parents the pooled model
    /// under BuildNode, switches off the Animator on the inner child, and adds a radius-3 sphere
    /// trigger on the ShipTrigger layer as a child.
    /// </summary>
    private GameObject CreateModel(BuildingProfile building)
    {
        ConstructionFigureConfig figureConfig = DataCenter.Instance.GetConfigData<ConstructionFigureConfig>(building.FigureID);
        if (figureConfig == null)
        {
            UDebug.Log("This building FigureId id does not exist:" + building.FigureID);
            return null;
        }
        string modelName = figureConfig.model;

        GameObject modelObj = Summoner.AssetManager.LoadGameObjectPooledSync(modelName, true);
        modelObj.transform.SetParent(rootObj);

        // Searches for a child named like the loaded object's current name, so it has to come
        // before the rename below.
        Transform trans = modelObj.transform.Find(modelObj.name);
        if (trans != null)
        {
            Animator animator = trans.GetComponent<Animator>();
            if (animator != null)
            {
                animator.enabled = false;
            }
        }

        // Paths built later from UnitTransform.name, such as name/name for the construction
        // effect, depend on this name.
        modelObj.name = figureConfig.model;

        GameObject triggerObj = new GameObject();
        triggerObj.name = "Trigger";
        triggerObj.transform.SetParent(modelObj.transform);
        triggerObj.layer = LayerMask.NameToLayer("ShipTrigger");

        triggerObj.transform.localScale = Vector3.one;
        triggerObj.transform.localPosition = Vector3.zero;
        triggerObj.transform.localEulerAngles = Vector3.zero;
        SphereCollider collider = triggerObj.AddComponent<SphereCollider>();
		collider.radius = 3;

        // Throws if the model has no child named shadow.
        modelObj.transform.Find("shadow").gameObject.SetActive(true);

        return modelObj;
    }

    private void SetBuildingGrids(BuildingUnitController building)
    {
        CampGridsManager.Instance.SetCellContent(building);
    }

    public void SetBuildingPosition(BuildingUnitController building)
    {
        // Position comes from the grid manager's placement for the building's cells.
        building.UnitTransform.localPosition = CampGridsManager.Instance.GetContentWorldPos(building);
        building.UnitTransform.localRotation = new Quaternion(0, 0, 0, 0);
        building.UnitTransform.localScale = new Vector3(1, 1, 1);
    }

    private void SetBuildingEffect(BuildingUnitController building)
    {
        // Only buildings still under construction, with BuildTLeftime above zero, get the effect.
        // It goes on the inner name/name child, and nothing is added if that child is missing.
        if (building.GetProfile().BuildTLeftime > 0)
        {
            string modelName = building.UnitTransform.name;
            Transform loadintTrans = building.UnitTransform.Find(modelName + "/" + modelName);
            if (null != loadintTrans)
            {
                BuildingEffectBehaviour buildingBehaviour = loadintTrans.gameObject.AddComponent<BuildingEffectBehaviour>();
                buildingBehaviour.SetBuildInfo(building.GetProfile());
            }
        }
    }

    /// <summary>
    /// Every bound weapon with a nonzero id gets a controller. Build type 10100 always uses a
    /// center laser gun aimed from centre/Point_radar01. Other build types pick a controller by
    /// weapon type and aim from centre/rot_box.
    /// </summary>
    private void SetWeapon(BuildingUnitController building)
    {
        WeaponBindData[] weaponBind = building.GetProfile().WeaponBinds;
        if (weaponBind == null)
        {
            return;
        }

        for (int i = 0; i < weaponBind.Length; i++)
        {
            WeaponBindData bindData = weaponBind[i];

            // Entries with weaponId 0 are skipped without creating anything.
            if (bindData.weaponId == 0) continue;

            // The network weapon record carries only the type id, which is all the profile is
            // built from here.
            newWeapon_info weaponInfo = new newWeapon_info();
            weaponInfo.weapontid = (uint)bindData.weaponId;
            WeaponProfile profile = new WeaponProfile(weaponInfo);
            IWeaponController weaponController = null;
            string axisPath = building.UnitTransform.name + "/centre/rot_box";
            if (building.GetProfile().BuildType == 10100)
            {
                axisPath = building.UnitTransform.name + "/centre/Point_radar01";
                weaponController = new CenterLaserGunController(profile);
            }
            else
            {
                switch (profile.Type)
                {
                    case EnumWeaponType.Gun:
                        weaponController = new SideGunController(profile);
                        break;
                    case EnumWeaponType.Torpedo:
                        weaponController = new TorpedoController(profile);
                        break;
                    case EnumWeaponType.AA:
                        weaponController = new AntiAirController(profile);
                        break;
                    // Fighter, Bomber and TorpedoPlane all share the hangar controller.
                    case EnumWeaponType.Fighter:
                        weaponController = new HangarController(profile);
                        break;
                    case EnumWeaponType.Bomber:
                        weaponController = new HangarController(profile);
                        break;
                    case EnumWeaponType.TorpedoPlane:
                        weaponController = new HangarController(profile);
                        break;
                    case EnumWeaponType.Center:
                        weaponController = new CenterGunController(profile);
                        break;
                    case EnumWeaponType.Laser:
                        weaponController = new LaserGunController(profile);
                        break;
                    case EnumWeaponType.LineGun:
                        weaponController = new LineGunController(profile);
                        break;
                }
            }

            // Start runs before the axis is known. A missing axis is only logged, and null is
            // still passed to SetAxis.
            weaponController.Controller = building;
            weaponController.Start();
            Transform axis = building.UnitTransform.Find(axisPath);
            if (axis == null)
            {
                UDebug.Log("Building weapon axis is null:" + building.UnitTransform.name);
            }
            weaponController.SetAxis(axis);
            building.AddWeapon(weaponController);
        }
    }

    private void SetGarrisonShip(BuildingUnitController building, List<WarShipProfile> shipProfiles)
    {
        for (int i = 1; i <= 6; i++)
        {
            Transform trans = building.UnitTransform.Find("ship/p" + i);
            if (trans == null)
            {
                continue;
            }
        }
    }

    /// <summary>
    /// Hands the model back to the asset manager, then strips any BuildingEffectBehaviour from the
    /// inner name/name child so the component does not stay on the model.
    /// </summary>
    public void RemoveModel(BuildingUnitController building)
    {

        Summoner.AssetManager.DeleteAsset(building.UnitTransform.gameObject);

        Transform trans = building.UnitTransform.Find(building.UnitTransform.name + "/" + building.UnitTransform.name);
        if (null != trans)
        {
            BuildingEffectBehaviour effectValur = trans.GetComponent<BuildingEffectBehaviour>();
            if (effectValur != null)
            {
                MonoBehaviour.Destroy(effectValur);
            }
        }
    }

    public void ClearAllBuildingModel(List<IUnitController> buildingList)
    {

        // Only active models are handed back. Every entry is nulled and the list is cleared, so
        // the caller's list is empty afterwards.
        for (int i = 0; i < buildingList.Count; i++)
        {
            if (buildingList[i].UnitTransform.gameObject.activeSelf)
            {
                Summoner.AssetManager.DeleteAsset(buildingList[i].UnitTransform.gameObject);
            }
            buildingList[i] = null;
        }
        buildingList.Clear();
    }

    /// <summary>
    /// Forgets the cached BuildNode so the next CreateController looks it up again.
    /// </summary>
    public void Clear()
    {
        rootObj = null;
    }
}
