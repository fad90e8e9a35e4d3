/*
 * Drives a three-tab selection screen whose tabs open only on weekdays listed in each
 * SciamachyTypeConfig's OpenTimeList, matched against DateTime.Now.DayOfWeek (Sunday 0 to Saturday
 * 6). OnLoad caches the tabs and three level panels, pools four reward icons per panel, wires the
 * handlers, then calls FreshUI, which styles the tabs, picks the first open one as selectState and
 * fills the panels. A tab click sets selectState, animates the tabs, shows the mask and plays the
 * ball animation, whose completion callback runs PlayerItemTween to refresh the panels and hide
 * the mask. A panel click checks remaining entries and the open day, sets BattleType and hands
 * off.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Game.Config;
using Game.UI;
using UnityEngine;
using UnityEngine.UI;
using Object = System.Object;

public class SciamachyUI : UIBase<SciamachyUI>
{
    /// <summary>
    /// One pooled reward icon slot. It keeps its GameObject and the ItemConfig last shown in it,
    /// and shows the item tip only while the pointer is held down on it.
    /// </summary>
    private class RewardItem
    {
        public GameObject go;
        public ItemConfig itemConfig;
        public RewardItem(){}  

        /// <summary>
        /// go must be assigned first, because both handlers are attached to go's listener; OnLoad
        /// calls this right after setting go.
        /// </summary>
        public void regEventTriggerListener()
        {
            EventTriggerListener.Get(go).onDown = ShowTips;
            EventTriggerListener.Get(go).onUp = HideTips;
        }

        /// <summary>
        /// A slot that FreshItem has never filled keeps a null itemConfig, so pressing it shows
        /// nothing. The tip is anchored to this slot's transform with an offset of (-150, 50, 0).
        /// </summary>
        public void ShowTips(UnityEngine.EventSystems.PointerEventData data)
        {
            if (itemConfig == null)
            {
                return;   
            }

            Vector3 pos = new Vector3(-150, 50, 0);
            UIBase<AccessoriesTipsUI>.Instance.ShowTipsInfo((int)itemConfig.id, this.go.transform,pos, false);

        }

        /// <summary>
        /// Runs on every release, whether or not a tip was shown on press.
        /// </summary>
        public void HideTips(UnityEngine.EventSystems.PointerEventData data)
        {
            UIBase<AccessoriesTipsUI>.Instance.HideTipsInfo();
        }

    }
    
    
    /// <summary>
    /// Assigned in SetController. FreshItem uses its Mediator for star backgrounds, and
    /// OnStartClick uses its OnClickEnter.
    /// </summary>
    private SciamachyController controller;
    private Animation ball;
    private Animation lingXing1;
    private Animation lingXing2;
    private Animation lingXing3;
    private Animation line1;
    private Animation line2;
    private Animation line3;
    private DG.Tweening.DOTweenAnimation infoTween;
    private Text infoTile;
    private Text infoText;
    private Animation BallAnimation;
    /// <summary>
    /// Sits on the same object as BallAnimation; its onItemPlayAnimationComplete is how the end of
    /// the ball animation triggers the panel refresh.
    /// </summary>
    private AnimationCallUI Callui;
    /// <summary>
    /// Turned on by each tab click and turned off only at the end of PlayerItemTween.
    /// </summary>
    private GameObject Mask;
    /// <summary>
    /// Billboard tabs in index order 0 to 2. The same index is used as the SciamachyTypeConfig id
    /// in FreshUI and SetBtnState.
    /// </summary>
    private List<Transform> TitileList= new List<Transform>();
    /// <summary>
    /// Level panels level/1 to level/3. Panel i pairs with SciamachyIdList[i] in FreshItem, so a
    /// type can list at most three ids.
    /// </summary>
    private List<Transform> ItemInfoList= new List<Transform>();
    /// <summary>
    /// rewardItems[i] holds the four icons pooled under panel i's props/Icon.
    /// </summary>
    private List<List<RewardItem>> rewardItems = new List<List<RewardItem>>();
    /// <summary>
    /// Index of the selected tab. Cast to int, it serves as the SciamachyTypeConfig id, the
    /// TitileList index and the count key in IsCntEnough.
    /// </summary>
    public EnumSciamachyType selectState;
    public override string ComponentName
    {
        get { return "sciamachyUI"; }
    }

    public override Game.UI.EnumUIType ComponentType
    {
        get { return Game.UI.EnumUIType.Camp; }
    }

    protected override string ComponentPath
    {
        get { return "sciamachyUI_prefab"; }
    }

    public override void SetController(Controller c)
    {
        controller = c as SciamachyController;
    }

    protected override void OnLoad()
    {
        ball = GetUIObject("main/ball").GetComponent<Animation>();
        lingXing1 = GetUIObject("billbord/1").GetComponent<Animation>();
        lingXing2 = GetUIObject("billbord/2").GetComponent<Animation>();
        lingXing3 = GetUIObject("billbord/3").GetComponent<Animation>();
        line1 = GetUIObject("billbord/1/line").GetComponent<Animation>();
        line2 = GetUIObject("billbord/2/line").GetComponent<Animation>();
        line3 = GetUIObject("billbord/3/line").GetComponent<Animation>();
        Callui = GetUIObject("main/ball/qiuti").GetComponent<AnimationCallUI>();
        BallAnimation = GetUIObject("main/ball/qiuti").GetComponent<Animation>();
        infoTween = GetUIObject("info").GetComponent<DG.Tweening.DOTweenAnimation>();
        infoTile = GetUIObject("info/name").GetComponent<Text>();
        infoText = GetUIObject("info/txt").GetComponent<Text>();
        Mask = GetUIObject("mask");
        // The lists start empty, so after the loop index 0 to 2 matches panels 1 to 3.
        rewardItems.Clear();
        ItemInfoList.Clear();
        for (int i = 1; i <= 3; i++)
        {
            ItemInfoList.Add(GetUIObject("level/"+i).transform);
            Transform itemT = GetUIObject("level/" + i + "/props/Icon").transform;
            List<RewardItem> rItems = new List<RewardItem>();
            // Four slots per panel, twelve in total, so a panel can show at most four distinct
            // reward items.
            for (int j = 0; j < 4; j++)
            {
                RewardItem ritem = new RewardItem();
                GameObject itemgo = Summoner.AssetManager.LoadGameObjectSync("RewardItem");
                itemgo.name = "RewardItem";
                // Starts hidden. FreshItem activates only as many slots as there are rewards.
                itemgo.SetActive(false);
                itemgo.transform.SetParent(itemT);
                itemgo.transform.localScale = Vector3.one;
                ritem.go = itemgo;
                ritem.regEventTriggerListener();
                rItems.Add(ritem);
            }
            rewardItems.Add(rItems);
        }

        TitileList.Clear();
        TitileList.Add(lingXing1.transform);
        TitileList.Add(lingXing2.transform);
        TitileList.Add(lingXing3.transform);
        
        EventTriggerListener.Get(GetUIObject("billbord/1/open")).onClick = A1Click;
        EventTriggerListener.Get(GetUIObject("billbord/2/open")).onClick = A2Click;
        EventTriggerListener.Get(GetUIObject("billbord/3/open")).onClick = A3Click;

        // A panel's props area and exp area share one handler. The handler fixes startState by
        // panel, and the mode still comes from selectState.
        EventTriggerListener.Get(GetUIObject("level/1/props")).onClick = A1StartClick;
        EventTriggerListener.Get(GetUIObject("level/2/props")).onClick = A2StartClick;
        EventTriggerListener.Get(GetUIObject("level/3/props")).onClick = A3StartClick;
        EventTriggerListener.Get(GetUIObject("level/1/exp")).onClick = A1StartClick;
        EventTriggerListener.Get(GetUIObject("level/2/exp")).onClick = A2StartClick;
        EventTriggerListener.Get(GetUIObject("level/3/exp")).onClick = A3StartClick;

        EventTriggerListener.Get(GetUIObject("Title_noclose/CloseBtn")).onClick = CloseClick;

        // Every tab click handler assigns this callback again before playing the ball.
        Callui.onItemPlayAnimationComplete = PlayerComplete;

        // Has to run last, because it reads TitileList, ItemInfoList and rewardItems.
        FreshUI();
    }
    
    /// <summary>
    /// AnimationCallUI invokes this when the ball animation ends. It reads selectState at that
    /// moment, so the panels match the most recently clicked tab.
    /// </summary>
    void PlayerComplete(GameObject obj)
    {
        Manager.CoroutineManager.Instance.StartCoroutine(PlayerItemTween((int) selectState));

    }
    
    
    
    void CloseClick(UnityEngine.EventSystems.PointerEventData eventData)
    {                                
        UIManager.Instance.Backward(true,UIBase<CampUI>.Instance);  
    }

    /// <summary>
    /// Which level panel started the run. A1StartClick to A3StartClick set it before OnStartClick.
    /// </summary>
    public EnumSciamachyClass startState = EnumSciamachyClass.Chuji;

    void InitPllayerData()
    {
        
    }
    
    /// <summary>
    /// Sets each tab to one of three looks: selected (click, line, point, tu), open but unselected
    /// (open, point2), or closed (down). It then fills the tab's texts and the panels for
    /// selectState.
    /// </summary>
    void FreshUI()
    {
        // Starts above every index 0 to 2. The first open tab lowers it to its own index, and
        // later tabs then fail day > i, so only the lowest open tab is selected. Example: tabs 1
        // and 2 open on Tuesday (2). At i=1 the code sets day=1 and selectState to 1, and at i=2
        // the test 1 > 2 fails.
        int day = 11111;
        bool IsSetSelect = false;
        List<IConfig> list = DataCenter.Instance.GetConfigList<SciamachyTypeConfig>();
        for (int i = 0; i < 3; i++)
        {
            var config = DataCenter.Instance.GetConfigData<SciamachyTypeConfig>(i);

            int openDay = (int)DateTime.Now.DayOfWeek;
            bool isOpen = false;
            for (int j = 0; j < config.OpenTimeList.Count; j++)
            { 
                if (openDay == config.OpenTimeList[j])
                {
                    isOpen = true;
                    if (day > i)
                    {
                        IsSetSelect = true;
                        day = i;
                        selectState = (EnumSciamachyType) i;
                    }
                    break;
                }
            }  
            
          
            // Text for the closed look, written into down/state/Text below.
            TranslationConfig tconfig = DataCenter.Instance.GetConfigData<TranslationConfig>(config.showOpenTime);

            if (isOpen)
            {
                // True only for the tab selected during this same iteration, and reset right
                // after, so the other open tabs take the unselected branch.
                if (IsSetSelect)
                {
                    TitileList[i].Find("open").gameObject.SetActive(false);
                    TitileList[i].Find("click").gameObject.SetActive(true);
                    TitileList[i].Find("click").GetComponent<Animation>().Play();
                    TitileList[i].Find("down").gameObject.SetActive(false);
                    TitileList[i].Find("line").gameObject.SetActive(true);
                    TitileList[i].Find("line").GetComponent<Animation>().Play();
                    
                    TitileList[i].Find("point").gameObject.SetActive(true);
                    TitileList[i].Find("tu").gameObject.SetActive(true);
                    TitileList[i].Find("point2").gameObject.SetActive(false);
                    IsSetSelect = false;
                }
                else
                {
                    TitileList[i].Find("open").gameObject.SetActive(true);
                    TitileList[i].Find("open").GetComponent<Animation>().Play();
                    TitileList[i].Find("click").gameObject.SetActive(false);
                    TitileList[i].Find("down").gameObject.SetActive(false);
                    TitileList[i].Find("line").gameObject.SetActive(false);
                    TitileList[i].Find("point").gameObject.SetActive(false);
                    TitileList[i].Find("tu").gameObject.SetActive(false);
                    TitileList[i].Find("point2").gameObject.SetActive(true);
                    // Plays on the tab root, not on a child, the same clip that PlayLineTween
                    // uses.
                    TitileList[i].GetComponent<Animation>().Play("sciamachyUI_06");
                }
            }
            else
            {
                TitileList[i].Find("open").gameObject.SetActive(false);
                TitileList[i].Find("click").gameObject.SetActive(false);
                TitileList[i].Find("down").gameObject.SetActive(true);
                TitileList[i].Find("down").GetComponent<Animation>().Play();
                TitileList[i].Find("point").gameObject.SetActive(false);
                TitileList[i].Find("line").gameObject.SetActive(false);
                TitileList[i].Find("tu").gameObject.SetActive(false);
                TitileList[i].Find("point2").gameObject.SetActive(true);
                TitileList[i].Find("tu").gameObject.SetActive(false);
                
            }

            TitileList[i].Find("open/Text").GetComponent<Text>().text = config.Name;
            // Shows remaining over total: joinNum 5 with 2 entries used gives "3/5". The click
            // state below shows the same figure.
            TitileList[i].Find("open/state/number").GetComponent<Text>().text = string.Format("{0}/{1}",(config.joinNum - UserManager.Instance.sciamachyDatainfo.GetSciamachyNum(i)),config.joinNum);
            TitileList[i].Find("click/Text").GetComponent<Text>().text = config.Name;
            TitileList[i].Find("click/state/number").GetComponent<Text>().text = string.Format("{0}/{1}",(config.joinNum - UserManager.Instance.sciamachyDatainfo.GetSciamachyNum(i)),config.joinNum);
            TitileList[i].Find("down/Text").GetComponent<Text>().text = config.Name;
            TitileList[i].Find("down/state/Text").GetComponent<Text>().text = tconfig.text;
        }
        // If no tab is open today, selectState keeps its previous value and the panels are still
        // filled for that type.
        FreshItemInfo((int)selectState);
    }

    /// <summary>
    /// Fills every panel of type curstate at once, then sets the info text from the type's
    /// showTarget translation. PlayerItemTween does the same with a delay between panels.
    /// </summary>
    void FreshItemInfo(int curstate)
    {
        var config = DataCenter.Instance.GetConfigData<SciamachyTypeConfig>(curstate);

        for (int i = 0; i < config.SciamachyIdList.Count; i++)
        {
            FreshItem(config,i);
        }
        TranslationConfig tconfig = DataCenter.Instance.GetConfigData<TranslationConfig>(config.showTarget);
        
        tconfig.SetText(this.infoText);
    }

    /// <summary>
    /// Fills panel i for SciamachyIdList[i]. The level lock wins first; otherwise rewardType 0
    /// shows the props area and any other value shows the exp area.
    /// </summary>
    void FreshItem(SciamachyTypeConfig config,int i)
    {
        var sconfig = DataCenter.Instance.GetConfigData<SciamachyConfig>(config.SciamachyIdList[i]);
        
        // When the player is below openCondition, the panel shows only the lock with the required
        // level and returns before any reward is touched.
        if (UserManager.Instance.PlayerLevel < sconfig.openCondition)
        {
            ItemInfoList[i].Find("Insufficient_level").gameObject.SetActive(true);
            TranslationConfig tconfig2 = DataCenter.Instance.GetConfigData<TranslationConfig>(56055);
            tconfig2.SetText(ItemInfoList[i].Find("Insufficient_level/text1/Text2").GetComponent<Text>(), sconfig.openCondition.ToString());
            
            ItemInfoList[i].Find("exp").gameObject.SetActive(false);
            ItemInfoList[i].Find("props").gameObject.SetActive(false);
            return;
        }
        
        
        if (sconfig.rewardType == 0)
        {
            ItemInfoList[i].Find("Insufficient_level").gameObject.SetActive(false);
            ItemInfoList[i].Find("exp").gameObject.SetActive(false);
            ItemInfoList[i].Find("props").gameObject.SetActive(true);
            
            ItemInfoList[i].Find("props/difficulty/nuber").GetComponent<Text>().text = (sconfig.showPower).ToString();
            //处理奖励
            for (int j = 0; j < ItemInfoList[i].Find("props/Icon").childCount; j++)
            {
                // Hides every child under props/Icon, pooled slots included, and the slot loop
                // below reactivates the ones it needs.
                ItemInfoList[i].Find("props/Icon").GetChild(j).gameObject.SetActive(false);
            }    
            // Collects distinct nonzero ItemIds across all packages in first-seen order. Example:
            // packages [101, 0, 102] and [102, 103] give [101, 102, 103].
            List<int> rewardList = new List<int>();

            for (int j = 0; j < sconfig.ItemList.Count; j++)
            {
                var iconfig1 = DataCenter.Instance.GetConfigData<ItemRandPackageConfig>(sconfig.ItemList[j]);
                // A package id with no config is skipped.
                if (iconfig1 == null)
                    continue;
                for (int k = 0; k < iconfig1.ItemIdList.Count; k++)
                {
                    var idwulu = iconfig1.ItemIdList[k];
                    if (idwulu.ItemId != 0)
                    {
                        if (!rewardList.Contains(iconfig1.ItemIdList[k].ItemId))
                        {
                            rewardList.Add(iconfig1.ItemIdList[k].ItemId);
                        }
                    }
                   
                }
            }


            // Goes through the four pooled slots. With three rewards, slots 0 to 2 are filled and
            // slot 3 is hidden; a fifth or later reward is never shown.
            int kkk = rewardItems[i].Count;
            for (int kk = 0; kk < kkk; kk++)
            {
                var ritem = rewardItems[i][kk];
                Transform item = ritem.go.transform;
                if (kk>=rewardList.Count)
                {
                    item.gameObject.SetActive(false);
                    continue;
                }
                
                item.gameObject.SetActive(true);
                CommonFunction.SetItemTransform(item, rewardList[kk]);
                item.Find("num").GetComponent<UnityEngine.UI.Text>().text = string.Empty; 
                var iconfig = DataCenter.Instance.GetConfigData<ItemConfig>(rewardList[kk]);
                // Stored so the slot's press handler can show this item's tip.
                ritem.itemConfig = iconfig;

                int stars = CommonFunction.GetItemStars(rewardList[kk]);
                //设置星星背景
                Image icon_bg = item.Find("iconBg").GetComponent<Image>();
                controller.Mediator.GetSmallBGSpriteNameByStarts(icon_bg, stars);
                item.Find("num").GetComponent<Text>().text =  string.Empty;
                GameObject stars_go = item.Find("stars").gameObject;
                if (stars > 0)
                {
                    stars_go.SetActive(true);
                    // Lights star0x when stars is at least x: 3 stars turn on star01 to star03 and
                    // turn off star04 to star06. Any value above 6 lights all six.
                    for (int x = 1; x <= 6; x++)
                    {
                        stars_go.transform.Find("star0" + x).gameObject.SetActive(stars >= x);
                    }
                   
                }
                else
                {
                    stars_go.gameObject.SetActive(false);
                }
            }
            
        }
        else
        {
            // In the exp branch, ExpList must hold at least two entries: [0] fills command_exp and
            // [1] fills fleet_exp, each prefixed with "+".
            ItemInfoList[i].Find("Insufficient_level").gameObject.SetActive(false);
            ItemInfoList[i].Find("exp").gameObject.SetActive(true);
            ItemInfoList[i].Find("props").gameObject.SetActive(false);
            
            ItemInfoList[i].Find("exp/difficulty/nuber").GetComponent<Text>().text = (sconfig.showPower).ToString();
            //处理奖励
            
            ItemInfoList[i].Find("exp/text/reward/command_exp/nuber").GetComponent<Text>().text = "+" + sconfig.ExpList[0] ;
            ItemInfoList[i].Find("exp/text/reward/fleet_exp/nuber").GetComponent<Text>().text = "+" + sconfig.ExpList[1];
            
        }

    }

    /// <summary>
    /// Refreshes each panel and plays sciamachyUI_level02 on it, waiting 0.1 s between panels
    /// (about 0.3 s for three). Only then does it hide the mask and set the info text.
    /// </summary>
    IEnumerator PlayerItemTween(int curstate)
    {
        var config = DataCenter.Instance.GetConfigData<SciamachyTypeConfig>(curstate);
        for (int i = 0; i < config.SciamachyIdList.Count; i++)
        {
            FreshItem(config,i);
            ItemInfoList[i].GetComponent<Animation>().Play("sciamachyUI_level02");
            
            yield return new WaitForSeconds(0.1f);
        }
        Mask.gameObject.SetActive(false);
        
        TranslationConfig tconfig = DataCenter.Instance.GetConfigData<TranslationConfig>(config.showTarget);
        
        tconfig.SetText(this.infoText);
        
        yield return null;   
    }

    /// <summary>
    /// Re-styles the tabs after a click, so that index gets the selected look and the other open
    /// tabs collapse. Closed tabs are forced to the down look.
    /// </summary>
    void SetBtnState(int index)
    {
        for (int i = 0; i < 3; i++)
        {
            var config = DataCenter.Instance.GetConfigData<SciamachyTypeConfig>(i);

            // The same day test as FreshUI, run again on each click.
            int openDay = (int)DateTime.Now.DayOfWeek;
            bool isOpen = false;
            for (int j = 0; j < config.OpenTimeList.Count; j++)
            { 
                if (openDay == config.OpenTimeList[j])
                {
                    isOpen = true;
                    break;
                }
            } 
            
            if (isOpen)
            {
                if (index == i)
                {
                    TitileList[i].Find("click").gameObject.SetActive(true);
                    TitileList[i].Find("down").gameObject.SetActive(false);
                    TitileList[i].Find("point").gameObject.SetActive(true);
                    TitileList[i].Find("point2").gameObject.SetActive(false);
                    TitileList[i].Find("line").gameObject.SetActive(true);

                    // Setting time to the clip length with speed -1 plays the clip from end to
                    // start, which collapses the open look.
                    var openAniState = TitileList[i].Find("open").GetComponent<Animation>()["sciamachyUI_05_1"];
                    openAniState.time = openAniState.length;
                    openAniState.speed = -1;
                    TitileList[i].Find("open").GetComponent<Animation>().Play("sciamachyUI_05_1");
                    
                    var clickAniState = TitileList[i].Find("click").GetComponent<Animation>()["sciamachyUI_05"];
                    // Speed is reset to 1 because an earlier deselect may have left this state at
                    // -1.
                    clickAniState.speed = 1;
                    TitileList[i].Find("click").GetComponent<Animation>().Play("sciamachyUI_05");

					var lineAniState = TitileList[i].Find("line").GetComponent<Animation>()["sciamachyUI_01"];
					lineAniState.speed = 1;
					TitileList[i].Find("line").GetComponent<Animation>().Play("sciamachyUI_01");

					// After one second HideTrans shows this tab's tu.
					Manager.CoroutineManager.Instance.StartCoroutine(HideTrans(i));
                }
                else
                {
                    TitileList[i].Find("open").gameObject.SetActive(true);
                    TitileList[i].Find("point").gameObject.SetActive(false);

                    // Reverse-plays only when the element is visible, so a tab that was not
                    // selected does not run a collapse clip.
                    if (TitileList[i].Find("click").gameObject.activeSelf)
                    {
                        var clickAniState = TitileList[i].Find("click").GetComponent<Animation>()["sciamachyUI_05"];
						clickAniState.time = clickAniState.length;
						clickAniState.speed = -1;
						TitileList[i].Find("click").GetComponent<Animation>().Play("sciamachyUI_05");
                    }
					
                    if (TitileList[i].Find("line").gameObject.activeSelf)
                    {
                        var lineAniState = TitileList[i].Find("line").GetComponent<Animation>()["sciamachyUI_01"];
						lineAniState.time = lineAniState.length;
						lineAniState.speed = -1;
						TitileList[i].Find("line").GetComponent<Animation>().Play("sciamachyUI_01");
						// After one second PlayLineTween shows point2 and plays the root clip,
						// giving this tab the open look.
						Manager.CoroutineManager.Instance.StartCoroutine(PlayLineTween(i));
                    }
					var openAniState = TitileList[i].Find("open").GetComponent<Animation>()["sciamachyUI_05_1"];
					openAniState.speed = 1;
					TitileList[i].Find("open").GetComponent<Animation>().Play("sciamachyUI_05_1");
					TitileList[i].Find("down").gameObject.SetActive(false);  

                    TitileList[i].Find("tu").gameObject.SetActive(false);
                }
            }
            else
            {
                TitileList[i].Find("open").gameObject.SetActive(false);
                TitileList[i].Find("click").gameObject.SetActive(false);
                TitileList[i].Find("down").gameObject.SetActive(true);
                TitileList[i].Find("point").gameObject.SetActive(false);
            }
        }

    }
    
    /// <summary>
    /// Waits one second, then activates the tab's tu child.
    /// </summary>
    IEnumerator HideTrans(int index)
    {
        yield return new WaitForSeconds(1f);
        TitileList[index].Find("tu").gameObject.SetActive(true);
        yield return null;
    }
    /// <summary>
    /// Waits one second, then shows point2 and plays sciamachyUI_06 on the tab root.
    /// </summary>
    IEnumerator PlayLineTween(int index)
    {
        yield return new WaitForSeconds(1f);
        TitileList[index].Find("point2").gameObject.SetActive(true);
        TitileList[index].GetComponent<Animation>().Play("sciamachyUI_06");
        yield return null;
		
    }

    /// <summary>
    /// Turns off the point marker on all three tabs.
    /// </summary>
    void HidePoint()
    {
        for (int i = 0; i < TitileList.Count; i++)
        {
            TitileList[i].Find("point").gameObject.SetActive(false);
        }
    }

    void PlayerClickTween()
    {
           
    }

    /// <summary>
    /// Tab 1 selects Defend. The panels refresh only after the ball animation ends, and the mask
    /// stays on until then.
    /// </summary>
    void A1Click(UnityEngine.EventSystems.PointerEventData eventData)
    {
        Callui.onItemPlayAnimationComplete = PlayerComplete;
        selectState = EnumSciamachyType.Defend;
        SetBtnState((int) selectState);
        Mask.gameObject.SetActive(true);
        BallAnimation.Play();
    }

    /// <summary>
    /// Tab 2 selects Drag and follows the same steps as A1Click.
    /// </summary>
    void A2Click(UnityEngine.EventSystems.PointerEventData eventData)
    {
        Callui.onItemPlayAnimationComplete = PlayerComplete;
        selectState = EnumSciamachyType.Drag;
        SetBtnState((int) selectState);
        Mask.gameObject.SetActive(true);
        BallAnimation.Play();
    }

    /// <summary>
    /// Tab 3 selects Boss and follows the same steps as A1Click.
    /// </summary>
    void A3Click(UnityEngine.EventSystems.PointerEventData eventData)
    {
        Callui.onItemPlayAnimationComplete = PlayerComplete;
        selectState = EnumSciamachyType.Boss;
        SetBtnState((int) selectState);
        Mask.gameObject.SetActive(true);
        BallAnimation.Play();
    }

    /// <summary>
    /// When the selected mode has no entries left, shows the translation 56044 tip and returns
    /// without touching startState.
    /// </summary>
    void A1StartClick(UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (!IsCntEnough(selectState))
        {
            var tconfig3 = DataCenter.Instance.GetConfigData<TranslationConfig>(56044);
            UIBase<ShowTipsUI>.Instance.ShowTips(tconfig3.text, 1);
            return;
        }
        startState = EnumSciamachyClass.Chuji;
        OnStartClick();
        
    }

    void A2StartClick(UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (!IsCntEnough(selectState))
        {
            var tconfig3 = DataCenter.Instance.GetConfigData<TranslationConfig>(56044);
            UIBase<ShowTipsUI>.Instance.ShowTips(tconfig3.text, 1);
            return;
        }
        startState = EnumSciamachyClass.Zhongji;
        OnStartClick();
    }

    void A3StartClick(UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (!IsCntEnough(selectState))
        {
            var tconfig3 = DataCenter.Instance.GetConfigData<TranslationConfig>(56044);
            UIBase<ShowTipsUI>.Instance.ShowTips(tconfig3.text, 1);
            return;
        }
            startState = EnumSciamachyClass.Gaoji;
        OnStartClick();
    }

    /// <summary>
    /// Checks again at click time that today is an open day, and returns silently if it is not.
    /// Defend enters at once with defenceFormationPortID cast to byte; Drag and Boss open the
    /// formation team screen after BattleType is set.
    /// </summary>
    void OnStartClick()
    {
        var typeConfig = DataCenter.Instance.GetConfigData<SciamachyTypeConfig>((int)selectState);
        bool isOpen = false;
        for (int j = 0; j < typeConfig.OpenTimeList.Count; j++)
        {
            if ((int)DateTime.Now.DayOfWeek == typeConfig.OpenTimeList[j])
            {
                isOpen = true;
                break;
            }
        }
        if (!isOpen)
        {
            return;
        }
        
        switch (selectState)
        {
            case EnumSciamachyType.Defend:
                UserManager.Instance.BattleType = EnumBattleType.SIMULATIONDEFEND;
                controller.OnClickEnter((byte)UserManager.Instance.defenceFormationPortID);
                break;
            case EnumSciamachyType.Drag:
                UserManager.Instance.BattleType = EnumBattleType.SIMULATIONDRAG;
                UIBase<FormationTeamUI>.Instance.SciamachyOpenUI();
                break;
            case EnumSciamachyType.Boss:
                UserManager.Instance.BattleType = EnumBattleType.SIMULATIONBOSS;
                UIBase<FormationTeamUI>.Instance.SciamachyOpenUI();
                break;
        }
    }

    /// <summary>
    /// Returns true only while the used count is below joinNum: with joinNum 3, two used gives true
    /// and three used gives false.
    /// </summary>
    bool IsCntEnough(EnumSciamachyType select)
    {
        var tconfig = DataCenter.Instance.GetConfigData<SciamachyTypeConfig>((int)select);
        if (tconfig.joinNum <= UserManager.Instance.sciamachyDatainfo.GetSciamachyNum((byte)select))
        {
                return false;
        }
        return true;
    }
}
