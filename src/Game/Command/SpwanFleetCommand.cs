/*
 * Spawns an enemy fleet formation through the battle controller after a delay, then calls its
 * DelayOnEnemySpawn. A delay of exactly 0 means the formation's own cdTime is used instead, e.g. a
 * cdTime of 5 gives a 5 s wait.
 */
using Game.Battle;
using Game.Config;
using Game.Pool;

namespace Game.Command
{
	public class SpwanFleetCommand:CommandBase,IManagedObj
	{
		private MonsterFormationConfig mConfig;
		private BattleController controller;

        public SpwanFleetCommand()
        {
        }

		public override void Excute ()
		{
			controller.SpwanEnemyFleet(mConfig);
			controller.DelayOnEnemySpawn();
		}

		public void SetParam(MonsterFormationConfig config,BattleController c, float delay = 0)
		{
			mConfig = config;
			if (delay == 0) {
                DelayTime = config.cdTime;
			}else{
				DelayTime = delay;
			}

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
