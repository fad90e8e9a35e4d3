/// <summary>
/// Value struct pairing a string product id and name with an int productType.
/// </summary>
public struct Commodity
{
	public string productId;

	public int productType;

	public string productName;
}
