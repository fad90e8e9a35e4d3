/*
 * Base for timed commands: DelayTime, DurationTime and IsConstant carry the scheduling data the
 * command center reads, Excute must be supplied, and Exit and OnInterrupt do nothing unless
 * overridden.
 */
using UnityEngine;
using Game.Pool;

namespace Game.Command
{
    public abstract class CommandBase : ICommand
    {
        public float DelayTime
        {
            get;
            set;
        }
        public float DurationTime
        {
            get;
            set;
        }
        public bool IsConstant
        {
            get;
            set;
        }
        public abstract void Excute();
        public virtual void Exit()
        {
           
        }
        public virtual void OnInterrupt()
        { 
        
        }
    }
}
