/// <summary>
/// Camera modes numbered 0 to 2; None is 0, the default value.
/// </summary>
public enum ECameraMode
{
	None,
	Drag,
	Groy
}
