/*
 * After DelayTime, lets a unit move again by calling ForbidMove(false); the unit given to SetParam
 * is expected to be a ShipController.
 */
using Game.Battle;
using Game.Pool;
using UnityEngine;
namespace Game.Command
{
	public class UnitMoveCommand:CommandBase,IManagedObj
	{
        private IUnitController mUnit;
        public UnitMoveCommand()
        {
        }

		public override void Excute ()
		{
			ShipController controller = mUnit as ShipController;
			controller.ForbidMove (false);
		}

		public void SetParam(float delayTime,IUnitController unit)
		{
			DelayTime = delayTime;
			mUnit = unit;
		}

		public void Reset ()
		{
			
		}

		public void Recycle ()
		{
			ObjectPool.Instance.Store (this);
		}
	}
}
