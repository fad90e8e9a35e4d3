/*
 * Pooled command that, when executed, sends SpawnAllyFleet, triggers the plot for the stored story
 * id with the "Story" tag, and registers the stored callback with StoryManager. SetParam fills the
 * delay, story id and callback before use, and Recycle hands the object back to ObjectPool.
 */
using System;
using Game.Config;
using Game.Event;
using Game.Guide;
using Game.Plot;
using Game.Pool;
using Game.Story;

namespace Game.Command
{
    public class PlayStoryCommand : CommandBase, IManagedObj
    {
        private int storyId;
        private Action callBack;

        public PlayStoryCommand() : base()
        {

        }

        public override void Excute()
        {
            Singleton<EventCenter>.Instance.SendEvent(EnumEventType.SpawnAllyFleet);
            PlotTrigger.Instance.TriggerPlot(storyId, "Story");
            StoryManager.Instance.RegisterCallBack(callBack);

        }

        public void SetParam(float delayTime, int story, Action call)
        {
            this.DelayTime = delayTime;
            this.storyId = story;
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
