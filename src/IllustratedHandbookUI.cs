/*
 * Runs a handbook screen for warship groups. It shows a scrolling list of group buttons, a stage
 * of up to five Spine figures for the selected group, three reward buttons per group with a
 * confirmation popup, an acquisition popup for ships the player does not own, and a screenshot
 * share. OnLoad caches the UI objects, builds the five spine slots and three reward buttons, and
 * loads every group config. On first show, OnVisible opens the collect panel, which fills the wrap
 * list and selects group 0. The list's init callback caches one CollectItemData per slot, and a
 * click goes through ShowCollectItemGroupInfo, which lays out figures, names, stars and reward
 * states. Reward eligibility is written into the UserManager's per-group RewardBtnState, which the
 * popup and request handler read later; CheckGift applies the same rules to drive the red flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Game.Config;
using Game.UI;
using Game.SDK.Analyse;
using Spine;
using Spine.Unity;
using Summoner;
using DG.Tweening;
using UnityEngine.EventSystems;
using Animation = UnityEngine.Animation;

/// <summary>
/// Singleton-style UI panel; other code reaches it through
/// UIBase&lt;IllustratedHandbookUI&gt;.Instance.
/// </summary>
public class IllustratedHandbookUI : UIBase<IllustratedHandbookUI>
{
    /// <summary>
    /// Assigned by SetController. It answers ownership, ship level, claimed state and
    /// resource-limit questions, and sends reward requests, so it must be set before the panel is
    /// shown or CheckGift runs.
    /// </summary>
    IllustratedHandbookController controller;
    //左图鉴人物相关
    private GameObject rolePathObj;
    /// <summary>
    /// Widgets of the roleInfo popup. ShipSpineClick fills them for an unowned ship, and a click on
    /// the popup hides it again.
    /// </summary>
    private Text pathText;
    private Text nameText;
    private RawImage iconImg;

    /// <summary>
    /// Set to Collect by CollectLeftBtnClick; CloseBtnClick only navigates back when it equals
    /// Book.
    /// </summary>
    private EnumPanel curPaneType;

    /// <summary>
    /// One of the five stage slots, built in OnLoad from children "1" to "5" of Spines; list
    /// position = slot pos - 1.
    /// </summary>
    public class SpineInfo
    {
        public SkeletonAnimation skeleton;
        /// <summary>
        /// Click target for the slot; its parent's name ("1".."5") is parsed back into the slot
        /// position in ShipSpineClick.
        /// </summary>
        public GameObject EmptyRaycast;

    }
    private UIWarpContent uiWarpContent;
    /// <summary>
    /// Wrap list of group buttons. Its callbacks OnInitCollectItem and FirstInitCollectItem are
    /// wired in OnLoad.
    /// </summary>
    private UIWarpContent collectWrapContent;
    //图鉴内容
    private GameObject collectItemParent;
    private GameObject panelTwoParent;
    private GameObject panelOneParent;

    private GameObject titleObj;
    private GameObject bgObj;
    private GameObject scrollViewObj;
    private GameObject rewardBtnsObj;
    private GameObject shareBtn;
    private GameObject logoObj;
    private GameObject qrcodeObj;

    /// <summary>
    /// 0-based index into allShipGoupDataList of the group on the stage. ShowCollectItemGroupInfo
    /// sets it, and the reward handlers, UpdateRewardBtnState and ShowCollectItemInfo's highlight
    /// check read it.
    /// </summary>
    private int curCollectClickIndex = 0;
    /// <summary>
    /// 1-based reward button (1..3) last opened by RewardBtnClick; also used to index rewardObjList
    /// as curBtnIndex - 1.
    /// </summary>
    private int curBtnIndex = 0;
    /// <summary>
    /// Text-config format strings, one per reward condition, filled by ShowCondition with the
    /// condition's parameter as {0}.
    /// </summary>
    private string condition1Formate;
    private string condition2Formate;
    private string condition3Formate;
    private float maxShipCount = 0.0f;

    /// <summary>
    /// Every WarshipGroupConfig in config order. List position doubles as the group index used by
    /// slot names and curCollectClickIndex.
    /// </summary>
    private List<WarshipGroupConfig> allShipGoupDataList = new List<WarshipGroupConfig>();
    private List<SpineInfo> skeletonAnim = new List<SpineInfo>();
    /// <summary>
    /// Keyed by 1-based realIndex (warp realIndex + 1). InitCollectItemData adds keys in order, and
    /// RecycleCollectItem relies on the keys being exactly 1..Count.
    /// </summary>
    private Dictionary<int, CollectItemData> collectItemDataDic = new Dictionary<int, CollectItemData>();
    /// <summary>
    /// The group button currently drawn as selected; its colors are reset when another button is
    /// chosen.
    /// </summary>
    private CollectItemData lastBtnItem = null;
    private GameObject rewardPopParent;
    private DOTweenAnimation rewardBtnParentAnim;
    #region 领取按钮相关
    /// <summary>
    /// Cached widgets of one wrap slot's button. dataIndex (1-based) is rewritten each time the
    /// slot is reused for different data, and lightList holds one light per reward condition in
    /// order 0, 1, 2.
    /// </summary>
    public class CollectItemData
    {
        public GameObject itemObj;
        public Text nameText;
        public CanvasGroup canvasGroup;
        public int dataIndex;
        public GameObject giftObj;
        public GameObject nameBG;
        public List<GameObject> lightList;
        public Image bgImg;
        public Image bg2Decorate;
        public Image roleImg;


    }
    /// <summary>
    /// Zeroes the CanvasGroup alpha of every cached button before the wrap content recycles its
    /// slots. The loop reads keys 1..Count, so a missing key in that range would throw.
    /// </summary>
    private void RecycleCollectItem()
    {
        for (int index = 1; index <= collectItemDataDic.Count; index++)
        {

            collectItemDataDic[index].canvasGroup.alpha = 0;
        }
        collectWrapContent.Recycle();
    }
    /// <summary>
    /// Ignores clicks while the appear animation is still running (isPlayEnd false until the last
    /// visible button finishes).
    /// </summary>
    void CollectItemClick(PointerEventData data)
    {
        if (!isPlayEnd)
        {
            return;
        }
        
        // The press lands on the "kapai_button_item" child, so the slot is its parent. The slot's
        // name gives the group index, and its UIWarpContentItem gives the dictionary key.
        Transform p = data.pointerPress.transform.parent;
        UIWarpContentItem warpItem = p.GetComponent<UIWarpContentItem>();
        int index = int.Parse(p.name);
       
        CollectItemData itemData = collectItemDataDic[warpItem.realIndex + 1];
        ShowCollectItemGroupInfo(index, warpItem.realIndex + 1,lastBtnItem, itemData);
        // Stored after the call so the next click can reset this button's colors.
        lastBtnItem = itemData;

    }
    #endregion
    #region 红警相关

   
    /// <summary>
    /// Pointer handler for a stage figure. Owned ships open the character detail UI; unowned ones
    /// show the roleInfo popup with the ship's name, its acquisition texts and its figure texture.
    /// </summary>
    void ShipSpineClick(PointerEventData data)
    {
        Transform p = data.pointerPress.transform.parent;
        int index = Int32.Parse(p.name);
        // Slot positions belong to the group currently on the stage, so the lookup uses
        // curCollectClickIndex.
        WarshipGroupConfig groupConfig = allShipGoupDataList[curCollectClickIndex];
        int pos= GetIndexByPos(groupConfig, index);
        // Nothing happens for a position the group does not define or for a placeholder entry
        // (shipConfigId -1).
        if (pos == -1|| groupConfig.ShipGroupList[pos].shipConfigId == -1)
        {
            return;
        }
        bool isOwn= controller.IsOwnShip(groupConfig.ShipGroupList[pos].shipConfigId);          //是不是有改船
        if (isOwn)
        {
            WarshipConfig shipConfig = DataCenter.Instance.GetConfigData<WarshipConfig>(groupConfig.ShipGroupList[pos].shipConfigId);
            UIBase<IllustrateCharacterDetailUI>.Instance.CurShipConfig = shipConfig;
            UIManager.Instance.Forward(UIBase<IllustrateCharacterDetailUI>.Instance);
        }
        else
        {
            WarshipConfig curShipConfig = DataCenter.Instance.GetConfigData<WarshipConfig>(groupConfig.ShipGroupList[pos].shipConfigId);
            ShipFigureConfig skillSpineConfig = DataCenter.Instance.GetConfigData<ShipFigureConfig>(curShipConfig.figureId);
            // This local string shadows the pathText field; the field is reached as this.pathText
            // further down.
            string pathText = string.Empty;
            ItemConfig config = DataCenter.Instance.GetConfigData<ItemConfig>(curShipConfig.figureId);
            if (config != null && config.GetWayList.Count > 0)
            {
                int count = config.GetWayList.Count;
                // Each get-way id that resolves to a translation adds one line. For example,
                // entries A and B give "A\nB\n"; ids without a translation are skipped.
                for (int i = 0; i < count; i++)
                {
                    TranslationConfig tempConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(config.GetWayList[i]);
                    if (tempConfig != null)
                    {
                        pathText = pathText + tempConfig.text + "\n";
                    }
                }
            }
            TranslationConfig names = DataCenter.Instance.GetConfigData<TranslationConfig>(13058026);
            if (names != null)
            {
                names.SetText(nameText, curShipConfig.name);

            }
            TranslationConfig pathXt = DataCenter.Instance.GetConfigData<TranslationConfig>(13058025);

            if (pathXt != null)
            {
                pathXt.SetText(this.pathText, pathText);

            }
            // The texture is applied to the RawImage's material under the property name "_jiaose"
            // rather than as the RawImage texture. If loading fails, the previous texture stays.
            Texture2D iconT = AssetManager.LoadTextureSync(skillSpineConfig.roleName);
            if (iconT)
            {
                iconImg.material.SetTexture("_jiaose", iconT);
            }
            


            rolePathObj.SetActive(true);
        }

    }
    /// <summary>
    /// Gesture variant: a physics raycast from the UI camera replaces the pointer event. It opens
    /// the detail UI for any defined slot without checking ownership.
    /// </summary>
    void ShipSpineClick(Gesture gesture)
    {
        Ray ray = UIManager.Instance.UICamera.ScreenPointToRay(gesture.position);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
          
            
            // Only colliders whose direct parent is named "Spines" count; the collider's own name
            // is parsed as the slot position.
            if (hit.collider.transform.parent.name == "Spines")
            {
                int index = Int32.Parse(hit.collider.transform.name);
                WarshipGroupConfig groupConfig = allShipGoupDataList[curCollectClickIndex];
                int pos = GetIndexByPos(groupConfig, index);
                if (pos == -1 || groupConfig.ShipGroupList[pos].shipConfigId == -1)
                {
                    return;
                }
                WarshipConfig shipConfig = DataCenter.Instance.GetConfigData<WarshipConfig>(groupConfig.ShipGroupList[pos].shipConfigId);
                UIBase<IllustrateCharacterDetailUI>.Instance.CurShipConfig = shipConfig;
                UIManager.Instance.Forward(UIBase<IllustrateCharacterDetailUI>.Instance);

            }

        }
       
    }
    /// <summary>
    /// Returns the list index of the entry whose pos equals the given position, or -1 if none. For
    /// example, entries with pos 3, 1, 2 and a request for pos 2 give 2.
    /// </summary>
    int GetIndexByPos(WarshipGroupConfig groupConfig,int pos)
    {
        for (int i = 0; i < groupConfig.ShipGroupList.Count; i++)
        {
            if (groupConfig.ShipGroupList[i].pos== pos)
            {
                return i;
            }
        }
        return -1;
    }
    
    /// <summary>
    /// 重置Spine信息
    /// </summary>
    private void ResetSpineInfo()
    {

        // Hides every stage figure and the name layouts name2..name5, so only the layout and slots
        // for the newly chosen group show again.
        for (int i = 0; i < skeletonAnim.Count; i++)
        {
            skeletonAnim[i].skeleton.gameObject.SetActive(false);
        }
        for (int i = 0; i < 4; i++)
        {
            Getnamenum(i+2).SetActive(false);
        }
    }



    /// <summary>
    /// 设置当前按钮状态
    /// </summary>
    /// <param name="itemData"></param>
    private void SetCurBtnState(CollectItemData itemData)
    {

        // Selected palette for a group button. ResetBtnState restores the unselected one.
        itemData.giftObj.GetComponent<Image>().color = new Color32(0xa7, 0x66, 0x14, 0xff);
        itemData.nameBG.SetActive(true);
        itemData.bgImg.color = new Color32(0xff, 0xc3, 0x1f, 0xff);
        itemData.bg2Decorate.color = new Color32(0x53, 0x2d, 0x09, 0xff);
        itemData.nameText.color = new Color32(0xff, 0xc2, 0x1f, 0xff);
    }
    /// <summary>
    /// These unselected colors match the ones ShowCollectItemInfo writes when it paints a slot, so
    /// the two must be changed together.
    /// </summary>
    private void ResetBtnState(CollectItemData lastBtnItem)
    {
        lastBtnItem.giftObj.GetComponent<Image>().color = new Color32(0x6b, 0xce, 0xdd ,0xff);
        lastBtnItem.nameBG.SetActive(false);
        lastBtnItem.bgImg.color = new Color32(0x5e, 0x5f, 0xff, 0x80);
        lastBtnItem.bg2Decorate.color = new Color32(0x00, 0x00, 0x00, 0x80);
        lastBtnItem.nameText.color = new Color32(0x4d, 0xc6, 0xd2 ,0xff);
    }
    /// <summary>
    /// 点击按钮后，显示该组信息
    /// </summary>
    /// <param name="index">索引</param>
    /// <param name="realIndex">真实索引</param>
    /// <param name="lastBtnItem">上一个按钮</param>
    /// <param name="itemData">当前按钮</param>
    private void ShowCollectItemGroupInfo(int index, int realIndex, CollectItemData lastBtnItem, CollectItemData itemData )
    {
        // Shows one group on the stage. index is the 0-based group index, realIndex is unused in
        // the body, and itemData is the clicked button. Each defined slot gets its figure,
        // position, tint, name and stars, and the three reward buttons are then refreshed.
        // Ownership is counted here for reward condition 0.
        ResetSpineInfo();

        if (lastBtnItem != null)
        {
            //这里使用了warpContent ，要求相关界面只能是一个预制体，不能有不同的组件;warpContent中的适用必须按条件来,不能用countPerLine =1 但是一行只有一个数据的情况。这样会出现根据数据显示暂存区的情况,比如上一张显示到了2行的位置，这张可能是一行，但是暂存区依然会使这张显示2行的位置
            ResetBtnState(lastBtnItem);
        }
        //小的按钮状态
        SetCurBtnState(itemData);
        // Throws if index is out of range, so callers must pass a valid group index (slot names,
        // or 0 from CollectLeftBtnClick).
        WarshipGroupConfig curGroupConfig = allShipGoupDataList[index];
        // Only when the group changes are the previous group's PlotPic assets released;
        // reselecting the same group keeps them.
        if (curGroupConfig!=preGroup)
        {

            UnloadSpine();
            preGroup = curGroupConfig;
        }
        curCollectClickIndex = index;
        //以下一定不能有  lastBtnItem  itemData  里的对象

       
        int hasShipNum = 0;
        // Entries with shipConfigId -1 are placeholders: they get no figure, name or star and are
        // not counted.
        for (int j = 0; j < curGroupConfig.ShipGroupList.Count; j++)
        {
            if(curGroupConfig.ShipGroupList[j].shipConfigId==-1)
            {
                continue;
            }

          
     
            bool isOwn = controller.IsOwnShip(curGroupConfig.ShipGroupList[j].shipConfigId);          //是不是有改船
            WarshipConfig shipConfig = DataCenter.Instance.GetConfigData<WarshipConfig>(curGroupConfig.ShipGroupList[j].shipConfigId);
        
          
            ShipFigureConfig skillSpineConfig = DataCenter.Instance.GetConfigData<ShipFigureConfig>(shipConfig.figureId);
            int pos = curGroupConfig.ShipGroupList[j].pos;
            // The number of comma-separated entries in shipId picks the name layout. For example,
            // three entries activate "name3", and pos 2 then uses "name3/Name2".
            Getnamenum(curGroupConfig.shipId.Split(',').Length).SetActive(true);
            GameObject nameParent = GetNameParent(curGroupConfig.shipId.Split(',').Length, pos-1);
            GameObject starParent = GetStarParent(nameParent);
            starParent.SetActive(true);
            GameObject unopen = GetunopenObj(nameParent);
            unopen.SetActive(false);

            Text nameText = GetNameText(nameParent);
            nameText.gameObject.SetActive(true);
            List<GameObject> starList = GetStarList(starParent);
          
            // pos is 1-based and indexes the five SpineInfo slots, so it must lie in 1..5.
            skeletonAnim[pos - 1].skeleton.gameObject.SetActive(true);
            Util.ChangeSkillSpineAni(skeletonAnim[pos-1].skeleton, skillSpineConfig.SkillPathList[0], skillSpineConfig.mvpFigure);
            skeletonAnim[pos - 1].skeleton.AnimationName = null;
            //设置位置大小
            RectTransform rect1 = skeletonAnim[pos-1].skeleton.transform as RectTransform;
            // spineScale comes straight from the group entry and replaces the figure's scale.
            rect1.localScale = curGroupConfig.ShipGroupList[j].spineScale;
            // A non-zero namePosY moves the name label first; the figure is aligned to the label
            // afterwards, so it follows the moved label.
            if (curGroupConfig.ShipGroupList[j].namePosY != 0)
            {
                nameParent.transform.position = new Vector3(nameParent.transform.position.x, curGroupConfig.ShipGroupList[j].namePosY, nameParent.transform.position.z);
            }
          
            // Aligns the figure's "foot" bone to the name label. For example, WorldY 2 and
            // lossyScale.y 0.5 give diff 1, and a label at y 3 puts the figure at 3 - 1 + 0.8 =
            // 2.8. Without the bone, diff stays 0 and the figure sits 0.8 above the label. Any
            // exception is swallowed and leaves the earlier position.
            float diff = 0;
            try
            {

              Bone bone=  skeletonAnim[pos-1].skeleton.Skeleton.FindBone("foot");
                if (bone != null)
                {
                    diff = bone.WorldY*rect1.lossyScale.y;
                }
                else
                {
                    UDebug.LogWarning("foot bone is not exist!");
                }

                rect1.position = new Vector3(nameParent.transform.position.x, nameParent.transform.position.y - diff+0.8f, nameParent.transform.position.z);
            }
            catch (Exception)
            {
               
            }
            
            // A non-zero spinePos.y overrides the computed height, but only y; x and z keep the
            // label-based values.
            if (curGroupConfig.ShipGroupList[j].spinePos.y != 0)
            {
                rect1.position = new Vector3(rect1.position.x,curGroupConfig.ShipGroupList[j].spinePos.y, rect1.position.z);
            }
          

            MeshRenderer meshRender = skeletonAnim[pos - 1].skeleton.GetComponent<MeshRenderer>();
            // The one shared MaterialPropertyBlock (mpb) is rewritten before each
            // SetPropertyBlock, so each renderer gets the tint set just before its own call.
            TranslationConfig config = DataCenter.Instance.GetConfigData<TranslationConfig>(78002);
            // Owned ships count toward condition 0, get a highlighted name, visible stars and a
            // mid-grey tint.
            if (isOwn)
            {
                hasShipNum++;
               if(config!=null)
                {
                    config.SetText(nameText, shipConfig.name);
                    
                }
                nameText.color = new Color32(0x49, 0xf9, 0xed, 0xff);
                
                SetStartNum(starList, shipConfig, true);
             
                mpb.SetColor("_TintColor", new Color32(0x80, 0x80, 0x80, 0x80));
                
                meshRender.SetPropertyBlock(mpb);
               
            }
            else
            {   

                // Unowned ships are tinted black. An open ship still shows its name and stars; a
                // ship that is not open shows "???" and the unopen marker instead.
                mpb.SetColor("_TintColor", Color.black);

                meshRender.SetPropertyBlock(mpb);
                if (shipConfig.open)
                {
                   if(config!=null)
                    {
                        config.SetText(nameText, shipConfig.name);
                      
                    }
                    SetStartNum(starList, shipConfig, false);
                   
                }
                else
                {
                    if (config != null)
                    {
                        config.SetText(nameText, "???");
                    }
                    unopen.SetActive(true);
                }
                nameText.color = new Color32(0x6b, 0x77, 0x77, 0xff);
            }
        }
        // The dictionary indexer throws for a missing id. InitShipGoup registers an entry for
        // every group id, which this lookup depends on.
        RewardBtnState rewardBtnState = UserManager.Instance.RewardBtnStateDic[curGroupConfig.id];
        int totalOwnCount = curGroupConfig.RewardCondition[0].parameter;
        // Condition 0: owned count against the parameter, e.g. 3 owned with parameter 4 is not yet
        // satisfied.
        SetRewardBtnState(hasShipNum, totalOwnCount, curGroupConfig.RewardList, rewardObjList,0, rewardBtnState);
        int totalLeveCount = curGroupConfig.RewardCondition[1].parameter;
       // Condition 1: average level over defined slots (see GetCurGroupLevel) against the
       // parameter.
       float curLeveCount = GetCurGroupLevel(curGroupConfig);
        SetRewardBtnState(curLeveCount, totalLeveCount, curGroupConfig.RewardList, rewardObjList,1, rewardBtnState);
        // Condition 2 is passed 0 as its current value, so it counts as satisfied only when its
        // parameter is 0 or less.
        int totalDebrisCount = curGroupConfig.RewardCondition[2].parameter;
        //每次都可以点
        SetRewardBtnState(0, totalDebrisCount, curGroupConfig.RewardList, rewardObjList, 2, rewardBtnState);



    }
    /// <summary>
    /// Group whose figure assets are currently loaded. Cleared on hide and unload, so the next
    /// group shown does not release anything.
    /// </summary>
    WarshipGroupConfig preGroup = null;
    /// <summary>
    /// Releases the PlotPic asset of each defined ship in preGroup; it does nothing while preGroup
    /// is null.
    /// </summary>
    private void UnloadSpine()
    {
        if (preGroup != null)
        {
            for (int j = 0; j < preGroup.ShipGroupList.Count; j++)
            {
                if (preGroup.ShipGroupList[j].shipConfigId == -1)
                {
                    continue;
                }
                WarshipConfig shipConfig = DataCenter.Instance.GetConfigData<WarshipConfig>(preGroup.ShipGroupList[j].shipConfigId);
                ShipFigureConfig figureConfig= DataCenter.Instance.GetConfigData<ShipFigureConfig>(shipConfig.figureId);
                AssetManager.Unload(figureConfig.PlotPic);
            }


        }
        
    }
    /// <summary>
    /// Appends in config order and registers a reward state per group id. allShipGoupDataList[i]
    /// only matches configList[i] if the list was empty before the call, which is why both callers
    /// clear it first.
    /// </summary>
    private void InitShipGoup()
    {
        List<IConfig> configList = Singleton<DataCenter>.Instance.GetConfigList<WarshipGroupConfig>();
        for (int i = 0; i < configList.Count; i++)
        {
            allShipGoupDataList.Add(configList[i] as WarshipGroupConfig);
            Singleton<UserManager>.Instance.AddRewardBtnState(allShipGoupDataList[i].id);
        }

    }
    /// <summary>
    /// 在获得船的时候检测礼包
    /// </summary>
    public void CheckGift()
    {
        // Recomputes the red flag from conditions 0 and 1 of every group; condition 2 is not
        // considered. It can run before the panel is loaded, in which case the group list is
        // rebuilt from config first.
        if (!isLoaded)
        {
            allShipGoupDataList.Clear();
            InitShipGoup();
        }
        bool ShowGift = false;
        for (int i = 0; i < allShipGoupDataList.Count; i++)
        {
            WarshipGroupConfig curGroupConfig = allShipGoupDataList[i];
            int hasShipNum = 0;
            for (int j = 0; j < curGroupConfig.ShipGroupList.Count; j++)
            {
                if (curGroupConfig.ShipGroupList[j].shipConfigId == -1)
                {
                    continue;
                }
                bool isOwn = controller.IsOwnShip(curGroupConfig.ShipGroupList[j].shipConfigId);          //是不是有改船
                if (isOwn)
                {
                    hasShipNum++;
                }

            }
            // Groups without a registered reward state are skipped here, unlike
            // ShowCollectItemGroupInfo, which indexes the dictionary directly.
            if (!UserManager.Instance.RewardBtnStateDic.ContainsKey(curGroupConfig.id))
            {
                continue;
            }
            RewardBtnState rewardBtnState = UserManager.Instance.RewardBtnStateDic[curGroupConfig.id];
            int totalOwnCount = curGroupConfig.RewardCondition[0].parameter;
            EnumBtnState btnState1 = GetBtnState(hasShipNum, totalOwnCount, 0, rewardBtnState);
            int totalLeveCount = curGroupConfig.RewardCondition[1].parameter;
            float curLeveCount = GetCurGroupLevel(curGroupConfig);
            EnumBtnState btnState2 = GetBtnState(curLeveCount, totalLeveCount, 1, rewardBtnState);
            // The first group with an earned but unclaimed reward is enough; the loop stops and
            // the flag is shown.
            if (btnState1 == EnumBtnState.Unreceived || btnState2 == EnumBtnState.Unreceived)
            {
                ShowGift = true;
                break;
            }
        }
        controller.ShowRedFlag(ShowGift);
    }

    /// <summary>
    /// Maps progress to a state. Below target gives Unsatisfied; at or above target gives Receive
    /// if already claimed, otherwise Unreceived. For example, 5 against 5 and unclaimed gives
    /// Unreceived. None is only the starting value, and ResLimit is never returned.
    /// </summary>
    private EnumBtnState GetBtnState(float  curValue,int totalValue,int index,RewardBtnState rewardBtn)
    {
        EnumBtnState btnState = EnumBtnState.None;
        if (curValue < totalValue)
        {
            btnState = EnumBtnState.Unsatisfied;

        }
        else if (rewardBtn.rewardBtnList[index].isGet)
        {
            btnState = EnumBtnState.Receive;
        }
        else
        {
            btnState = EnumBtnState.Unreceived;
        }
        return btnState;
    }
    /// <summary>
    /// Shows the first shipConfig.star stars and hides the rest. For example, star 3 with five star
    /// objects shows three. The sprite is set on all of them, and isOwn does not change the result.
    /// </summary>
    private void SetStartNum(List<GameObject> starList,WarshipConfig shipConfig,bool isOwn)
    {

        for (int i = 0; i < starList.Count; i++)
        {
            starList[i].GetComponent<Image>().sprite = AssetManager.FetchSpriteSync("card", "ShuXing_star");

            if (i < shipConfig.star)
            {
              starList[i].SetActive(true);
            }
            else
            {
                starList[i].SetActive(false);
            }
        }
    }
    /// <summary>
    /// 点击按钮后进行的刷新
    /// </summary>
    public void UpdateRewardBtnState(int index)
    {
        // Marks reward button index (1-based) as claimed on screen. It then finds the selected
        // group's slot by its name, hides that slot's gift and switches the matching light to the
        // claimed sprite. Finally it reruns CheckGift.
        TranslationConfig config = DataCenter.Instance.GetConfigData<TranslationConfig>(78001);
        if (config != null)
        {
            config.SetText(rewardObjList[index - 1].stateText, receiveText.text);
            
        }
        rewardObjList[index - 1].hlObj.SetActive(false);
        rewardObjList[index - 1].receivedObj.SetActive(true);
        rewardObjList[index - 1].effect.SetActive(false);
        // Slots are named by 0-based group index. If the selected group's slot is not currently in
        // the list, only an error is logged.
        GameObject slot =  GetUIObject(collectItemParent.transform, curCollectClickIndex + "");
        if(slot!=null)
        {
            
            UIWarpContentItem warpItem = slot.GetComponent<UIWarpContentItem>();
            CollectItemData itemData = collectItemDataDic[warpItem.realIndex + 1];
            itemData.giftObj.SetActive(false);
            itemData.lightList[index - 1].GetComponent<Image>().sprite= AssetManager.FetchSpriteSync("bookUI", "book_present_light01");
        }
        else
        {
            UDebug.LogError("get obj is null" + collectItemParent.name + "  " + curCollectClickIndex);
        }
        CheckGift();
    }

    /// <summary>
    /// Sums the levels of owned ships and divides by the number of defined slots, with unowned
    /// ships counting as 0. For example, four defined slots with owned levels 10 and 20 give 30 / 4
    /// = 7.5.
    /// </summary>
    private float GetCurGroupLevel(WarshipGroupConfig curGroupConfig)
    {
        int totalCount = 0;
        List<ShipGroupConfig>  shipConfigIdList = curGroupConfig.ShipGroupList;
        int totalLevel = 0;
        for (int i = 0; i < shipConfigIdList.Count; i++)
        {
            if (shipConfigIdList[i].shipConfigId == -1)
            {
                continue;
            }
            totalCount++;
            int shipConfigId = shipConfigIdList[i].shipConfigId;
            bool isOwn = controller.IsOwnShip(shipConfigId);          //是不是有改船
            if (isOwn)
            {
                totalLevel += controller.GetOwnShipLevel(shipConfigId);
            }
        }

        float result = 1.0f * totalLevel / totalCount;
        return result;
    }
    /// <summary>
    /// Paints reward button index (0-based) and records whether its condition is met. It shows the
    /// reward icon or box art, the quantity, the weapon and air type badges, and the claimed,
    /// claimable or locked text and effect.
    /// </summary>
    private void SetRewardBtnState(float curOwnNum, int totalNum, List<Game.Config.RewardItem> rewardItemList, List<RewardBtnData> rewardObjList, int index, RewardBtnState rewardBtn)
    {

        bool isSatisfied = false;
        if (curOwnNum >= totalNum)
        {
            isSatisfied = true;
        }
        bool isResLimit = false;
        ItemConfig itemConfig = DataCenter.Instance.GetConfigData<ItemConfig>(rewardItemList[index].itemid);
        Sprite sprite = CommonFunction.GetItemBigIcon(rewardItemList[index].itemid,out isResLimit);
        if (itemConfig != null)
        {
            // Items with the Use type are drawn as a box: the background comes from "box_colour" +
            // quality and the icon from the item's icon in the ShopBox atlas. Other items use the
            // big item icon. If itemConfig is null, both keep their previous sprites.
            if (itemConfig.UseType.Count>0&& itemConfig.UseType.Contains(EnumItemUseType.Use))
            {
              
               
                rewardObjList[index].boxBGImg.sprite = AssetManager.FetchSpriteSync("ShopBox", "box_colour" + itemConfig.quality); 
                rewardObjList[index].boxImg.sprite = AssetManager.FetchSpriteSync("ShopBox", itemConfig.icon);
                rewardObjList[index].boxBGImg.gameObject.SetActive(true);
                rewardObjList[index].iconImg.gameObject.SetActive(false);
            }
            else
            {
                rewardObjList[index].iconImg.sprite = sprite;
                rewardObjList[index].boxBGImg.gameObject.SetActive(false);
                rewardObjList[index].iconImg.gameObject.SetActive(true);
            }

        }
        // All state markers are cleared first, so only the ones set below stay visible.
        rewardObjList[index].receivedObj.SetActive(false);
        rewardObjList[index].unReceiveObj.SetActive(false);
        rewardObjList[index].effect.SetActive(false);
        rewardObjList[index].hlObj.SetActive(false);
        TranslationConfig config = DataCenter.Instance.GetConfigData<TranslationConfig>(77999);
        if (config != null)
        {
            config.SetText(rewardObjList[index].numText, rewardItemList[index].itemquantity.ToString());
           
            
        }
        else
        {
            UDebug.LogError(" config is null");
        }
        // Each badge is shown only when the matching sprite lookup returns non-null.
        Sprite airTypeImgSprite = CommonFunction.GetAirTypeSprite(rewardItemList[index].itemid);
        Sprite weaponTagSprite = CommonFunction.GetWeaponTagSprite(rewardItemList[index].itemid);

        rewardObjList[index].typeGO.SetActive(weaponTagSprite != null);
        rewardObjList[index].typeImage.sprite = weaponTagSprite;
        rewardObjList[index].airTypeImage.gameObject.SetActive(airTypeImgSprite != null);

        rewardObjList[index].airTypeImage.sprite = airTypeImgSprite;
        TranslationConfig stateConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(78001);
        // Claimed buttons keep their stored isCanGet; only unclaimed ones have it rewritten below.
        if (rewardBtn.rewardBtnList[index].isGet)
        {
            if (stateConfig != null)
            {
                stateConfig.SetText(rewardObjList[index].stateText, receiveText.text);
                
            }
            rewardObjList[index].receivedObj.SetActive(true);
            rewardObjList[index].stateText.color = new Color32(0xfd, 0xd1, 0x23, 0xff);

        }
        else
        {
            // Writes eligibility into the shared RewardBtnState. RewardBtnClick and
            // SendRewardReqBtnClick read this flag, so it reflects the last time the group was
            // shown.
            rewardBtn.rewardBtnList[index].isCanGet = isSatisfied;
            
                //按钮
                if (isSatisfied)
            {
                //text
                if (stateConfig != null)
                {
                    stateConfig.SetText(rewardObjList[index].stateText, unreceiveText.text);

                }
                //按钮不一样
                rewardObjList[index].effect.SetActive(true);
                rewardObjList[index].stateText.color = new Color32(0xfd, 0xd1, 0x23, 0xff);
            }
            else
            {
                //text
                if (stateConfig != null)
                {
                    stateConfig.SetText(rewardObjList[index].stateText, UnsatisfiedText.text);

                }
                rewardObjList[index].stateText.color = new Color32(0x9f, 0x9f, 0xa1, 0xff);
            }
        }
      
        
    }
    /// <summary>
    /// Widgets of one reward button, stored in rewardObjList at position button number - 1.
    /// </summary>
    public class RewardBtnData
    {
        public GameObject receivedObj;
        public Text stateText;
        public GameObject unReceiveObj;
        public GameObject hlObj;
        public GameObject btnObj;
        public Text numText;
        public Image iconImg;
        public Image boxBGImg;
        public Image boxImg;
        public GameObject effect;
        public GameObject typeGO;
        public Image typeImage;
        public Image airTypeImage;
    }
    /// <summary>
    /// Per-condition reward state returned by GetBtnState and used by SetLightState and the gift
    /// checks.
    /// </summary>
    enum EnumBtnState
    {
        None,
        Unsatisfied,
        Unreceived,
        Receive,
        ResLimit,
    }

    /// <summary>
    /// Exactly three entries after RegisterBtnEvent, in button order 1..3.
    /// </summary>
    private List<RewardBtnData> rewardObjList = new List<RewardBtnData>();
    #endregion
    #region UI 初始化

    public override string ComponentName
    {
        get
        {
            return "IllustratedHandbookUI";
        }
    }

    protected override string ComponentPath
    {
        get
        {
            return "IllustratedHandbookUI";
        }
    }

    public override EnumUIType ComponentType
    {
        get
        {
            return EnumUIType.Camp;
        }
    }

    /// <summary>
    /// The cast yields null if the controller is of another type, and later ownership calls would
    /// then fail.
    /// </summary>
    public override void SetController(Controller c)
    {
        controller = c as IllustratedHandbookController;
    }

    /// <summary>
    /// Caches widgets, wires the five spine slots and three reward buttons, and loads group configs
    /// and texts. The order matters because RegisterBtnEvent uses shareBtn, rewardPopParent,
    /// sureBtnImg, rolePathObj and panelTwoParent, which must all be assigned before it runs.
    /// </summary>
    protected override void OnLoad()
    {
        base.OnLoad();
        
        panelOneParent = GetUIObject("ShipItems");
        panelTwoParent = GetUIObject("PanelTwo");
        collectWrapContent = GetUIObject("PanelTwo/ScrollView").GetComponent<UIWarpContent>();
        collectWrapContent.goItemPrefab = "kapai_button_item2_handbookGroup";
        collectWrapContent.onInitializeItem = OnInitCollectItem;
        collectWrapContent.onFirstInitializeItem =FirstInitCollectItem;
        redFlagObj= GetUIObject("ShipItems/screen_group/Btn/tishi");
        collectItemParent = GetUIObject("PanelTwo/ScrollView/ScrollRect/ItemParent");
        rewardPopParent = GetUIObject("PanelTwo/reward");
        rewardBtnParentAnim = GetUIObject("PanelTwo/RewardBtns").GetComponent<DOTweenAnimation>();
        titleObj = GetUIObject("PanelTwo/Title_noclose");
        bgObj = GetUIObject("PanelTwo/bg");
        scrollViewObj = GetUIObject("PanelTwo/ScrollView");
        rewardBtnsObj = GetUIObject("PanelTwo/RewardBtns");
        shareBtn = GetUIObject("PanelTwo/RewardBtns/btnShare");
        
        // Registers the share button with the share UI.
        UIBase<ShareUI>.Instance.SetShareBtn(shareBtn);
        logoObj = GetUIObject("PanelTwo/logo");
        qrcodeObj = GetUIObject("PanelTwo/QRcode");
        rolePathObj = GetUIObject("roleInfo");
        iconImg = GetUIObject(rolePathObj.transform, "frame/role").GetComponent<RawImage>();
        nameText = GetUIObject(rolePathObj.transform, "frame/name").GetComponent<Text>();
      pathText = GetUIObject(rolePathObj.transform, "frame/info").GetComponent<Text>();
        Transform spines = GetUIObject(panelTwoParent.transform, "Spines").transform;

        sureBtnImg = GetUIObject(rewardPopParent.transform, "frame/SureBtn").GetComponent<Image>();
        // Spine children are named "1".."5"; position i lands at skeletonAnim[i - 1], which
        // matches pos - 1 elsewhere.
        for (int i = 1; i <= 5; i++)
        {
            var info = new SpineInfo();
            info.skeleton = GetUIObject(spines, i+"").GetComponent<SkeletonAnimation>();
            info.EmptyRaycast = GetUIObject(spines, i+"/EmptyRaycast");
            PointerEventTrigger.Get(info.EmptyRaycast).onClick = ShipSpineClick;
            skeletonAnim.Add(info);

        }

        RegisterBtnEvent();
        // The list is emptied first, so InitShipGoup always runs here and rebuilds it with
        // matching indexes.
        allShipGoupDataList.Clear();
        if (allShipGoupDataList.Count == 0)
        {
            InitShipGoup();
           
        }

        // Format strings for the three reward conditions, consumed by ShowCondition.
        condition1Formate = DataCenter.Instance.GetConfigData<TextConfig>(1825).text;
        condition2Formate = DataCenter.Instance.GetConfigData<TextConfig>(1826).text;
        condition3Formate = DataCenter.Instance.GetConfigData<TextConfig>(1827).text;
       
        UnsatisfiedText = DataCenter.Instance.GetConfigData<TextConfig>(1881);
        receiveText = DataCenter.Instance.GetConfigData<TextConfig>(1883);
        unreceiveText = DataCenter.Instance.GetConfigData<TextConfig>(1882);
        lastBtnItem = null;
        // Created once per load and reused for every figure tint; OnUnLoad drops it.
        mpb = new MaterialPropertyBlock();
        AnalyseManager.OnEvent("档案", null);
    }
    /// <summary>
    /// Shared MaterialPropertyBlock; it must be non-null whenever ShowCollectItemGroupInfo runs.
    /// </summary>
    MaterialPropertyBlock mpb;
    TextConfig unreceiveText;
    TextConfig receiveText;
    TextConfig UnsatisfiedText;
    Image sureBtnImg;
    GameObject redFlagObj;
    /// <summary>
    /// Last value passed to ShowGiftFlag, kept so OnVisible can apply it if the flag arrived while
    /// the panel was not loaded.
    /// </summary>
    bool isGiftFlag;
    /// <summary>
    /// False while the list's appear animation plays; CollectItemClick ignores clicks until it is
    /// true.
    /// </summary>
    bool isPlayEnd = false;
    /// <summary>
    /// When IsReturn is set, the current view is kept as it was. Otherwise the role popup is
    /// hidden, the collect panel opens with group 0 selected, and the red flag is restored from
    /// isGiftFlag.
    /// </summary>
    protected override void OnVisible()
    {
        isPlayEnd = true;
        if (IsReturn)
        {
            return;
        }
        rolePathObj.SetActive(false);
        panelOneParent.SetActive(true);
        panelTwoParent.SetActive(false);
        CollectLeftBtnClick(null);
        redFlagObj.SetActive(isGiftFlag);
    }
    public void OpenUI(GameObject parent)
    {
        UIManager.Instance.Forward(UIBase<IllustratedHandbookUI>.Instance);
    }

    public void CloseUI()
    {
        UIManager.Instance.Backward(false, UIBase<IllustratedHandbookFrameUI>.Instance);
    }
    /// <summary>
    /// Clearing preGroup makes the next selection count as a new group.
    /// </summary>
    protected override void OnDisVisible()
    {
        preGroup = null;
    }
    /// <summary>
    /// Releases cached data so OnLoad can rebuild the lists and dictionary with fresh indexes and
    /// keys.
    /// </summary>
    protected override void OnUnLoad()
    {
        preGroup = null;
        UnloadSpine();
        collectItemDataDic.Clear();
        allShipGoupDataList.Clear();
        skeletonAnim.Clear();
        rewardObjList.Clear();
        mpb= null;
       
        AssetManager.Unload("kapai_button_item2_handbookGroup");
        
    }

    /// <summary>
    /// Only records the flag until the panel is loaded; OnVisible applies it later.
    /// </summary>
    public void ShowGiftFlag(bool isShow)
    {
        isGiftFlag = isShow;
        if(!isLoaded)
        {
            return;
        }
        redFlagObj.SetActive(isShow);
    }
    #endregion
    #region GET方法
    /// <summary>
    /// count picks the layout for groups with that many ships, and i is 0-based, so i = 1 with
    /// count 3 gives "PanelTwo/Spines/name3/Name2".
    /// </summary>
    public GameObject GetNameParent(int count,int i)
    {
       
       
        return GetUIObject("PanelTwo/Spines/name" + count + "/Name" + (i+1));
    }
    public GameObject GetStarParent(GameObject nameParent)
    {
        return GetUIObject(nameParent.transform,"stars");
    }
    /// <summary>
    /// One lookup per child, by the names "star01", "star02" and so on, in order.
    /// </summary>
    public List<GameObject> GetStarList(GameObject starParent)
    {
        List<GameObject> starList = new List<GameObject>();
        for (int i = 0; i < starParent.transform.childCount; i++)
        {
            GameObject star = GetUIObject(starParent.transform, "star0" + (i + 1));
            starList.Add(star);
        }
        return starList;
    }
    public Text GetNameText(GameObject nameParent)
    {
        return GetUIObject(nameParent.transform, "Nametxt").GetComponent<Text>();
    }

    public GameObject GetunopenObj(GameObject nameParent)
    {
        return GetUIObject(nameParent.transform, "unopen");
    }
    /// <summary>
    /// Returns the name layout root for a group of the given size; ResetSpineInfo hides sizes 2..5.
    /// </summary>
    public GameObject Getnamenum(int count)
    {
       
        return GetUIObject("PanelTwo/Spines/name" + count);
    }
    #endregion
    #region 点击图鉴台标
    /// <summary>
    /// Wires close, share, popup and role-info clicks. It then builds the three reward buttons from
    /// children "1".."3" of RewardBtns; each button object's name is what RewardBtnClick parses.
    /// </summary>
    private void RegisterBtnEvent()
    {

        EventTriggerListener.Get(GetUIObject("Title_noclose/CloseBtn")).onClick = CloseBtnClick;
        EventTriggerListener.Get(GetUIObject("PanelTwo/Title_noclose/CloseBtn")).onClick = CloseCollectBtnClick;
        EventTriggerListener.Get(shareBtn).onClick = ShareBtnClick;
        EventTriggerListener.Get(rewardPopParent).onClick = CloseRewardParentBtnClick;
        EventTriggerListener.Get(sureBtnImg.gameObject).onClick = SendRewardReqBtnClick;
        EventTriggerListener.Get(rolePathObj).onClick = CloseRoleInfo;


        for (int index = 1; index <= 3; index++)
        {
            RewardBtnData data = new RewardBtnData();
            data.btnObj = GetUIObject(panelTwoParent.transform, "RewardBtns/" + index);
            data.unReceiveObj= GetUIObject(panelTwoParent.transform, "RewardBtns/" + index + "/canget");
            data.hlObj= GetUIObject(panelTwoParent.transform, "RewardBtns/" + index + "/getlight");
            data.receivedObj = GetUIObject(panelTwoParent.transform, "RewardBtns/" + index + "/getok");
            data.stateText= GetUIObject(panelTwoParent.transform, "RewardBtns/" + index + "/get/Text").GetComponent<Text>();
            //condition1
            data.numText= GetUIObject(panelTwoParent.transform, "RewardBtns/" + index + "/num/Text").GetComponent<Text>();
            data.iconImg= GetUIObject(panelTwoParent.transform, "RewardBtns/" + index + "/icon").GetComponent<Image>();
            data.boxBGImg = GetUIObject(panelTwoParent.transform, "RewardBtns/" + index + "/ICONBag").GetComponent<Image>();
            data.boxImg = GetUIObject(panelTwoParent.transform, "RewardBtns/" + index + "/ICONBag/img").GetComponent<Image>();
            data.effect = GetUIObject(panelTwoParent.transform, "RewardBtns/" + index + "/Effect");
            data.typeGO = GetUIObject(panelTwoParent.transform, "RewardBtns/" + index + "/T").gameObject;
            data.typeImage = GetUIObject(panelTwoParent.transform, "RewardBtns/" + index + "/T/num").GetComponent<Image>();
            data.airTypeImage= GetUIObject(panelTwoParent.transform, "RewardBtns/" + index + "/airtypeBg/airtype").GetComponent<Image>();
            rewardObjList.Add(data);
            PointerEventTrigger.Get(data.btnObj).onClick = RewardBtnClick;

        }

    }

    /// <summary>
    /// index is 0-based. 0, 1 and 2 pick the owned-count, average-level and third condition
    /// formats; any other index leaves the text unchanged, and so does a missing translation
    /// config.
    /// </summary>
    private void ShowCondition(UnityEngine.UI.Text showText, int index, Game.Config.RewardConditon condition)
    {
        TranslationConfig config = DataCenter.Instance.GetConfigData<TranslationConfig>(78003);
        if (index == 0)
        {
            if (config != null)
            {
               config. SetText(showText,string.Format(condition1Formate, condition.parameter));
            }
           
        }
        else if (index == 1)
        {
            if (config != null)
            {
                config.SetText(showText, string.Format(condition2Formate, condition.parameter));
            }
           
        }
        else if (index == 2)
        {
            if (config != null)
            {
                config.SetText(showText, string.Format(condition3Formate, condition.parameter));
            }
            
        }
    }

    #endregion
    #region 面板二：图鉴点击事件


    /// <summary>
    /// Opens the reward popup for the clicked button of the selected group, unless the controller
    /// reports it as already claimed. It fills the item art, quality background, description,
    /// condition text, badges and an enabled or disabled confirm button.
    /// </summary>
    private void RewardBtnClick(PointerEventData data)
    {
        Transform p = data.pointerPress.transform;
        // The button object's own name is its 1-based number, so rewardObjList, RewardList and
        // RewardCondition are indexed with index - 1.
        int index = int.Parse(p.name);
        WarshipGroupConfig curGroupConfig = allShipGoupDataList[curCollectClickIndex];
        bool isGet= controller.IsGet(curGroupConfig.id, index);
        if (isGet)
        {
            return;
        }
        rewardObjList[index - 1].hlObj.SetActive(true);

        curBtnIndex = index;

        rewardPopParent.SetActive(true);
        
        Text showText1 = GetUIObject(rewardPopParent.transform, "frame/detail/DesText/ShipNum").GetComponent<Text>();
        Text showText2 = GetUIObject(rewardPopParent.transform, "frame/detail/DesReward/ShipNum").GetComponent<Text>();
        Image img1= GetUIObject(rewardPopParent.transform, "frame/detail/icon/ICONBag").GetComponent<Image>();
        Image img2 = GetUIObject(rewardPopParent.transform, "frame/detail/icon/ICONBag/img").GetComponent<Image>();
        Image img3 = GetUIObject(rewardPopParent.transform, "frame/detail/icon/icon").GetComponent<Image>();
        Image img4 = GetUIObject(rewardPopParent.transform, "frame/detail/icon/IconBg").GetComponent<Image>();
        bool isResLimit = false;
        ItemConfig itemConfig = DataCenter.Instance.GetConfigData<ItemConfig>(curGroupConfig.RewardList[index-1].itemid);
        Sprite sprite = CommonFunction.GetItemBigIcon(curGroupConfig.RewardList[index - 1].itemid, out isResLimit);
        if (itemConfig != null)
        {
            if (itemConfig.UseType.Count > 0 && itemConfig.UseType.Contains(EnumItemUseType.Use))
            {
                img3.gameObject.SetActive(false);
                img1.gameObject.SetActive(true);
                img1.sprite = AssetManager.FetchSpriteSync("ShopBox", "box_colour" + itemConfig.quality);
                img2.sprite = AssetManager.FetchSpriteSync("ShopBox", itemConfig.icon);
            }
            else
            {
                img3.sprite = sprite;
                img3.gameObject.SetActive(true);
                img1.gameObject.SetActive(false);
            }

        }
        // Quality 6 overrides the background the controller sets with a fixed sprite and white
        // color.
        controller.GetItemBGSpriteNameByStarts(img4, itemConfig.quality);
        if(itemConfig.quality == 6)
        {
            img4.sprite = AssetManager.LoadSpriteSync("com_6sebg06");
            img4.color = Color.white;
        }
        TranslationConfig config = DataCenter.Instance.GetConfigData<TranslationConfig>(78004);
        if (config != null)
        {
            // Wraps the item name in a rich-text color tag from the item's quality and formats it
            // with the quantity into the description.
            string text=  string.Format(DataCenter.Instance.GetConfigData<TranslationConfig>(50163).text, "<color=#" + controller.GetQualityColor(itemConfig.quality) + ">" + DataCenter.Instance.GetConfigData<ItemConfig>(curGroupConfig.RewardList[index - 1].itemid).itemName+ "</color>", curGroupConfig.RewardList[index - 1].itemquantity);
            config.SetText(showText2, text);
           
        }
        RewardConditon showCondition = curGroupConfig.RewardCondition[index-1];

        ShowCondition(showText1,index-1,showCondition);
            //按钮
            RewardBtnState rewardBtn = UserManager.Instance.RewardBtnStateDic[curGroupConfig.id];
        RewardItemInfo itemInfo = rewardBtn.rewardBtnList[index - 1];
        // Reflects the isCanGet stored by SetRewardBtnState; the confirm button stays clickable
        // either way, and SendRewardReqBtnClick checks the flag again.
        if (itemInfo.isCanGet)
        {
            sureBtnImg.sprite = AssetManager.FetchSpriteSync("OutCombat_all", "comm_btn_g");
        }
        else
        {
            sureBtnImg.sprite = AssetManager.FetchSpriteSync("OutCombat_all", "comm_btn_forbidden");
        }
        GameObject typeGO = GetUIObject(rewardPopParent.transform, "frame/detail/icon/T");
        Image typeImage = GetUIObject(rewardPopParent.transform, "frame/detail/icon/T/num").GetComponent<Image>();
        Image airTypeImage = GetUIObject(rewardPopParent.transform, "frame/detail/icon/airtypeBg/airtype").GetComponent<Image>();

        Sprite airTypeImgSprite = CommonFunction.GetAirTypeSprite((int)itemConfig.id);
        Sprite weaponTagSprite = CommonFunction.GetWeaponTagSprite((int)itemConfig.id);

        typeGO.SetActive(weaponTagSprite !=null);
        typeImage.sprite = weaponTagSprite;
        airTypeImage.gameObject.SetActive(airTypeImgSprite != null);
        airTypeImage.sprite = airTypeImgSprite;
    }

    /// <summary>
    /// Relies on curBtnIndex having been set to 1..3 by RewardBtnClick.
    /// </summary>
    private void CloseRewardParentBtnClick(PointerEventData data)
    {
        rewardPopParent.SetActive(false);
        rewardObjList[curBtnIndex-1].hlObj.SetActive(false);
    }

    /// <summary>
    /// Closes the popup and clears all highlights first. An ineligible reward only shows a tip; an
    /// eligible one sends a request for (group id, button number) unless the controller reports a
    /// resource limit.
    /// </summary>
    private void SendRewardReqBtnClick(PointerEventData data)
    {
      
        WarshipGroupConfig curGroupConfig = allShipGoupDataList[curCollectClickIndex];
        RewardBtnState rewardBtn = UserManager.Instance.RewardBtnStateDic[curGroupConfig.id];
        RewardItemInfo itemInfo = rewardBtn.rewardBtnList[curBtnIndex - 1];

        rewardPopParent.SetActive(false);
        for (int i = 0; i < rewardObjList.Count; i++)
        {
            rewardObjList[i].hlObj.SetActive(false);
        }
        if (!itemInfo.isCanGet)
        {
            string text = DataCenter.Instance.GetConfigData<TranslationConfig>(50148).text;
            UIBase<ShowTipsUI>.Instance.ShowTips(text);
            return;
        }
        
        if (!controller.CheckIsResLimit(curGroupConfig.RewardList[curBtnIndex - 1].itemid))
        {
            controller.SendBookAwardReq(allShipGoupDataList[curCollectClickIndex].id, curBtnIndex);
        }
    }
    private void CloseRoleInfo(PointerEventData data)
    {
        rolePathObj.SetActive(false);
    }
    private void CloseBtnClick(PointerEventData data)
    {
        // Acts only on the Book panel. In the collect panel it does nothing.
        if (curPaneType == EnumPanel.Book)
        {
            UIManager.Instance.Backward(false);
        }
    }

    /// <summary>
    /// Closes from the collect panel without the pane-type check used by CloseBtnClick.
    /// </summary>
    private void CloseCollectBtnClick(PointerEventData data)
    {
        UIManager.Instance.Backward(false);
    }


    //图鉴
    private void CollectLeftBtnClick(PointerEventData data)
    {
        // Set to -1 so no slot counts as selected while ShowColllectShipUI paints the list;
        // ShowCollectItemGroupInfo then sets it to 0.
        curCollectClickIndex = -1;
        curPaneType = EnumPanel.Collect;
        
        panelOneParent.SetActive(false);
        panelTwoParent.SetActive(true);
        ShowColllectShipUI();

        // Depends on the wrap content's Init having created slot "0" and its dictionary entry;
        // slot 0 is then selected and becomes lastBtnItem.
        UIWarpContentItem warpItem = GetUIObject(collectItemParent.transform,0+"").GetComponent<UIWarpContentItem>();
        ShowCollectItemGroupInfo(0, 1,null, collectItemDataDic[warpItem.realIndex + 1]);
        lastBtnItem = collectItemDataDic[warpItem.realIndex + 1];
        rewardBtnParentAnim.DOPlayForward();
    }

    #endregion
    /// <summary>
    /// Hides the panel chrome and shows the logo and QR code for the screenshot. The callback hands
    /// the image and a translated text to ShareUI and restores the chrome. Until the callback runs,
    /// the panel stays in its screenshot layout.
    /// </summary>
    private void ShareBtnClick(PointerEventData data)
    {
        titleObj.SetActive(false);
        scrollViewObj.SetActive(false);
        rewardBtnsObj.SetActive(false);
        bgObj.SetActive(false);
        logoObj.SetActive(true);
        qrcodeObj.SetActive(true);
        InputManager.Instance.HideCurrentTouchEffect();
        ScreenShotUtil.TakeScreenShot((path, tex) => {


            var title = string.Empty;
          
            var configText = DataCenter.Instance.GetConfigData<TranslationConfig>(79002);
            var content = configText.text;
           
            UIBase<ShareUI>.Instance.ShowUI(path, tex, title, content);
            titleObj.SetActive(true);
            scrollViewObj.SetActive(true);
            rewardBtnsObj.SetActive(true);
            bgObj.SetActive(true);
            logoObj.SetActive(false);
            qrcodeObj.SetActive(false); });
        
    }
    #region 图鉴方法初始化

    /// <summary>
    /// Hides the cached buttons and re-inits the list for every group.
    /// </summary>
    void ShowColllectShipUI()
    {
        RecycleCollectItem();
        collectWrapContent.Init(allShipGoupDataList.Count);
    }

    /// <summary>
    /// The wrap content passes 0-based indexes. Both are made 1-based here: realIndex becomes the
    /// dictionary key, and dataIndex - 1 is the group index.
    /// </summary>
    void OnInitCollectItem(GameObject go, int dataIndex, int realIndex)
    {
        dataIndex++;
        realIndex++;


        InitCollectItemData(go, dataIndex, realIndex);

        CollectItemData itemData = collectItemDataDic[realIndex];
        ShowCollectItemInfo(itemData, dataIndex);

        
    }
    /// <summary>
    /// Runs the staggered appear animation on the coroutine manager.
    /// </summary>
    void FirstInitCollectItem()
    {
        Singleton<Manager.CoroutineManager>.Instance.StartCoroutine(ShowCollectItemInfoPlayAnim(allShipGoupDataList));
    }
    /// <summary>
    /// 依次播放可见按钮的出现动画
    /// </summary>
    /// <param name="curShipDataList"></param>
    /// <returns></returns>
    IEnumerator ShowCollectItemInfoPlayAnim(List<WarshipGroupConfig> curShipDataList)
    {
        // Blocks clicks, then plays the appear clip on each visible slot 0.02 s apart. The
        // completion callback sits on the last slot only, so clicks unlock when that one finishes.
        isPlayEnd = false;
        // Visible slots are viewCount rows times maxPerLine, capped by the group count. For
        // example, 3 × 4 = 12 gives maxIndex 7 for 8 groups and 11 for 20 groups.
        int maxView = (collectWrapContent.viewCount) * collectWrapContent.maxPerLine;
        int maxIndex;
        if (maxView > curShipDataList.Count)
        {
            maxIndex = curShipDataList.Count - 1;
        }
        else
        {
            maxIndex = maxView - 1;
        }
        var lastObj = GetUIObject(collectItemParent.transform, maxIndex + "");
        var callUI= GetUIObject(lastObj.transform, "kapai_button_item").GetComponent<AnimationCallUI>();
        callUI.onItemPlayAnimationComplete = CollectItemAnimEnd;
        for (int i = 0; i <= maxIndex; i++)
        {
            GameObject itemObj = GetUIObject(collectItemParent.transform, i + "");
            yield return StaticCoroutine.WaitForSecond(0.02f);
            GetUIObject(itemObj.transform, "kapai_button_item").GetComponent<Animation>().Play("handbookGroup");

        }

    }
    void CollectItemAnimEnd(GameObject go)
    {
        isPlayEnd = true;
    }
    /// <summary>
    /// Builds and wires a slot's cache the first time its realIndex appears. New keys are detected
    /// with realIndex &gt; Count, so this assumes realIndex values arrive as 1, 2, 3, and so on.
    /// dataIndex is refreshed on every reuse.
    /// </summary>
    void InitCollectItemData(GameObject obj, int dataIndex, int realIndex)
    {
        
        if (realIndex>collectItemDataDic.Count)  
        {
            CollectItemData itemData = new CollectItemData();
            itemData.itemObj = GetUIObject(obj.transform, "kapai_button_item");
            itemData.nameText = GetUIObject(itemData.itemObj.transform, "NumText").GetComponent<Text>();
            itemData.canvasGroup = itemData.itemObj.GetComponent<CanvasGroup>();
            itemData.nameBG= GetUIObject(itemData.itemObj.transform, "namebg");
            itemData.giftObj= GetUIObject(itemData.itemObj.transform, "present");
            itemData.bgImg = GetUIObject(itemData.itemObj.transform,"bg02").GetComponent<Image>();
            itemData.roleImg = GetUIObject(itemData.itemObj.transform,"role_mask/role").GetComponent<Image>();
            itemData.bg2Decorate = GetUIObject(itemData.itemObj.transform,"bg02/decorate").GetComponent<Image>();
          
            itemData.lightList = new List<GameObject>();
            var giftGroup = GetUIObject(itemData.itemObj.transform, "PresentGroup").transform;
            for (int i = 1; i <= 3; i++)
            {
                var light = GetUIObject(giftGroup, i + "/light");
                itemData.lightList.Add(light);
            }
            collectItemDataDic.Add(realIndex, itemData);
            PointerEventTrigger.Get(itemData.itemObj).onClick = CollectItemClick;
        }
        collectItemDataDic[realIndex].dataIndex = dataIndex;
    }
    /// <summary>
    /// Paints a slot for group dataIndex - 1. It resets the unselected colors, loads the group
    /// icon, sets one light per reward condition and shows the gift marker if any condition is
    /// earned but unclaimed. The highlight is reapplied only if this group is the selected one, so
    /// reused slots do not keep a stale highlight.
    /// </summary>
    void ShowCollectItemInfo(CollectItemData itemData, int dataIndex)
    {
        
        WarshipGroupConfig groupData = allShipGoupDataList[dataIndex - 1];
        TranslationConfig config = DataCenter.Instance.GetConfigData<TranslationConfig>(78000);
        if(config!=null)
        {
            config.SetText(itemData.nameText, groupData.Name);
          
        }
        else
        {
            UDebug.LogError("TranslationConfig config is null");
        }
       
        itemData.nameBG.SetActive(false);
        itemData.giftObj.GetComponent<Image>().color = new Color32(0x6b, 0xce, 0xdd, 0xff);
        itemData.bgImg.color = new Color32(0x5e, 0x5f, 0xff,0x80);
        itemData.bg2Decorate.color = new Color32(0x00,0x00,0x00,0x80);
        itemData.nameText.color = new Color32(0x4d, 0xc6, 0xd2, 0xff);
        ShipFigureConfig curShipConfig = DataCenter.Instance.GetConfigData<ShipFigureConfig>(groupData.figure);
        itemData.roleImg.sprite = AssetManager.LoadSpriteSync(curShipConfig.iconMax);
    
        RewardBtnState rewardBtnState = UserManager.Instance.RewardBtnStateDic[groupData.id];
        float totalOwnCount = 0;
        for (int j = 0; j < groupData.ShipGroupList.Count; j++)
        {
            if (groupData.ShipGroupList[j].shipConfigId == -1)
            {
                continue;
            }
            bool isOwn = controller.IsOwnShip(groupData.ShipGroupList[j].shipConfigId);          //是不是有改船
            if (isOwn)
            {
                totalOwnCount++;
            }

        }
        // The same three condition checks as ShowCollectItemGroupInfo, with condition 2 again fed
        // 0.
        int totalOwnCondition = groupData.RewardCondition[0].parameter;
        EnumBtnState btnState0 = GetBtnState(totalOwnCount, totalOwnCondition, 0, rewardBtnState);
        SetLightState(itemData.lightList[0], btnState0,itemData.giftObj);

        int totalLevelCondition = groupData.RewardCondition[1].parameter;
        float curTotalLevel= GetCurGroupLevel(groupData);
        EnumBtnState btnState1 = GetBtnState(curTotalLevel, totalLevelCondition, 1, rewardBtnState);
        SetLightState(itemData.lightList[1], btnState1, itemData.giftObj);
        int totalDebirsCondition = groupData.RewardCondition[2].parameter;
        EnumBtnState btnState2 = GetBtnState(0, totalDebirsCondition, 2, rewardBtnState);
        SetLightState(itemData.lightList[2], btnState2, itemData.giftObj);
        if (btnState0==EnumBtnState.Unreceived||btnState1 == EnumBtnState.Unreceived||btnState2 == EnumBtnState.Unreceived)
        {
            itemData.giftObj.SetActive(true);
        }
        else
        {
           itemData.giftObj.SetActive(false);
        }
        ResetBtnState(itemData);
        if(curCollectClickIndex==dataIndex-1)
        {
            
            SetCurBtnState(itemData);
        }
    
    }
    /// <summary>
    /// =1;//未满足
    /// =2;//满足
    /// =3;//已领取
    /// </summary>
    /// <param name="light"></param>
    /// <param name="btnState"></param>
    /// <param name="present"></param>
    void SetLightState(GameObject light,EnumBtnState btnState,GameObject present)
    {
        // Unsatisfied hides the light, Unreceived and Receive show it with different sprites, and
        // any other state leaves the light as it was. The present argument is not changed.
        switch (btnState)
        {
            case EnumBtnState.Unsatisfied:
                light.SetActive(false);
                
                break;
            case EnumBtnState.Unreceived:
                light.SetActive(true);
                light.GetComponent<Image>().sprite = AssetManager.FetchSpriteSync("bookUI", "book_present_light02");
                break;
            case EnumBtnState.Receive:
                light.SetActive(true);
                light.GetComponent<Image>().sprite = AssetManager.FetchSpriteSync("bookUI", "book_present_light01");
                break;
        }
    }

    #endregion
}
