/// <summary>
/// Four button layouts for tips, None 0 through TwoBtn 3.
/// </summary>
public enum EnumBtnTipsType
{
	None,
	OneBtn,
	TwoBtnImg,
	TwoBtn
}
