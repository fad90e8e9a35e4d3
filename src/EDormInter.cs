/// <summary>
/// Dorm interaction targets numbered 0 to 2; None is 0, the default value.
/// </summary>
public enum EDormInter
{
	None,
	Scene,
	Ship
}
