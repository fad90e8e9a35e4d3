/// <summary>
/// Six tip content layouts with implicit values, None 0 through TwoLineWithImage 5.
/// </summary>
public enum EnumContentTipsType
{
	None,
	BigChara,
	BigCharaImg,
	SmallChara,
	BigSmallChara,
	TwoLineWithImage
}
