using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Slot view for one ship entry; the fields are scene references assigned in the Inspector, so each
/// must be set before HideAdd is called or SetActive throws on a null reference.
/// </summary>
public class GuideItemObjData :ItemObjBase
{
    /// <summary>
    /// 旅游时间文本
    /// </summary>
    public Text fightText;
    /// <summary>
    /// 空状态加号
    /// </summary>
    public GameObject emptyAdd;
    /// <summary>
    /// 经验图片
    /// </summary>
    public Image ExpeImg;
    /// <summary>
    /// 等级Lv.
    /// </summary>
    public GameObject levelParent;
    /// <summary>
    /// 星级面板
    /// </summary>
    public GameObject starParent;
    /// <summary>
    /// 耐久性面板
    /// </summary>
    public GameObject enduranceObj;
    /// <summary>
    /// 经验面板
    /// </summary>
    public GameObject expeObj;
    /// <summary>
    /// 耐久性图片遮罩
    /// </summary>
    public Image enduranceMaskImg;
    /// <summary>
    /// 耐久性当前血量
    /// </summary>
    public Text enduranceText1;
    public Text enduranceText2;
    /// <summary>
    /// 轮廓
    /// </summary>
    public GameObject frameBG;
    /// <summary>
    /// 添加图标
    /// </summary>
    public GameObject add;
    /// <summary>
    /// 连接
    /// </summary>
    public GameObject lianjie;
    /// <summary>
    /// 锁
    /// </summary>
    public GameObject lockImg;
    /// <summary>
    /// 是否解锁栏位
    /// </summary>
    public bool isUnLockPit = false;


    /// <summary>
    /// 设置状态
    /// </summary>
    /// <param name="state"></param>
    public void SetState(EnumOwnedShipState state,bool bloodconfig=false,bool bloodValue=false)
    {
        // Every case is empty, so the state and both blood flags currently change nothing on
        // screen.
        switch (state)
        {
                case EnumOwnedShipState.Repairing:
                break;
                case EnumOwnedShipState.Expedition:
                break;
          
        }
    }
	/// <summary>
	/// 隐藏添加图标
	/// </summary>
	public void HideAdd()
	{
		// Hides the add, link and lock icons together, leaving the slot with none of the three
		// showing.
		add.SetActive(false);
		lianjie.SetActive(false);
		lockImg.SetActive(false);

	}

}
