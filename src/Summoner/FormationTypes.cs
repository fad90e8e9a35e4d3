namespace Summoner
{
    /// <summary>
    /// Shapes SteeringDynamicFormation lays its followers out in. Line is 0, the default.
    /// </summary>
    public enum FormationTypes
    {
        Line,
        Box,
        Triangle,
        Arrow,
        InvertedArrow,
        Circle,
    }
}
