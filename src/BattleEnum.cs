/*
 * Declares an empty public class with no members or state.
 */
using UnityEngine;

public class BattleEnum
{
}
