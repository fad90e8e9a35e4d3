/*
 * Holds global static flags and a scene name, readable and writable from anywhere.
 */
using UnityEngine.SceneManagement;
using Game.UI;

public static class Allfun
{
    public static bool isUnlockAni = false;
    public static bool isSaoguang = false;
    public static string SceneName = string.Empty;
}
