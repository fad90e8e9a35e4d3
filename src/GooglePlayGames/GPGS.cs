/*
 * Declares an internal delegate that reports a double progress value for an id and takes a bool
 * result callback.
 */
using System;

using GooglePlayGames.Native.Cwrapper;

using Types = GooglePlayGames.Native.Cwrapper.Types;

namespace GooglePlayGames
{
    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}
