/*
 * Exposes separate editor and runtime RevertMode settings plus a CacheState method returning
 * RevertInfo.
 */
using UnityEngine;

namespace CinemaDirector.Helpers
{
    interface IRevertable
    {
        RevertMode EditorRevertMode { get; set; }

        RevertMode RuntimeRevertMode { get; set; }

        RevertInfo[] CacheState();
    }
}
