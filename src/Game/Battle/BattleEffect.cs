/*
 * Drives battle visual effects from game events: Init registers six listeners on the EventCenter
 * singleton, and Exit removes the same six plus the rain effect, so the two calls must be paired.
 * A sinking ship gets a type-chosen explosion and a wreck animation. Carrier stop and fire events
 * swap a ready effect for a fire effect. Building hurt and sink events manage one smoke child and
 * a destroy effect. Spawned objects go back through DeleteAsset or BattleTool.DelayRecycleObj
 * after fixed delays. Static helpers queue pooled spawn commands on CommandCenter.
 */
using System.Collections;
using System.Collections.Generic;
using Summoner;
using UnityEngine;
using Game.Command;
using Game.Event;

namespace Game.Battle
{
    public class BattleEffect
    {
        public void Init()
        {
            Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.BuildingHurt, OnBuildingHurt);
            Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.BuildingSink, OnBuildingSunk);
            Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.ShipSink, OnShipSink);
            Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.CVStop, OnCVStop);
            Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.CVFire, OnCVFire);
            Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.ShipBorn, OnShipBorn);

            // Auto battle also sets the camera height once, when the listeners are set up.
            if (BattleController.AutoBattle)
            {
                CameraController.Instance.SetAutoFightHeight();
            }
        }

        void OnShipSink(GameEvent ev)
        {
            // Param is expected to be the sinking ShipController; the explosion is spawned before
            // the wreck animation starts.
            ShipController unit = ev.Param as ShipController;
            SpawnSinkEffect(unit);
            PlaySinkAnim(unit);
        }

        void SpawnSinkEffect(ShipController unit)
        {
            string effectName = null;
            // A boss always uses the boss explosion whatever its type; only the six listed types
            // get their own name, and any other type leaves effectName null.
            if (unit.IsBoss)
            {
                effectName = "ship_dead_shan";
            }
            else
            {
                switch (unit.UnitType)
                {
                    case (int)EnumUnitType.DD:
                        effectName = "ship_dead_dd";
                        break;
                    case (int)EnumUnitType.CL:
                        effectName = "ship_dead_cl";
                        break;
                    case (int)EnumUnitType.CA:
                        effectName = "ship_dead_ca";
                        break;
                    case (int)EnumUnitType.BB:
                        effectName = "ship_dead_bb";
                        break;
                    case (int)EnumUnitType.CVL:
                        effectName = "ship_dead_cvl";
                        break;
                    case (int)EnumUnitType.CV:
                        effectName = "ship_dead_cv";
                        break;
                }
            }
            GameObject explosion = Summoner.AssetManager.LoadGameObjectPooledSync(effectName, true);
            // Parented with a zeroed local pose, the explosion sits on and moves with the sinking
            // ship until it is recycled after 6 seconds.
            explosion.transform.SetParent(unit.UnitTransform);
            explosion.transform.localPosition = Vector3.zero;
            explosion.transform.localEulerAngles = Vector3.zero;
            explosion.transform.localScale = Vector3.one;

            BattleTool.DelayRecycleObj(explosion, effectName, 6f, false);
        }

        void OnShipBorn(GameEvent ev)
        {
            // Removes its own listener, so only the first ShipBorn event after Init reaches it,
            // and nothing else is done with it.
            Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.ShipBorn, OnShipBorn);
        }

        void OnCVStop(GameEvent ev)
        {
            IUnitController mController = ev.Param as IUnitController;
            GameObject readyObj = Summoner.AssetManager.LoadGameObjectPooledSync("fx_buff_hangmuzhunbei_01", true);
            // The ready effect is named after its asset so OnCVFire and PlaySinkAnim can find it
            // with Transform.Find.
            readyObj.name = "fx_buff_hangmuzhunbei_01";
            readyObj.transform.SetParent(mController.UnitTransform);
            readyObj.transform.localPosition = Vector3.zero;
            readyObj.transform.localEulerAngles = Vector3.zero;
            readyObj.transform.localScale = Vector3.one;
        }

        void OnCVFire(GameEvent ev)
        {
            IUnitController mController = ev.Param as IUnitController;
            // A fire effect is spawned only when a ready effect is present, so a CVFire without an
            // earlier CVStop on the same unit shows nothing.
            Transform readyTrans = mController.UnitTransform.Find("fx_buff_hangmuzhunbei_01");
            if (readyTrans != null)
            {
                readyTrans.gameObject.name = "fx_buff_hangmuzhunbei_01";
                // The ready effect is removed first, and the fire effect that replaces it is
                // recycled after 2 seconds.
                Summoner.AssetManager.DeleteAsset(readyTrans.gameObject);
                GameObject fireObj = Summoner.AssetManager.LoadGameObjectPooledSync("fx_buff_hangmuzhunbei_02", true);
                fireObj.name = "fx_buff_hangmuzhunbei_02";
                fireObj.transform.SetParent(mController.UnitTransform);
                fireObj.transform.localPosition = Vector3.zero;
                fireObj.transform.localEulerAngles = Vector3.zero;
                fireObj.transform.localScale = Vector3.one;
                BattleTool.DelayRecycleObj(fireObj, "fx_buff_hangmuzhunbei_02", 2f, false);
            }
        }

        void PlaySinkAnim(ShipController unit)
        {
            // Hides the unit's effect child and drops any carrier ready effect, so neither stays
            // visible on the wreck.
            unit.UnitTransform.Find("effect").gameObject.SetActive(false);
            Transform readyTrans = unit.UnitTransform.Find("fx_buff_hangmuzhunbei_01");
            if (readyTrans != null)
            {
                readyTrans.gameObject.name = "fx_buff_hangmuzhunbei_01";
                Summoner.AssetManager.DeleteAsset(readyTrans.gameObject);
            }

            // The model is the child named like the unit's root; it gets an Animator added if it
            // has none, so the wreck controller always has one to run on.
            Animator animtor = unit.UnitTransform.Find(unit.UnitTransform.name).gameObject.GetComponent<Animator>();
            if (animtor == null)
            {
                animtor = unit.UnitTransform.Find(unit.UnitTransform.name).gameObject.AddComponent<Animator>();
            }

            // Bosses again take priority; CL and CA share a controller, as do CVL and CV, and
            // other types leave clipName null.
            string clipName = null;
            if (unit.IsBoss)
            {
                clipName = "bb_shipwrecks_Boss01_controller";
            }
            else if (unit.UnitType == (int)EnumUnitType.DD)
            {
                clipName = "dd_shipwrecks_controller";
            }
            else if (unit.UnitType == (int)EnumUnitType.CL || unit.UnitType == (int)EnumUnitType.CA)
            {
                clipName = "ca_shipwrecks_controller";
            }
            else if (unit.UnitType == (int)EnumUnitType.BB)
            {
                clipName = "bb_shipwrecks_controller";
            }
            else if (unit.UnitType == (int)EnumUnitType.CVL || unit.UnitType == (int)EnumUnitType.CV)
            {
                clipName = "cv_shipwrecks_controller";
            }
            RuntimeAnimatorController controller = Summoner.AssetManager.LoadAssetSync<RuntimeAnimatorController>(clipName);
            animtor.runtimeAnimatorController = controller;

            // BattleEffect is not a MonoBehaviour, so the cleanup coroutine is hosted on the
            // CoroutineManager singleton.
            Singleton<Manager.CoroutineManager>.Instance.StartCoroutine(RecycleModel(unit));
        }

        IEnumerator RecycleModel(ShipController unit)
        {
            yield return StaticCoroutine.WaitForSecond(8f);

            // After 8 seconds the unit may already be gone; Unity's overloaded == makes a
            // destroyed Transform compare equal to null, so both checks end the coroutine quietly.
            if (unit.UnitTransform == null)
            {
                yield break;
            }

            Transform transform = unit.UnitTransform.Find(unit.UnitTransform.name);
            if (transform == null)
            {
                yield break;
            }

            GameObject ship = unit.UnitTransform.Find(unit.UnitTransform.name).gameObject;
            var animator = ship.gameObject.GetComponent<Animator>();
            // The Animator, whether added by PlaySinkAnim or already present, is destroyed before
            // the whole unit goes to DeleteAsset.
            UnityEngine.Object.Destroy(animator);
            Summoner.AssetManager.DeleteAsset(unit.UnitTransform.gameObject);
        }

        public static void SpawnHitNLWarnEffect(float flyTime, float duration, Vector3 hitPos, Vector3 scale, string fxName = null)
        {
            // Each helper takes a command of the matching type from ObjectPool, fills it and
            // queues it on CommandCenter, so the effect spawns when that command runs, not during
            // this call.
            var temp = Game.Pool.ObjectPool.Instance.Get(typeof(SpwanEffectNLWarCommand));
            var cmd = temp as Game.Command.SpwanEffectNLWarCommand;
            cmd.SetParam(flyTime, duration, fxName, hitPos, scale);
            CommandCenter.Instance.AddCommand(cmd);
        }

        public static void SpawnHitNLEffect(float delay, bool isHit, ISkill skill, Vector3 hitPos, string fxName = null, Quaternion rotation = default(Quaternion))
        {
            var temp = Game.Pool.ObjectPool.Instance.Get(typeof(SpwanEffectNLCommand));
            var cmd = temp as Game.Command.SpwanEffectNLCommand;
            // The last argument is fixed to true here, while the WithScale variant passes
            // isHasBoxClider through and the circle-trap variant passes false. skill must not be
            // null, since its BulletConfig is read.
            cmd.SetParam(delay, isHit, hitPos, skill, skill.BulletConfig, fxName, rotation, true);
            CommandCenter.Instance.AddCommand(cmd);
        }

        public static void SpawnHitNLEffectWithScale(float delay, bool isHit, ISkill skill, Vector3 hitPos, Vector3 scale, string fxName = null, Quaternion rotation = default(Quaternion),
        bool isHasBoxClider = true)
        {
            var temp = Game.Pool.ObjectPool.Instance.Get(typeof(SpwanEffectNLCommand));
            var cmd = temp as Game.Command.SpwanEffectNLCommand;
            cmd.SetParamWithScale(delay, isHit, hitPos, skill, scale, skill.BulletConfig, fxName, rotation, isHasBoxClider);
            CommandCenter.Instance.AddCommand(cmd);
        }

        public static void SpawnHitNLEffectWithScale_CirleTrap(float delay, bool isHit, ISkill skill, Vector3 hitPos, Vector3 scale, string fxName = null, Quaternion rotation = default(Quaternion))
        {
            var temp = Game.Pool.ObjectPool.Instance.Get(typeof(SpwanEffectNLCommand_CircleTrap));
            var cmd = temp as Game.Command.SpwanEffectNLCommand_CircleTrap;
            cmd.SetParamWithScale(delay, isHit, hitPos, skill, scale, skill.BulletConfig, fxName, rotation, false);
            CommandCenter.Instance.AddCommand(cmd);
        }

        public static void SpawnHitEffect(float delay, bool isHit, Vector3 hitPos, 
            Config.BulletConfig bulletConfig = null, string fxName = null, Quaternion rotation = default(Quaternion), 
            Transform followTarget = null)
        {
            var temp = Game.Pool.ObjectPool.Instance.Get(typeof(SpwanEffectCommand));
            var cmd = temp as Game.Command.SpwanEffectCommand;
            // This helper takes no skill, only an optional bullet config and an optional Transform
            // to follow.
            cmd.SetParam(delay, isHit, hitPos, bulletConfig, fxName, rotation, followTarget);
            CommandCenter.Instance.AddCommand(cmd);
        }

        void OnBuildingHurt(GameEvent mEvent)
        {
            // BuildingHurt carries a BuildingProfile whose UnitController is used, whereas
            // BuildingSink carries the BuildingUnitController itself.
            BuildingProfile bp = mEvent.Param as BuildingProfile;
            SetHurtSmokeEffect(bp.UnitController);
        }

        void ClearBuildingFire(Transform smokeParentObj)
        {
            // Only the first child is deleted, which suffices because SetHurtSmokeEffect clears
            // before it adds, keeping at most one smoke effect under the smoke node.
            if (smokeParentObj.childCount > 0)
            {
                GameObject smoke = smokeParentObj.GetChild(0).gameObject;
                Summoner.AssetManager.DeleteAsset(smoke);
            }
        }

        void SetHurtSmokeEffect(BuildingUnitController building)
        {
            Transform smokeParentObj = building.UnitTransform.Find("smoke");
            // The old smoke is removed first, so each hurt event replaces the effect instead of
            // stacking another.
            ClearBuildingFire(smokeParentObj);

            string sizeType = string.Empty;

            // Lower health gives a larger smoke: a ratio above 0.8 gives s, above 0.4 gives m,
            // else l. For example, 50 of 100 HP is 0.5 and uses build_injured_m, while 40 of 100
            // is exactly 0.4 and falls to l.
            if (building.CurrentHp / (float)building.MaxHp > 0.8f)
            {
                sizeType = "s";
            }
            else if (building.CurrentHp / (float)building.MaxHp > 0.4f)
            {
                sizeType = "m";
            }
            else
            {
                sizeType = "l";
            }

            string effectName = "build_injured_" + sizeType;
            GameObject eff = Summoner.AssetManager.LoadGameObjectPooledSync(effectName, true);
            eff.name = effectName;
            eff.transform.SetParent(smokeParentObj);
            eff.transform.localPosition = Vector3.zero;
        }

        void OnBuildingSunk(GameEvent ev)
        {
            BuildingUnitController building = ev.Param as BuildingUnitController;
            BuildingSunk(building);
        }

        void BuildingSunk(BuildingUnitController building)
        {
            Transform trans = building.UnitTransform.Find(building.UnitTransform.name);
            if (trans != null)
            {
                // The model child must carry an Animator, since it is enabled without a null
                // check; the effect child's Animator is optional.
                trans.GetComponent<Animator>().enabled = true;
                Transform trans1 = building.UnitTransform.Find("effect");
                if (trans1 != null)
                {
                    Animator anim = trans1.GetComponent<Animator>();
                    if (anim != null)
                    {
                        anim.enabled = true;
                    }
                }
            }

            string sizeType = null;

            // Size comes from the footprint's X: 2 or less gives s, 3 gives m, and anything above
            // 3 gives l, so a building with X of 4 uses building_destroy_l.
            if (building.Size.X <= 2)
            {
                sizeType = "s";
            }
            else if (building.Size.X > 2 && building.Size.X <= 3)
            {
                sizeType = "m";
            }
            else
            {
                sizeType = "l";
            }

            string effName = "building_destroy_" + sizeType;
            // The destroy effect is placed in world space at the building's position and rotation
            // rather than parented, so it is independent of the building object.
            GameObject eff = Summoner.AssetManager.LoadGameObjectPooledSync(effName, true);
            eff.name = effName;
            eff.transform.localScale = Vector3.one;
            eff.transform.position = building.Position;
            eff.transform.rotation = building.UnitTransform.rotation;

            Transform smokeParentObj = building.UnitTransform.Find("smoke");
            building.UnitTransform.Find("shadow").gameObject.SetActive(false);

            ClearBuildingFire(smokeParentObj);

            // The effect is recycled after 4 seconds and the building itself after 5, under its
            // own object name.
            BattleTool.DelayRecycleObj(eff, effName, 4f);
            BattleTool.DelayRecycleObj(building.UnitTransform.gameObject, building.UnitTransform.name, 5f);
        }

        public void Exit()
        {
            // Removes the same six listeners Init registered, then any rain effect
            // ChangeWeatherEffect attached.
            Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.ShipSink, OnShipSink);
            Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.BuildingHurt, OnBuildingHurt);
            Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.BuildingSink, OnBuildingSunk);
            Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.CVStop, OnCVStop);
            Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.CVFire, OnCVFire);
            Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.ShipBorn, OnShipBorn);
            ClearWeatherEffect();
        }

        #region Border

        /// <summary>
        /// 改变沿岸界面(
        /// </summary>
        public void ChangeBorderEffect(Vector2 fieldLimit)
        {
            // fieldLimit holds the play area's half-extents: x for the left and right walls, y for
            // the top and bottom walls along z. A GameObject named Border with children Left,
            // Right, Down and Top must exist.
            Transform border = GameObject.Find("Border").transform;

            Transform left = border.Find("Left");
            left.localPosition = new Vector3(-fieldLimit.x, 0, 0);
            // Each wall moves to one edge and is stretched along X by the other half-extent. For
            // fieldLimit (100, 60), Left sits at (-100, 0, 0) with X scale 60, and Top at (0, 0,
            // 60) with X scale 100.
            left.localScale = new Vector3(fieldLimit.y * 1, left.localScale.y, left.localScale.z);

            Transform right = border.Find("Right");
            right.localPosition = new Vector3(fieldLimit.x, 0, 0);
            right.localScale = new Vector3(fieldLimit.y * 1, right.localScale.y, right.localScale.z);

            Transform down = border.Find("Down");
            down.localPosition = new Vector3(0, 0, -fieldLimit.y);
            down.localScale = new Vector3(fieldLimit.x * 1, down.localScale.y, down.localScale.z);

            Transform top = border.Find("Top");
            top.localPosition = new Vector3(0, 0, fieldLimit.y);
            top.localScale = new Vector3(fieldLimit.x * 1, top.localScale.y, top.localScale.z);

            // The steering containment box uses the same horizontal limits with a fixed height
            // range from -30 to 50.
            AISteering_ContainmentArea.Instance.Top_Right_Front = new Vector3(fieldLimit.x, 50f, fieldLimit.y);
            AISteering_ContainmentArea.Instance.Bottom_Left_Back = new Vector3(-fieldLimit.x, -30f, -fieldLimit.y);
        }

        public void ChangeWeatherEffect(Config.LevelPointConfig level)
        {
            // Rain and the skybox change only for a level point of type RealEnd; any other type
            // leaves the scene as it is.
            if (level.PointType != EnumLevelPointType.RealEnd)
            {
                return;
            }
            GameObject effect = Summoner.AssetManager.LoadGameObjectSync("FX_Weather_Rain04");
            effect.name = "FX_Weather_Rain04";
            // Parented to the main camera with a zeroed local pose, the rain follows the view, and
            // its name lets ClearWeatherEffect find it.
            effect.transform.SetParent(Camera.main.transform);
            effect.transform.localEulerAngles = Vector3.zero;
            effect.transform.localPosition = Vector3.zero;
            effect.transform.localScale = Vector3.one;

            Material pMaterial = Summoner.AssetManager.LoadMaterialSync("skybox-4");
            RenderSettings.skybox = pMaterial;
        }

        void ClearWeatherEffect()
        {
            // Only the rain object is removed, with Destroy rather than DeleteAsset; nothing
            // happens if no rain was attached.
            Transform effectTrans = Camera.main.transform.Find("FX_Weather_Rain04");
            if (effectTrans != null)
            {
                GameObject.Destroy(effectTrans.gameObject);
            }
        }
        #endregion
    }
}
