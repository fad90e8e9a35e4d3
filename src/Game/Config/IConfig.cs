/*
 * Contract for configuration entries that expose an integer Key.
 */
namespace Game.Config
{
    public interface IConfig
    {
        int Key { get; }
    }
}
