/// <summary>
/// Delegate for touch callbacks that receive one Gesture argument.
/// </summary>
public delegate void TouchDelegate(Gesture gesture);
