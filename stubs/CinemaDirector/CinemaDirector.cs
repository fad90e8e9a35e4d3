// Stand-in for Cinema Director (cutscene tool): CutsceneEventArgs, ShotEventArgs, RevertInfo, only named by the project's own CinemaDirector files; no member is called.
using System;

namespace CinemaDirector
{
    public class CutsceneEventArgs : EventArgs
    {
    }

    public class ShotEventArgs : EventArgs
    {
    }

    /// <summary>
    /// A saved value of an actor to put back after a cutscene; the project only names it in IRevertable.
    /// </summary>
    public class RevertInfo
    {
    }
}
