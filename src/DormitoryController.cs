/*
 * Holds the dormitory's shared static state: scene objects and cameras found lazily under
 * DormitoryRoot, the current ship, position, user and dorm ids, interaction and camera modes, the
 * friend list and the barrage preference. The other dormitory controllers read and write these
 * statics through their own properties, so the values outlive any one controller instance.
 * FriendInfo is a plain holder for a friend's dorm data whose arrays and dictionaries start empty.
 */
using System.Collections.Generic;
using UnityEngine;
using NetProto.Proto;
using Game.Event;
using Game.Config;
using NetProto.Api;
using NetProto;
using Game.UI;
using Game.SDK.Analyse;

public class DormitoryController : Controller
{
    private static GameObject _SpinPrefab = null;

    //变量
    public static GameObject CameraGO
    {
        get
        {
            // Searches by path only while the cache is null. Unity's overloaded equality also
            // treats a destroyed object as null, so the search runs again after the scene object
            // is gone.
            if (cameraGO == null)
            {
                cameraGO = GameObject.Find("DormitoryRoot/Camera");
            }
            return cameraGO;
        }
        // Assigning null clears the cache and forces the next read to search again.
        set { cameraGO = value; }
    }

    // 礼物盒
    public static GameObject Gift
    {
        get
        {
            if (gift == null)
            {
                gift = GameObject.Find("DormitoryRoot/Gift");
            }
            return gift;
        }
    }
    public static Camera CameraScene
    {
        get
        {
            if (cameraScene == null)
            {
                GameObject go = GameObject.Find("DormitoryRoot/Camera/CameraScene");
                // When the path is not found the property returns null and retries on the next
                // read.
                if (go != null)
                {
                    cameraScene = go.GetComponent<Camera>();
                }
            }
            return cameraScene;
        }
    }
    public static Camera CameraChar
    {
        get
        {
            if (cameraChar == null)
            {
                // The character camera sits at Camera/Camera, separate from CameraScene at
                // Camera/CameraScene.
                GameObject go = GameObject.Find("DormitoryRoot/Camera/Camera");
                if (go != null)
                {
                    cameraChar = go.GetComponent<Camera>();
                }
            }
            return cameraChar;
        }
    }
    public static GameObject DormitoryRoot
    {
        get
        {
            if (dormitoryRoot == null)
            {
                dormitoryRoot = GameObject.Find("DormitoryRoot");
            }
            return dormitoryRoot;
        }
        set { dormitoryRoot = value; }
    }

    /// <summary>
    /// Nothing here fills Cameras; it stays null until assigned, for example through
    /// DormitoryHUDUIController.
    /// </summary>
    public static Camera[] Cameras;

    public static GameObject SpinPrefab 
	{
		get
		{
			
			return _SpinPrefab;
		}
		
		set
		{			
			_SpinPrefab = value;
		}
	}    
    public override void Enter(IMediator m)
    {
        base.Enter(m);
    }

    public static ulong CurrentShipId;

    public static int CurrentPosId;

    public void DormitoryActive(bool active)
    {
    }

    public static ulong CurrentUserId;

    public static int CurrentDormId;

    public static EDormInter DormInter = EDormInter.None;

    public override void Exit()
    {
        base.Exit();
    }
    /// <summary>
    /// Both checks go through the lazy getters, so this may trigger scene searches; whichever
    /// object is missing is skipped.
    /// </summary>
    public static void CloseGiftAndCamera()
    {
        if (CameraScene != null)
        {
            CameraScene.enabled = false;
        }
        if (Gift != null)
        {
            if (Gift.activeSelf)
            {
                Gift.SetActive(false);
            }
        }
    }
    public static ECameraMode CameraMode;

    public static List<NetProto.Proto.friend_info> FriendList = new List<NetProto.Proto.friend_info>();
    /// <summary>
    /// -1 marks the preference as not yet loaded from PlayerPrefs.
    /// </summary>
    public static int bulletScreenFlag = -1;
    public static bool BulletScreenFlag
    {
        get
        {
            if (bulletScreenFlag == -1)
            {
                // The first read loads the "Barrage" key, defaulting to 1 (on) when nothing is
                // stored. After that the cached value is used, and any nonzero value counts as
                // true.
                bulletScreenFlag = PlayerPrefs.GetInt(Barrage, 1);
            }
            if (bulletScreenFlag == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        set
        {
            // Updates the cache and persists the choice at once, so the next read skips
            // PlayerPrefs.
            bulletScreenFlag = value ? 1 : 0;
            PlayerPrefs.SetInt(Barrage, bulletScreenFlag);
        }
    }
    private static string Barrage = "Barrage";

    /// <summary>
    /// Returns the id after userId, wrapping from the last entry to the first: with ids [5, 8, 9],
    /// 8 gives 9, 9 gives 5, and an absent 7 or an empty list gives 0. The first matching entry is
    /// used, and a single-entry list returns the same id.
    /// </summary>
    public static ulong GetNextFriendId(ulong userId)
    {
        int index = -1;
        for (int i = 0; i < FriendList.Count; i++)
        {
            if (FriendList[i].id == userId)
            {
                index = i;
                break;
            }
        }
        if (index == -1)
        {
            return 0;
        }
        else
        {
            if (index == FriendList.Count - 1)
            {
                return FriendList[0].id;
            }
            else
            {
                return FriendList[index + 1].id;
            }
        }
    }

    private static GameObject cameraGO;
    private static GameObject gift;
    private static Camera cameraScene;
    private static Camera cameraChar;
    private static GameObject dormitoryRoot;
}

public class FriendInfo
{
    public FriendInfo()
    {
    }

    public int defaultDormId;
    public int dormUnLockCount;
    /// <summary>
    /// The collections start empty, so readers can iterate them before any data arrives.
    /// </summary>
    public NetProto.Proto.Message_info[] messageList = new Message_info[0];
    public Dictionary<int, freindshipinfo[]> dormShipDictionary = new Dictionary<int, freindshipinfo[]>();
    public Dictionary<int, bool> dormUnLockDictionary = new Dictionary<int, bool>();
    public dormgift_info[] giftList = new dormgift_info[0];
}
