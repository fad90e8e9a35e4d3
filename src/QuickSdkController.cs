/*
 * Gives the game one lazily created QuickSdkManager exposing SDK-style calls: init, login, role
 * reporting, payment, logout, exit and customer service. It also has write-only handler
 * properties. The file defines the plain data classes those calls take and report. Every method
 * and setter here has an empty body, so a call returns at once and an assigned handler is not
 * kept.
 */
using System;
using UnityEngine;

public class QuickSdkManager
{
	private static QuickSdkManager _instance;
	private static IQuick quickSdk;

	public static QuickSdkManager Instance
	{
		get
		{
			// Created on first access to Instance. Until then no object exists.
			if (_instance == null)
			{
				_instance = new QuickSdkManager();
			}
			return _instance;
		}
	}

	public void InitSDK(params object[] objs)
	{
	}

	public void Login()
	{
	}

    public void CreateRole(QuickGameRoleInfo roleInfo)
	{
	}

    public void EnterGame(QuickGameRoleInfo roleInfo)
	{
	}

    public void UpdateRole(QuickGameRoleInfo roleInfo)
	{
	}

    public void Pay(QuickOrderInfo orderInfo, QuickGameRoleInfo roleInfo)
	{
	}

	public void LogOut()
	{
	}

    public void Exit(Action exitCallback)
	{
	}

	/// <summary>
	/// Takes nine strings in a fixed order. OpenCustomerService has the same parameter list.
	/// </summary>
	public void StartCustomerService(string productCode, string ChannelCode, string uid, string userName, string userRoleid, string userRoleName, string userRoleServer, string userRoleParty, string title)
	{
	}

	public void OpenCustomerService(string productCode, string ChannelCode, string uid, string userName, string userRoleid, string userRoleName, string userRoleServer, string userRoleParty, string title)
	{
	}

	/// <summary>
	/// Handler properties have only setters, so a caller can assign a callback but never read one
	/// back.
	/// </summary>
	public Action OnInitSuccessHandler
	{
		set
		{
		}
	}

    public Action<QuickUserInfo> OnLoginSuccessHandler
	{
		set
		{
		}
	}

	public Action OnLogoutSuccessHandler
	{
		set
		{
		}
	}

    public Action<QuickPayResult> OnPaySuccessHandler
	{
		set
		{
		}
	}

	public Action<string> OnUserIDHandler
	{
		set
		{

		}
	}

	public Action<string> OnUserNameHandler
	{
		set
		{

		}
	}

	public Action<string> OnInitFailedHandler
	{
		set
		{
		}
	}

	public Action<string> OnLoginFailedHandler
	{
		set
		{
		}
	}

	public Action OnExitSuccessHandler
	{
		set
		{
		}
	}

	public Action<QuickPayResult> OnPayFailedHandler
	{
		set
		{
		}
	}

    public Action<QuickPayResult> OnPayCancelHandler
	{
		set
		{
		}
	}

    public Action<QuickUserInfo> OnSwitchAccountSuccessHandler
	{
		set
		{
		}
	}
}

/// <summary>
/// A plain field holder with no logic. Every field stays null until set.
/// </summary>
public class QuickUserInfo
{
	public string uid;
	public string userName;
	public string token;
}

public class QuickPayResult
{
	public string orderId;
	public string cpOrderId;
	public string productID; //表示对应应用市场后台录入的商品id, 此属性暂未使用
	public string extraParam;
}
public class QuickOrderInfo
{
	public string goodsID;
	public string goodsName;
	public string goodsDesc;
	public string quantifier; //购买商品数量单位 如100金币为1份，或者透传sdk计费代码
	public string cpOrderID; //创建的CP订单号 需要保持唯一，否则订单总是报错“参数错误”
	public string callbackUrl; //回调地址 可不传 传的话优先使用传的地址 根据具体游戏设置
	public string extrasParams; //透传参数
	public double price;//价格 必传 单位是元 如 6元 就为6 6.66元 就为 6.66
	public double amount;
	public int count;
}

/// <summary>
/// Every role field is a string, including numeric ones such as level, balance and power. Callers
/// therefore turn numbers into text before filling it.
/// </summary>
public class QuickGameRoleInfo
{
	public string serverName; // 所在游戏服区名称 
	public string serverID; // 所在服区Id 
	public string gameRoleName;	// 游戏中角色名 
	public string gameRoleID; // 角色Id 
	public string gameRoleBalance;	// 当前角色游戏币数量 
	public string vipLevel;	// 当前角色VIP等级 
	public string gameRoleLevel; // 当前角色等级 
	public string partyName;	// 当前角色所属帮派 
	public string roleCreateTime; // 角色创建时间。如果S202/S201在创建角色后接入SDK，sdk 将取当前时间为创建时间。 非常重要，填写需要是真实角色 创建时间
	public string gameRoleGender;	// 性别（男/女） 
	public string gameRolePower;	// 战力，角色战力数值。 
	public string partyId;	// 帮派Id(如果有的话) 
	public string professionId;	// 角色职业Id(如果有的话) 
	public string profession; // 角色职业 
	public string partyRoleId; // 角色帮派Id 
	public string partyRoleName; // 帮派角色名 
	public string friendlist; // 朋友关系列表

}
