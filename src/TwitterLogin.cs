/*
 * Twitter sign-in through the TwitterKit Unity plugin. First access to Intance creates a
 * persistent GameObject carrying the kit's init component, then builds the singleton and
 * initializes the kit. AccessGameCenter stores the caller's callback and starts the login. Both
 * the success and the error handler go through AccessGameCenterCallback, which fills a
 * PlatformPlayInfo and passes it back.
 */
using UnityEngine;
using UnityEngine.UI;
using TwitterKit.Unity;
using System;

internal class TwitterLogin : GameLoginBase
{
    static TwitterLogin _intance;
    Action<bool, PlatformPlayInfo> _accessCallback;
    TwitterSession _successInfo;

    public static TwitterLogin Intance
    {
        get
        {
            if (_intance == null)
            {
                GameObject gameObject = new GameObject("Twitter");
                gameObject.AddComponent<TwitterKit.Internal.TwitterInit>();
                // Kept across scene loads, so the kit's component survives GameSceneManager scene
                // switches.
                GameObject.DontDestroyOnLoad(gameObject);

                _intance = new TwitterLogin();
                Init();
            }
            return _intance;
        }
    }

    // 注册inti
    private static void Init()
    {
        TwitterKit.Unity.Twitter.Init();
    }

    /// <summary>
    /// 登录
    /// </summary>
    /// <param name="accessCallback"></param>
    public override void AccessGameCenter(Action<bool, PlatformPlayInfo> accessCallback)
    {
        // Only the latest callback is kept; starting a second login before the first finishes
        // replaces it.
        _accessCallback = accessCallback;
        TwitterKit.Unity.Twitter.LogIn(SucessHandle, ErrorHandle);
    }

    //登录成功回调
    void SucessHandle(TwitterSession session)
    {
        _successInfo = session;
        AccessGameCenterCallback(true, string.Empty);
    }

    //登录失败回调
    void ErrorHandle(ApiError error)
    {
        AccessGameCenterCallback(false, error.message);
    }


    public override void AccessGameCenterCallback(bool success, string err)
    {
        base.AccessGameCenterCallback(success, err);

        PlatformPlayInfo info = new PlatformPlayInfo();
        info.Init();
        if (success)
        {
            if (_successInfo != null)
            {
                // The id gets a twitter_ prefix; without a stored session, a success still returns
                // the defaults set by Init.
                info.id = "twitter_" + _successInfo.id.ToString();
                info.userName = _successInfo.userName;
                info.token = _successInfo.authToken.token;
            }
        }
        else
        {
            info.err = err;
        }
        if (_accessCallback != null)
        {
            _accessCallback(success, info);
        }
    }
}
