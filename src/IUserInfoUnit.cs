/// <summary>
/// Read-only user summary: name, level, unsigned figure id and port score.
/// </summary>
public interface IUserInfoUnit
{
    string Name { get; }
    int Level{  get;}
    uint FigureId { get; }
    int PortScore { get;}
}
