/*
 * Five battle states, Prepare first and therefore the default value.
 */
using UnityEngine;

public enum BattleStatus
{
    Prepare,
    AirWar,
    Battle,
    Pause,
    Result
}
