/*
 * Bundles a method name, an object argument array and a float delay.
 */
using UnityEngine;
using Game.UI;

namespace Game.ScriptEvent
{
    public struct ScriptEventInfo
    {
        public string methodName;
        public object[] param;
        public float delayTime;
    }
}
