// Stand-in for UnityEngine (Unity engine): LoadSceneMode, replace every scene or add one.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }
}
