/*
 * Unit controller for a stationary building or trap placed on the camp grid. It reads size and
 * grid position from its BuildingProfile, reports a speed of zero, and serves both the grid (Area)
 * and the 2D shape system (GetShape). Damage goes through CurrentHp, which raises BuildingHurt
 * events at falling health thresholds; CheckDeath then either sinks a building or deletes a trap's
 * asset. Traps skip weapon updates but still run skills and buffs.
 */
using System.Collections.Generic;
using Game.Config;
using UnityEngine;
using Game.GridObject;
using Game.Shape;
using Game.Event;

namespace Game.Battle
{
    public class BuildingUnitController : UnitControllerBase, IGridObject, IShape2DObj
    {
        /// <summary>
        /// The profile must be a BuildingProfile; the controller stores itself on it before
        /// InitCacheData runs.
        /// </summary>
        public BuildingUnitController(IUnitProfile profile) : base(profile)
        {            
            mProfile = profile;
            BuildingProfile bProfile = profile as BuildingProfile;
            bProfile.UnitController = this;
            InitCacheData();
        }

        private HashSet<int> areaHash;
        /// <summary>
        /// Computed from CampGridsManager on first read and cached; later changes to GridPos do not
        /// refresh it.
        /// </summary>
        public HashSet<int> Area
        {
            get
            {
                if (areaHash == null)
                {
                    areaHash = CampGridsManager.Instance.GetObjArea(this);
                }
                return areaHash;
            }
        }

        /// <summary>
        /// Traps report shape layer 1, the same layer bullets report; other buildings report layer
        /// 0.
        /// </summary>
        public byte Layer
        {
            get
            {
                BuildingProfile profile = mProfile as BuildingProfile;
                if (profile.Class  != EnumBuildClassify.Trap)
                {
                    return 0;
                }
                return 1;
            }
        }

        public EnumAreaType AreaType
        {
            get { return EnumAreaType.Sea; }
        }

        public byte GridLayer
        {
            get { return 0; }
        }

        public SizeData Size
        {
            get
            {
                BuildingProfile profile = (BuildingProfile)mProfile;
                return profile.Size;
            }
        }

        public Pos GridPos
        {
            get
            {
                BuildingProfile profile = (BuildingProfile)mProfile;
                return profile.GridPos;
            }
            set
            {
                BuildingProfile profile = (BuildingProfile)mProfile;
                profile.GridPos = value;
            }
        }

        public BuildingProfile GetProfile()
        {
            return mProfile as  BuildingProfile;
        }

        public override int CurrentHp
        {
            get
            {
                return mProfile.CurrentHp;
            }

            set
            {
                mProfile.CurrentHp = value;
                mProfile.CurrentHp = Mathf.Clamp(value, 0, MaxHp);
                // The threshold starts at 0.8 and only drops. With MaxHp 1000: hp 700 gives 0.7 <
                // 0.8, so the event fires and the threshold is capped to 0.4. Hp 500 then stays
                // quiet, hp 300 fires and lowers it to 0.3, and hp 250 fires again. A drop
                // straight to 0 never fires.
                if (CurrentHp > 0 && (float)CurrentHp / MaxHp < hpThreaHold)
                {
                    hpThreaHold = (float)CurrentHp / MaxHp;
                    if (hpThreaHold > 0.4f)
                    {
                        hpThreaHold = 0.4f;
                    }
                    //触发主基地受击语音
                    EventCenter.Instance.SendEvent(EnumEventType.BuildingHurt, mProfile);
                }
            }
        }

        private float hpThreaHold = 0.8f;
        public override void CheckDeath()
        {
            // Non-traps clear their buffs and announce sinking, while traps only remove their
            // asset; both then hide the horizon and notify onDeath.
            if (CurrentHp <= 0)
            {
                BuildingProfile profile = mProfile as BuildingProfile;
                if (profile.Class != EnumBuildClassify.Trap)
                {
                    ClearBuilding();
                    EventCenter.Instance.SendEvent(EnumEventType.BuildingSink, this);
                }
                else
                {
                    Summoner.AssetManager.DeleteAsset(unitTransform.gameObject);
                }
                HideHorizon();

                if (onDeath != null)
                {
                    onDeath(this);
                }
            }
        }

        public override float CurrentSpeed
        {
            get
            {
                return 0;
            }

            set
            {
            }
        }

        public override float MaxSpeed
        {
            get
            {
                return 0;
            }
        }
        
        public override void SetDestination(Vector3 pos)
        {
        }

        public IWeaponController GetWeapon()
        {
            // Returns the first entry of weaponList.
            return weaponList[0];
        }

        public override int GetWeaponNum(EnumWeaponType type)
        {
            // Returns 1 for every weapon type.
            return 1;
        }

        public override void Start()
        {
            
        }

        public override void Update()
        {
            // A destroyed building no longer updates weapons, skills or buffs.
            if (CurrentHp <= 0)
            {
                return;
            }

            BuildingProfile profile = mProfile as BuildingProfile;

            if (profile.Class != EnumBuildClassify.Trap)
            {
                WeaponUpdate();
            }          

            if (ActiveSkill != null)
            {
                ActiveSkill.Update();
            }

            CheckBuff();
        }

        public override void End()
        {
            
        }

        public override Game.Shape.Rect2D GetRect()
        {
            // Built once from Size scaled by 3 (Size 2 by 3 gives 6 by 9) and oriented by the
            // transform's forward at the first call; later calls return the same rect without
            // moving it.
            if (rect == null)
            {
                BuildingProfile profile = mProfile as BuildingProfile;
                rect = new Rect2D(profile.Size.X * 3, profile.Size.Y * 3);
                Vector2 dir = (new Vector2(this.UnitTransform.forward.x, this.UnitTransform.forward.z)).normalized;
                rect.SetParam(this.Position2D - dir * rect.length / 2, dir);
            }
            return rect;
        }

        public IShape2D GetShape()
        {
            return GetRect();
        }

        /// <summary>
        /// The building does nothing when it is intersected.
        /// </summary>
        public void OnIntersect(IShape2DObj obj)
        {
        }

        public int Group
        {
            get { return TeamID; }
        }

        private void ClearBuilding()
        {
            ClearBuffEffect();
            ClearAllBuff();
        }
    }
}
