/*
 * Pooled command that stores a delay and an Action through SetParam and invokes that Action in
 * Excute; Recycle hands the object back to ObjectPool.
 */
using Game.Pool;
using System;

namespace Game.Command
{
    public class CallBackCommand : CommandBase, IManagedObj
    {
        private Action callBack;

        public CallBackCommand() : base()
        {
        }

        public override void Excute()
        {
            callBack();
        }

        public void SetParam(float delayTime, Action call)
        {
            this.DelayTime = delayTime;
            this.callBack = call;
        }

        public void Reset()            
        {
        }

        public void Recycle()
        {
            ObjectPool.Instance.Store(this);
        }
    }
}
