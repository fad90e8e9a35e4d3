/*
 * Serializable pairing of an event name with Animation components.
 */
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public struct AnimationCallBackClass
{
    public string eventName;
    public List<Animation> animation;
}
