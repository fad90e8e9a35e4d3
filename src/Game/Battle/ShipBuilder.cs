/*
 * Assembles a ShipController from a WarShipProfile in a fixed order: model, then weapons, then
 * skills, then steering AI. The order matters because weapon bind points are looked up under
 * controller.UnitTransform, and SetWeapons reads it only after SetShipModel has passed the loaded
 * prefab to controller.SetModel. SetAI also adds its steering components to that same transform.
 * The profile itself is changed along the way: every weapon slot has TakeOffPlaneNum reset to
 * zero. When the profile has an AI list, profile.ShipAutoUseList is cleared and refilled. So
 * building twice from one profile rebuilds that list rather than appending to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Summoner;
using Manager;
using Game.Config;
using Game.UI;
using Game.Pool;
using Game.Event;
using Game.Command;
using UnityEngine;

namespace Game.Battle
{
    public static class ShipBuilder
    {
        public static ShipController Build(WarShipProfile profile, BattleController battleController, bool isBoss = false)
        {
            var controller = new ShipController(profile);
            controller.IsBoss = isBoss;
            SetShipModel(controller);
            SetWeapons(controller, profile);
            // Skills are set up after the weapons but before the AI. battleController is used only
            // by the auto-use skill entries.
            SetSkill(controller, profile, battleController);
            SetAI(controller);

            return controller;
        }

        /// <summary>
        /// Loads the low model named by ShipSkinLowModel and prepares its children: it zeroes the
        /// child that has the asset's own name, delays the effect, adds a trigger child and
        /// attaches the born effect behaviour. The prefab must have a direct child named "effect",
        /// because that lookup is dereferenced straight away.
        /// </summary>
        private static void SetShipModel(ShipController controller)
        {
            int figureID = controller.FigureID;
            //低模
            string model2 = controller.ShipSkinLowModel;

            var prefab = AssetManager.LoadGameObjectSync(model2);
            // This looks for a direct child with the same name as the asset. When there is none,
            // only a warning is logged and the model keeps its authored offset and rotation.
            Transform tf = prefab.transform.Find(model2);

            if (tf == null)
            {
                UDebug.LogWarning(model2 + " do not have anim child");
            }
            else
            {
                tf.localPosition = Vector3.zero;
                tf.localEulerAngles = Vector3.zero;
            }
            // The effect child is moved to the Default layer and hidden here. DelayOpenEffect
            // switches it back on after a short wait.
            var effectObj = prefab.transform.Find("effect").gameObject;
            effectObj.layer = LayerMask.NameToLayer("Default");
            effectObj.SetActive(false);
            // ShipBuilder is static, so the delay runs as a coroutine on the shared
            // CoroutineManager instance.
            Manager.CoroutineManager.Instance.StartCoroutine(DelayOpenEffect(effectObj));

            // The instance is renamed to the asset name so that the path lookup prefab.name + "/"
            // + prefab.name below resolves to model/model.
            prefab.name = model2;

            // The trigger child sits on the ShipTrigger layer at the ship's origin. It carries a
            // sphere collider with a radius of 3 in local units.
            GameObject trigger = new GameObject();
            trigger.name = "Trigger";
            trigger.transform.SetParent(prefab.transform);
            trigger.layer = LayerMask.NameToLayer("ShipTrigger");
            trigger.transform.localScale = Vector3.one;
            trigger.transform.localPosition = Vector3.zero;
            trigger.transform.localEulerAngles = Vector3.zero;
            SphereCollider col = trigger.AddComponent<SphereCollider>();
            col.radius = 3;

            
            // Finds a grandchild two levels down, each level named after the asset. The behaviour
            // is added only when that node exists and does not already carry one, so repeated
            // setup never stacks a second copy.
            Transform cloudTF = prefab.transform.Find(prefab.name + "/" + prefab.name);
            ShipBornEffectBehaviour behavoiur = cloudTF != null ? cloudTF.GetComponent<ShipBornEffectBehaviour>() : null;
            if(cloudTF != null && behavoiur == null)
            cloudTF.gameObject.AddComponent<ShipBornEffectBehaviour>();

            prefab.transform.localScale = Vector3.one;
            controller.SetModel(prefab);
        }

        /// <summary>
        /// Waits 0.005 seconds through StaticCoroutine and then activates the given object.
        /// </summary>
        static System.Collections.IEnumerator DelayOpenEffect(GameObject obj)
        {
            yield return StaticCoroutine.WaitForSecond(0.005f);
            obj.SetActive(true);
        }


        /// <summary>
        /// Each steering component is added only when the controller does not already hold one, so
        /// the method can also reconfigure an existing controller. Vehicle.Radius is taken from
        /// CollectionRange only when the Vehicle is first created. After setup, Vehicle, Tether and
        /// Containment are enabled, while Vision, Flocking and ObstacleAvoidance stay disabled.
        /// </summary>
        static void SetAI(ShipController controller)
        {
            GameObject unitTransform = controller.UnitTransform.gameObject;

            if (controller.Vehicle == null)
            {
                controller.Vehicle = unitTransform.AddComponent<AISteering_Vehicle>();
                controller.Vehicle.Radius = controller.CollectionRange;
            }

            controller.Vehicle.fixY = true;
            controller.Vehicle.fixX = false;
            controller.Vehicle.fixZ = false;
            // The vehicle's max_force takes the ship's MaxSpeed value.
            controller.Vehicle.max_force = controller.MaxSpeed;

            if (!controller.Vehicle.enabled)
            {
                controller.Vehicle.enabled = true;
            }

            if (controller.Tether == null)
            {
                controller.Tether = unitTransform.AddComponent<AISteering_TetherToPoint>();
            }

            controller.Tether.arrivalBehaviour = true;
            controller.Tether.arrivalDistance = 3f;
            controller.Tether.enabled = true;

            if (controller.Vision == null)
            {
                controller.Vision = unitTransform.AddComponent<AISteering_Vision>();
            }
            
            // The vision range comes from Avoidrange even though the component is left disabled.
            controller.Vision.visionDistance = controller.Avoidrange;
            controller.Vision.enabled = false;

            if (controller.Flock == null)
            {
                controller.Flock = unitTransform.AddComponent<AISteering_Flocking>();
            }

            controller.Flock.enabled = false;

            if (controller.Contain == null)
            {
                controller.Contain = unitTransform.AddComponent<AISteering_Containment>();
            }

            // Every ship's containment points at the single AISteering_ContainmentArea.Instance,
            // so all ships share one area.
            controller.Contain.area = AISteering_ContainmentArea.Instance;
            controller.Contain.enabled = true;

            if (controller.Avoid == null)
            {
                controller.Avoid = unitTransform.AddComponent<AISteering_ObstacleAvoidance>();
            }

            controller.Avoid.priority = true;
            controller.Avoid.enabled = false;
        }

        /// <summary>
        /// Works in two passes. The first pass resets TakeOffPlaneNum on every slot, including
        /// empty ones, and counts the torpedo slots. The second pass builds the controllers. Each
        /// torpedo controller gets its own index in slot order plus the total count. For example,
        /// slots [Torpedo, Gun, Torpedo] give a count of 2, with indexes 0 and 1.
        /// </summary>
        static void SetWeapons(ShipController controller, WarShipProfile profile)
        {
            int torpedoCount = 0;
            int cacheCounter = 0;
            List<WeaponSlot> slots = profile.WeaponSlots;

            for (int i = 0; i < slots.Count; i++)
            {
                var slot = slots[i];
                slot.TakeOffPlaneNum = 0;
                if (slot.Weapon == null)
                {
                    continue;
                }

                var weaponProfile = slot.Weapon;

                if (weaponProfile.Type == EnumWeaponType.Torpedo)
                {
                    torpedoCount += 1;
                }
            }

            for (int i = 0; i < slots.Count; i++)
            {
                var slot = slots[i];
                if (slot.Weapon == null)
                {
                    continue;
                }
                var weaponProfile = slot.Weapon;
                IWeaponController weaponController = null;
                bool isMain = slot.IsMain;
                switch (weaponProfile.Type)
                {
                    case EnumWeaponType.Gun:
                        if (isMain)
                        {
                            // The main gun bind point is found by path. Pos 3 gives
                            // "centre/arms_m_003" and pos 12 gives "centre/arms_m_012", both under
                            // a child named after UnitTransform. If the point is missing, a
                            // warning is logged and `continue` skips only this slot.
                            string prefix = controller.UnitTransform.name + "/" + (slot.Pos < 10 ? "centre/arms_m_00" : "centre/arms_m_0");
                            var t = controller.UnitTransform.Find(prefix + slot.Pos);
                            if (t == null)
                            {
                                UDebug.LogWarning("Bind pos out of range:" + slot.Pos);
                                continue;
                            }
                            // A bind point that faces within 10 degrees of the ship's forward gets
                            // a FrontGunController. Any larger angle, such as a turret facing
                            // backwards at 180 degrees, gets a RearGunController.
                            if (Vector3.Angle(controller.UnitTransform.forward, t.forward) < 10)
                            {
                                weaponController = new FrontGunController(weaponProfile);
                            }
                            else
                            {
                                weaponController = new RearGunController(weaponProfile);
                            }
                        }
                        else
                        {
                            weaponController = new SideGunController(weaponProfile);
                        }
                        break;
                    case EnumWeaponType.LineGun:
                        weaponController = new LineGunController(weaponProfile);
                        break;
                    case EnumWeaponType.Torpedo:
                        var tc = new TorpedoController(weaponProfile);
                        tc.TorpedoWeaponIndex = cacheCounter++;
                        tc.TorpedoWeaponCount = torpedoCount;
                        weaponController = tc;
                        break;
                    case EnumWeaponType.AA:
                        weaponController = new AntiAirController(weaponProfile);
                        break;
                    // Fighter, Bomber and TorpedoPlane slots all share HangarController.
                    case EnumWeaponType.Fighter:
                        weaponController = new HangarController(weaponProfile);
                        break;
                    case EnumWeaponType.Bomber:
                        weaponController = new HangarController(weaponProfile);
                        break;
                    case EnumWeaponType.TorpedoPlane:
                        weaponController = new HangarController(weaponProfile);
                        break;
                    case EnumWeaponType.Laser:
                        weaponController = new LaserGunController(weaponProfile);
                        break;
					case EnumWeaponType.Center:
						weaponController = new CenterGunController(weaponProfile);
						break;
                }
                // The owner is assigned and Start is called before SetAxis and AddWeapon.
                weaponController.Controller = controller;
                weaponController.Start();

                // Main slots resolve the same arms_m path again. For non-gun main types this is
                // the first check. A missing point logs an error and `return` ends the whole
                // method, so no later slots are built or added.
                if (isMain)
                {
                    int pos = slot.Pos;
                    string prefix = null;
                    if (pos < 10)
                    {
                        prefix = controller.UnitTransform.name + "/" + "centre/arms_m_00" + pos;
                    }
                    else
                    {
                        prefix = controller.UnitTransform.name + "/" + "centre/arms_m_0" + pos;
                    }

                    var t = controller.UnitTransform.Find(prefix);
                    if (t == null)
                    {
                        UDebug.LogError(profile.UnitName + " do not have weapon bind point " + prefix);
                        return;
                    }
                    weaponController.SetAxis(t);
                }
                else
                {
                    // Side slots use a path relative to UnitTransform itself, with no name prefix.
                    // Pos 5 gives "arms/arms_005" and pos 12 gives "arms/arms_012".
                    int pos = slot.Pos;
                    string prefix = null;
                    if (pos >= 10)
                    {
                        prefix = "arms/arms_" + 0 + pos;
                    }
                    else
                    {
                        prefix = "arms/arms_" + 0 + 0 + pos;
                    }

                    var t = controller.UnitTransform.Find(prefix);
                    if (t == null)
                    {
                        UDebug.LogError(profile.UnitName + " do not have weapon bind point " + prefix);
                        return;
                    }
                    // Local x is zeroed, which puts the side mount on the ship's centre line while
                    // keeping its height and depth.
                    t.localPosition = new Vector3(0.0f, t.localPosition.y, t.localPosition.z);
                    weaponController.SetAxis(t);
                }

                controller.AddWeapon(weaponController);
            }
        }

        /// <summary>
        /// Skills at level 0 are skipped, and passive skills are collected for later. Without an AI
        /// list, each active skill overwrites ActiveSkill, so the last active skill in the list
        /// wins. With an AI list, ActiveSkill is cleared and one ShipAutoUseSkill is built per AI
        /// entry instead.
        /// </summary>
        static void SetSkill(ShipController controller, WarShipProfile profile, BattleController battleController)
        {
            List<SkillProfile> passiveSkillList = new List<SkillProfile>();
            for (int i = 0; i < profile.SkillList.Count; i++)
            {
                var sp = profile.SkillList[i];
                if (sp.Level == 0)
                {
                    continue;
                }

                if (!sp.IsActive)
                {
                    passiveSkillList.Add(sp);
                    continue;
                }

                if (profile.AIList == null || profile.AIList.Count <= 0)
                {
                    controller.ActiveSkill = GetSkillOne(sp, controller);
                }
            }

            // The AI list takes precedence over any active skill from the profile's own skill
            // list.
            if (profile.AIList != null && profile.AIList.Count > 0)
            {
                controller.ActiveSkill = null;
                profile.ShipAutoUseList.Clear();
                for (int i = 0; i < profile.AIList.Count; i++)
                {
                    var info = profile.AIList[i];

                    ShipAutoUseSkill aus = new ShipAutoUseSkill();
                    List<ISkill> list = new List<ISkill>();
                    // SkillIDs[j] is paired with SkillLvs[j], so SkillLvs must hold at least as
                    // many entries as SkillIDs.
                    for (int j = 0; j < info.SkillIDs.Count; j++)
                    {
                        var skillCfg = info.SkillIDs[j];
                        var lv = info.SkillLvs[j];
                        SkillProfile sp = new SkillProfile();
                        sp.SetConfig(skillCfg);
                        sp.Level = lv;
                        list.Add(GetSkillOne(sp, controller));
                    }
                    aus.Init(profile, info, list, battleController);
                    profile.ShipAutoUseList.Add(aus);
                }
            }

            // In activity battles, a technology passive is added at level 1. Which one depends on
            // the ship's team: player ships get the player list and every other team gets the
            // enemy list.
            if (Singleton<UserManager>.Instance.BattleType == EnumBattleType.ACTIVITYBATTLE)
            {
                SkillConfig scfg = null;

                if (controller.TeamID == (byte)EnumTeam.PLAYER)
                {
                    scfg = Singleton<UserManager>.Instance.GetTechnologyPlayersPassiveList();
                }
                else
                {
                    scfg = Singleton<UserManager>.Instance.GetTechnologyEnemysPassiveList();
                }

                if (scfg != null)
                {
                    SkillProfile sp = new SkillProfile();
                    sp.SetConfig(scfg);
                    sp.Level = 1;
                    passiveSkillList.Add(sp);
                }

            }

            // Passive skills are always wrapped in plain Skill objects, never boss variants. When
            // the list is empty, SetPassiveSkill is not called and the controller keeps what it
            // had.
            if (passiveSkillList.Count > 0)
            {
                List<Skill> list = new List<Skill>();
                for (int i = 0; i < passiveSkillList.Count; i++)
                {
                    Skill sk = new Skill();
                    sk.SetProfile(passiveSkillList[i]);
                    sk.Controller = controller;
                    list.Add(sk);
                }
                controller.SetPassiveSkill(list);
            }
        }

        /// <summary>
        /// Maps a skill ID to its skill class, with plain Skill as the fallback, and then binds the
        /// profile and owner. ID 19001 also maps to BossSkill04.
        /// </summary>
        private static ISkill GetSkillOne(SkillProfile sp, ShipController controller)
        {
            ISkill skill = null;
            switch (sp.SkillID)
            {
                case 19011:
                    skill = new BossSkill01();
                    break;
                case 19021:
                    skill = new BossSkill02();
                    break;
                case 19031:
                    skill = new BossSkill03();
                    break;
                case 19041:
                    skill = new BossSkill04();
                    break;
                case 19001:
                    skill = new BossSkill04();
                    break;
                default:
                    skill = new Skill();
                    break;
            }
            skill.SetProfile(sp);
            skill.Controller = controller;
            // Only the four IDs listed here load HP conditions. These come from the
            // BossSkillConfig keyed by controller.ConfigID. ID 19001 gets a BossSkill04 but no
            // conditions, and a missing config leaves conditions unset.
            if (sp.SkillID == 19011 || sp.SkillID == 19021 || sp.SkillID == 19031 || sp.SkillID == 19041)
            {
                BossSkill aSkill = (BossSkill)skill;
                BossSkillConfig bscfg = Singleton<DataCenter>.Instance.GetConfigData<BossSkillConfig>(controller.ConfigID);
                if (bscfg != null)
                {
                    aSkill.SetHpCondition(bscfg.ConditionList);
                }
            }
            return skill;
        }
    }
}
