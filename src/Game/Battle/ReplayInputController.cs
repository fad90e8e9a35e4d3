/*
 * Adds no behaviour of its own: it only reuses BattleInputController through a parameterless
 * constructor.
 */
using Game.Config;
using Game.Pool;
using Game.Event;
using Summoner;
using Game.UI;

namespace Game.Battle
{
    // 控制器
    public class ReplayInputController : BattleInputController
    {
        public ReplayInputController() : base()
        {
        }
    }
}
