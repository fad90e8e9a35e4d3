/*
 * Runs one warship in battle. The constructor turns profile attributes into cached combat stats,
 * scaled by an energy-stage buff and by oil and ammo penalties. Each Update then runs buffs, speed
 * easing, weapons, the launch cooldown, skills, a small state machine and checks against field
 * props. Movement works mostly by aiming a steering tether component at a goal point and using the
 * steering vehicle's max_force as the speed cap, with each FSM state choosing that point.
 * Formation members follow a leader's slot and share a formation speed, while solo ships pick
 * targets on their own. A separate NavMesh path builder (SetDestination, GenerateSteerPoint, Move)
 * turns path corners into a queue of turning-circle waypoints. The FSM is only created in Start,
 * so calls that change state need Start to have run first.
 */
namespace Game.Battle
{
    using System;
    using System.Collections.Generic;
    using Game.Command;
    using Game.Config;
    using Game.Event;
    using Game.Pool;
    using Game.Shape;
    using Game.StateMachine;
    using Game.UI;
    using Summoner;
    using UnityEngine;
    using UnityEngine.AI;

    /// <summary>
    /// Subclasses UnitControllerBase and implements IShape2DObj, so shape tests see the ship as the
    /// oriented rectangle that GetRect builds from its BoxCollider.
    /// </summary>
    public class ShipController : UnitControllerBase, IShape2DObj
    {
        /// <summary>
        /// Index into mPath.corners of the corner now being steered toward; SetDestination resets
        /// it to 1 because corner 0 of a NavMesh path is the start position.
        /// </summary>
        private int currentPointIndex;
        private NavMeshPath mPath = new NavMeshPath();
        /// <summary>
        /// Waypoints in XZ form (Vector2.x is world x, Vector2.y is world z) that Move consumes
        /// from the front; GenerateSteerPoint refills it one corner at a time.
        /// </summary>
        private List<Vector2> pathQueue = new List<Vector2>();
        private NavMeshHit navhit;
        /// <summary>
        /// Raised with this ship when the path runs out, or when a corner lies inside even the
        /// tightest turning circle.
        /// </summary>
        public Action<IUnitController> reachTarget;
        public Action onHpChange;
        private StateMachineBase stateMachine;
        /// <summary>
        /// Speed that AdjustSpeed eases currentSpeed toward; SetDestination, ForbidMove and the
        /// CurrentSpeed setter write it.
        /// </summary>
        private float targetSpeed;
        /// <summary>
        /// The (-999, -999, -999) value marks "no assigned point"; Move writes it back once a path
        /// is finished.
        /// </summary>
        private Vector3 assignPoint = new Vector3(-999f, -999f, -999f);
        /// <summary>
        /// Rotation blend factor in Move; ForbidMove sets it to 0 to freeze turning and to 2 when
        /// movement is allowed again.
        /// </summary>
        private float steerSpeed = 1.5f;
        private bool canTakeOff = true;
        /// <summary>
        /// Move compares this with a squared distance, so a value of 1 means a waypoint counts as
        /// reached within 1 unit.
        /// </summary>
        private float reachRadius = 1f;
        /// <summary>
        /// When set, the CurrentHp setter turns a would-be 0 into 1, so the ship cannot reach 0 HP
        /// through that setter.
        /// </summary>
        private bool lockHp;
        /// <summary>
        /// Eased speed value; AdjustSpeed moves it toward targetSpeed by at most a fixed
        /// acceleration step per frame.
        /// </summary>
        private float currentSpeed;
        /// <summary>
        /// Working speed cap; every state that changes it also copies it into Vehicle.max_force, or
        /// ramps max_force toward it.
        /// </summary>
        private float maxSpeed;
        private List<Skill> passiveSkillList;
        private float speedLimit;
        /// <summary>
        /// Raw leader flag; the IsLeader property also requires HP above 0.
        /// </summary>
        private bool isLeader;
        /// <summary>
        /// Seconds counted while canTakeOff is false; UpdateTakeOffTrigger resets the flag once
        /// this passes 0.5.
        /// </summary>
        private float takeOffValue;
        /// <summary>
        /// Target tint per renderer; the leader blends each shared material toward its color while
        /// in DragToPos.
        /// </summary>
        private Dictionary<MeshRenderer, Color> mesh2color = new Dictionary<MeshRenderer, Color>();
        private Summoner.FsmLitFactory<ShipStatus> _fsm;
        /// <summary>
        /// Ship whose slot this follower tracks; AroundCenter and Pause look it up again from
        /// BattleTool.Controller.GetLeader when it stops being a valid leader.
        /// </summary>
        private ShipController _formationLeader;
        /// <summary>
        /// -1 means the ship is not in a formation; nearly every state handler branches on this
        /// value.
        /// </summary>
        private int _formationId = -1;
        private float _speedRate = 0.5f;
        private bool _pause;
        /// <summary>
        /// Goal of the current DragToPos move; OnUpdateDragToPos pins the tether to it.
        /// </summary>
        private Vector3 _fleetMovePos = Vector3.zero;
        /// <summary>
        /// Callback from SetFleetMovePosition; it fires on arrival in DragToPos, or from CheckDeath
        /// if the ship dies during the move.
        /// </summary>
        private Action onArrivalPosition;
        private bool _isConvrge;
        private bool _isTaunt;
        private bool _isFollowed;
        /// <summary>
        /// The serialized steering components may be left empty; each matching property then
        /// fetches the component from unitTransform on first use.
        /// </summary>
        [SerializeField]
        private AISteering_Vehicle _vehicle;
        [SerializeField]
        private AISteering_TetherToPoint _tether;
        [SerializeField]
        private AISteering_ObstacleAvoidance _avoid;
        [SerializeField]
        private AISteering_Vision _vision;
        [SerializeField]
        private AISteering_Flocking _flock;
        [SerializeField]
        private AISteering_Containment _contain;
        /// <summary>
        /// Direction marker shown only for the leader during DragToPos; Update hides it in any
        /// other state.
        /// </summary>
        private GameObject _fleetDirObj;
        /// <summary>
        /// Tint blend progress from 0 to 1, raised by 5 per second while the leader is dragging.
        /// </summary>
        private float _clamp;
        /// <summary>
        /// Distance from the drag goal at which OnUpdateDragToPos switches from speeding up to
        /// braking; SetFleetMovePosition computes it.
        /// </summary>
        private float dragDisntance;
        /// <summary>
        /// The oil and ammo penalty flags are only set in the constructor, so they reflect the
        /// stock at creation time.
        /// </summary>
        private bool oilPenaltyValid;
        private bool supplyPenaltyValid;
        private WarShipProfile shipProfile;
        private float dragForce;
        
        public ShipController(IUnitProfile profile)
            : base(profile)
        {
            // The next lines dereference shipProfile, so the profile must be a WarShipProfile or
            // derived from it.
            this.shipProfile = profile as WarShipProfile;
            this.oilPenaltyValid = (this.shipProfile.CurOil == 0);
            this.supplyPenaltyValid = (this.shipProfile.CurAmmo == 0);
            // MaxSpeed reads the two penalty flags, so they must be set before this line runs.
            this.speedLimit = this.MaxSpeed;
            this.targetSpeed = this.MaxSpeed;
            // Turning rate in radians; turning radius equals speed divided by this, e.g. speed 3
            // gives a radius of about 5.73.
            this.angleSpeed = Mathf.PI / 6f;
            // The config key includes the unit type, so each type can have its own collision and
            // pursuing ranges.
            this.CollectionRange = DataCenter.Instance.GetConfigData<ConstConfig>(string.Format("collisionrange{0}", this.shipProfile.UnitType)).value;
            this.Pursuingrange = DataCenter.Instance.GetConfigData<ConstConfig>(string.Format("Pursuingrange{0}", this.shipProfile.UnitType)).value;
            this.AvoidAngle = DataCenter.Instance.GetConfigData<ConstConfig>("AvoidAngle").value;
            this.Avoidrange = DataCenter.Instance.GetConfigData<ConstConfig>("Avoidrange").value;
            this.WeaponattackAngle = DataCenter.Instance.GetConfigData<ConstConfig>("WeaponattackAngle").value;
            // Monster profiles use the base cache; only other profiles get the energy-stage buffs
            // and penalties below.
            if (profile is MonsterProfile)
            {
                base.InitCacheData();
            }
            else
            {
                this.InitCacheData();
            }
        }

        /// <summary>
        /// Reads one attribute from the profile and multiplies it by 1 plus or minus the first
        /// matching buff percent, then by any oil and supply penalty. For example, base 200 with a
        /// Minus buff of 20 gives factor 0.8 and a value of 160; with an oil penalty of 0.5 it
        /// becomes 80.
        /// </summary>
        private float GetAttriByEneryBuff(EnumShipAttrType attrType, List<EnergyPlanConfig.RewardBuff> rewardBuffs)
        {
            float value = this.shipProfile.GetAttri(attrType);
            if (rewardBuffs != null)
            {
                float factor = 1f;
                foreach (EnergyPlanConfig.RewardBuff buff in rewardBuffs)
                {
                    if (buff.id == (int) attrType)
                    {
                        // Minus buffs flip the sign of the percent; the break below means only the
                        // first buff whose id equals the attribute counts.
                        float change = (buff.value / 100f) * ((buff.BuffType == EnergyPlanConfig.RewardBuff.Type.Minus) ? -1 : 1);
                        factor += change;
                        break;
                    }
                }
                float source = value;
                value *= factor;
                this.logTest1(string.Concat(new object[] { this.WarshipName, "----", attrType.ToString(), " value:", value, " source:", source, " DEBUFF比例:", factor }));
            }
            else
            {
                this.logTest1(string.Concat(new object[] { this.WarshipName, "----", attrType.ToString(), " value:", value, " source:", value, " DEBUFF比例:", 0 }));
            }

            // The penalties apply even when no energy stage matched, because this step is outside
            // the rewardBuffs check.
            if (this.oilPenaltyValid)
            {
                value *= BattleTool.GetOilAttrPenalty(attrType);
            }
            if (this.supplyPenaltyValid)
            {
                value *= BattleTool.GetSupplyAttrPenalty(attrType);
            }
            return value;
        }

        /// <summary>
        /// Picks the first energy plan whose EnStage range contains the ship's energy and caches
        /// every combat stat through GetAttriByEneryBuff.
        /// </summary>
        protected override void InitCacheData()
        {
            List<EnergyPlanConfig.RewardBuff> rewArds = null;
            List<IConfig> configList = DataCenter.Instance.GetConfigList<EnergyPlanConfig>();
            for (int i = 0; i < configList.Count; i++)
            {
                EnergyPlanConfig config = (EnergyPlanConfig) configList[i];
                Vector2 enStage = config.EnStage;
                // EnStage.x is used as the upper bound and EnStage.y as the lower, e.g. EnStage
                // (100, 50) matches energy 70. When no plan matches, rewArds stays null and only
                // the penalties apply.
                if (enStage.x >= this.shipProfile.CurrentEnergy)
                {
                    if (this.shipProfile.CurrentEnergy >= config.EnStage.y)
                    {
                        rewArds = config.RewardBuffd;
                        break;
                    }
                }
            }

            // Max HP is copied straight from the profile, with no buff or penalty.
            this.maxHp = this.mProfile.MaxHp;
            // The int casts drop fractions, e.g. 160.8 becomes 160; the stats from reload onward
            // keep theirs as floats.
            this.dodge = (int) this.GetAttriByEneryBuff(EnumShipAttrType.Dodge, rewArds);
            this.armor = (int) this.GetAttriByEneryBuff(EnumShipAttrType.Armor, rewArds);
            this.torpedoArmor = (int) this.GetAttriByEneryBuff(EnumShipAttrType.TorpedoArmor, rewArds);
            this.gunPower = (int) this.GetAttriByEneryBuff(EnumShipAttrType.GunPower, rewArds);
            this.torpedoPower = (int) this.GetAttriByEneryBuff(EnumShipAttrType.TorpedoPower, rewArds);
            this.antiAirPower = (int) this.GetAttriByEneryBuff(EnumShipAttrType.AaPower, rewArds);
            this.aircraftPower = (int) this.GetAttriByEneryBuff(EnumShipAttrType.AircraftPower, rewArds);
            this.hit = (int) this.GetAttriByEneryBuff(EnumShipAttrType.Hit, rewArds);
            this.range = (int) this.GetAttriByEneryBuff(EnumShipAttrType.Range, rewArds);
            this.reload = this.GetAttriByEneryBuff(EnumShipAttrType.Reload, rewArds);
            this.ap = this.GetAttriByEneryBuff(EnumShipAttrType.Ap, rewArds);
            this.tp = this.GetAttriByEneryBuff(EnumShipAttrType.TorpedoAp, rewArds);
            this.gunEfficiency = this.GetAttriByEneryBuff(EnumShipAttrType.GunEfficiency, rewArds);
            this.torpedoEfficiency = this.GetAttriByEneryBuff(EnumShipAttrType.TorpedoEfficiency, rewArds);
            this.aaEfficiency = this.GetAttriByEneryBuff(EnumShipAttrType.AaEfficiency, rewArds);
            this.bomberEfficiency = this.GetAttriByEneryBuff(EnumShipAttrType.BomberEfficiency, rewArds);
            this.torpedoPlaneEfficiency = this.GetAttriByEneryBuff(EnumShipAttrType.TorpedoPlaneEfficiency, rewArds);
            this.fighterEfficiency = this.GetAttriByEneryBuff(EnumShipAttrType.FighterEfficiency, rewArds);
        }

        /// <summary>
        /// Has an empty body, so the log strings built in GetAttriByEneryBuff produce no output.
        /// </summary>
        private void logTest1(string a)
        {
        }
        /// <summary>
        /// Set as the Contain component's border callback. A solo ship or a living leader heads
        /// back toward the field, while followers ignore it and keep tracking the leader.
        /// </summary>
        private void OnCrossBorder()
        {
            if (this.FormationID != -1)
            {
                if (this.IsLeader)
                {
                    this._fsm.ChangeState(ShipStatus.BackToField);
                }
            }
            else
            {
                this._fsm.ChangeState(ShipStatus.BackToField);
            }
        }

        /// <summary>
        /// Fills the matrix with right, up and look as the x, y and z basis columns and pos as the
        /// translation, giving a local-to-world transform. Multiplying (x, y, z, 1) by it yields
        /// pos + right*x + up*y + look*z.
        /// </summary>
        private void CreateViewMatrix(ref Matrix4x4 matrix, Vector3 look, Vector3 up, Vector3 right, Vector3 pos)
        {
            matrix.m00 = right.x;
            matrix.m10 = right.y;
            matrix.m20 = right.z;
            matrix.m30 = 0f;
            matrix.m01 = up.x;
            matrix.m11 = up.y;
            matrix.m21 = up.z;
            matrix.m31 = 0f;
            matrix.m02 = look.x;
            matrix.m12 = look.y;
            matrix.m22 = look.z;
            matrix.m32 = 0f;
            matrix.m03 = pos.x;
            matrix.m13 = pos.y;
            matrix.m23 = pos.z;
            matrix.m33 = 1f;
        }

        /// <summary>
        /// Turns this unit's formation offset into a world point in the leader's frame, e.g. offset
        /// (-2, 0, -3) lands 2 units to the leader's left and 3 behind it. The frame always comes
        /// from _formationLeader; the leader argument only feeds GetRelativeVector.
        /// </summary>
        private Vector3 GetFollowPostion(ShipController leader, ShipController unit)
        {
            Vector3 relativeVector = BattleTool.Controller.GetRelativeVector(leader, unit);
            Matrix4x4 identity = Matrix4x4.identity;
            this.CreateViewMatrix(ref identity, this._formationLeader.UnitTransform.forward, Vector3.up, this._formationLeader.UnitTransform.right, this._formationLeader.Position);
            return (identity * new Vector4(relativeVector.x, relativeVector.y, relativeVector.z, 1f));
        }

        /// <summary>
        /// Finds the tangent point from the ship to a circle of radius Horizon around the target.
        /// acos(Horizon/distance) is the angle at the target between the ship and that point, e.g.
        /// Horizon 5 and distance 10 give 60 degrees. The distance must be at least Horizon for
        /// Acos to have a real result.
        /// </summary>
        private Vector3 GetCutPoint()
        {
            float distance = Vector3.Distance(this.Position, this.Target.Position);
            float angle = Mathf.Acos(this.Horizon / distance) * 57.29578f;
            Vector3 toTarget = this.Target.Position - this.Position;
            toTarget = toTarget.normalized;
            float side = Vector3.Dot(toTarget, this.UnitTransform.right);
            int sign = 1;
            if (side < 0f)
            {
                sign = -1;
            }
            // The target-to-ship direction is rotated by that angle toward the side the target is
            // on, then scaled to Horizon and offset from the target.
            return ((Quaternion.Euler(0f, angle * sign, 0f) * -toTarget) * this.Horizon) + this.Target.Position;
        }

        /// <summary>
        /// Projects the ship onto a circle of the given radius around center and rotates that point
        /// 18 degrees about the center. Setting the result as the tether point every frame keeps
        /// the goal ahead on the circle, so the ship orbits. For example, center at the origin,
        /// radius 10 and ship at (20, 0, 0) give (10, 0, 0) before the rotation.
        /// </summary>
        private Vector3 GetAroundPoint(Vector3 center, float radius)
        {
            Vector3 onCircle = center + ((this.Position - center).normalized * radius);
            float num = this.MaxSpeed / ((radius * 57.29578f));
            Vector3 point = MathUtil.PointRotate(center, onCircle, 18f);
            // The debug lines only draw in the editor or in development builds.
            Debug.DrawLine(center, point);
            Debug.DrawLine(this.Position, point);
            return point;
        }

        public override int GetSkillHuanNum()
        {
            return this.shipProfile.WarshipStar;
        }

        /// <summary>
        /// True as soon as any type in TargetList yields a non-null enemy list; an empty but
        /// non-null list also counts.
        /// </summary>
        private bool HasEnemy()
        {
            bool found = false;
            for (int i = 0; i < base.TargetList.Count; i++)
            {
                byte type = base.TargetList[i];
                List<IUnitController> typeEnemyList = BattleTool.Controller.GetTypeEnemyList(base.TeamID, type);
                if (typeEnemyList != null)
                {
                    found = true;
                    break;
                }
            }
            return found;
        }

        /// <summary>
        /// An enemy ship that is a leader wins at once. Otherwise the ship with the lowest distance
        /// × weight × unit type is chosen, e.g. distance 10, weight 2, type 1 scores 20 and beats
        /// distance 8, weight 3, type 1 at 24. Only when no ship was chosen are buildings checked,
        /// and the one nearest the field origin is picked.
        /// </summary>
        private IUnitController GetEnemyTarget()
        {
            IUnitController target = null;
            float best = float.PositiveInfinity;
            List<IUnitController> enemyList = BattleTool.Controller.GetEnemyList(base.TeamID, 1);
            for (int i = 0; i < enemyList.Count; i++)
            {
                IUnitController enemy = enemyList[i];
                if (enemy is ShipController)
                {
                    if (((ShipController) enemy).IsLeader)
                    {
                        target = enemy;
                        break;
                    }
                    // GetWeight returns 0 for types it does not list, so such an enemy scores 0
                    // and beats any positive score.
                    float score = Vector2.Distance(enemy.Position2D, this.Position2D) * this.GetWeight(enemy) * enemy.UnitType;
                    if (score < best)
                    {
                        target = enemy;
                        best = score;
                    }
                }
            }
            if (target == null)
            {
                for (int j = 0; j < enemyList.Count; j++)
                {
                    IUnitController building = enemyList[j];
                    if (building is BuildingUnitController)
                    {
                        // Buildings are ranked by distance from the field origin, not from this
                        // ship; Vector3.zero converts to a zero Vector2 here.
                        float distance = Vector2.Distance(building.Position2D, Vector3.zero);
                        if (distance < best)
                        {
                            target = building;
                            best = distance;
                        }
                    }
                }
            }
            return target;
        }

        /// <summary>
        /// Subscribed to the target's onDeath whenever a target is taken. Removing with a new
        /// delegate works because delegates for the same method and instance compare equal.
        /// </summary>
        private void OnTargetDeath(IUnitController controller)
        {
            if (controller is ShipController)
            {
                ((ShipController) controller).onDeath -= new Action<IUnitController>(this.OnTargetDeath);
            }
            if (controller is BuildingUnitController)
            {
                ((BuildingUnitController) controller).onDeath -= new Action<IUnitController>(this.OnTargetDeath);
            }
            UIBase<BattleUI>.Instance.HideConverageTip(controller);
            if (this._isConvrge)
            {
                this._isConvrge = false;
            }
            base.Target = null;
            // Only a living formation leader re-enters AroundCenter to pick a new target, and
            // never while a drag or return to the field is in progress.
            if (((this.FormationID != -1) && this.IsLeader) && ((this._fsm.curState != ShipStatus.DragToPos) && (this._fsm.curState != ShipStatus.BackToField)))
            {
                this._fsm.ChangeState(ShipStatus.AroundCenter);
            }
        }

        /// <summary>
        /// Sets the tether and force for a formation member from its slot next to the leader. The
        /// slot is used unless the leader's target is alive, the ship is the leader and it is
        /// already within the formation distance, in which case it orbits the target. The orbit
        /// radius is scaled by ownDistance / magnitude.
        /// </summary>
        private void UpdateMoveSpeed()
        {
            Vector4 followPostion = this.GetFollowPostion(this._formationLeader, this);
            if ((this._formationLeader.Target != null) && (this._formationLeader.Target.CurrentHp > 0))
            {
                float magnitude;
                float ownDistance;
                magnitude = (this._formationLeader.Position - this._formationLeader.Target.Position).magnitude;
                ownDistance = (this.Position - this._formationLeader.Target.Position).magnitude;
                if (base.TeamID == 0)
                {
                    // Team 0 uses FormationDistance and any other team uses
                    // EnemyFormationDistance; the two branches are otherwise the same.
                    if (!this.IsLeader || (this._formationLeader.Tether.Distance > BattleTool.FormationDistance))
                    {
                        this.Tether.tetherPoint = (Vector3) followPostion;
                    }
                    else
                    {
                        // Scaling by ownDistance / magnitude makes outer ships circle wider, which keeps
                        // the shape of the formation while orbiting.
                        this.Tether.tetherPoint = this.GetAroundPoint(this.Target.Position, BattleTool.FormationDistance * (ownDistance / magnitude));
                    }
                }
                else if (!this.IsLeader || (this._formationLeader.Tether.Distance > BattleTool.EnemyFormationDistance))
                {
                    this.Tether.tetherPoint = (Vector3) followPostion;
                }
                else
                {
                    this.Tether.tetherPoint = this.GetAroundPoint(this.Target.Position, BattleTool.EnemyFormationDistance * (ownDistance / magnitude));
                }
                // Cruise force scales the leader's speed by relative distance to the target, e.g.
                // leader 10 away at maxSpeed 2 and this ship 12 away gives 2.4, so outer ships
                // keep pace on a wider circle.
                float cruiseForce = this._formationLeader.maxSpeed * ownDistance / magnitude;
                float slotDistance;
                slotDistance = (((Vector3) followPostion) - this.Position).magnitude;
                // Outside the 0.1–0.3 band around the slot the force equals the remaining
                // distance, capped at 1.6 × maxSpeed, with sharper turning, e.g. 2 units off with
                // maxSpeed 1 gives 1.6. Below 0.1 the force is this tiny distance, so the ship
                // nearly stops in its slot.
                if ((slotDistance > 0.3f) || (slotDistance < 0.1f))
                {
                    float force = (((Vector3) followPostion) - this.Position).magnitude;
                    force = Mathf.Min(force, (float) (this.maxSpeed * 1.6f));
                    this.Vehicle.max_force = force;
                    this.Vehicle.max_TurningForce = 1f;
                    this.Vehicle.max_TurningSpeed = 3f;
                }
                else if (this.Vehicle.max_force != cruiseForce)
                {
                    this.Vehicle.max_force = cruiseForce;
                    this.Vehicle.max_TurningForce = 0.25f;
                    this.Vehicle.max_TurningSpeed = 1f;
                }
            }
            else
            {
                // If the leader has no living target, only the slot is followed and the vehicle
                // settings stay as they were.
                this.Tether.tetherPoint = (Vector3) followPostion;
            }
        }

        /// <summary>
        /// Binds enter, update and exit handlers for every ShipStatus and starts in Spawn, whose
        /// enter handler moves straight on to AroundCenter.
        /// </summary>
        private void InitFSM()
        {
            this._fsm = new Summoner.FsmLitFactory<ShipStatus>();
            this._fsm[ShipStatus.Spawn].onEnterAction = new Action(this.OnEnterSpawn);
            this._fsm[ShipStatus.Spawn].onUpdateAction = new Action(this.OnUpdateSpawn);
            this._fsm[ShipStatus.Spawn].onExitAction = new Action(this.OnExitSpawn);
            this._fsm[ShipStatus.AroundCenter].onEnterAction = new Action(this.OnEnterAroundCenter);
            this._fsm[ShipStatus.AroundCenter].onUpdateAction = new Action(this.OnUpdateAroundCenter);
            this._fsm[ShipStatus.AroundCenter].onExitAction = new Action(this.OnExitAroundCenter);
            this._fsm[ShipStatus.TetherToPoint].onEnterAction = new Action(this.OnEnterTetherToPoint);
            this._fsm[ShipStatus.TetherToPoint].onUpdateAction = new Action(this.OnUpdateTetherToPoint);
            this._fsm[ShipStatus.TetherToPoint].onExitAction = new Action(this.OnExitTetherToPoint);
            this._fsm[ShipStatus.BackToField].onEnterAction = new Action(this.OnEnterBackToField);
            this._fsm[ShipStatus.BackToField].onUpdateAction = new Action(this.OnUpdateBackToField);
            this._fsm[ShipStatus.BackToField].onExitAction = new Action(this.OnExitBackToField);
            this._fsm[ShipStatus.DragToPos].onEnterAction = new Action(this.OnEnterDragToPos);
            this._fsm[ShipStatus.DragToPos].onUpdateAction = new Action(this.OnUpdateDragToPos);
            this._fsm[ShipStatus.DragToPos].onExitAction = new Action(this.OnExitDragToPos);
            this._fsm[ShipStatus.Pause].onEnterAction = new Action(this.OnEnterPause);
            this._fsm[ShipStatus.Pause].onUpdateAction = new Action(this.OnUpdatePause);
            this._fsm[ShipStatus.Pause].onExitAction = new Action(this.OnExitPause);
            this._fsm[ShipStatus.Death].onEnterAction = new Action(this.OnEnterDeath);
            this._fsm[ShipStatus.Death].onUpdateAction = new Action(this.OnUpdateDeath);
            this._fsm[ShipStatus.Death].onExitAction = new Action(this.OnExitDeath);
            this._fsm[ShipStatus.Retreat].onEnterAction = new Action(this.OnEnterRetreat);
            this._fsm[ShipStatus.Retreat].onUpdateAction = new Action(this.OnUpdateRetreat);
            this._fsm[ShipStatus.Retreat].onExitAction = new Action(this.OnExitRetreat);
            this._fsm.Start(ShipStatus.Spawn);
        }

        private bool isFormationLeaderValid()
        {
            // Checks that the stored leader still exists, still holds the leader role and is
            // alive.
            return (((this._formationLeader != null) && this._formationLeader.IsLeader) && (this._formationLeader.CurrentHp > 0));
        }

        /// <summary>
        /// Resumes ships parked in Pause when auto battle takes over.
        /// </summary>
        public void OnAutoBattle()
        {
            if (this._fsm.curState == ShipStatus.Pause)
            {
                this._fsm.ChangeState(ShipStatus.AroundCenter);
            }
        }

        private void OnEnterSpawn()
        {
            this._fsm.ChangeState(ShipStatus.AroundCenter);
        }

        private void OnUpdateSpawn()
        {
        }

        private void OnExitSpawn()
        {
        }

        /// <summary>
        /// Turns steering toward the tether on and applies the solo or formation speed before the
        /// first update.
        /// </summary>
        private void OnEnterTetherToPoint()
        {
            if (!this.Tether.enabled)
            {
                this.Tether.enabled = true;
            }
            this.ResetSpeed();
        }

        /// <summary>
        /// A follower copies its leader's Pause, tracks its slot through UpdateMoveSpeed, or
        /// returns to AroundCenter to find a new leader. A leader or solo ship orbits a living
        /// target, at formation distance or at Avoidrange, and drops back to AroundCenter when the
        /// target is gone.
        /// </summary>
        private void OnUpdateTetherToPoint()
        {
            if (this.FormationID != -1)
            {
                if (!this.IsLeader)
                {
                    if (this.isFormationLeaderValid())
                    {
                        if (this._formationLeader._fsm.curState == ShipStatus.Pause)
                        {
                            this._fsm.ChangeState(ShipStatus.Pause);
                        }
                        else
                        {
                            this.UpdateMoveSpeed();
                        }
                    }
                    else if ((this._fsm.curState != ShipStatus.DragToPos) && (this._fsm.curState != ShipStatus.BackToField))
                    {
                        this._fsm.ChangeState(ShipStatus.AroundCenter);
                    }
                    return;
                }
                if ((this.Target == null) || (this.Target.CurrentHp <= 0))
                {
                    if ((this._fsm.curState != ShipStatus.DragToPos) && (this._fsm.curState != ShipStatus.BackToField))
                    {
                        this._fsm.ChangeState(ShipStatus.AroundCenter);
                        return;
                    }
                }
                if (base.TeamID == 0)
                {
                    this.Tether.tetherPoint = this.GetAroundPoint(this.Target.Position, BattleTool.FormationDistance);
                }
                else
                {
                    this.Tether.tetherPoint = this.GetAroundPoint(this.Target.Position, BattleTool.EnemyFormationDistance);
                }
            }
            else
            {
                if ((this.Target == null) || (this.Target.CurrentHp <= 0))
                {
                    if ((this._fsm.curState != ShipStatus.DragToPos) && (this._fsm.curState != ShipStatus.BackToField))
                    {
                        this._fsm.ChangeState(ShipStatus.AroundCenter);
                        return;
                    }
                }
                this.Tether.tetherPoint = this.GetAroundPoint(this.Target.Position, this.Avoidrange);
            }
        }

        /// <summary>
        /// Undoes UpdateMoveSpeed's force changes for formation ships by restoring their own
        /// MaxSpeed; the turning settings are left as they were.
        /// </summary>
        private void OnExitTetherToPoint()
        {
            if (this.Tether.enabled)
            {
                this.Tether.enabled = false;
            }
            if (this.FormationID != -1)
            {
                this.maxSpeed = this.MaxSpeed;
                this.Vehicle.max_force = maxSpeed;
            }
        }

        /// <summary>
        /// ResetSpeed runs before the tether is enabled, so the first steering frame already uses
        /// the formation or solo speed.
        /// </summary>
        private void OnEnterAroundCenter()
        {
            this.ResetSpeed();
            if (!this.Tether.enabled)
            {
                this.Tether.enabled = true;
            }
        }

        /// <summary>
        /// A target-less leader or solo ship looks for a target and, once one is found, subscribes
        /// to its death and switches to TetherToPoint. Until then it orbits the field origin, a
        /// leader at formation distance and a solo ship at Avoidrange. A follower looks up a living
        /// leader and joins it via TetherToPoint, or orbits the origin alone.
        /// </summary>
        private void OnUpdateAroundCenter()
        {
            if (this.FormationID != -1)
            {
                if (this.IsLeader)
                {
                    if ((this.Target == null) || (this.Target.CurrentHp <= 0))
                    {
                        if (this.HasEnemy())
                        {
                            this.Target = this.GetEnemyTarget();
                            if ((this.Target != null) && (this.Target.CurrentHp > 0))
                            {
                                if (this.Target is ShipController)
                                {
                                    ((ShipController) this.Target).onDeath += new Action<IUnitController>(this.OnTargetDeath);
                                }
                                if (this.Target is BuildingUnitController)
                                {
                                    ((BuildingUnitController) this.Target).onDeath += new Action<IUnitController>(this.OnTargetDeath);
                                }
                                if ((this._fsm.curState != ShipStatus.DragToPos) && (this._fsm.curState != ShipStatus.BackToField))
                                {
                                    this._fsm.ChangeState(ShipStatus.TetherToPoint);
                                }
                            }
                        }
                        // This runs even right after a state change in the same frame, so the
                        // tether goal is always updated before the next state takes over.
                        if (base.TeamID == 0)
                        {
                            this.Tether.tetherPoint = this.GetAroundPoint(Vector3.zero, BattleTool.FormationDistance);
                        }
                        else
                        {
                            this.Tether.tetherPoint = this.GetAroundPoint(Vector3.zero, BattleTool.EnemyFormationDistance);
                        }
                    }
                    else if ((this._fsm.curState != ShipStatus.DragToPos) && (this._fsm.curState != ShipStatus.BackToField))
                    {
                        this._fsm.ChangeState(ShipStatus.TetherToPoint);
                    }
                    return;
                }
                // A dead or demoted leader is replaced by whatever the battle controller reports
                // as the team's leader.
                if (!this.isFormationLeaderValid())
                {
                    this._formationLeader = BattleTool.Controller.GetLeader(base.TeamID);
                }
                if (this.isFormationLeaderValid())
                {
                    if ((this._fsm.curState != ShipStatus.DragToPos) && (this._fsm.curState != ShipStatus.BackToField))
                    {
                        this._fsm.ChangeState(ShipStatus.TetherToPoint);
                    }
                }
                else
                {
                    this.Tether.tetherPoint = this.GetAroundPoint(Vector3.zero, this.Avoidrange);
                }
                return;
            }

            if ((this.Target == null) || (this.Target.CurrentHp <= 0))
            {
                if (this.HasEnemy())
                {
                    this.Target = this.GetEnemyTarget();
                    if ((this.Target != null) && (this.Target.CurrentHp > 0))
                    {
                        if (this.Target is ShipController)
                        {
                            ((ShipController) this.Target).onDeath += new Action<IUnitController>(this.OnTargetDeath);
                        }
                        if (this.Target is BuildingUnitController)
                        {
                            ((BuildingUnitController) this.Target).onDeath += new Action<IUnitController>(this.OnTargetDeath);
                        }
                        if ((this._fsm.curState != ShipStatus.DragToPos) && (this._fsm.curState != ShipStatus.BackToField))
                        {
                            this._fsm.ChangeState(ShipStatus.TetherToPoint);
                        }
                    }
                }
                this.Tether.tetherPoint = this.GetAroundPoint(Vector3.zero, this.Avoidrange);
            }
            else if ((this._fsm.curState != ShipStatus.DragToPos) && (this._fsm.curState != ShipStatus.BackToField))
            {
                this._fsm.ChangeState(ShipStatus.TetherToPoint);
            }
        }

        /// <summary>
        /// Formation ships restore their own MaxSpeed on leaving, since the formation speed applied
        /// on entry would otherwise remain.
        /// </summary>
        private void OnExitAroundCenter()
        {
            if (this.FormationID != -1)
            {
                this.maxSpeed = this.MaxSpeed;
                this.Vehicle.max_force = maxSpeed;
            }
            if (this.Tether.enabled)
            {
                this.Tether.enabled = false;
            }
        }

        /// <summary>
        /// Formation members share the team's formation speed so they move together; solo ships use
        /// their own MaxSpeed.
        /// </summary>
        private float calcValidMaxSpeed()
        {
            if (this.FormationID != -1)
            {
                return BattleTool.Controller.GetFormationSpeed(base.TeamID);
            }
            return this.MaxSpeed;
        }

        /// <summary>
        /// Sets both the working cap and the vehicle force from calcValidMaxSpeed's rule, so a
        /// state starts at full speed.
        /// </summary>
        public void ResetSpeed()
        {
            if (this.FormationID != -1)
            {
                this.maxSpeed = BattleTool.Controller.GetFormationSpeed(base.TeamID);
                this.Vehicle.max_force = maxSpeed;
            }
            else
            {
                this.maxSpeed = this.MaxSpeed;
                this.Vehicle.max_force = maxSpeed;
            }
        }

        /// <summary>
        /// Only maxSpeed is set here; OnUpdateDragToPos then ramps Vehicle.max_force toward it by
        /// Acceleration each second.
        /// </summary>
        private void OnEnterDragToPos()
        {
            this.maxSpeed = this.calcValidMaxSpeed();
            this.Tether.tetherPoint = this._fleetMovePos;
            if ((this.IsLeader && (this.FleetDirObj != null)) && !this.FleetDirObj.activeSelf)
            {
                this.FleetDirObj.SetActive(true);
            }
            if (!this.Tether.enabled)
            {
                this.Tether.enabled = true;
            }
        }

        public float SpeedLimit
        {
            get
            {
                return this.calcValidMaxSpeed();
            }
        }
        /// <summary>
        /// Keeps the tether on the drag goal, declares arrival within CollectionRange and otherwise
        /// ramps the force up or down. On arrival, auto battle resumes orbiting and manual play
        /// parks the ship in Pause; leaders and followers take the same branches.
        /// </summary>
        private void OnUpdateDragToPos()
        {
            Vector3 a = this.Tether.tetherPoint - this._fleetMovePos;
            if (a.magnitude > 0.1f)
            {
                this.Tether.tetherPoint = this._fleetMovePos;
            }
            if (this.Tether.Distance < this.CollectionRange)
            {
                if (this.onArrivalPosition != null)
                {
                    this.onArrivalPosition();
                }
                if (this.isLeader)
                {
                    if (BattleController.AutoBattle)
                    {
                        this._fsm.ChangeState(ShipStatus.AroundCenter);
                    }
                    else
                    {
                        this._fsm.ChangeState(ShipStatus.Pause);
                    }
                    return;
                }
                if (BattleController.AutoBattle)
                {
                    this._fsm.ChangeState(ShipStatus.AroundCenter);
                    return;
                }
                this._fsm.ChangeState(ShipStatus.Pause);
                return;
            }
            if (this.Tether.Distance < this.dragDisntance)
            {
                // Braking loses Acceleration × DeltaTime per frame, floored at 0.3 so the ship
                // never stalls short of the goal, e.g. Acceleration 2 and DeltaTime 0.02 remove
                // 0.04 a frame.
                float newMaxForce = Vehicle.max_force - (this.Acceleration * TimeManager.DeltaTime);
                if (newMaxForce < (float)0.3)
                {
                    newMaxForce = (float)0.3;
                }
                Vehicle.max_force = newMaxForce;
            }
            else if (Vehicle.max_force < this.maxSpeed)
            {
                float newMaxForce = Vehicle.max_force + (this.Acceleration * TimeManager.DeltaTime);
                if (newMaxForce > this.maxSpeed)
                {
                    newMaxForce = this.maxSpeed;
                }
                Vehicle.max_force = newMaxForce;
            }
            // Only the leader blends tints and moves the direction marker; _clamp reaches 1 after
            // about 0.2 seconds, after which the tint loop stops.
            if (this.IsLeader)
            {
                if (this._clamp < 1f)
                {
                    this._clamp += Time.deltaTime * 5f;
                    this._clamp = Mathf.Clamp01(this._clamp);
                    foreach (KeyValuePair<MeshRenderer, Color> pair in this.mesh2color)
                    {
                        // Writing to sharedMaterial changes every renderer that uses the same
                        // material, not only this ship.
                        pair.Key.sharedMaterial.SetColor("_TintColor", Color.Lerp(pair.Key.sharedMaterial.GetColor("_TintColor"), pair.Value, this._clamp));
                    }
                }
                if (this.FleetDirObj != null)
                {
                    if ((this.Tether != null) && this.Tether.enabled)
                    {
                        // Scaling by (1, 0, 1) flattens the direction and the marker position onto
                        // y = 0, and the marker sits half of CollectionRange ahead of the ship.
                        Vector3 tetherVec = Vector3.Scale((this.Tether.tetherPoint - this.unitTransform.position).normalized, new Vector3(1f, 0f, 1f));
                        Vector3 targetPos = Vector3.Scale(this.unitTransform.position + tetherVec * (this.CollectionRange * 0.5f), new Vector3(1f, 0f, 1f));
                        this.FleetDirObj.transform.position = Vector3.Lerp(this.FleetDirObj.transform.position, targetPos, Time.deltaTime * 20f);
                        this.FleetDirObj.transform.forward = Vector3.Lerp(this.FleetDirObj.transform.forward, tetherVec, Time.deltaTime * 5f);
                    }
                    else
                    {
                        Vector3 targetPos = Vector3.Scale(this.unitTransform.position + this.unitTransform.forward * (this.CollectionRange * 0.5f), new Vector3(1f, 0f, 1f));
                        this.FleetDirObj.transform.position = Vector3.Lerp(this.FleetDirObj.transform.position, targetPos, Time.deltaTime * 20f);
                        this.FleetDirObj.transform.forward = Vector3.Lerp(this.FleetDirObj.transform.forward, this.unitTransform.forward, Time.deltaTime * 5f);
                    }
                }
            }
        }

        /// <summary>
        /// Recomputes the cap on exit; the next state's enter handler or ResetSpeed sets the
        /// vehicle force.
        /// </summary>
        private void OnExitDragToPos()
        {
            this.maxSpeed = this.calcValidMaxSpeed();
            if (this.Tether.enabled)
            {
                this.Tether.enabled = false;
            }
        }

        /// <summary>
        /// Sends the ship toward the field origin with the tether at full solo or formation speed.
        /// </summary>
        private void OnEnterBackToField()
        {
            this.ResetSpeed();
            this.Tether.tetherPoint = Vector3.zero;
            if (!this.Tether.enabled)
            {
                this.Tether.enabled = true;
            }
        }

        /// <summary>
        /// Once Tether.Distance is under Avoidrange the ship resumes AroundCenter. Until then it
        /// aims at a point on a circle of CollectionRange around the origin, and UpdateMoveSpeed
        /// only contributes its force and turning settings because its tether point is replaced on
        /// the next line.
        /// </summary>
        private void OnUpdateBackToField()
        {
            if (this.Tether.Distance < this.Avoidrange)
            {
                this._fsm.ChangeState(ShipStatus.AroundCenter);
            }
            else
            {
                if (this.isFormationLeaderValid())
                {
                    this.UpdateMoveSpeed();
                }
                this.Tether.tetherPoint = this.GetAroundPoint(Vector3.zero, this.CollectionRange);
            }
        }

        private void OnExitBackToField()
        {
            if (this.FormationID != -1)
            {
                this.maxSpeed = this.MaxSpeed;
                this.Vehicle.max_force = maxSpeed;
            }
            if (this.Tether.enabled)
            {
                this.Tether.enabled = false;
            }
        }

        /// <summary>
        /// Disabling the vehicle stops all steering while paused; OnExitPause turns it back on.
        /// </summary>
        private void OnEnterPause()
        {
            if (this.Vehicle.enabled)
            {
                this.Vehicle.enabled = false;
            }
        }

        /// <summary>
        /// A paused follower resumes once a valid leader's vehicle is enabled again, i.e. once the
        /// leader has left Pause.
        /// </summary>
        private void OnUpdatePause()
        {
            if ((this.FormationID != -1) && !this.IsLeader)
            {
                if (!this.isFormationLeaderValid())
                {
                    this._formationLeader = BattleTool.Controller.GetLeader(base.TeamID);
                }
                if ((this.isFormationLeaderValid() && this._formationLeader.Vehicle.enabled) && (this._fsm != null))
                {
                    this._fsm.ChangeState(ShipStatus.AroundCenter);
                }
            }
        }

        private void OnExitPause()
        {
            if (!this.Vehicle.enabled)
            {
                this.Vehicle.enabled = true;
            }
        }

        /// <summary>
        /// Stops steering, clears weapons, buffs, path and skills through Sink, hides the horizon
        /// marker, then raises onDeath so ships targeting this one can release it.
        /// </summary>
        private void OnEnterDeath()
        {
            if (this.Vehicle.enabled)
            {
                this.Vehicle.enabled = false;
            }
            this.Sink();
            this.HideHorizon();
            if (this.onDeath != null)
            {
                this.onDeath(this);
            }
        }

        private void OnUpdateDeath()
        {
        }

        private void OnExitDeath()
        {
            if (!this.Vehicle.enabled)
            {
                this.Vehicle.enabled = true;
            }
        }

        /// <summary>
        /// Marks the ship disabled and sends it toward one field corner, (±FieldLimit.x,
        /// ±FieldLimit.y on the z axis). The corner is chosen by the signs of the position's x and
        /// y components and keeps the ship's own height. A point 20 units in that direction is
        /// snapped to the NavMesh and used as the destination.
        /// </summary>
        private void OnEnterRetreat()
        {
            this.IsDisabled = true;
            Vector3 forward = Vector3.zero;
            if (this.unitTransform.position.x > 0f)
            {
                if (this.unitTransform.position.y > 0f)
                {
                    forward = new Vector3(BattleTool.Controller.FieldLimit.x, this.unitTransform.position.y, BattleTool.Controller.FieldLimit.y) - this.unitTransform.position;
                }
                else
                {
                    forward = new Vector3(BattleTool.Controller.FieldLimit.x, this.unitTransform.position.y, -BattleTool.Controller.FieldLimit.y) - this.unitTransform.position;
                }
            }
            else if (this.unitTransform.position.y > 0f)
            {
                forward = new Vector3(-BattleTool.Controller.FieldLimit.x, this.unitTransform.position.y, BattleTool.Controller.FieldLimit.y) - this.unitTransform.position;
            }
            else
            {
                forward = new Vector3(-BattleTool.Controller.FieldLimit.x, this.unitTransform.position.y, -BattleTool.Controller.FieldLimit.y) - this.unitTransform.position;
            }
            Vector3 pathPoint = BattleTool.GetPointOnNavMesh(forward.normalized * 20f + this.unitTransform.position);
            this.SetDestination(pathPoint);
            // A pooled RetreatCommand is configured with this ship and the values 3 and 3.5, then
            // queued on the command center.
            IManagedObj pooled = ObjectPool.Instance.Get(typeof(RetreatCommand));
            RetreatCommand command = pooled as RetreatCommand;
            command.SetParam(this, 3f, 3.5f);
            CommandCenter.Instance.AddCommand(command);
        }

        private void OnUpdateRetreat()
        {
        }

        private void OnExitRetreat()
        {
        }

        /// <summary>
        /// Recomputes the speed cap, then asks the NavMesh for a path over all areas (mask -1).
        /// Fewer than two corners means there is no route and the queue is left as it was.
        /// Otherwise the queue is rebuilt starting at corner 1.
        /// </summary>
        public override void SetDestination(Vector3 pos)
        {
            this.maxSpeed = this.SpeedLimit;
            this.targetSpeed = this.maxSpeed;
            NavMesh.CalculatePath(this.unitTransform.position, pos, -1, this.mPath);
            if (this.mPath.corners.Length < 2)
            {
                UDebug.Log("No path to destination!");
            }
            else
            {
                this.pathQueue.Clear();
                this.currentPointIndex = 1;
                this.GenerateSteerPoint(this.currentPointIndex);
            }
        }

        /// <summary>
        /// Stores the goal and callback, computes where braking should start, then enters
        /// DragToPos. The braking distance is v²/(2a): speed 4 and acceleration 2 give 2 seconds
        /// and 4 units. It is capped at half the trip, so for a trip of 6 it becomes 3.
        /// </summary>
        internal void SetFleetMovePosition(Vector3 position, Action calback)
        {
            this.onArrivalPosition = calback;
            this._fleetMovePos = position;
            float validSpeed = this.calcValidMaxSpeed();
            float accelTime = ((float) validSpeed) / this.Acceleration;
            float brakeDistance = 0.5f * (this.Acceleration * accelTime) * accelTime;
            float halfTrip = Vector3.Distance(position, this.Position) / 2f;
            if (brakeDistance > halfTrip)
            {
                brakeDistance = halfTrip;
            }
            // CollectionRange is added because arrival is declared within that range, so braking
            // must start that much earlier.
            this.dragDisntance = brakeDistance + this.CollectionRange;
            this._fsm.ChangeState(ShipStatus.DragToPos);
        }

        internal void SetAroundCenter()
        {
            this._fsm.ChangeState(ShipStatus.AroundCenter);
        }

        /// <summary>
        /// Moves the death subscription from the old target to the new one and marks a focused
        /// attack. Only ship targets pass the converge target to every weapon. A null controller
        /// changes nothing.
        /// </summary>
        public void SetConverge(IUnitController controller)
        {
            if ((this.Target != null) && (controller != null))
            {
                if (this.Target is ShipController)
                {
                    ((ShipController) this.Target).onDeath -= new Action<IUnitController>(this.OnTargetDeath);
                }
                if (this.Target is BuildingUnitController)
                {
                    ((BuildingUnitController) this.Target).onDeath -= new Action<IUnitController>(this.OnTargetDeath);
                }
            }
            if (controller != null)
            {
                this.Target = controller;
                if (this.Target is ShipController)
                {
                    ((ShipController) this.Target).onDeath += new Action<IUnitController>(this.OnTargetDeath);
                    for (int i = 0; i < this.weaponList.Count; i++)
                    {
                        this.weaponList[i].SetConvergeTarget(this.Target);
                    }
                }
                if (this.Target is BuildingUnitController)
                {
                    ((BuildingUnitController) this.Target).onDeath += new Action<IUnitController>(this.OnTargetDeath);
                }
                this._isConvrge = true;
            }
        }

        /// <summary>
        /// Releases the target and converge flag; weapons are reset only when the target was a
        /// ship, and a leader always returns to AroundCenter, even during a drag.
        /// </summary>
        public void CancelConverge(IUnitController controller)
        {
            if ((this.Target != null) && (controller != null))
            {
                if (this.Target is ShipController)
                {
                    ((ShipController) this.Target).onDeath -= new Action<IUnitController>(this.OnTargetDeath);
                    for (int i = 0; i < this.weaponList.Count; i++)
                    {
                        this.weaponList[i].SetConvergeTarget(null);
                    }
                }
                if (this.Target is BuildingUnitController)
                {
                    ((BuildingUnitController) this.Target).onDeath -= new Action<IUnitController>(this.OnTargetDeath);
                }
            }
            if (this._isConvrge)
            {
                this._isConvrge = false;
            }
            this.Target = null;
            if (this.IsLeader)
            {
                this._fsm.ChangeState(ShipStatus.AroundCenter);
            }
        }

        /// <summary>
        /// Like SetConverge, except that only ship targets get a death subscription and the
        /// weapons' taunt target.
        /// </summary>
        public void SetTaunt(IUnitController controller)
        {
            if (((this.Target != null) && (controller != null)) && (this.Target is ShipController))
            {
                ((ShipController) this.Target).onDeath -= new Action<IUnitController>(this.OnTargetDeath);
            }
            if (controller != null)
            {
                this.Target = controller;
                if (this.Target is ShipController)
                {
                    ((ShipController) this.Target).onDeath += new Action<IUnitController>(this.OnTargetDeath);
                    for (int i = 0; i < this.weaponList.Count; i++)
                    {
                        this.weaponList[i].SetTauntTarget(this.Target);
                    }
                }
                this._isTaunt = true;
            }
        }

        /// <summary>
        /// Unsubscribes a ship target and asks every weapon to cancel the taunt from this
        /// controller, then clears the target; a leader returns to AroundCenter.
        /// </summary>
        public void CancelTaunt(IUnitController controller)
        {
            if (!((this.Target == null) || (controller == null)))
            {
                if (this.Target is ShipController)
                {
                    ((ShipController) this.Target).onDeath -= new Action<IUnitController>(this.OnTargetDeath);
                }
                for (int i = 0; i < this.weaponList.Count; i++)
                {
                    this.weaponList[i].CancelTauntTarget(controller);
                }
            }
            if (this._isTaunt)
            {
                this._isTaunt = false;
            }
            base.Target = null;
            if (this.IsLeader)
            {
                this._fsm.ChangeState(ShipStatus.AroundCenter);
            }
        }

        public void SetPassiveSkill(List<Skill> list)
        {
            this.passiveSkillList = list;
        }

        /// <summary>
        /// Flags read by code outside this class; nothing here sets or checks them.
        /// </summary>
        public bool IsSingleOperating { get; set; }

        public bool IsLeaveFormationPerpetual { get; set; }

        public int FormationID
        {
            get
            {
                return this._formationId;
            }
            set
            {
                this._formationId = value;
            }
        }

        public int FormationIDBak { get; set; }

        /// <summary>
        /// PitNum counts from 1, so PitNum 3 gives position 2; a PitNum of 0 falls back to the
        /// formation index.
        /// </summary>
        public int PositionID
        {
            get
            {
                WarShipProfile mProfile = this.mProfile as WarShipProfile;
                if (mProfile.PitNum > 0)
                {
                    return (mProfile.PitNum - 1);
                }
                return this.FormationID;
            }
        }

        /// <summary>
        /// A dead leader reports false, so followers' leader checks drop it without the flag being
        /// cleared.
        /// </summary>
        public bool IsLeader
        {
            get
            {
                return (this.isLeader && (this.CurrentHp > 0));
            }
            set
            {
                this.isLeader = value;
            }
        }

        public override int CurrentHp
        {
            get
            {
                return this.mProfile.CurrentHp;
            }
            // Clamps to 0..MaxHp, so -50 becomes 0, or 1 while HP is locked. onHpChange fires on
            // every assignment, even when the value does not change.
            set
            {
                value = Mathf.Clamp(value, 0, this.MaxHp);
                if (this.lockHp && (value == 0))
                {
                    value = 1;
                }
                this.mProfile.CurrentHp = value;
                if (this.onHpChange != null)
                {
                    this.onHpChange();
                }
            }
        }

        /// <summary>
        /// At 0 HP, first fires a pending fleet-move callback so the issuer still hears back, then
        /// resets the view if the camera was following this ship, then enters Death.
        /// </summary>
        public override void CheckDeath()
        {
            if (this.CurrentHp <= 0)
            {
                if (((this._fsm != null) && (this._fsm.curState == ShipStatus.DragToPos)) && (this.onArrivalPosition != null))
                {
                    this.onArrivalPosition();
                }
                if (this.IsFollowed && UIBase<BattleUI>.Instance.IsLoad)
                {
                    UIBase<BattleUI>.Instance.ClickView();
                }
                if (this._fsm != null)
                {
                    this._fsm.ChangeState(ShipStatus.Death);
                }
            }
        }

        /// <summary>
        /// (profile speed × oil and supply penalties + SpeedAddOn buff) × 0.1 × a per-type config
        /// scale. For example, 30 with no penalty, an add-on of 5 and a scale of 0.5 gives 1.75.
        /// The penalties do not reduce the buff add-on, and the config is read on every call.
        /// </summary>
        public override float MaxSpeed
        {
            get
            {
                float value = DataCenter.Instance.GetConfigData<ConstConfig>(string.Format("ConstmaxSpeed{0}", this.mProfile.UnitType)).value;
                float oilAttrPenalty = !this.oilPenaltyValid ? 1f : BattleTool.GetOilAttrPenalty(EnumShipAttrType.MaxSpeed);
                float supplyAttrPenalty = !this.supplyPenaltyValid ? 1f : BattleTool.GetSupplyAttrPenalty(EnumShipAttrType.MaxSpeed);
                return (this.mProfile.MaxSpeed * oilAttrPenalty * supplyAttrPenalty + this.GetPropertyAddOn(EnumBuffType.SpeedAddOn)) * 0.1f * value;
            }
        }

        /// <summary>
        /// Uses the same scale and the same MaxSpeed penalty type as MaxSpeed, without any buff
        /// add-on.
        /// </summary>
        public float Acceleration
        {
            get
            {
                float value = DataCenter.Instance.GetConfigData<ConstConfig>(string.Format("ConstmaxSpeed{0}", this.mProfile.UnitType)).value;
                float oilAttrPenalty = !this.oilPenaltyValid ? 1f : BattleTool.GetOilAttrPenalty(EnumShipAttrType.MaxSpeed);
                float supplyAttrPenalty = !this.supplyPenaltyValid ? 1f : BattleTool.GetSupplyAttrPenalty(EnumShipAttrType.MaxSpeed);
                return this.mProfile.Acceleration * oilAttrPenalty * supplyAttrPenalty * 0.1f * value;
            }
        }

        public ShipType Class
        {
            get
            {
                WarShipProfile mProfile = this.mProfile as WarShipProfile;
                return mProfile.Class;
            }
        }

        public Vector3 AssignPoint
        {
            get
            {
                return this.assignPoint;
            }
        }

        public uint BulletNum
        {
            get
            {
                WarShipProfile mProfile = this.mProfile as WarShipProfile;
                return mProfile.CurAmmo;
            }
        }

        public uint OilNum
        {
            get
            {
                WarShipProfile mProfile = this.mProfile as WarShipProfile;
                return mProfile.CurOil;
            }
        }

        public bool CanTakeOff
        {
            get
            {
                return this.canTakeOff;
            }
            set
            {
                this.canTakeOff = value;
            }
        }

        /// <summary>
        /// The getter reports the vehicle's force cap, or 0 when the vehicle is inactive; the
        /// setter only sets targetSpeed, so a read does not return what was written.
        /// </summary>
        public override float CurrentSpeed
        {
            get
            {
                if ((this._vehicle != null) && this._vehicle.isActiveAndEnabled)
                {
                    return this._vehicle.max_force;
                }
                return 0f;
            }
            set
            {
                this.targetSpeed = value;
            }
        }

        public AISteering_Vehicle Vehicle
        {
            get
            {
                if (this._vehicle == null)
                {
                    this._vehicle = this.unitTransform.GetComponent<AISteering_Vehicle>();
                }
                return this._vehicle;
            }
            // Assigning a vehicle to a CVL or CV type sends a CVStop event.
            set
            {
                this._vehicle = value;
                if (value != null)
                {
                    if ((base.UnitType == (int)EnumUnitType.CVL) || (base.UnitType == (int)EnumUnitType.CV))
                    {
                        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.CVStop, this, 0f);
                    }
                }
            }
        }

        public AISteering_TetherToPoint Tether
        {
            // Unity's == also treats a destroyed component as null, so the getter fetches the
            // component again in that case.
            get
            {
                if (this._tether == null)
                {
                    this._tether = this.unitTransform.GetComponent<AISteering_TetherToPoint>();
                }
                return this._tether;
            }
            set
            {
                this._tether = value;
            }
        }

        public AISteering_ObstacleAvoidance Avoid
        {
            get
            {
                if (this._avoid == null)
                {
                    this._avoid = this.unitTransform.GetComponent<AISteering_ObstacleAvoidance>();
                }
                return this._avoid;
            }
            set
            {
                this._avoid = value;
            }
        }

        public AISteering_Vision Vision
        {
            get
            {
                if (this._vision == null)
                {
                    this._vision = this.unitTransform.GetComponent<AISteering_Vision>();
                }
                return this._vision;
            }
            set
            {
                this._vision = value;
            }
        }

        public AISteering_Flocking Flock
        {
            get
            {
                if (this._flock == null)
                {
                    this._flock = this.unitTransform.GetComponent<AISteering_Flocking>();
                }
                return this._flock;
            }
            set
            {
                this._flock = value;
            }
        }

        public AISteering_Containment Contain
        {
            get
            {
                if (this._contain == null)
                {
                    this._contain = this.unitTransform.GetComponent<AISteering_Containment>();
                }
                return this._contain;
            }
            // Assigning the component also replaces its border callback with OnCrossBorder; End
            // removes it.
            set
            {
                this._contain = value;
                if (value != null)
                {
                    this.Contain.onCrossBorder = new Action(this.OnCrossBorder);
                }
            }
        }

        /// <summary>
        /// Builds waypoints for one path corner: it arcs along the turning circle from GetMaxSpeed,
        /// leaves it at the tangent toward the corner, then heads to the corner itself. When no
        /// circle fits, the ship moves 20 units ahead and reports reachTarget.
        /// </summary>
        private void GenerateSteerPoint(int index)
        {
            Vector3 center = Vector3.zero;
            Vector3 corner = this.mPath.corners[index];
            float maxSpeed = this.GetMaxSpeed(corner, out center);
            if (maxSpeed == 0f)
            {
                this.MoveForward();
                if (this.reachTarget != null)
                {
                    this.reachTarget(this);
                }
                UDebug.Log("Target is not in steer radius!");
            }
            else
            {
                // tangentAngle is the angle at the circle center between the corner and the
                // tangent point, from acos(r/d): r 5 and d 10 give 60 degrees.
                float radius = maxSpeed / this.angleSpeed;
                float tangentAngle = Mathf.Acos(radius / Vector3.Distance(corner, center)) * 57.29578f;
                Vector3 normalized = (corner - center).normalized;
                int side = this.IsOnRightSide(corner);
                Vector3 tangentPoint = ((Quaternion.Euler(0f, tangentAngle * side, 0f) * normalized) * radius) + center;
                float tangentAhead = Vector3.Dot(tangentPoint - this.unitTransform.position, this.unitTransform.forward);
                float arc = Vector3.Angle(this.unitTransform.position - center, tangentPoint - center);
                Vector3 toCorner = corner - this.Position;
                float cornerAhead = Vector3.Dot(toCorner, this.unitTransform.forward);
                // If both the tangent point and the corner lie behind the ship, the arc is taken
                // the long way round, 360 minus the angle.
                if ((tangentAhead < 0f) && (cornerAhead <= 0f))
                {
                    arc = 360f - arc;
                }
                // The arc is sampled every 10 degrees, e.g. a 95 degree arc gives 9 points. Each
                // is snapped to the NavMesh within 1 unit and skipped if none is found there.
                int step = 10;
                int steps = ((int) arc) / step;
                Vector3 fromCenter = this.unitTransform.position - center;
                for (int i = 0; i < steps; i++)
                {
                    Vector3 arcPoint = (Quaternion.Euler(0f, (-side * step) * (i + 1), 0f) * fromCenter) + center;
                    if (NavMesh.SamplePosition(arcPoint, out this.navhit, 1f, -1))
                    {
                        arcPoint = this.navhit.position;
                        Vector2 p = new Vector2(arcPoint.x, arcPoint.z);
                        this.AddPathPoint(p);
                    }
                }
                if (NavMesh.SamplePosition(tangentPoint, out this.navhit, 1f, -1))
                {
                    tangentPoint = this.navhit.position;
                    this.AddPathPoint(new Vector2(tangentPoint.x, tangentPoint.z));
                }
                this.AddPathPoint(new Vector2(this.mPath.corners[index].x, this.mPath.corners[index].z));
            }
        }

        /// <summary>
        /// Skips points closer than about 0.032 units to the ship (squared distance 0.001), so the
        /// queue does not start with a waypoint that is already reached.
        /// </summary>
        private void AddPathPoint(Vector2 p)
        {
            float num = this.CurrentSpeed * TimeManager.DeltaTime;
            if (Vector2.SqrMagnitude(p - this.Position2D) > 0.001f)
            {
                this.pathQueue.Add(p);
            }
        }

        /// <summary>
        /// Heads for the NavMesh point nearest a spot 20 units straight ahead, through
        /// SetDestination.
        /// </summary>
        public void MoveForward()
        {
            Vector3 ahead = this.Position + (this.UnitTransform.forward * 20f);
            Vector3 pathPoint = BattleTool.GetPointOnNavMesh(ahead);
            this.SetDestination(pathPoint);
        }

        /// <summary>
        /// Despite the name, returns 1 when the point is left of the ship (negative dot with right)
        /// and -1 otherwise, including straight ahead.
        /// </summary>
        private int IsOnRightSide(Vector3 pos)
        {
            Vector3 dir = pos - this.unitTransform.position;
            float dot = Vector3.Dot(dir.normalized, this.unitTransform.right);
            if (dot < 0f)
            {
                return 1;
            }
            return -1;
        }

        /// <summary>
        /// Tries a turning circle at SpeedLimit, then one at half of it, centered to the target's
        /// side. It returns the first speed whose circle does not contain the point, or 0 if both
        /// contain it. For example, SpeedLimit 3 with angleSpeed π/6 gives a radius of about 5.73,
        /// then 2.86. center keeps the last circle tried.
        /// </summary>
        private float GetMaxSpeed(Vector3 pos, out Vector3 center)
        {
            // 获取目标方向: 左1，右-1
            int dir = IsOnRightSide(pos);
            center = Vector3.zero;
            float speed = 0f;
            float radius = 0f;
            Vector3 toCenter = Vector3.zero;

            // 根据目标方向判断圆心方向，左：right，右：-right 各自左右方向的圆心
            if (dir > 0)
            {
                toCenter = -this.unitTransform.right;
            }
            else
            {
                toCenter = this.unitTransform.right;
            }

            int i = 0;
            for (int j = 2; i < j; i++)
            {
                if (i == 0){
                    speed = this.SpeedLimit;
                }else{
                    speed = this.SpeedLimit / (i * 2);
                }

                // 计算半径
                radius = speed / this.angleSpeed;

                // 圆心 = 方向 * 半径 + 自身
                center = this.unitTransform.position + toCenter * radius;
                float dis = Vector3.SqrMagnitude(center - pos);

                // 目标如果在圆上或者圆外，直接返回论速
                if (dis >= radius * radius){
                    return speed;
                }
            }
            return 0f;
        }

        /// <summary>
        /// Creates the state machine here, not in the constructor, so state-changing members need
        /// Start to have run first.
        /// </summary>
        public override void Start()
        {
            this.InitFSM();
        }

        /// <summary>
        /// Dead ships skip the whole update. Speed easing, weapons, launch cooldown and skills run
        /// before the FSM, and prop collisions are checked last, after any movement state change.
        /// </summary>
        public override void Update()
        {
            if (this.CurrentHp <= 0)
            {
                return;
            }

            this.CheckBuff();
            this.AdjustSpeed();
            
            this.WeaponUpdate();
            
            this.UpdateTakeOffTrigger();
            this.SkillUpdate();
            if (((this.FleetDirObj != null) && this.FleetDirObj.activeSelf) && (this._fsm.curState != ShipStatus.DragToPos))
            {
                this.FleetDirObj.SetActive(false);
            }
            if (this._fsm != null)
            {
                this._fsm.Update();
            }
            this.CheckShipCollision();
        }

        /// <summary>
        /// Treats the ship as a segment through its BoxCollider along forward and reports a hit
        /// when the prop center is within halfWidth + prop size / 2 of the bow or stern end. Only
        /// those two endpoint distances decide the result. For example, a box 2 wide and 10 long
        /// with prop size 4 gives a threshold of 3 at points 5 ahead and 5 behind.
        /// </summary>
        private bool CheckCollision(AddionObject prop)
        {
            BoxCollider box = this.unitTransform.GetComponent<BoxCollider>();
            float halfWidth = box.bounds.size.x / 2f;
            Vector3 posA = this.unitTransform.position + (this.unitTransform.forward * (box.bounds.size.z / 2f));
            Vector3 posB = this.unitTransform.position + (this.unitTransform.forward * (-box.bounds.size.z / 2f));
            Vector3 p = Vector3Util.NearestPointOnFiniteLine(posA, posB, prop.Pos);
            float distanceFromPointToVector = Vector3Util.GetDistanceFromPointToVector(posA, posB, prop.Pos);
            bool onSegment = (((posA - p).magnitude + (posB - p).magnitude) == (posA - posB).magnitude);
            // SizeList is indexed by HitCount, so each prop needs one size entry per hit it can
            // take.
            if ((((prop.Pos - posA).magnitude < (halfWidth + (prop.SizeList[prop.HitCount] / 2f)))) || ((prop.Pos - posB).magnitude < (halfWidth + (prop.SizeList[prop.HitCount] / 2f))))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks every prop that has rounds left, is not cooling down and has a hit remaining. On
        /// contact it casts the skill for the current hit index if one is listed, plays the
        /// matching break animation and spawns the hit's drop effect. BattleTool.HitEvent is called
        /// last, after every lookup that uses the current HitCount.
        /// </summary>
        private void CheckShipCollision()
        {
            if (BattleTool.AddionObjList.Count > 0)
            {
                for (int i = 0; i < BattleTool.AddionObjList.Count; i++)
                {
                    AddionObject item = BattleTool.AddionObjList[i];
                    if (((item.Bout > 0) && !item.IsCooldown) && ((item.Bout - item.HitCount) >= 1))
                    {
                        if (CheckCollision(item))
                        {
                            if (item.SkillIdList.Count > item.HitCount)
                            {
                                SkillProfile profile = new SkillProfile();
                                SkillConfig configData = DataCenter.Instance.GetConfigData<SkillConfig>(item.SkillIdList[item.HitCount]);
                                profile.SetConfig(configData);
                                CollisionSkill skill = new CollisionSkill();
                                skill.SetProfile(profile);
                                skill.GetTargetsAt(new Vector2(item.Pos.x, item.Pos.z));
                                skill.DoSkill();
                            }
                            // Break clips are named by the 1-based hit number, so the first hit
                            // plays the state named "1".
                            Animation breaking = item.AddObj.transform.Find("breaking").GetComponent<Animation>();
                            foreach (AnimationState state in breaking)
                            {
                                if (state.name == (item.HitCount + 1).ToString())
                                {
                                    breaking.Play(state.name);
                                    break;
                                }
                            }
                            // On the final hit the prop is removed after a delay equal to that
                            // clip's length, so the break animation can finish.
                            if ((item.HitCount + 1) >= item.Bout)
                            {
                                BattleTool.RemoveAddionObjDelay(item, breaking.GetClip((item.HitCount + 1).ToString()).length);
                            }
                            if (item.HitCount < item.DropEffectList.Count)
                            {
                                GameObject go = AssetManager.LoadGameObjectPooledSync(item.DropEffectList[item.HitCount], false);
                                go.name = item.DropEffectList[item.HitCount];
                                Transform parent = item.AddObj.transform.Find("drop_0" + (item.HitCount + 1));
                                go.transform.SetParent(parent);
                                go.transform.localScale = Vector3.one;
                                go.transform.localPosition = Vector3.zero;
                                go.SetActive(true);
                                // The effect is returned to its pool after the hit's listed time,
                                // or after 3 seconds when EffectTimeList has no entry for this
                                // hit.
                                BattleTool.DelayRecycleObj(go, item.DropEffectList[item.HitCount], (item.HitCount >= item.EffectTimeList.Count) ? 3f : item.EffectTimeList[item.HitCount], false);
                            }
                            BattleTool.HitEvent(item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Detaches every state handler and ends the FSM, then hides the horizon marker and unhooks
        /// the border callback. A new delegate for the same method and instance matches the stored
        /// one, so Delegate.Remove finds it.
        /// </summary>
        public override void End()
        {
            if (this._fsm != null)
            {
                this._fsm[ShipStatus.Spawn].onEnterAction = (Action) Delegate.Remove(this._fsm[ShipStatus.Spawn].onEnterAction, new Action(this.OnEnterSpawn));
                this._fsm[ShipStatus.Spawn].onUpdateAction = (Action) Delegate.Remove(this._fsm[ShipStatus.Spawn].onUpdateAction, new Action(this.OnUpdateSpawn));
                this._fsm[ShipStatus.Spawn].onExitAction = (Action) Delegate.Remove(this._fsm[ShipStatus.Spawn].onExitAction, new Action(this.OnExitSpawn));
                this._fsm[ShipStatus.AroundCenter].onEnterAction = (Action) Delegate.Remove(this._fsm[ShipStatus.AroundCenter].onEnterAction, new Action(this.OnEnterAroundCenter));
                this._fsm[ShipStatus.AroundCenter].onUpdateAction = (Action) Delegate.Remove(this._fsm[ShipStatus.AroundCenter].onUpdateAction, new Action(this.OnUpdateAroundCenter));
                this._fsm[ShipStatus.AroundCenter].onExitAction = (Action) Delegate.Remove(this._fsm[ShipStatus.AroundCenter].onExitAction, new Action(this.OnExitAroundCenter));
                this._fsm[ShipStatus.TetherToPoint].onEnterAction = (Action) Delegate.Remove(this._fsm[ShipStatus.TetherToPoint].onEnterAction, new Action(this.OnEnterTetherToPoint));
                this._fsm[ShipStatus.TetherToPoint].onUpdateAction = (Action) Delegate.Remove(this._fsm[ShipStatus.TetherToPoint].onUpdateAction, new Action(this.OnUpdateTetherToPoint));
                this._fsm[ShipStatus.TetherToPoint].onExitAction = (Action) Delegate.Remove(this._fsm[ShipStatus.TetherToPoint].onExitAction, new Action(this.OnExitTetherToPoint));
                this._fsm[ShipStatus.BackToField].onEnterAction = (Action) Delegate.Remove(this._fsm[ShipStatus.BackToField].onEnterAction, new Action(this.OnEnterBackToField));
                this._fsm[ShipStatus.BackToField].onUpdateAction = (Action) Delegate.Remove(this._fsm[ShipStatus.BackToField].onUpdateAction, new Action(this.OnUpdateBackToField));
                this._fsm[ShipStatus.BackToField].onExitAction = (Action) Delegate.Remove(this._fsm[ShipStatus.BackToField].onExitAction, new Action(this.OnExitBackToField));
                this._fsm[ShipStatus.DragToPos].onEnterAction = (Action) Delegate.Remove(this._fsm[ShipStatus.DragToPos].onEnterAction, new Action(this.OnEnterDragToPos));
                this._fsm[ShipStatus.DragToPos].onUpdateAction = (Action) Delegate.Remove(this._fsm[ShipStatus.DragToPos].onUpdateAction, new Action(this.OnUpdateDragToPos));
                this._fsm[ShipStatus.DragToPos].onExitAction = (Action) Delegate.Remove(this._fsm[ShipStatus.DragToPos].onExitAction, new Action(this.OnExitDragToPos));
                this._fsm[ShipStatus.Pause].onEnterAction = (Action) Delegate.Remove(this._fsm[ShipStatus.Pause].onEnterAction, new Action(this.OnEnterPause));
                this._fsm[ShipStatus.Pause].onUpdateAction = (Action) Delegate.Remove(this._fsm[ShipStatus.Pause].onUpdateAction, new Action(this.OnUpdatePause));
                this._fsm[ShipStatus.Pause].onExitAction = (Action) Delegate.Remove(this._fsm[ShipStatus.Pause].onExitAction, new Action(this.OnExitPause));
                this._fsm[ShipStatus.Death].onEnterAction = (Action) Delegate.Remove(this._fsm[ShipStatus.Death].onEnterAction, new Action(this.OnEnterDeath));
                this._fsm[ShipStatus.Death].onUpdateAction = (Action) Delegate.Remove(this._fsm[ShipStatus.Death].onUpdateAction, new Action(this.OnUpdateDeath));
                this._fsm[ShipStatus.Death].onExitAction = (Action) Delegate.Remove(this._fsm[ShipStatus.Death].onExitAction, new Action(this.OnExitDeath));
                this._fsm[ShipStatus.Retreat].onEnterAction = (Action) Delegate.Remove(this._fsm[ShipStatus.Retreat].onEnterAction, new Action(this.OnEnterRetreat));
                this._fsm[ShipStatus.Retreat].onUpdateAction = (Action) Delegate.Remove(this._fsm[ShipStatus.Retreat].onUpdateAction, new Action(this.OnUpdateRetreat));
                this._fsm[ShipStatus.Retreat].onExitAction = (Action) Delegate.Remove(this._fsm[ShipStatus.Retreat].onExitAction, new Action(this.OnExitRetreat));
                this._fsm.End();
            }
            this.HideHorizon();
            if (this.Contain != null)
            {
                this.Contain.onCrossBorder = (Action) Delegate.Remove(this.Contain.onCrossBorder, new Action(this.OnCrossBorder));
            }
        }

        /// <summary>
        /// For those two ship classes, launching is re-enabled 0.5 seconds after canTakeOff was
        /// cleared; the timer only runs while the flag is false.
        /// </summary>
        private void UpdateTakeOffTrigger()
        {
            if ((this.Class == ShipType.Zhanghang) || (this.Class == ShipType.Qinghang))
            {
                if (!this.canTakeOff)
                {
                    this.takeOffValue += TimeManager.DeltaTime;
                }
                if (this.takeOffValue > 0.5f)
                {
                    this.takeOffValue = 0f;
                    this.canTakeOff = true;
                }
            }
        }

        /// <summary>
        /// Auto-use skills take precedence over the single active skill, and passive skills always
        /// update; everything is skipped while skills are paused.
        /// </summary>
        private void SkillUpdate()
        {
            if (!base.IsSkillPause)
            {
                if (this.shipProfile.ShipAutoUseList.Count > 0)
                {
                    for (int i = 0; i < this.shipProfile.ShipAutoUseList.Count; i++)
                    {
                        this.shipProfile.ShipAutoUseList[i].Update();
                    }
                }
                else if (this.ActiveSkill != null)
                {
                    this.ActiveSkill.Update();
                }
                if (this.passiveSkillList != null)
                {
                    for (int j = 0; j < this.passiveSkillList.Count; j++)
                    {
                        this.passiveSkillList[j].Update();
                    }
                }
            }
        }

        /// <summary>
        /// Clears the target, then scans each enemy type in TargetList and picks the ship or
        /// building with the lowest distance × weight × type. The target stays null when nothing is
        /// found.
        /// </summary>
        public void GetTarget()
        {
            base.Target = null;
            float best = float.PositiveInfinity;
            for (int i = 0; i < base.TargetList.Count; i++)
            {
                byte type = base.TargetList[i];
                List<IUnitController> typeEnemyList = BattleTool.Controller.GetTypeEnemyList(base.TeamID, type);
                if (typeEnemyList != null)
                {
                    for (int j = 0; j < typeEnemyList.Count; j++)
                    {
                        IUnitController controller = typeEnemyList[j];
                        if ((controller is ShipController) || (controller is BuildingUnitController))
                        {
                            float score = (Vector2.Distance(controller.Position2D, this.Position2D) * this.GetWeight(controller)) * type;
                            if (score < best)
                            {
                                base.Target = controller;
                                best = score;
                            }
                        }
                    }
                }
            }
        }

        public void SetTarget(IUnitController unitController)
        {
        }

        public void ReturnToFormation()
        {
        }

        public int Cost
        {
            get
            {
                return this.shipProfile.Cost;
            }
        }

        /// <summary>
        /// Reads a per-type targeting weight from config; the keys are used exactly as spelled, and
        /// any type not listed gets 0.
        /// </summary>
        private float GetWeight(IUnitController unit)
        {
            float weight = 0f;
            switch (unit.UnitType)
            {
                case (int)EnumUnitType.DD:
                    weight = DataCenter.Instance.GetConfigData<ConstConfig>("ConstDDValue").value;
                    break;

                case (int)EnumUnitType.CL:
                    weight = DataCenter.Instance.GetConfigData<ConstConfig>("ConsCLValue").value;
                    break;

                case (int)EnumUnitType.CA:
                    weight = DataCenter.Instance.GetConfigData<ConstConfig>("ConstCAValue").value;
                    break;

                case (int)EnumUnitType.BB:
                    weight = DataCenter.Instance.GetConfigData<ConstConfig>("ConstBBValue").value;
                    break;

                case (int)EnumUnitType.CVL:
                    weight = DataCenter.Instance.GetConfigData<ConstConfig>("ConstCVLValue").value;
                    break;

                case (int)EnumUnitType.CV:
                    weight = DataCenter.Instance.GetConfigData<ConstConfig>("ConstCVValue").value;
                    break;

                // Unit type 10 reads the ConstBuildValue entry.
                case 10:
                    weight = DataCenter.Instance.GetConfigData<ConstConfig>("ConstBuildValue").value;
                    break;
            }
            return weight;
        }

        /// <summary>
        /// Moves currentSpeed toward targetSpeed by at most the profile's Acceleration × 0.1 per
        /// second, never overshooting. For example, Acceleration 5 and DeltaTime 0.1 give steps of
        /// 0.05. It uses the raw profile value, not the scaled Acceleration property.
        /// </summary>
        private void AdjustSpeed()
        {
            if (this.currentSpeed != this.targetSpeed)
            {
                if (this.currentSpeed > this.targetSpeed)
                {
                    float decrease = Mathf.Min(this.currentSpeed - this.targetSpeed, (TimeManager.DeltaTime * this.mProfile.Acceleration) * 0.1f);
                    this.currentSpeed -= decrease;
                }
                else
                {
                    float increase = Mathf.Min(this.targetSpeed - this.currentSpeed, (TimeManager.DeltaTime * this.mProfile.Acceleration) * 0.1f);
                    this.currentSpeed += increase;
                }
            }
        }

        /// <summary>
        /// Stores a separate state machine used by MoveToAssignPoint; assigning it to a CVL or CV
        /// type also sends a CVStop event.
        /// </summary>
        public void SetStateMachine(StateMachineBase machine)
        {
            this.stateMachine = machine;
            if ((base.UnitType == (int)EnumUnitType.CVL) || (base.UnitType == (int)EnumUnitType.CV))
            {
                Singleton<EventCenter>.Instance.SendEvent(EnumEventType.CVStop, this, 0f);
            }
        }

        /// <summary>
        /// Removes the ship from its formation before the state change, and needs SetStateMachine
        /// to have been called first.
        /// </summary>
        public void MoveToAssignPoint(Vector3 p)
        {
            this.assignPoint = p;
            BattleTool.Controller.RemoveFromFormation(this);
            this.stateMachine.ChangeState(EnumStateType.MoveToAssignPoint);
        }

        /// <summary>
        /// Clears combat state first, then announces the sinking through the event center.
        /// </summary>
        private void Sink()
        {
            this.ClearShip();
            Singleton<EventCenter>.Instance.SendEvent(EnumEventType.ShipSink, this, 0f);
        }

        public void LockHp(bool isLock = true)
        {
            this.lockHp = isLock;
        }

        public void SetTouchCollisionEnable(bool isEnable)
        {
            GameObject trigger = this.unitTransform.Find("Trigger").gameObject;
            if (trigger != null)
            {
                trigger.SetActive(isEnable);
            }
        }

        public bool IsFreeAction()
        {
            return ((this.FormationID == -1) || (((this.FormationID >= 0) && this.IsLeader) && !BattleTool.Controller.IsEnemyFormationExist(base.TeamID)));
        }

        /// <summary>
        /// Empties weapons, path and buffs and drops the NavMesh path object, then clears skills,
        /// auto-use ones if there are any, otherwise the active one.
        /// </summary>
        public void ClearShip()
        {
            this.weaponList.Clear();
            this.reachTarget = null;
            this.pathQueue.Clear();
            base.ClearBuffEffect();
            base.ClearAllBuff();
            this.mPath = null;
            if (this.shipProfile.ShipAutoUseList.Count > 0)
            {
                for (int i = 0; i < this.shipProfile.ShipAutoUseList.Count; i++)
                {
                    this.shipProfile.ShipAutoUseList[i].Clear();
                }
            }
            else if (base.ActiveSkill != null)
            {
                base.ActiveSkill.Clear();
            }
        }

        /// <summary>
        /// Unity's Destroy takes effect at the end of the frame, not right away.
        /// </summary>
        private void RemoveComponent<T>() where T: Component
        {
            T component = this.unitTransform.GetComponent<T>();
            if (component != null)
            {
                UnityEngine.Object.Destroy(component);
            }
        }

        /// <summary>
        /// Forbidding zeroes the target speed, turning and force. Allowing again restores the solo
        /// or formation speed, with turning at 2 instead of the starting 1.5.
        /// </summary>
        public void ForbidMove(bool isForbid)
        {
            if (isForbid)
            {
                this.targetSpeed = 0f;
                this.steerSpeed = 0f;
                this.maxSpeed = 0;
                this.Vehicle.max_force = maxSpeed;
            }
            else
            {
                this.targetSpeed = this.calcValidMaxSpeed();
                this.steerSpeed = 2f;
                this.maxSpeed = this.targetSpeed;
                this.Vehicle.max_force = targetSpeed;
            }
        }

        public void SetPrimeTarget(IUnitController thisTarget)
        {
            base.Target = thisTarget;
            for (int i = 0; i < this.weaponList.Count; i++)
            {
                this.weaponList[i].SetPrimeTarget(thisTarget);
            }
        }

        /// <summary>
        /// Weapons always drop their prime target, even when thisTarget is not the current target.
        /// </summary>
        public void ClearPrimeTarget(IUnitController thisTarget)
        {
            if (base.Target == thisTarget)
            {
                base.Target = null;
            }
            for (int i = 0; i < this.weaponList.Count; i++)
            {
                this.weaponList[i].SetPrimeTarget(null);
            }
        }

        /// <summary>
        /// Only the two carrier-type classes reset plane counts, and only in slots that hold a
        /// weapon.
        /// </summary>
        public void ResetPlaneNum()
        {
            switch (this.Class)
            {
                case ShipType.Zhanghang:
                case ShipType.Qinghang:
                {
                    List<WeaponSlot> allSlots = this.GetAllSlots();
                    foreach (WeaponSlot slot in allSlots)
                    {
                        if (slot.Weapon != null)
                        {
                            slot.ResetPlaneNum();
                        }
                    }
                    break;
                }
            }
        }

        public void Retreat()
        {
            this._fsm.ChangeState(ShipStatus.Retreat);
        }

        /// <summary>
        /// The rectangle is built once from the collider's local size and re-anchored every call.
        /// The anchor is half the rectangle's length behind the position along forward, so the
        /// rectangle spans from stern to bow.
        /// </summary>
        public override Rect2D GetRect()
        {
            if (this.rect == null)
            {
                BoxCollider collider = this.UnitTransform.GetComponent<BoxCollider>();
                this.rect = new Rect2D(collider.size.x, collider.size.z);
            }
            Vector2 normalized = new Vector2(this.UnitTransform.forward.x, this.UnitTransform.forward.z).normalized;
            this.rect.SetParam(this.Position2D - ((normalized * this.rect.length) / 2f), normalized);
            return this.rect;
        }
        
        /// <summary>
        /// Draws the queued route in red at y = 0, from the ship to the first waypoint and then
        /// between waypoints.
        /// </summary>
        private void DrawPath()
        {
            if (this.pathQueue.Count > 1)
            {
                for (int i = 0; i < this.pathQueue.Count; i++)
                {
                    if (i < (this.pathQueue.Count - 1))
                    {
                        UDebug.DrawLine(new Vector3(this.pathQueue[i].x, 0f, this.pathQueue[i].y), new Vector3(this.pathQueue[i + 1].x, 0f, this.pathQueue[i + 1].y), Color.red);
                    }
                }
            }
            if (this.pathQueue.Count != 0)
            {
                UDebug.DrawLine(new Vector3(this.Position.x, 0f, this.Position.z), new Vector3(this.pathQueue[0].x, 0f, this.pathQueue[0].y), Color.red);
            }
        }

        /// <summary>
        /// Turns toward the first waypoint by steerSpeed × DeltaTime and advances CurrentSpeed ×
        /// DeltaTime. Within reachRadius it pops the waypoint, and once the queue is empty it
        /// builds the next corner. After the index reaches corners.Length - 1 it moves ahead,
        /// reports reachTarget and clears the assigned point.
        /// </summary>
        private void Move()
        {
            this.DrawPath();
            if (this.pathQueue.Count > 0)
            {
                Vector3 targetDir = new Vector3(this.pathQueue[0].x, 0f, this.pathQueue[0].y) - this.unitTransform.position;
                targetDir = targetDir.normalized;
                Quaternion b = Quaternion.LookRotation(targetDir);
                this.unitTransform.rotation = Quaternion.Lerp(this.unitTransform.rotation, b, TimeManager.DeltaTime * this.steerSpeed);
                float distanceToMove = this.CurrentSpeed * TimeManager.DeltaTime;
                float magnitude = Vector2.SqrMagnitude(this.pathQueue[0] - this.Position2D);
                if (magnitude > this.reachRadius)
                {
                    this.unitTransform.position += targetDir * distanceToMove;
                }
                else
                {
                    this.pathQueue.RemoveAt(0);
                    if (this.pathQueue.Count == 0)
                    {
                        this.currentPointIndex++;
                        if (this.currentPointIndex >= (this.mPath.corners.Length - 1))
                        {
                            this.MoveForward();
                            if (this.reachTarget != null)
                            {
                                this.reachTarget(this);
                            }
                            this.assignPoint = new Vector3(-999f, -999f, -999f);
                        }
                        else
                        {
                            this.GenerateSteerPoint(this.currentPointIndex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Forwards each trigger event to every passive skill.
        /// </summary>
        public override void TriggerEvent(TriggerEvent ev)
        {
            if (this.passiveSkillList != null)
            {
                for (int i = 0; i < this.passiveSkillList.Count; i++)
                {
                    this.passiveSkillList[i].Trigger(ev);
                }
            }
        }

        public IShape2D GetShape()
        {
            return this.GetRect();
        }

        public void OnIntersect(IShape2DObj obj)
        {
        }

        public bool IsConverge
        {
            get
            {
                return this._isConvrge;
            }
        }

        public bool IsTaunt
        {
            get
            {
                return this._isTaunt;
            }
        }

        public bool IsFollowed
        {
            get
            {
                return this._isFollowed;
            }
            set
            {
                this._isFollowed = value;
            }
        }

        public GameObject FleetDirObj
        {
            get
            {
                return this._fleetDirObj;
            }
            set
            {
                this._fleetDirObj = value;
            }
        }

        /// <summary>
        /// Pausing enters the Pause state; unpausing returns to whatever state the FSM was in
        /// before.
        /// </summary>
        public bool Pause
        {
            get
            {
                return this._pause;
            }
            set
            {
                this._pause = value;
                if (value)
                {
                    this._fsm.ChangeState(ShipStatus.Pause);
                }
                else
                {
                    this._fsm.ReturnToLastState();
                }
            }
        }

        /// <summary>
        /// Always reports layer 0; the group is the team ID, for shape grouping.
        /// </summary>
        public byte Layer
        {
            get
            {
                return 0;
            }
        }

        public int Group
        {
            get
            {
                return base.TeamID;
            }
        }

        public List<WeaponSlot> GetAllSlots()
        {
            WarShipProfile mProfile = this.mProfile as WarShipProfile;
            return mProfile.WeaponSlots;
        }

        public uint GetLevel()
        {
            return this.shipProfile.Level;
        }

        public string SpineSkin
        {
            get
            {
                return this.shipProfile.SpinePath;
            }
        }

        public string ShipSkinHModel
        {
            get
            {
                return this.shipProfile.ShipSkinHModel;
            }
        }

        public string ShipSkinLowModel
        {
            get
            {
                return this.shipProfile.ShipSkinLowModel;
            }
        }

        public string SkinIconMax
        {
            get
            {
                return this.shipProfile.SkinIconMax;
            }
        }

        public string SkinIconMin
        {
            get
            {
                return this.shipProfile.SkinIconMin;
            }
        }

        public string SkinRoleName
        {
            get
            {
                return this.shipProfile.SkinRoleName;
            }
        }

        public int[] WeaponSkinIds
        {
            get
            {
                return this.shipProfile.WeaponSkinIds;
            }
        }
    }
}
