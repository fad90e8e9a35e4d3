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
