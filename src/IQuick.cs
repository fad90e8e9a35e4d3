/*
 * Declares a platform SDK wrapper. Results arrive through set-only handler properties for init,
 * login, logout, exit, payment success, failure and cancel, and account switch. The methods start
 * those actions, along with role creation, entry and update.
 */
using System;

/// <summary>
/// The three pay handlers each receive a QuickPayResult, while login success and account switch
/// receive QuickUserInfo.
/// </summary>
interface IQuick
{
    #region 回调接收
    //初始化成功回调接收
    Action OnInitSuccessHandler { set; }
    //初始化失败回调接收
    Action<string> OnInitFailedHandler { set; }

    //登录成功回调接收
    Action<QuickUserInfo> OnLoginSuccessHandler { set; }
    //登录失败回调接收
    Action<string> OnLoginFailedHandler { set; }

    //注销成功回调接收
    Action OnLogoutSuccessHandler { set; }

    //退出游戏成功回调接收
    Action OnExitSuccessHandler { set; }

    //支付成功回调接收
    Action<QuickPayResult> OnPaySuccessHandler { set; }
    //支付失败回调接收
    Action<QuickPayResult> OnPayFailedHandler { set; }
    //取消支付回调接收
    Action<QuickPayResult> OnPayCancelHandler { set; }

    //切换账号成功接收
    Action<QuickUserInfo> OnSwitchAccountSuccessHandler { set; }

    //以下两个方法供第三方平台SDK获取到userId 和 username 上传至后台，通知cp账户有效。
    Action<string> OnUserIDHandler { set; }
    /// <summary>
    /// Both handlers receive a single string each.
    /// </summary>
    Action<string> OnUserNameHandler { set; }


    #endregion


    #region 公共方法
    //初始化
    void InitSDK(params object[] objs);
    //登录
    void Login();
    //支付
    void Pay(params object[] objs);
    //退出登录
    void LogOut();
    //创建角色
    void CreateRole(object roleInfo);
    //进入游戏
    void EnterGame(object roleInfo);
    //升级角色
    void UpdateRole(object roleInfo);
    //退出游戏
    void Exit(Action exitCallback);

    //打开客服中心
    void StartCustomerService(string productCode, string ChannelCode, string uid, string userName, string userRoleid, string userRoleName, string userRoleServer, string userRoleParty, string title);
    /// <summary>
    /// Takes the same nine string parameters, in the same order, as StartCustomerService.
    /// </summary>
    void OpenCustomerService(string productCode, string ChannelCode, string uid, string userName, string userRoleid, string userRoleName, string userRoleServer, string userRoleParty, string title);

    #endregion
}
