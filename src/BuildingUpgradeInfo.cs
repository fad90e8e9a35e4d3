/// <summary>
/// Payload for the upgrade-done event: the building and its old model name.
/// </summary>
public class BuildingUpgradeInfo
{
    public string modelName;
    public BuildingProfile building;

    public BuildingUpgradeInfo()
    {
    }
}
