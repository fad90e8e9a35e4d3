// Stand-in for Google Play Games plugin for Unity (GooglePlayGames.BasicApi): PlayGamesClientConfiguration, PlayerStats, CommonStatusCodes, ResponseStatus, IEvent, EndpointDetails, SavedGameMetadataUpdate, Invitation, TurnBasedMatch, VideoCapabilities, VideoCaptureState. The project's own API files only name these types; no member is called, and no account is ever signed in.
namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
    }

    public class PlayerStats
    {
    }

    /// <summary>
    /// No value is read by the project.
    /// </summary>
    public enum CommonStatusCodes
    {
    }

    /// <summary>
    /// No value is read by the project.
    /// </summary>
    public enum ResponseStatus
    {
    }
}

namespace GooglePlayGames.BasicApi.Events
{
    public interface IEvent
    {
    }
}

namespace GooglePlayGames.BasicApi.Nearby
{
    public struct EndpointDetails
    {
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public struct SavedGameMetadataUpdate
    {
    }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Invitation
    {
    }

    public class TurnBasedMatch
    {
    }
}

namespace GooglePlayGames.BasicApi.Video
{
    public class VideoCapabilities
    {
    }

    public class VideoCaptureState
    {
    }
}
