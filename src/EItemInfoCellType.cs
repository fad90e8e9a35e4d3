/// <summary>
/// Three item info cell kinds: Award 0, ProbabilityAward 1, Consume 2.
/// </summary>
public enum EItemInfoCellType
{
	Award,
	ProbabilityAward,
	Consume
}
