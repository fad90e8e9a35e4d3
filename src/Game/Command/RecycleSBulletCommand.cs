/*
 * Removes a SkillBullet from the battle controller and stores it in the object pool after a delay.
 * The recycled flag makes this happen at most once. SetRecycled lets other code mark the bullet as
 * already handled, so Excute then does nothing. Reset clears the flag and the bullet for reuse.
 */
using Game.Battle;
using Game.Pool;
using UnityEngine;
namespace Game.Command
{
    public class RecycleSBulletCommand:CommandBase,IManagedObj
    {
        private SkillBullet bullet;
        private bool recycled;

        public RecycleSBulletCommand()
        {
        }

		public override void Excute ()
		{
            if (!recycled)
            {
                recycled = true;
                BattleTool.Controller.RemoveBullet(bullet);
                ObjectPool.Instance.Store(bullet);
            }
		}

        public void SetRecycled(){
            recycled = true;
        }

		public void SetParam(float recycleDelay,SkillBullet bullet){
            IsConstant = false;
            this.bullet = bullet;
            DelayTime = recycleDelay;
		}

		public void Reset ()
		{
            recycled = false;
            bullet = null;
		}

		public void Recycle ()
		{
			ObjectPool.Instance.Store(this);
		}
    }
}
