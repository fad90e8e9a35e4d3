/*
 * Defines lightweight view wrappers that locate a prefab's child components by fixed relative
 * paths when constructed, so the list code can fill rows without searching again. FriendItem and
 * MessageItem hold the head image, text fields and buttons of one friend row and one message row.
 * VisitGroup holds one tab's root, its empty placeholder and the scroll view with its
 * UIWarpContent. Each lookup expects the named child to exist under the given root.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Game.UI;
using Game.Config;


public class FriendItem
{
    /// <summary>
    /// friendId
    /// </summary>
    public UInt64 friendId;

    /// <summary> /// root /// </summary>
    public GameObject root;

    public Image headImage;           //好友头像

    public Text timeText;               //好友上次登陆时间

    public Text nameText;               //好友名字

    public Text levelText;              //好友等级

    public GameObject visitButton;        //访问按钮

    public FriendItem(GameObject root)
    {
        this.root = root;
        this.headImage = root.transform.Find("head/HeadImage").GetComponent<Image>();
        this.timeText = root.transform.Find("Info/TimeText").GetComponent<Text>();
        this.levelText = root.transform.Find("Info/LevelText").GetComponent<Text>();
        this.nameText = root.transform.Find("Info/NameText").GetComponent<Text>();
        this.visitButton = root.transform.Find("VisitButton").gameObject;
    }
}

/// <summary>
/// Its messageId is not stored; it is read from the row's UIWarpContentItem each time it is
/// accessed.
/// </summary>
public class MessageItem
{
    /// <summary>
    /// friendId
    /// </summary>
    public UInt64 friendId;


    UIWarpContentItem contentItem;

    /// <summary>
    /// Returns the warp content's index for this row object, which is the value sent when deleting
    /// a message.
    /// </summary>
    public int messageId
    {
        get { return contentItem.Index; }
    }

    /// <summary> /// root /// </summary>
    public GameObject root;

    public Image headImage;           //好友头像

    public Text messageText;               //好友留言

    public Text nameText;               //好友名字

    public GameObject visitButton;     

    public GameObject deleteButton;    //删除按钮

    public MessageItem(GameObject root)
    {
        this.root = root;
        this.contentItem = root.GetComponent<UIWarpContentItem>();
        this.headImage = root.transform.Find("head/HeadImage").GetComponent<Image>();
        this.messageText = root.transform.Find("Info/message").GetComponent<Text>();
        this.nameText = root.transform.Find("Info/name").GetComponent<Text>();
        this.visitButton = root.transform.Find("VisitButton").gameObject;
        this.deleteButton = root.transform.Find("DeleteButton").gameObject;
    }
}
public class VisitButton
{
    public GameObject root;
    public VisitButton(GameObject root)
    {

    }
}

/// <summary>
/// Expects children named "empty" and "Scroll View" under root, with a UIWarpContent component on
/// the scroll view.
/// </summary>
public class VisitGroup
{
    public GameObject root;
    public GameObject emptyGO;
    public GameObject contentGO;
    public UIWarpContent warpContent;

    public VisitGroup(GameObject root)
    {
        this.root = root;
        emptyGO = root.transform.Find("empty").gameObject;
        contentGO = root.transform.Find("Scroll View").gameObject;
        warpContent = contentGO.GetComponent<UIWarpContent>();
    }
}
