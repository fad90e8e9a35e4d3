/*
 * Base for aircraft states: SetUnit casts the given controller to AircraftController and keeps it
 * for subclasses.
 */
using DG.Tweening;
using Game.StateMachine;
using UnityEngine;

namespace Game.Battle {
  public abstract class AirCraftUnitState: BattleStateBase {
    protected AircraftController mUnit;

    protected AirCraftUnitState(){
    }

    public void SetUnit(IUnitController unit){
      mUnit = (AircraftController)unit;
    }
  }
}
