namespace Manager
{
    /// <summary>
    /// A game-wide manager: set up once by Init, stepped by Update, released by Destroy.
    /// </summary>
    public interface IManager
    {
        void Init();
        void Update();
        void Destroy();
    }
}
