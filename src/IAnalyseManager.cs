/// <summary>
/// Init takes an optional string array that defaults to null.
/// </summary>
public interface IAnalyseManager
{
    void Init(string[] strArray = null);
}
