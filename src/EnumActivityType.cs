/// <summary>
/// Activity kinds numbered 1 to 7, so the default 0 names nothing.
/// </summary>
public enum EnumActivityType
{
	CountLogin = 1,
	GetItem,
	FirstCharge,
	AccumulationCharge,
	ExpUp,
	ItemUp,
	Store
}
