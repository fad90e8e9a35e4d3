namespace Summoner
{
    /// <summary>
    /// Asset definition (resolution) level a build's asset list was made for.
    /// </summary>
    public enum DefinitionLv
    {
        HD,
    }
}
