// Stand-in for the touch-gesture library's Gesture (the data of one touch gesture). No touch device is
// attached here, so no gesture is ever raised; the type exists for the handlers that take it.
using UnityEngine;

/// <summary>
/// One touch gesture as InputManager reports it: the screen position of the touch and its
/// movement since the last report, both in pixels.
/// </summary>
public class Gesture
{
    public Vector2 position;
    public Vector2 deltaPosition;
}
