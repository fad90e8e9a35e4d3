/// <summary>
/// Four ranking kinds with implicit values, Archive 0 through Exercise 3.
/// </summary>
public enum ERankType
{
	Archive,
	Sink,
	Prang,
	Exercise
}
