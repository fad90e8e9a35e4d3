/*
 * Spawns a list of enemy ships through the raid controller after a delay and then calls its
 * DelayOnEnemySpawn; unlike the fleet version, a delay of 0 is used as given.
 */
using System.Collections.Generic;
using Game.Battle;
using Game.Config;
using Game.Pool;

namespace Game.Command
{
	public class SpwanShipsCommand:CommandBase,IManagedObj
	{

		private List<WarShipProfile>shipProfiles;
		private RaidController controller;

        public SpwanShipsCommand()
        {
        }

		public override void Excute ()
		{
			controller.SpwanEnemyShips(shipProfiles);
			controller.DelayOnEnemySpawn();
		}

		public void SetParam(List<WarShipProfile> shipProfiles, RaidController c, float delay = 0)
		{
			this.shipProfiles = shipProfiles;
			DelayTime = delay;
			controller = c;
		}

		public void Reset()
		{
			DelayTime = 0;
		}

		public void Recycle()
		{
			ObjectPool.Instance.Store(this);
		}
	}
}
