/// <summary>
/// Three rank positions with implicit values: InTop 0, InSection 1, Out 2.
/// </summary>
public enum EMYRank
{
	InTop,
	InSection,
	Out
}
