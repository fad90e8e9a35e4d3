/*
 * Serializable pairing of an event name with Animator components.
 */
using System.Collections.Generic;
[System.Serializable]
public struct AnimatorCallBackClass
{
    public string eventName;
    public List<UnityEngine.Animator> animator;
}
