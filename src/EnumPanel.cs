/// <summary>
/// Two panel choices: Book is 0, the default, and Collect is 1.
/// </summary>
public enum EnumPanel
{
	Book,
	Collect
}
