/*
 * Contract for types that need a parameterless AfterInit call.
 */
namespace Game.Config
{
    public interface IConfigAfterInit
    {
        void AfterInit();
    }
}
