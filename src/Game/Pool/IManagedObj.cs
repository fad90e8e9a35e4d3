/*
 * Contract for pooled objects, exposing separate Reset and Recycle operations.
 */
using UnityEngine;

namespace Game.Pool
{
    public interface IManagedObj
    {
        void Reset();
        void Recycle();
    }

}
