/*
 * A controller that adds nothing to the base Controller: Enter and Exit only call the base
 * implementations.
 */
using Game;
using Game.Config;
using Game.Event;
using Game.UI;
using UnityEngine;


/// <summary>
///技能测试
/// </summary>
public class SkillTestController : Controller
    {
        public SkillTestController()
        {
        }

        public override void Enter(IMediator mediator)
        {
            base.Enter(mediator);
        }



        public override void Exit()
        {
            base.Exit();
        }
    }
