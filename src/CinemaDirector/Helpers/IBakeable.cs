/*
 * Declares one parameterless Bake method for objects that can be baked.
 */
namespace CinemaDirector.Helpers
{
    interface IBakeable
    {
        void Bake();
    }
}
