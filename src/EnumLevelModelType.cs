/// <summary>
/// Three level model kinds: None 0, Main 1, Another 2.
/// </summary>
public enum EnumLevelModelType
{
	None,
	Main,
	Another
}
