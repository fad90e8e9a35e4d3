// Stand-in for Google Play Games plugin for Unity (GooglePlayGames.Native, its native layer): Cwrapper.Types, PInvoke.PlatformConfiguration, TokenClient. Only named by the project's interfaces; no member is called, and nothing connects.
namespace GooglePlayGames.Native.Cwrapper
{
    /// <summary>
    /// The native wrapper's types; the project only names the class in a using alias.
    /// </summary>
    public static class Types
    {
    }
}

namespace GooglePlayGames.Native.PInvoke
{
    /// <summary>
    /// The native platform configuration; the project only names it as a return type.
    /// </summary>
    public abstract class PlatformConfiguration
    {
    }
}

namespace GooglePlayGames
{
    /// <summary>
    /// Gives sign-in tokens; the project only names it as a return type.
    /// </summary>
    public interface TokenClient
    {
    }
}
