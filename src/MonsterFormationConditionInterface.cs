/// <summary>
/// A condition reports its ConditionType and takes one string parameter through Analysis.
/// </summary>
public interface MonsterFormationConditionInterface
{
    ConditionType conditionType { get; }

    void Analysis(string param);
}
