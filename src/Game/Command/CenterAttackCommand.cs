/*
 * Drives a two-part attack visual built from child objects of the attacker's transform: a laser
 * beam and a marker, D_1, that sweeps across the victim's area. SetParam finds the children and
 * hides them. It then picks at random either a straight sweep through the victim or an arc around
 * the attacker. Excute shows both parts on its first call, moves the marker each frame, and hides
 * the beam in the last 0.25 s before DurationTime. Recycle hides the parts again.
 */
using System;
using Game.Battle;
using Game.Pool;
using UnityEngine;

namespace Game.Command
{
	public class CenterAttackCommand:CommandBase,IManagedObj
	{
        private static byte type_line = 1;
        private static byte type_arc = 2;
        /// <summary>
        /// Arc sweep rate factor: moveArc turns at three times this (75 degrees per second), and
        /// the arc starts 1.5 times this (37.5 degrees) back.
        /// </summary>
        private static float arcLineSpeed = 25;
        /// <summary>
        /// Length of the straight sweep; its two ends lie half of it, 20 units, from the victim on
        /// opposite sides.
        /// </summary>
        private static float lineDistance = 40;
        private IUnitController attacker;
        private byte type = 1;
        private float commandTime = 0;
        private Transform all;
        private Transform laserBeam;
        private Transform D_1;
        private Vector3 lineToV;
        private float lineMoveSpeed;
        private Vector3 arcLineCenter;

        public CenterAttackCommand()
        {
        }

		public override void Excute ()
		{
			// commandTime is zero only before the first frame's increment, so the parts are shown
			// once.
			if (commandTime == 0)
            {
                laserBeam.gameObject.SetActive(true);
                D_1.gameObject.SetActive(true);
            }

            // Movement stops together with the beam once the last 0.25 s begin.
            if (TimeManager.Instance.BattleTime >= DurationTime - 0.25f)
            {
                laserBeam.gameObject.SetActive(false);
            }
            else
            {
                if (type == type_line)
                {
                    moveLine();
                }
                else
                {
                    moveArc();
                }
                
            }
            commandTime += TimeManager.DeltaTime;
        }

		public void SetParam (float durationTime, IUnitController attacker,IUnitController victim )
		{
            this.attacker = attacker;
            commandTime = 0;
            IsConstant = true;
            Transform transform = attacker.UnitTransform.Find(attacker.UnitTransform.name);
            all = attacker.UnitTransform.Find(attacker.UnitTransform.name + "/all");
            laserBeam = attacker.UnitTransform.Find(attacker.UnitTransform.name + "/LaserBeam_Compound");
            D_1 = attacker.UnitTransform.Find(attacker.UnitTransform.name + "/D_1");
            DurationTime = durationTime;
            laserBeam.gameObject.SetActive(false);
            D_1.gameObject.SetActive(false);

            // Range(0, 2) on ints returns 0 or 1, giving each sweep type an even chance.
            int rand = UnityEngine.Random.Range(0, 2);
            if (rand == 0)
            {
                type = type_line;
                arcLineCenter = victim.UnitTransform.position;
                int randAngle1 = UnityEngine.Random.Range(0, 360);
                int randAngle2 = randAngle1 + 180;
                // A random angle and its opposite, e.g. 0 and 180 degrees around a victim at the
                // origin, give a start of (20, y, 0) and an end of (-20, y, 0).
                float startX = arcLineCenter.x + lineDistance / 2 * Mathf.Cos(randAngle1 * Mathf.Deg2Rad);
                float startZ = arcLineCenter.z + lineDistance / 2 * Mathf.Sin(randAngle1 * Mathf.Deg2Rad);
                float endX = arcLineCenter.x + lineDistance / 2 * Mathf.Cos(randAngle2 * Mathf.Deg2Rad);
                float endZ = arcLineCenter.z + lineDistance / 2 * Mathf.Sin(randAngle2 * Mathf.Deg2Rad);
                D_1.transform.position = new Vector3(startX, arcLineCenter.y, startZ);
                lineToV = new Vector3(endX, arcLineCenter.y, endZ);
                // Covers the full 40 units over the duration, e.g. 10 units per second for a 4 s
                // attack.
                lineMoveSpeed = lineDistance / DurationTime;
            }
            else
            {
                type = type_arc;
                arcLineCenter = attacker.UnitTransform.position;
                D_1.transform.position = new Vector3(victim.UnitTransform.position.x, victim.UnitTransform.position.y, victim.UnitTransform.position.z);
                // Places the marker on the victim and turns it 37.5 degrees backward around the
                // attacker's vertical axis, so the forward sweep at 75 degrees per second passes
                // over the victim after 0.5 s.
                D_1.transform.RotateAround(arcLineCenter, new Vector3(0, 1, 0), -arcLineSpeed * 1.5f);
            }
        }

        void moveArc()
        {
            D_1.transform.RotateAround(arcLineCenter, new Vector3(0, 1, 0), arcLineSpeed * 3f * TimeManager.DeltaTime);
        }

        void moveLine()
        {
            // Advances by Unity's Time.deltaTime and stops exactly at the end point.
            D_1.transform.position = Vector3.MoveTowards(D_1.transform.position, lineToV, lineMoveSpeed * Time.deltaTime);
        }

		public void Reset ()
		{
		}

		public void Recycle ()
		{
            all.Find("jiguang").gameObject.SetActive(false);
            laserBeam.gameObject.SetActive(false);
            D_1.gameObject.SetActive(false);
        }
	}
}
