/// <summary>
/// Two bloom blend choices with implicit values: Screen is 0, Add is 1.
/// </summary>
public enum BloomScreenBlendMode
{
	Screen,
	Add
}
