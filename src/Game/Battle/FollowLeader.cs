/*
 * Ship state that keeps a formation member at its assigned offset from the team leader, moving the
 * transform directly instead of using SetDestination. OnEnter fetches the leader; OnRun fetches it
 * again when it is missing, no longer a leader or dead, and removes the unit from the formation if
 * none is found. Follow waits half a second, then maps the offset from GetRelativeVector into
 * world space with the leader's axes, and turns and translates toward it.
 */
using Game.Battle;
using Game.Config;
using Game.Event;
using Game.StateMachine;
using UnityEngine;
using UnityEngine.AI;

namespace Game.Battle
{
    public class FollowLeader : ShipUnitState
    {
        private ShipController leader;
        /// <summary>
        /// start accumulates delta time and is never reset here, so the half-second delay happens
        /// once per instance.
        /// </summary>
        private float start = 0f;
        public FollowLeader()
        {
        }

        protected override void OnEnter()
        {
            leader = BattleTool.Controller.GetLeader(mUnit.TeamID);
        }

        protected override void OnExit()
        {

        }

        protected override void OnRun()
        {
            if (leader == null || !leader.IsLeader || leader.CurrentHp <= 0)
            {
                leader = BattleTool.Controller.GetLeader(mUnit.TeamID);
                if (leader == null)
                {
                    BattleTool.Controller.RemoveFromFormation(mUnit);
                }
            }

            if (leader != null)
            {
                Follow();
            }
        }

        private void Follow()
        {
            if (start < 0.5)
            {
                start += TimeManager.DeltaTime;
                return;
            }
            Vector3 assignPos = BattleTool.Controller.GetRelativeVector(leader, mUnit);
            Matrix4x4 matr = Matrix4x4.identity;
            CreateViewMatrix(ref matr, leader.UnitTransform.forward, Vector3.up, leader.UnitTransform.right, leader.Position);
            // The matrix columns are the leader's right, up, forward and position, so w = 1 turns
            // the local offset into a world point; e.g. offset (0,0,-10) lands 10 units behind the
            // leader.
            UnityEngine.Vector4 relativeVector = matr * new UnityEngine.Vector4(assignPos.x, assignPos.y, assignPos.z, 1f);
            Vector3 dir = (Vector3)relativeVector - mUnit.UnitTransform.position;
            float dis = Vector3.SqrMagnitude((Vector3)relativeVector - mUnit.Position);
            float forwardDis = Vector3.Dot(dir, mUnit.UnitTransform.forward);
            float slowDownRate = TimeManager.DeltaTime * 1f;
            // Squared distance clamped to 0.01..1.2 scales speed, so the unit slows only within
            // about 1.1 units of its slot.
            float speedRate = Mathf.Clamp(dis, 0.01f, 1.2f);
            // When the slot lies behind the unit, turning slows tenfold and speed halves; the unit
            // does not reverse.
            if (forwardDis < 0f)
            {
                slowDownRate /= 10f;
                speedRate /= 2f;
            }
            Quaternion rot = Quaternion.LookRotation(dir);
            mUnit.UnitTransform.rotation = Quaternion.Lerp(mUnit.UnitTransform.rotation, rot, slowDownRate);
            mUnit.UnitTransform.Translate(Vector3.forward * mUnit.SpeedLimit * TimeManager.DeltaTime * speedRate);
        }

        void CreateViewMatrix(ref Matrix4x4 viewMatrix, Vector3 look, Vector3 up, Vector3 right, Vector3 pos)
        {

            viewMatrix.m00 = right.x;
            viewMatrix.m10 = right.y;
            viewMatrix.m20 = right.z;

            viewMatrix.m30 = 0.0f;


            viewMatrix.m01 = up.x;
            viewMatrix.m11 = up.y;
            viewMatrix.m21 = up.z;
            viewMatrix.m31 = 0.0f;


            viewMatrix.m02 = look.x;
            viewMatrix.m12 = look.y;
            viewMatrix.m22 = look.z;
            viewMatrix.m32 = 0.0f;

            viewMatrix.m03 = pos.x;
            viewMatrix.m13 = pos.y;
            viewMatrix.m23 = pos.z;
            viewMatrix.m33 = 1f;
        }

        protected override bool IsUnderPreCondition()
        {
            if(mUnit.CurrentHp > 0 && mUnit.FormationID >= 0 && !mUnit.IsLeader)
            {
                return true;
            }
            return false;
        }
    }
}
