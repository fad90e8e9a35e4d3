/*
 * Keeps one object alive across scene loads as the game's root loop. Awake initialises the start
 * manager, and each Update ticks the start, network, scene, UI, time, story and login managers in
 * that order. Quitting closes the socket, and pausing is forwarded to the time manager and the
 * event center.
 */
using UnityEngine;
using LitJson;

/// <summary>
/// Main start.
/// </summary>
public class ClientMain : MonoBehaviour
{
    void Awake ()
    {
        DontDestroyOnLoad(gameObject);
        Manager.StartManager.Instance.Init();
    }

    void Update()
    {
        Manager.StartManager.Instance.Update();
        TcpManager.Instance.Update();
        GameSceneManager.Instance.Update();
        Game.UI.UIManager.Instance.Update();
        TimeManager.Instance.Update();
        Game.Story.StoryManager.Instance.Update();
        Game.SDK.Login.LoginManager.Instance.Update();

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape hands the login layer an action that opens a native confirm dialog, and
            // Application.Quit runs only from that dialog's confirm button.
            Game.SDK.Login.LoginManager.Instance.Exit(() => { TheNextFlow.UnityPlugins.AndroidNativePopups.OpenAlertDialog("提示", "是否退出游戏?", "确定", "取消", () => { Application.Quit(); }, () => { }); });
        }
    }
    void OnApplicationQuit()
    {
        TcpManager.Instance.CloseSocket();
    }

    private void OnApplicationPause(bool isPause)
    {
        TimeManager.Instance.OnApplicationPause(isPause);
        Game.Event.EventCenter.Instance.SendEvent(Game.Event.EnumEventType.ApplicationPause, isPause);
        if (isPause)
        {
        }
    }
}
