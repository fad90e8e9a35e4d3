/// <summary>
/// Three card sort orders with implicit values: Star 0, Level 1, GetOrder 2.
/// </summary>
public enum CardOrderType
{
	Star,
	Level,
	GetOrder
}
