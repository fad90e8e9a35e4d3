/// <summary>
/// Explicit values 1, 2, 3, then Commission 11 and Icebreaking 21.
/// </summary>
public enum EnumChapterSetModeType
{
	Battlefield = 1,
	Anecdotes,
	Moonlight,
	Commission = 11,
	Icebreaking = 21
}
