/*
 * Holds references to the UI pieces of one ship item so that a controller can fill them and turn
 * them on or off. ItemObjData adds ship-specific widgets on top of the shared fields in
 * ItemObjBase. SetState picks which of those widgets are visible from the ship state and two
 * flags, and HideAdd hides the add and link markers. BtnChildObjData bundles a button object with
 * its mask, animation component and an optional lock object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 这个用来组织单个Item的UI组件，然会传出到Controller
/// 根据类型的不同，还可以扩张
/// </summary>
public class ItemObjData : ItemObjBase
{
    /// <summary>
    /// normalShip, hurtShip and cantFight are the alternatives that SetState chooses among in its
    /// default branch.
    /// </summary>
    public GameObject normalShip;
    public GameObject hurtShip;
    public GameObject emptyShip;
    public Text fightText;

    public GameObject emptyAdd;
    public Image ExpeImg;
    public GameObject levelParent;
    public GameObject starParent;
    public GameObject repairIngObj; //船坞UI，修理中的父Obj
    public Text repairIngText;          //剩余时间货剩余资源
    public Text repairTimeText;
    
    public Image iconRepairImg;         

    public GameObject repairAnim;       
    public GameObject taskAnim;
    public GameObject cantFight;
    public GameObject enduranceObj;
    public GameObject expeObj;

    public Image enduranceMaskImg;
    public Text enduranceText1;
    public Text enduranceText2;

    public GameObject frameBG;

    public Image ammoImg;
    public Text ammoText;
    public Text ammoText2;
    public Image oilImg;
    public Text oilText;
    public Text oilText2;

    public RawImage normalImg;
    public RawImage hurtImg;

    /// <summary>
    /// energyBG and energyBGLight are always set to the same visibility by every SetState branch.
    /// </summary>
    public GameObject energyBG;
    public Image energy;
    public Image energyBGLight;
    public Image energyBuffIcon;
    public Text energyNum;
    public GameObject buffInfo;


    public Text repairText;
    public Text repairTime;
    public Text txtEnergy;
    public Text pt;
    public GameObject action;
    public Text actionText;
    public GameObject add;
    public GameObject lianjie;
    /// <summary>
    /// plane is hidden while repairing or on expedition, and shown in every other state.
    /// </summary>
    public Transform plane;
    public Text plane_CUR;
    public Text plane_MAX;

    public List<Text> txt = new List<Text>();
    public List<Text> txtNum = new List<Text>();

    //State改变Item显示
    public void SetState(EnumOwnedShipState state, bool bloodconfig = false, bool bloodValue = false)
    {
        switch (state)
        {
            // Repairing and Expedition share one layout and differ only in which animation is
            // shown. Both show repairIngObj and hide the energy bar, the cannot-fight marker, the
            // repair icon and the plane.
            case EnumOwnedShipState.Repairing:
                #region 修理中
                iconRepairImg.gameObject.SetActive(false);       //修理Icon
                repairAnim.SetActive(true);             //修理动画
                taskAnim.SetActive(false);
                repairIngObj.SetActive(true);
                energyBGLight.gameObject.SetActive(false);    //能量条
                energyBG.SetActive(false);
                cantFight.SetActive(false);
                plane.gameObject.SetActive(false);
                #endregion
                break;

            case EnumOwnedShipState.Expedition:
                #region 出征中
                repairAnim.SetActive(false);       //修理动画
                taskAnim.SetActive(true);
                iconRepairImg.gameObject.SetActive(false);       //修理Icon
                repairIngObj.SetActive(true);
                energyBGLight.gameObject.SetActive(false);    //能量条
                energyBG.SetActive(false);
                cantFight.SetActive(false);
                plane.gameObject.SetActive(false);
                #endregion
                break;

            default:    //基本上船只只有这两种状态，剩余需要判断的就是耐久度为0的概念
                #region 正常出击状态
                // Any state other than Repairing or Expedition hides the repair panel before the
                // flags decide the ship image.
                repairIngObj.SetActive(false);

                //先区分下 正常船 和 损坏船 的状态 . BloodValue 需要重视下 仓库老的舰船缺少这个
                if (bloodconfig)
                {//存在这个值的时候判断
                    // With bloodconfig set, the normal image is hidden in both sub-cases. A true
                    // bloodValue shows only the cannot-fight marker and hides the energy bar,
                    // while a false one shows the damaged image with the energy bar.
                    normalShip.SetActive(false);
                    if (bloodValue)
                    {//小于或等于0
                        cantFight.SetActive(true);
                        hurtShip.SetActive(false);
                        energyBG.SetActive(false);
                        energyBGLight.gameObject.SetActive(false);
                        plane.gameObject.SetActive(true);
                    }
                    else
                    {
                        cantFight.SetActive(false);
                        hurtShip.SetActive(true);
                        energyBG.SetActive(true);
                        energyBGLight.gameObject.SetActive(true);
                        plane.gameObject.SetActive(true);
                    }
                }
                else
                {
                    // Without bloodconfig, bloodValue is ignored and the item shows as a normal,
                    // fightable ship.
                    normalShip.SetActive(true);
                    energyBG.SetActive(true);
                    energyBGLight.gameObject.SetActive(true);
                    hurtShip.SetActive(false);
                    cantFight.SetActive(false);
                    plane.gameObject.SetActive(true);
                }
                #endregion
                break;
        }
    }

    /// <summary>
    /// Only hides these two objects; nothing in this class turns them back on.
    /// </summary>
    public void HideAdd()
    {
        add.SetActive(false);
        lianjie.SetActive(false);
    }
}

/// <summary>
/// Plain field holder with no methods; starsList starts empty, and every other reference stays null
/// until it is assigned from outside.
/// </summary>
public class ItemObjBase
{
    public GameObject itemObj;  //最顶层
    public int realIndex;       //逻辑上的index
    public int dataIndex;       //根据位置计算的index
    public Image shipIconImg;   //ShipProfile的IconImg
    public Image iconTypeImg;   //船只类型  
    public Text nameText;           //名字
    public Text levelText;          //等级
    public GameObject lockObj;
    public GameObject maskObj;
    public Image shadowImg;    //阴影  
	

    public Image shipBGImg; 
    public GameObject Button;
    public GameObject laderObj; //等级背景
    public Image chooseBg1;
    public Image chooseBg2;
    public Text chooseIndex;

    /* 渐变图标 */
    public Image graientScript;
    
    /* 渐隐渐显 */
    public CanvasGroup canvasGroup;

    public List<GameObject> starsList = new List<GameObject>();     //星星列表

    public GameObject Weituo;
    public GameObject Nuji;
    public GameObject Qiangnuji;
    public GameObject Chaonuji;
}

/// <summary>
/// 按钮包含动画等  Anim
/// </summary>
public class BtnChildObjData
{
    private GameObject itemBtn;
    private GameObject mask;
    private AnimationCallUI animCallUI;
    private Animation animation;
    private GameObject lockObj;
    /// <summary>
    /// mLock is optional, so LockObj returns null when it is omitted.
    /// </summary>
    public BtnChildObjData(GameObject mBtn, GameObject mMask, AnimationCallUI mAnimCallUI, Animation mAnimation, GameObject mLock = null)
    {
        this.itemBtn = mBtn;
        this.mask = mMask;
        this.animCallUI = mAnimCallUI;
        this.animation = mAnimation;
        this.lockObj = mLock;
    }
    /// <summary>
    /// These four properties are plain read-write wrappers over the constructor's fields.
    /// </summary>
    public GameObject ItemBtn
    {
        get { return itemBtn; }
        set { itemBtn = value; }
    }
    public GameObject Mask
    {
        get { return mask; }
        set { mask = value; }
    }

    public AnimationCallUI AnimCallUI
    {
        get { return animCallUI; }
        set { animCallUI = value; }
    }
    public Animation Anim
    {
        get { return animation; }
        set { animation = value; }
    }

    /// <summary>
    /// LockObj has no setter, so the lock object can only be supplied through the constructor.
    /// </summary>
    public GameObject LockObj
    {
        get { return lockObj; }
    }
}
