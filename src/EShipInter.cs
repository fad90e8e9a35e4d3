/// <summary>
/// Eight ship interaction kinds numbered 0 to 7 in declaration order.
/// </summary>
public enum EShipInter
{
	GiveGift,
	ClickMY,
	ClickFriend,
	FristMY,
	FristFriend,
	GetFravor,
	FristRoleMY,
	ClickRoleMY
}
