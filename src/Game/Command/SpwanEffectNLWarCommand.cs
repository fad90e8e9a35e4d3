/*
 * Shows a pooled effect by name at a given position and scale for a set time. Excute loads it
 * once, since fx stays set afterward. Recycle deletes the effect and clears the reference before
 * storing the command, so the next use loads a fresh one.
 */
using Game.Pool;
using UnityEngine;

namespace Game.Command
{
	public class SpwanEffectNLWarCommand:CommandBase,IManagedObj
	{
        string fxName;
        private Vector3 hitPos;
        private Vector3 scale;
        private GameObject fx;
  
        public SpwanEffectNLWarCommand()
        {
        }

        public override void Excute()
        {

            if (fx==null)
            {
                fx = Summoner.AssetManager.LoadGameObjectPooledSync(fxName);
                fx.transform.localScale = scale;
                // The position is applied as localPosition, relative to whatever parent the pooled
                // object has.
                fx.transform.localPosition = hitPos;
            }
        }

        public void SetParam(float delay, float duration, string fxName, Vector3 hitPos, Vector3 scale)
        {
            this.fxName = fxName;

            this.hitPos = hitPos;
            this.scale = scale;
            DelayTime = delay;
            DurationTime = duration;
            IsConstant = true;
        }


        public void Reset()
        {
		}

		public void Recycle ()
		{
            if (fx!=null)
            {
                Summoner.AssetManager.DeleteAsset(fx);
                fx = null;
            }

			ObjectPool.Instance.Store (this);
		}
	}
}
