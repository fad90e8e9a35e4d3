/*
 * Per-finger touch record keyed by fingerid, holding the press flag, the last move position and
 * the touched part name.
 */
using UnityEngine;
using live2d;
using live2d.framework;

namespace Summoner.Live2D
{
    public class TouchInfo
    {
        public int fingerid;
        public bool isPressed;
        public Vector2 oldMovePos = Vector2.zero;
        public string partName = string.Empty;
        public TouchInfo(int fingerid)
        {
            this.fingerid = fingerid;
        }
    }
}
