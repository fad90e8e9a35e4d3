/*
 * Declares two plain holders of Unity UI and Spine references with no methods, so nothing here
 * runs code or checks state. BuildItemComponent groups the parts of one research build cell, and
 * ConsumerInfo groups one resource cost's icon, name and three digit texts.
 */
using Game.Event;
using Summoner;
using Game.Config;
using UnityEngine.EventSystems;
using Game.UI;
using NetProto.Proto;
using Spine;
using Spine.Unity;
using UnityEngine.Events;
using UnityEngine;

/// <summary>
/// View references for one research build cell; nothing in this class sets or reads them.
/// </summary>
public class BuildItemComponent {

    /// <summary>
    /// Defaults to 0 until a caller assigns it; this class never sets it.
    /// </summary>
    public int dataIndex;

    public GameObject BuildBG;

    public GameObject butGroup1;
    public GameObject butGroup2;

    public GameObject content1;
    public GameObject content2;
    public GameObject unlock;

    public GameObject startBtn;
    public GameObject doingBtn;

    public GameObject TopParent;

    public GameObject skeleObj;
    /// <summary>
    /// Kept as a separate field from skeleObj; nothing in this class links the two.
    /// </summary>
    public SkeletonGraphic skeleAnimation;

    public GameObject ani;

    public CanvasGroup canvasGroup;
    public UnityEngine.UI.Image speedIconImage;
    public UnityEngine.UI.Text speedResNumText;
    public UnityEngine.UI.Text startLable;
    public UnityEngine.UI.Text timeDown;
    public UnityEngine.UI.Text top1;
    public UnityEngine.UI.Image top2;
    public UnityEngine.UI.Text topNum;
    public UnityEngine.UI.Text showContent;
    public UnityEngine.UI.Text showLockContent;
    public UnityEngine.UI.Image num1;
    public UnityEngine.UI.Image num2;
    public UnityEngine.UI.Image slot;
    public GameObject imgLock;
}

/// <summary>
/// 消耗信息
/// </summary>
public class ConsumerInfo
{
    public UnityEngine.UI.Image icon_resource;
    public UnityEngine.UI.Text MaterialName;

    /// <summary>
    /// Fields run hundreds, tens, then units, and each digit text is followed by an up and a down
    /// image numbered by its position.
    /// </summary>
    public UnityEngine.UI.Text HundredsDigit;
    public UnityEngine.UI.Image up1;
    public UnityEngine.UI.Image down1;
    public UnityEngine.UI.Text TensDigit;
    public UnityEngine.UI.Image up2;
    public UnityEngine.UI.Image down2;
    public UnityEngine.UI.Text UnitsDigit;
    public UnityEngine.UI.Image up3;
    public UnityEngine.UI.Image down3;
};
