/*
 * Base for battle states whose GetTime override returns TimeManager's BattleTime.
 */
using UnityEngine;
using DG.Tweening;
using Game.Battle;
using Game.Event;

namespace Game.StateMachine {
  public abstract class BattleStateBase: StateBase {

    protected BattleStateBase(){
    }

    protected override float GetTime() {
      return TimeManager.Instance.BattleTime;
    }
  }
}
