/// <summary>
/// Three path modes with implicit values: OneWay 0, Return 1, Loop 2.
/// </summary>
public enum PathTypes
{
    OneWay,
    Return,
    Loop
}
