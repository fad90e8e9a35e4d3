/*
 * Turns battle touch gestures into ship selection, enemy target marking, fleet move orders, skill
 * aiming and the first-person follow camera. Enter subscribes the handlers to EventCenter events
 * and InputManager gestures, and Exit removes the same set and clears state. Taps pick units by
 * raycast, swipes drive skill aiming through MoveSkillRange, and the swipe end fires the skill.
 * Update keeps the range and move-line visuals in step each frame. The selection marker, the move
 * marker and the selection fields are shared by every handler, so any of them can move or hide
 * what another one showed.
 */
using System.Collections.Generic;
using UnityEngine;

using Game.Config;
using Game.Event;
using Game.UI;
using Summoner;

namespace Game.Battle
{
    public class BattleInputController : Controller
    {
        /// <summary>
        /// Player-side ship picked by a tap. OnSelectShip only stores a ShipController here, which
        /// Update and SwitchToFollowMode rely on when they cast it.
        /// </summary>
        protected IUnitController selectShip = null;
        /// <summary>
        /// Team-1 unit marked as the fleet's converge target. A second tap on the same unit clears
        /// it.
        /// </summary>
        protected IUnitController targetShip = null;
        protected IUnitController leaderShip = null;
        /// <summary>
        /// Selection marker, loaded once and then reparented onto whichever unit was last selected
        /// or targeted. Both ship selection and target marking use this one object.
        /// </summary>
        protected GameObject selectFx = null;
        protected GameObject rangeFx = null;
        protected GameObject targetFx = null;
        protected BattleMediator mediator = null;
        protected GameObject moveLine = null;

        /// <summary>
        /// Backing field for IsUseSkill. Write it through the property so the camera's move
        /// inversion stays in step with it.
        /// </summary>
        protected bool isUseSkill = false;
        protected ISkill selectSkill = null;
        protected IUnitController skillTarget = null;
        protected Vector2 skillDir = Vector2.zero;

        /// <summary>
        /// Last screen position seen while aiming. OnUnitRemoved reuses it to re-aim when the
        /// current target disappears.
        /// </summary>
        protected Vector2 fingerPos = Vector2.zero;
        /// <summary>
        /// Last water hit from single-target aiming. AdjustRangeDir points the range at it when no
        /// target was found.
        /// </summary>
        protected Vector3 hitPos = Vector3.zero;

        /// <summary>
        /// Tracks whether the tap and swipe handlers are subscribed, so UnRegisterTouchHandler does
        /// not remove what was never added.
        /// </summary>
        protected bool isRegisterTouch = false;
        protected bool isFreezeMove = false;

        private bool isAuto = false;

        /// <summary>
        /// Unit whose horizon lines are shown now. SetHorizon hides them on this unit before it
        /// moves to another.
        /// </summary>
        protected IUnitController show_horizon_ship = null;

        /// <summary>
        /// Set by the LockInput event. While true, OnSwipeStart ignores the start of every swipe.
        /// </summary>
        protected bool LockInput = false;

        /// <summary>
        /// 进入战斗输入控制
        /// </summary>
        public override void Enter(IMediator m)
        {
            // The base Enter runs first. The mediator is taken from the argument, and if it is not
            // a BattleMediator it ends up null, which the converge and move calls depend on.
            base.Enter(m);

            mediator = m as BattleMediator;
            EventCenter.Instance.RegisterListener(EnumEventType.ShipBorn, ShipBornListener);
            EventCenter.Instance.RegisterListener(EnumEventType.ShipRemove, OnUnitRemoved);
            EventCenter.Instance.RegisterListener(EnumEventType.FreezeMove, OnFreezeMove);
            EventCenter.Instance.RegisterListener(EnumEventType.FreezeBattleInput, OnBossSpawn);
            EventCenter.Instance.RegisterListener(Game.Event.EnumEventType.BattleFreezeDrag, FreezeDragInput);
            EventCenter.Instance.RegisterListener(EnumEventType.BattleCameraMode, FirstPerson);
            EventCenter.Instance.RegisterListener(EnumEventType.BattleShipRange, ShowShipRangeEvent);
            EventCenter.Instance.RegisterListener(EnumEventType.BattleMoveFree, MoveFleetHandler);
            EventCenter.Instance.RegisterListener(Game.Event.EnumEventType.LockInput, SetLockInput);
            // The swipe-end handler is added apart from RegisterTouchHandler, so a pending skill
            // can still be released when taps and swipe starts are switched off by
            // FreezeBattleInput or BattleFreezeDrag.
            RegisterTouchHandler();
            InputManager.Instance.swipeEndEvent += OnSwipeEnd;

            EventCenter.Instance.SendEvent(EnumEventType.LockFuanction);
        }

        protected void SetLockInput(GameEvent ev)
        {
            // The event parameter must be a boxed bool, or the cast throws.
            LockInput = (bool)ev.Param;
            if (LockInput)
            {
                Debug.LogError("锁定触屏成功");
            }
            else
            {
                Debug.LogError("解锁触屏成功");
            }
        }

        /// <summary>
        /// BOSS出现时不能再触发单击和拖拽
        /// </summary>
        /// <param name="ev"></param>
        protected void OnBossSpawn(GameEvent ev)
        {
            // True removes the tap and swipe handlers, and false adds them again. The swipe-end
            // handler is left in place either way.
            bool param = (bool)ev.Param;
            if (param)
            {
                UnRegisterTouchHandler();
            }
            else
            {
                RegisterTouchHandler();
            }
        }

        protected void FreezeDragInput(GameEvent ev)
        {
            // Only the swipe start and swipe move handlers are toggled here. Taps and the swipe
            // end keep working while dragging is frozen.
            bool param = (bool)ev.Param;
            if (param)
            {
                InputManager.Instance.swipeStartEvent -= OnSwipeStart;
                InputManager.Instance.swipeEvent -= OnSwipe;
            }
            else
            {
                InputManager.Instance.swipeStartEvent += OnSwipeStart;
                InputManager.Instance.swipeEvent += OnSwipe;
            }
        }

        /// <summary>
        /// 单击拖放
        /// </summary>
        protected void RegisterTouchHandler()
        {
            InputManager.Instance.simpleTapEvent += OnClick;
            InputManager.Instance.swipeStartEvent += OnSwipeStart;
            InputManager.Instance.swipeEvent += OnSwipe;

            // Each call adds one more subscription of each handler, so callers pair it with
            // UnRegisterTouchHandler.
            isRegisterTouch = true;
        }

        protected void UnRegisterTouchHandler()
        {
            if (!isRegisterTouch)
            {
                return;
            }

            InputManager.Instance.simpleTapEvent -= OnClick;
            InputManager.Instance.swipeStartEvent -= OnSwipeStart;
            InputManager.Instance.swipeEvent -= OnSwipe;

            isRegisterTouch = false;
        }

        protected void ShipBornListener(GameEvent mEvent)
        {
            // The parameter may be a list of units or a single unit. Only team-0 ShipControllers
            // get OnUnitPathComplete hooked to reachTarget, so the move marker hides when the
            // selected player ship arrives.
            List<IUnitController> ships = mEvent.Param as List<IUnitController>;
            if (ships != null)
            {
                for (int i = 0; i < ships.Count; i++)
                {
                    // A unit in the list that is not a ShipController ends the whole loop, not
                    // just that entry.
                    if (!(ships[i] is ShipController))
                        return;
                    var ctrl = ships[i] as ShipController;
                    if (ctrl.TeamID == 0)
                        ctrl.reachTarget += OnUnitPathComplete;
                }
            }
            else
            {
                IUnitController ship = mEvent.Param as IUnitController;
                if (!(ship is ShipController))
                    return;
                var ctrl = ship as ShipController;
                if (ctrl.TeamID == 0)
                    ctrl.reachTarget += OnUnitPathComplete;
            }
        }

        /// <summary>
        /// 单击的Event
        /// </summary>
        /// <param name="gesture"></param>
        protected void OnClick(Gesture gesture)
        {
            //第一人称视角不会有点击事件，UI完全隐藏了
            if (IsFirstPerson || !Game.UI.UIBase<BattleUI>.Instance.IsCardShown)
            {
                return;
            }
            // 点击UI没有效果
            if (InputManager.Instance.IsTouchOnUI)
                return;

            // 非点击状态不触发
            if (!BattleTool.Controller.IsCanOperator)
                return;

            // Casts a ray from the tap position against the ShipTrigger and Water layers only. The
            // mask ORs one bit per layer: if ShipTrigger were layer 8 and Water layer 4, the mask
            // would be 256 | 16 = 272.
            Ray ray = CameraController.Instance.MainCamera.ScreenPointToRay(gesture.position);
            RaycastHit hit;
            int mask = 0;
            mask |= 1 << LayerMask.NameToLayer("ShipTrigger");
            mask |= 1 << LayerMask.NameToLayer("Water");
            if (Physics.Raycast(ray, out hit, 1e9f, mask))
            {
                // The collider hit sits under the unit's transform, so the lookup uses its parent.
                // A water hit gives null, which leads to a fleet move.
                IUnitController unitCtrl = BattleTool.Controller.GetUnitByTransform(hit.transform.parent);
                if (unitCtrl != null)
                {
                    // Team 1 is treated as the enemy. Tapping a new enemy marks it as the converge
                    // target if the mediator allows it, and tapping the same enemy again clears
                    // the mark. A tap on any other team selects that ship.
                    if (unitCtrl.TeamID == 1)
                    {
                        //第一次点击
                        if (targetShip == null || targetShip != unitCtrl)
                        {
                            if (CanSetConverge())
                            {
                                OnSelectConvergeTarget(unitCtrl);
                            }
                        }
                        //第二次点击同一艘船
                        else if (targetShip != null)
                        {
                            OnUnselectConvergeTarget(unitCtrl);
                        }
                    }
                    else
                    {
                        //第一次点击
                        if (selectShip == null || selectShip != unitCtrl)
                        {
                            OnSelectShip(unitCtrl);
                        }
                    }
                }
                else
                {
                    MoveFleet(gesture.position);
                }
                // Runs for every raycast hit, including water. A null unit here just hides the
                // previous unit's horizon lines.
                SetHorizon(unitCtrl);
            }
        }

        /// <summary>
        /// 显示船的红绿线
        /// </summary>
        /// <param name="select_ship"></param>
        private void SetHorizon(IUnitController select_ship)
        {
            if (show_horizon_ship != null)
            {
                ((UnitControllerBase)show_horizon_ship).HideHorizon();
            }
            show_horizon_ship = select_ship;
            if (show_horizon_ship != null)
            {
                // Only team 1 shows enemy-coloured lines. Team 0 and any other team fall through
                // with false.
                bool is_enemy = false;
                switch (show_horizon_ship.TeamID)
                {
                    case 0:
                        break;
                    case 1:
                        is_enemy = true;
                        break;
                }
                ((UnitControllerBase)show_horizon_ship).ShowHorizon(is_enemy);
            }
        }

        /// <summary>
        /// 拖拽开始
        /// </summary>
        /// <param name="gesture"></param>
        protected void OnSwipeStart(Gesture gesture)
        {
            // Outside skill mode, a swipe pans the camera unless it starts on UI. In skill mode,
            // the camera either locks onto the caster (for skills not used on enemies) or is
            // released, and aiming starts at the touch point.
            if (LockInput) return;
            
            else if (!IsUseSkill)
            {
                CameraController.Instance.FocusTarget = null;
                if (InputManager.Instance.IsTouchOnUI)
                {
                    CameraController.Instance.IsAllowMove = false;
                }
                else
                {
                    CameraController.Instance.IsAllowMove = true;
                }
            }
            else
            {
                if (selectSkill != null && !selectSkill.IsUseOnEnemy)
                {
                    CameraController.Instance.FocusTarget = selectSkill.Controller.UnitTransform;
                    CameraController.Instance.IsAllowMove = false;
                }
                else
                {
                    CameraController.Instance.FocusTarget = null;
                }
                fingerPos = gesture.position;
                // Resets the temp-target timer so the first broadcast from MoveSkillRange waits
                // the full 0.2 seconds from this touch.
                selectSkill.TargetEffectTime = 0;
                MoveSkillRange(gesture.position);
            }
        }

        /// <summary>
        /// 选中目标舰船
        /// </summary>
        public virtual void OnSelectConvergeTarget(IUnitController unit)
        {
            // Tapping the current target again is a no-op here. Otherwise the previous target is
            // cancelled through the mediator before the new one is stored.
            if (targetShip == unit)
            {
                return;
            }
            if (targetShip != unit)
            {
                if (targetShip != null)
                {
                    OnUnselectConvergeTarget(targetShip);
                }
                targetShip = unit;
            }

            // In first-person mode the target is stored, but the mediator is not told and no
            // marker is shown.
            if (IsFirstPerson)
                return;

            // The move marker and the move line are hidden, and the shared selection marker moves
            // onto the new target.
            HideTargetEffect();
            mediator.SetConvergeTarget(unit);
            ShowSelelctEffect(unit as UnitControllerBase);
        }

        /// <summary>
        /// 取消目标舰船的选中
        /// </summary>
        public virtual void OnUnselectConvergeTarget(IUnitController unit)
        {
            if (unit == null)
                return;

            // The mediator is told to cancel the given unit. targetShip is then cleared even if it
            // held a different unit.
            mediator.CancelConvergeTarget(unit);
            if (targetShip != null)
            {
                targetShip = null;
            }
            
            // Also hides the move marker and move line through HideTargetEffect.
            HideSelectEffect();
        }

        /// <summary>
        /// 取消目标舰船的选中
        /// </summary>
        public void OnUnselectConvergeTarget()
        {
            // Does nothing unless a target is stored. Otherwise it cancels it through the
            // mediator, hides the markers and clears the field.
            if (targetShip != null)
            {
                mediator.CancelConvergeTarget(targetShip);
                HideSelectEffect();
                targetShip = null;
            }
        }

        /// <summary>
        /// 该指挥官是否允许选择目标
        /// </summary>
        /// <returns></returns>
        public bool CanSetConverge()
        {
            return mediator.CanSetConvergeTarget();
        }

        /// <summary>
        /// 选择船
        /// </summary>
        /// <param name="unit"></param>
        public virtual void OnSelectShip(IUnitController unit)
        {
            // The checks run in order: the same ship, first-person mode, then a non-ship unit.
            // Each one leaves the selection unchanged.
            if (selectShip == unit)
            {
                return;
            }

            if (IsFirstPerson)
                return;

            if (!(unit is ShipController))
                return;

            selectShip = unit;
            // The camera focuses on the new ship, the mediator and ShipSelect listeners are told,
            // and the shared marker moves onto it.
            CameraController.Instance.FocusTarget = selectShip.UnitTransform;

            mediator.SetSelectShip(unit);
            EventCenter.Instance.SendEvent(EnumEventType.ShipSelect, selectShip);

            ShowSelelctEffect(selectShip as UnitControllerBase);
        }
        /// <summary>
        /// 获取当前选中舰船
        /// </summary>
        /// <returns></returns>
        public IUnitController CurSelectShip()
        {
            return selectShip;
        }

        /// <summary>
        /// 取消选择船
        /// </summary>
        public void OnCancelSelectShip()
        {
            // Clears the selection and the camera focus. The mediator is not called here.
            selectShip = null;            
            CameraController.Instance.FocusTarget = null;   

            HideSelectEffect();
        }

        private void OnFreezeMove(GameEvent mEvent)
        {
            // The event parameter must be a boxed bool. While it is true, MoveFleet returns at
            // once, for both taps and BattleMoveFree events.
            isFreezeMove = (bool)mEvent.Param;

            if (isFreezeMove)
            {
                Debug.LogError("锁定移动成功");
            }
            else
            {
                Debug.LogError("解锁移动成功");
            }
        }

        protected void OnSwipe(Gesture gesture)
        {
            if (IsUseSkill)
            {
                // Each finger move while aiming updates the stored position and re-aims through
                // MoveSkillRange.
                fingerPos = gesture.position;
                MoveSkillRange(gesture.position);
            }
        }

        protected void OnSwipeEnd(Gesture gesture)
        {
            if (IsUseSkill)
            {
                // Aims one last time at the release point, then sends OnSkillHasTempTarget with a
                // null parameter.
                fingerPos = gesture.position;
                MoveSkillRange(gesture.position);
                EventCenter.Instance.SendEvent(EnumEventType.OnSkillHasTempTarget, null, 0f);
                // Checked again because MoveSkillRange turns skill mode off when there is no skill
                // or the caster has no HP left. In that case the skill is not used, but
                // OnCancelSkill still runs.
                if (IsUseSkill)
                    selectSkill.Use();
                OnCancelSkill();
            }
        }

        protected void MoveFleetHandler(GameEvent mEvent)
        {
            // BattleMoveFree orders from elsewhere carry a screen position as a Vector2 and go
            // through the same checks as a water tap.
            if (mEvent.Param != null && mEvent.Param is Vector2)
            {
                MoveFleet((Vector2)mEvent.Param);
            }
        }

        /// <summary>
        /// 舰队移动
        /// </summary>
        /// <param name="position"></param>
        protected void MoveFleet(Vector2 position)
        {
            // Returns without effect when moving is frozen, when the player has no ships, or when
            // operating is not allowed.
            if (isFreezeMove) return;
            if (!BattleTool.Controller.DoesPlayerHaveShips()) return;
            // 非点击状态不触发
            if (!BattleTool.Controller.IsCanOperator)
                return;

            Ray ray = CameraController.Instance.MainCamera.ScreenPointToRay(position);
            RaycastHit hit;
            // Only the Water layer is hit, so units in the way do not block the order.
            if (Physics.Raycast(ray, out hit, 1e9f, 1 << LayerMask.NameToLayer("Water")))
            {
                Vector3 pos = hit.point;
                // The field is a box centred on the origin. x is checked against FieldLimit.x and
                // world z against FieldLimit.y. With FieldLimit (50, 30), a hit at (40, 0, -35)
                // fails the z check and shows the out-of-bounds tip.
                if (pos.x >= -BattleTool.Controller.FieldLimit.x && pos.x <= BattleTool.Controller.FieldLimit.x
                    && pos.z >= -BattleTool.Controller.FieldLimit.y && pos.z <= BattleTool.Controller.FieldLimit.y)
                {
                    UnityEngine.AI.NavMeshHit mHit;
                    // Looks for a NavMesh point within 1 unit of the hit. The marker is drawn at
                    // the raw hit point, but the fleet is sent to the sampled point.
                    if (UnityEngine.AI.NavMesh.SamplePosition(hit.point, out mHit, 1f, UnityEngine.AI.NavMesh.AllAreas))
                    {
                        ShowTargetEffect(hit.point);
                        OnMoveFleet(mHit.position);
                    }
                    else
                    {
                        HideTargetEffect();

                        // With no NavMesh point nearby, the marker is hidden and a translated tip
                        // is shown, looked up by its numeric id, if that entry exists.
                        Game.Config.TranslationConfig config = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11022062);
                        if (config != null)
                        {
                            Game.UI.UIBase<ShowTipsUI>.Instance.ShowTips(config.text, 1);
                        }
                    }
                }
                else
                {
                    HideTargetEffect();

                    Game.Config.TranslationConfig config = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11022061);
                    if (config != null)
                    {
                        Game.UI.UIBase<ShowTipsUI>.Instance.ShowTips(config.text, 1);
                    }
                }
            }
        }

        protected bool IsUseSkill
        {
            get
            {
                return isUseSkill;
            }
            set
            {
                // The camera's move inversion is switched on exactly while skill mode is on.
                CameraController.Instance.SetMoveInverse(value);
                isUseSkill = value;
            }
        }

        protected virtual void OnMoveFleet(Vector3 point)
        {
            // The mediator receives a callback that hides the move marker and move line when it
            // calls it.
            mediator.SetFleetMovePosition(point, () =>
            {
                HideTargetEffect();
            });
        }

        protected void MoveSkillRange(Vector2 pos)
        {
            if (selectSkill == null)
            {
                IsUseSkill = false;
                return;
            }
            // A dead caster closes the skill through SkillClose and leaves skill mode. The time
            // scale is not changed on this path.
            if (selectSkill.Controller.CurrentHp <= 0)
            {
                EventCenter.Instance.SendEvent(EnumEventType.SkillClose, this.selectSkill);
                IsUseSkill = false;
                return;
            }
            // The timer builds up with each aim call. When the skill is a lock skill and 0.2
            // seconds have passed, the timer resets and the current temp targets are broadcast, if
            // the list is not null.
            selectSkill.TargetEffectTime += TimeManager.DeltaTime;
            if (selectSkill.IsLock() && selectSkill.TargetEffectTime >= 0.2f)
            {
                selectSkill.TargetEffectTime = 0;
                List<IUnitController> list = selectSkill.GetTempTargets(); 
                if (list != null)
                {
                    EventCenter.Instance.SendEvent(EnumEventType.OnSkillHasTempTarget, list);
                }
            }
            // All and None range types need no aiming, so they return before the time scale is
            // changed.
            if (selectSkill.RangeType == EnumSkillRangeType.All || selectSkill.RangeType == EnumSkillRangeType.None)
            {
                return;
            }
            else if (selectSkill.RangeType == EnumSkillRangeType.Single)
            {
                skillTarget = null;

                List<IUnitController> targetList = null;
                if (selectSkill.IsUseOnEnemy)
                {
                    // Enemy or ally candidates are chosen by the caster's team, according to
                    // IsUseOnEnemy.
                    targetList = BattleTool.Controller.GetEnemyList(selectSkill.Controller.TeamID);
                }
                else
                {
                    targetList = BattleTool.Controller.GetAllyList(selectSkill.Controller.TeamID);
                }

                Ray ray = CameraController.Instance.MainCamera.ScreenPointToRay(pos);
                Vector2 hitPoint = Vector2.zero;
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit, 1e9f, 1 << LayerMask.NameToLayer("Water")))
                {
                    hitPos = hit.point;
                    hitPoint = new Vector2(hit.point.x, hit.point.z);
                }
                else
                {
                    // If the ray misses the water, the caster's own position is used as the aim
                    // point, which favours the nearest unit to the caster.
                    hitPoint = selectSkill.Controller.Position2D;
                }


                float dis = float.PositiveInfinity;
                for (int i = 0; i < targetList.Count; i++)
                {
                    IUnitController target = targetList[i];
                    if (target == selectSkill.Controller)
                        continue;
                    if (target.CurrentHp <= 0)
                        continue;
                    var target2D = target.Position2D;
	                var p2D = selectSkill.Controller.Position2D;
	                float mDis = Vector2.SqrMagnitude(target2D - p2D);
                    // Squared distances avoid square roots. With RangeLimit 10 the bound is 100,
                    // so a target offset (6, 8) from the caster has 100, is not greater, and stays
                    // in.
                    if (mDis > (selectSkill.RangeLimit * selectSkill.RangeLimit))
                        continue;

                    // The candidate closest to the aim point wins. If none is in range, AimTarget
                    // becomes null.
                    float disToFinger = Vector2.SqrMagnitude(target2D - hitPoint);
                    if (disToFinger < dis)
                    {
                        skillTarget = target;
                        dis = disToFinger;
                    }
                }
                selectSkill.AimTarget = skillTarget;
            }
            else if (selectSkill.RangeType == EnumSkillRangeType.FreeCircle || selectSkill.RangeType == EnumSkillRangeType.FreeRect)
            {
                CameraController.Instance.FocusTarget = null;
                
                Ray ray = CameraController.Instance.MainCamera.ScreenPointToRay(pos);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit, 1e9f, 1 << LayerMask.NameToLayer("Water")))
                {
                    Vector3 newPoint = Vector3.zero;
                    // The aim point is clamped to a sphere of radius RangeLimit around the caster.
                    // A caster at the origin with limit 10 and a hit at (20, 0, 0) places the
                    // skill at (10, 0, 0).
                    float spot = Vector3.Magnitude(hit.point - selectSkill.Controller.Position);
                    if (spot > selectSkill.RangeLimit)
                    {
                        Vector3 normal = (hit.point - selectSkill.Controller.Position).normalized;
                        newPoint = selectSkill.Controller.Position + normal * selectSkill.RangeLimit;
                    }
                    else
                    {
                        newPoint = hit.point;
                    }
                    SkillManager.Instance.SetSkillPos(selectSkill, newPoint);

                    if (selectSkill.RangeType == EnumSkillRangeType.FreeRect)
                    {
                        // A rect range is turned toward the unclamped hit point, so its facing
                        // follows the finger even past the limit.
                        Vector3 dir = hit.point - selectSkill.Controller.Position;
                        SkillManager.Instance.RotateSkillRangeOnly(selectSkill, dir);
                    }
                }
            }
            else
            {
                Ray ray = CameraController.Instance.MainCamera.ScreenPointToRay(pos);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit, 1e9f, 1 << LayerMask.NameToLayer("Water")))
                {
                    // Every other range type is only turned toward the finger. The direction is
                    // kept flattened in skillDir.
                    Vector3 dir = hit.point - selectSkill.Controller.Position;

                    SkillManager.Instance.RotateSkillRange(selectSkill, dir);
                    skillDir = new Vector2(dir.x, dir.z);
                }
            }

            // Aiming slows the game to the configured ConstSkilltimeSpeed scale on every aim call
            // that reaches here. OnCancelSkill puts it back to 1.
            float scale = DataCenter.Instance.GetConfigData<Game.Config.ConstConfig>("ConstSkilltimeSpeed").value;
            TimeManager.Instance.SetTimeScale(scale);
        }

        /// <summary>
        /// 取消技能的选择
        /// </summary>
        protected void OnCancelSkill()
        {
            // Leaves skill mode, resets the camera, restores the 0.5 camera speed that UseSkill
            // lowered, and focuses the camera back on the caster before dropping the skill.
            IsUseSkill = false;
            CameraController.Instance.SetOrigPos();
            CameraController.Instance.cameraSpeed = 0.5f;

            CameraController.Instance.FocusTarget = selectSkill.Controller.UnitTransform;

            selectSkill = null;
            skillTarget = null;
            TimeManager.Instance.SetTimeScale(1);
        }
        /// <summary>
        /// 更新
        /// </summary>
        public override void Update()
        {
            base.Update();

            // The single-target range visual is re-pointed every frame, because its target or the
            // caster can move between gestures.
            AdjustRangeDir();

            if (selectShip != null)
            {
                var ctrl = selectShip as ShipController;
                // The move line is only adjusted when the ship's AssignPoint y is not -999.
                if (ctrl.AssignPoint.y != -999)
                {
                    AdjustMoveLine(ctrl.AssignPoint);
                }
            }
        }

        public bool IsFirstPerson = false;
        System.Action firstPersonCB;
        public void FirstPerson(GameEvent mEvent)
        {
            // The parameter carries the mode and a callback. SwitchToFollowMode calls the callback
            // once and then clears it.
            var param = (BattleUI.FirstPersonParam) mEvent.Param;
            firstPersonCB = param.callBack;
            SwitchToFollowMode(param.toFirstPerson);
        }

        void ShowShipRangeEvent(GameEvent evt)
        {
            var param = (bool)evt.Param;
        }

        /// <summary>
        /// 切成主体控制跟随镜头
        /// </summary>
        void SwitchToFollowMode(bool isfollow)
        {
            IsFirstPerson = isfollow;
            if (isfollow)
            {
                // The player's auto-battle setting is saved, then auto-battle is forced on while
                // following. Leaving the mode restores the saved value.
                isAuto = BattleController.AutoBattle;

                // Aims at the team-1 leader when IsEnemyFormationExist(0) is true. Otherwise the
                // direction stays at the world origin.
                var dir = Vector3.zero;
                if (BattleTool.Controller.IsEnemyFormationExist(0))
                    dir = BattleTool.Controller.GetLeader(1).UnitTransform.position;

                BattleController.AutoBattle = true;
                var angle = Vector3.Angle(CameraController.Instance.MainCamera.transform.forward,
                    dir - CameraController.Instance.MainCamera.transform.position);
                // The up part of forward × to-target gives the side. It is positive when the
                // target is to the camera's right in Unity's left-handed axes, so the sign is +1
                // on the right and -1 on the left.
                var sign = Mathf.Sign(Vector3.Dot(Vector3.up, Vector3.Cross(
                    CameraController.Instance.MainCamera.transform.forward,
                    dir - CameraController.Instance.MainCamera.transform.position)));
                ((ShipController)selectShip).IsFollowed = true;
                // Vector3.Angle is from 0 to 180, so angle * sign + 180 falls between 0 and 360,
                // and % 360 maps 360 to 0. An angle of 30 on the left gives (-30 + 180) % 360 =
                // 150, and 170 on the right gives 350.
                CameraController.Instance.SetTargetAngle((angle * sign + 180) % 360);
                //使物体为当前相机中心
                CameraController.Instance.FollowTarget = selectShip.UnitTransform;

            }
            else
            {
                // On exit, the follow flag is cleared only when a ship is still selected, while
                // the camera's follow target is always released.
                BattleController.AutoBattle = isAuto;
                if (selectShip != null)
                    ((ShipController)selectShip).IsFollowed = false;
                if (CameraController.Instance.FollowTarget != null)
                {
                    CameraController.Instance.FollowTarget = null;
                }
            }
            // The callback is invoked once, whichever way the mode changed, and then cleared so a
            // later switch does not invoke it again.
            if (firstPersonCB != null)
            {
                firstPersonCB();
                firstPersonCB = null;
            }
        }


        /// <summary>
        /// 调整移动线位置
        /// </summary>
        protected void AdjustMoveLine(Vector3 pos)
        {
            // The line is only updated while it exists and is active. It is turned to face from
            // the ship to pos, stretched on z to the distance, and placed at the midpoint. A ship
            // at the origin with pos (0, 0, 10) gives z-scale 10 at (0, 0, 5).
            if (moveLine != null && moveLine.activeSelf)
            {
                Vector3 targetDir = pos - selectShip.UnitTransform.position;
                Quaternion q = Quaternion.LookRotation(targetDir);

                moveLine.transform.rotation = q;
                moveLine.transform.localScale = new Vector3(1u, 1u, Vector3.Magnitude(targetDir));
                moveLine.transform.position = (pos + selectShip.UnitTransform.position) / 2u;
            }
        }

        /// <summary>
        /// 退出战斗输入控制
        /// </summary>
        public override void Exit()
        {
            // The base Exit runs first. Then the same gesture handlers and events added in Enter
            // are removed, so a later Enter does not add them twice.
            base.Exit();

            UnRegisterTouchHandler();

            InputManager.Instance.swipeEndEvent -= OnSwipeEnd;

            EventCenter.Instance.UnRegisterListener(EnumEventType.ShipRemove, OnUnitRemoved);
            EventCenter.Instance.UnRegisterListener(EnumEventType.ShipBorn, ShipBornListener);
            EventCenter.Instance.UnRegisterListener(EnumEventType.FreezeMove, OnFreezeMove);
            EventCenter.Instance.UnRegisterListener(EnumEventType.FreezeBattleInput, OnBossSpawn);
            EventCenter.Instance.UnRegisterListener(Game.Event.EnumEventType.BattleFreezeDrag, FreezeDragInput);
            EventCenter.Instance.UnRegisterListener(EnumEventType.BattleCameraMode, FirstPerson);
            EventCenter.Instance.UnRegisterListener(EnumEventType.BattleShipRange, ShowShipRangeEvent);
            EventCenter.Instance.UnRegisterListener(EnumEventType.BattleMoveFree, MoveFleetHandler);
            EventCenter.Instance.UnRegisterListener(Game.Event.EnumEventType.LockInput, SetLockInput);

            // Selection, skill and camera-mode state are reset, and the effect references are
            // dropped.
            selectShip = null;
            selectSkill = null;
            IsUseSkill = false;
            skillTarget = null;
            selectFx = null;
            targetFx = null;
            moveLine = null;
            firstPersonCB = null;
            IsFirstPerson = false;
            CameraController.Instance.SetMoveInverse(false);
        }

        /// <summary>
        /// 显示选中反馈特效
        /// </summary>
        public void ShowSelelctEffect(UnitControllerBase unit)
        {
            // 点击我方单位特效
            if (selectFx == null)
            {

                // The marker is loaded only the first time it is needed. Later calls reuse it and
                // reparent it onto the new unit at zero offset.
                selectFx = AssetManager.LoadGameObjectSync("fx_ship_selected");
            }
            selectFx.SetActive(true);
            selectFx.transform.SetParent(unit.UnitTransform);
            selectFx.transform.localPosition = Vector3.zero;
            selectFx.transform.localScale = Vector3.one;

            // Removing before adding keeps exactly one onDeath subscription per unit, even after
            // repeated selections.
            unit.onDeath -= OnUnitDeath;
            unit.onDeath += OnUnitDeath;
        }

        void OnUnitDeath(IUnitController unit)
        {
            // The marker is detached and hidden only if it is still on the dying unit. After that
            // the unit's onDeath is unhooked.
            if (selectFx != null && selectFx.transform.parent == unit.UnitTransform)
            {
                selectFx.transform.SetParent(null);
                selectFx.SetActive(false);
            }
            (unit as UnitControllerBase).onDeath -= OnUnitDeath;
        }

        /// <summary>
        /// 隐藏选中反馈
        /// </summary>
        public void HideSelectEffect()
        {
            if (selectFx != null)
            {
                selectFx.SetActive(false);
            }
            // Also hides the move marker and move line.
            HideTargetEffect();
        }

        /// <summary>
        /// 隐藏位置反馈
        /// </summary>
        public void HideTargetEffect()
        {
            if (targetFx != null)
            {
                targetFx.SetActive(false);
            }

            if (moveLine != null)
            {
                moveLine.SetActive(false);
            }
        }

        /// <summary>
        /// 使用技能
        /// </summary>
        public virtual void UseSkill(ISkill skill)
        {
            // Skill mode turns on even for a null skill. The next MoveSkillRange call then turns
            // it off again.
            IsUseSkill = true;
            selectSkill = skill;
            if (skill != null)
                skill.AimTarget = null;

            CameraController.Instance.SetOrigPos();
            // The camera slows to 0.3 while aiming. Every range type except All is launched in its
            // aiming state here.
            CameraController.Instance.cameraSpeed = 0.3f;

            if (skill != null && skill.RangeType != EnumSkillRangeType.All)
            {
                selectSkill.LaunchSkill(false);
            }
        }

        /// <summary>
        /// 显示位置反馈
        /// </summary>
        public void ShowTargetEffect(Vector3 pos)
        {
            if (targetFx == null)
            {
                // The move marker is loaded once with a unit scale and then moved to each new
                // order point.
                targetFx = AssetManager.LoadGameObjectSync("fx_ship_move");
                targetFx.transform.localScale = Vector3.one;
            }
            targetFx.SetActive(true);
            targetFx.transform.position = pos;
        }

        protected void OnUnitPathComplete(IUnitController ship)
        {
            // Only the selected ship's arrival hides the marker. Other team-0 ships reaching their
            // targets leave it shown.
            if (selectShip == ship)
                HideTargetEffect();
        }

        /// <summary>
        /// 取消选中的舰队
        /// </summary>
        /// <param name="mEvent"></param>
        protected void OnUnitRemoved(GameEvent mEvent)
        {
            // A removed unit that is the selected ship clears the selection.
            if ((IUnitController)mEvent.Param == selectShip)
            {
                OnCancelSelectShip();
            }

            // If the removed unit was the current single-target aim, aiming is run again at the
            // last finger position, which picks the next nearest target in range.
            if (selectSkill != null &&
                selectSkill.RangeType == EnumSkillRangeType.Single &&
                skillTarget == (mEvent.Param as IUnitController))
            {
                MoveSkillRange(fingerPos);
            }
        }

        protected void AdjustRangeDir()
        {
            if (selectSkill != null && selectSkill.RangeType == EnumSkillRangeType.Single)
            {
                Vector3 dir = Vector3.zero;
                // The range points at the aimed target, or at the last water hit when no target
                // was found.
                if (skillTarget != null)
                    dir = skillTarget.Position;
                else
                    dir = hitPos;

                SkillManager.Instance.RotateSkillRange(selectSkill, dir - selectSkill.Controller.Position);

                Transform lineObj = SkillManager.Instance.GetSkillRangeObj(selectSkill).transform.Find("Line");

                float mDis = 0;
                if (skillTarget != null)
                    mDis = Vector2.Distance(skillTarget.Position2D, selectSkill.Controller.Position2D);
                else
                    mDis = selectSkill.RangeLimit;

                // The Line child's y-scale follows the distance to the target, or RangeLimit when
                // there is none, as (distance - 4.9) * 0.145. A distance of 20 gives 15.1 * 0.145
                // = 2.1895.
                lineObj.localScale = new Vector3(lineObj.localScale.x, (mDis - 4.9f) * 0.145f, lineObj.localScale.z);
            }
        }
    }
}
