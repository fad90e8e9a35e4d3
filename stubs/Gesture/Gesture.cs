// Stand-in for the touch-gesture library's Gesture (the data of one touch gesture), as InputManager raises it from
// the touches the Input stand-in reports.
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
