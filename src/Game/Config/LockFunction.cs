/*
 * Holds two string settings, lockMove and lockCamera, as plain fields.
 */
namespace Game.Config
{
    public struct LockFunction
    {
        public string lockMove;
        public string lockCamera;
    }
}
