using System.Collections.Generic;

namespace GooglePlayGames.BasicApi.Events
{
    /// <summary>
    /// Events are data about player actions that accumulate over time which can be used to build player
    /// profiles and other game statistics.  For instance a game might create an event for the total
    /// number of kills a player has made, and from this derive the total number of play hours per week.
    /// Events are gathered together and can be queried using match filters.
    /// </summary>
    public interface IEventsClient
    {

        /// <summary>
        /// Asynchronously fetch all Events.
        /// </summary>
        /// <param name="source">The source for events; cache, network or both.</param>
        /// <param name="callback">The callback to invoke when the result is available.
        /// Unless the callback indicates a NotAuthorized status, the second parameter to
        /// the callback will contain the count of the number of matching events.</param>
        void FetchAllEvents(DataSource source, System.Action<ResponseStatus, List<IEvent>> callback);

        /// <summary>
        /// Asynchronously fetch a given Event, given it's ID.
        /// </summary>
        /// <param name="source">The source for events; cache, network or both.</param>
        /// <param name="eventId">The ID of the Event to retrieve.</param>
        /// <param name="callback">The callback to invoke when the result is available.
        /// Unless the callback indicates a NotAuthorized status, the second parameter to
        /// the callback will contain the count of the number of matching events.</param>
        void FetchEvent(DataSource source, string eventId, System.Action<ResponseStatus, IEvent> callback);

        /// <summary>
        /// Increment an event locally.  This event will be periodically synchronized, which results
        /// in global event increments.  This method has no effect if the given event or player
        /// doesn't actually exist.
        /// </summary>
        /// <param name="eventId">The ID of the event to increment.</param>
        /// <param name="stepsToIncrement">The number of steps to increment.</param>
        void IncrementEvent(string eventId, uint stepsToIncrement);
    }
}
