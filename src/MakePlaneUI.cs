/*
 * Runs a building's drone-production panel. It shows per-batch output, steel cost and storage
 * figures, lists the server's production queue, and sends create, cancel, speed-up and complete
 * requests. OnLoad must run first because it caches the text fields and the per-batch constants.
 * ShowDescriptionInfo then reads the building's config and builds the queue slots and background
 * slots. While the panel is visible a coroutine refreshes the countdowns every second. When a
 * queue update arrives, RefreshBulletInfo plays bubbles chosen by the last request type, fetches
 * the building again and rebuilds the queue.
 */
using DG.Tweening;
using Game.Config;
using Game.UI;
using Manager;
using NetProto.Api;
using NetProto.Proto;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using NetProto;

public class MakePlaneUI : UIBase<MakePlaneUI>
{

    /// <summary>
    /// These values go into the type field of construction_air_bullet. airType keeps the last one
    /// sent, so the next queue refresh knows which bubbles to play.
    /// </summary>
    public enum airCreatType { 
        creat=1,
        cancel=2,
        complete=3,
        speed=4,
    }

    /// <summary>
    /// 计时器携程
    /// </summary>
    Coroutine jishiqiCoroutine;
    /// <summary>
    /// 计时器携程
    /// </summary>
    Coroutine hideBubblesCoroutine;
    /// <summary>
    /// 点击交互的建筑对象
    /// </summary>
    BuildingProfile currentBuilding;
    /// <summary>
    /// Config row of the current building, reloaded in ShowBasicInfo. Productivity, harvestLimit
    /// and storeLimit are read from it.
    /// </summary>
    ConstructionConfig m_ConstructionConfig;
    /// <summary>
    /// Set by SetController. Its touch events are unregistered when the panel becomes visible or is
    /// unloaded, and registered again when it is hidden.
    /// </summary>
    BuildingController controller;
    Text text_outputSpeed;
    Text text_outputXiaohao;
    Text text_shengchanshuliang;
    Text text_cangku1;
    Text text_cangku2;
    Text text_gangcai1;
    Text text_allTime;
    /// <summary>
    /// 生产上限
    /// </summary>
    int harvestLimit;
    /// <summary>
    /// 仓库上限
    /// </summary>
    int storeLimit;
    /// <summary>
    /// The speed-up button. SetBulletScroll shows or hides it by setting its scale to one or zero,
    /// not by deactivating it.
    /// </summary>
    GameObject btnNow;

    //无人机消耗钢材
    int xiaohao = 0;
    //一次生产数量
    int shuliang = 0;
    Transform obj;
    /// <summary>
    /// Starts as creat, which makes BubbleTip show no bubbles. Each request handler overwrites it
    /// just before sending.
    /// </summary>
    airCreatType airType = airCreatType.creat;

    public override string ComponentName
    {
        get
        {
            return "makePlaneUI";
        }
    }

    public override void SetController(Controller c)
    {
        controller = c as BuildingController;
    }

    protected override string ComponentPath
    {
        get
        {
            return "makePlaneUI";
        }
    }

    public override EnumUIType ComponentType
    {
        get
        {
            return EnumUIType.Camp;
        }
    }

    protected override void OnLoad()
    {
        base.OnLoad();
        // Cached once per load. ShowBasicInfo and SetBulletScroll fill these through translation
        // configs.
        text_outputSpeed = GetUIObject("main/speed/txt1").GetComponent<Text>();
        text_outputXiaohao = GetUIObject("main/cost/txt1").GetComponent<Text>();
        text_shengchanshuliang = GetUIObject("main/down/btn/num").GetComponent<Text>();
        text_cangku1 = GetUIObject("main/house/txt1").GetComponent<Text>();
        text_cangku2 = GetUIObject("main/house/txt3").GetComponent<Text>();
        text_gangcai1 = GetUIObject("main/house/txt1_2").GetComponent<Text>();
        text_allTime = GetUIObject("main/down/time/time").GetComponent<Text>();
        GameObject btnCreat = GetUIObject("main/down/btn").gameObject;
        // Assigning onClick replaces any earlier handler on the listener instead of adding
        // another.
        EventTriggerListener.Get(btnCreat).onClick = OnbtnCreatClicked;

        GameObject btnClose = GetUIObject("main/title/BtnClose").gameObject;
        EventTriggerListener.Get(btnClose).onClick = OnCloseClicked;
        btnNow = GetUIObject("main/BtnNow").gameObject;
        EventTriggerListener.Get(btnNow).onClick = OnbtnNowClicked;

        
        // Read once per load. ShowBasicInfo divides by shuliang, so a Planenum of zero would throw
        // DivideByZeroException there.
        xiaohao = (int)DataCenter.Instance.GetConfigData<ConstConfig>("Planecost").value;
        shuliang = (int)DataCenter.Instance.GetConfigData<ConstConfig>("Planenum").value;
    }

    /// <summary>
    /// Shows one background slot per batch the building can hold, using six fixed slot objects
    /// named 0 to 5. For example, harvestLimit 4 shows slots 0 to 3 and also the title, which only
    /// appears when harvestLimit is below 5.
    /// </summary>
    private void SetBgBullet()
    {
        GameObject titleObj= GetUIObject("main/down/title");
        titleObj.SetActive(harvestLimit < 5);
        GameObject item = null;
        for (int i = 0; i < 6; i++)
        {
            item = GetUIObject("main/down/items2/" + i);
            item.SetActive(i < harvestLimit);
        }
    }

    protected override void OnUnLoad()
    {
        base.OnUnLoad();
        controller.UnRegisterTouchEvent();
    }

    protected override void OnVisible()
    {
        base.OnVisible();
        controller.UnRegisterTouchEvent();
        // The ticker runs on CoroutineManager, not on this panel, so it keeps running until
        // OnDisVisible stops it.
        jishiqiCoroutine = CoroutineManager.Instance.StartCoroutine(jishiqi());
    }

    /// <summary>
    /// Loops until stopped, refreshing the countdown texts once per second.
    /// </summary>
    IEnumerator jishiqi()
    {
        while (true)
        {
            RefreshAllTime();
            yield return new WaitForSeconds(1f);
        }
    }

    protected override void OnDisVisible()
    {
        base.OnDisVisible();
        controller.RegisterTouchEvent();
        // The null checks cover hiding the panel before either coroutine has ever started.
        if (jishiqiCoroutine != null)
        {
            CoroutineManager.Instance.StopCoroutine(jishiqiCoroutine);
        }
        if (hideBubblesCoroutine != null)
        {
            CoroutineManager.Instance.StopCoroutine(hideBubblesCoroutine);
        }
    }

    /// <summary>
    /// 显示详细信息
    /// </summary>
    public void ShowDescriptionInfo(BuildingProfile building)
    {
        SetVisible(true,0);
        // The order matters: ShowBasicInfo sets currentBuilding and harvestLimit, and
        // SetBulletScroll and SetBgBullet both read them.
        ShowBasicInfo(building, isUpdate: false);
        SetBulletScroll();
        SetBgBullet();
    }

    /// <summary>
    /// 显示建筑基本信息
    /// </summary>
    private void ShowBasicInfo(BuildingProfile building, bool isUpdate = false)
    {
        currentBuilding = building;
        m_ConstructionConfig = DataCenter.Instance.GetConfigData<ConstructionConfig>(building.ConfigId);
        if (text_outputSpeed != null)
        {
            TranslationConfig t = DataCenter.Instance.GetConfigData<TranslationConfig>(11019183);
            // Output is Productivity multiplied by the batch size. For example, Productivity 30
            // and shuliang 5 gives 150.
            t.SetText(text_outputSpeed, (m_ConstructionConfig.Productivity * shuliang).ToString());
        }
        else
        {
            text_outputSpeed.text = (m_ConstructionConfig.Productivity * shuliang).ToString();
        }
        if (text_outputXiaohao != null)
        {
            TranslationConfig t = DataCenter.Instance.GetConfigData<TranslationConfig>(11019184);
            t.SetText(text_outputXiaohao, (xiaohao * shuliang).ToString());
        }
        else
        {
            text_outputXiaohao.text = (xiaohao * shuliang).ToString();
        }
        if (text_shengchanshuliang != null)
        {
            TranslationConfig t = DataCenter.Instance.GetConfigData<TranslationConfig>(11019185);
            t.SetText(text_shengchanshuliang, shuliang.ToString());
        }
        else
        {
            text_shengchanshuliang.text = shuliang.ToString();
        }
        // Turns the configured unit limit into a batch count by integer division, dropping the
        // remainder. For example, 25 units with shuliang 10 gives 2 batches. This value caps the
        // queue length in OnbtnCreatClicked and sets the number of background slots.
        harvestLimit = (int)m_ConstructionConfig.harvestLimit / shuliang;
        storeLimit = m_ConstructionConfig.storeLimit;
        if (text_cangku1 != null)
        {
            TranslationConfig t = DataCenter.Instance.GetConfigData<TranslationConfig>(11019186);
            // Resource id 18 is the same stock that OnbtnCreatClicked compares with storeLimit.
            t.SetText(text_cangku1, UserManager.Instance.GetResouceAmount(18).ToString());
        }
        else
        {
            text_cangku1.text = UserManager.Instance.GetResouceAmount(18).ToString();
        }
        //钢材
        if (text_gangcai1 != null)
        {
            TranslationConfig t = DataCenter.Instance.GetConfigData<TranslationConfig>(11019240);
            t.SetText(text_gangcai1, UserManager.Instance.GetResouceAmount((int)EnumItemType.Steel).ToString());
        }
        else
        {
            text_gangcai1.text = UserManager.Instance.GetResouceAmount((int)EnumItemType.Steel).ToString();
        }
        if (text_cangku2 != null)
        {
            TranslationConfig t = DataCenter.Instance.GetConfigData<TranslationConfig>(11019187);
            t.SetText(text_cangku2, storeLimit.ToString());
        }
        else
        {
            text_cangku2.text = storeLimit.ToString();
        }
    }
    /// <summary>
    /// 设置子弹队列
    /// </summary>
    private void SetBulletScroll()
    {
        // Without a building there is no queue to draw.
        if (currentBuilding == null)
            return;
        Transform trans = GetUIObject("main/down/items").gameObject.transform;
        GameObject temp = GetUIObject("main/down/items/temp").gameObject;
        int i;
        // Hides every numbered slot before the current entries are shown again. The bound leaves
        // out one child, the temp template that new slots are cloned from.
        for (i = 0; i < trans.childCount - 1; i++)
        {
            Transform temp2 = trans.Find(i.ToString());
            temp2.gameObject.SetActive(false);
        }
        construction_info info = currentBuilding.Getconstruction_info();

        // 显示建造队列
        if (info.bulletlist != null)
        {
            // The speed-up button is visible only while the queue has entries. When bulletlist is
            // null, the button's scale is left as it was.
            if (info.bulletlist.Length > 0)
            {
                btnNow.transform.localScale = Vector3.one;
            }
            else
            {
                btnNow.transform.localScale = Vector3.zero;
            }
            for (int index = 0; index < info.bulletlist.Length; index++)
            {
                // Slots are reused by name. A missing index is cloned from the temp template.
                Transform item = trans.Find(index.ToString());
                if (item == null)
                {
                    item = GameObject.Instantiate(temp).transform;
                }
                Text numShow1 = GetUIObject(item, "num").GetComponent<Text>();
                if (numShow1 != null)
                {
                    TranslationConfig t = DataCenter.Instance.GetConfigData<TranslationConfig>(11019188);
                    t.SetText(numShow1, info.bulletlist[index] + string.Empty);
                }
                else
                {
                    numShow1.text = info.bulletlist[index] + string.Empty;
                }

                GameObject bloodShow = GetUIObject(item, "blood");
                Image iconShowImgUi = GetUIObject(item, "icon").GetComponent<Image>();
                Image icon2Show = GetUIObject(item, "icon_2").GetComponent<Image>();
                // Entry 0 is the batch in progress. It shows its count, progress bar and icon,
                // while later entries show only icon_2.
                if (index == 0)
                {
                    numShow1.gameObject.SetActive(true);
                    bloodShow.SetActive(true);
                    iconShowImgUi.gameObject.SetActive(true);
                    icon2Show.gameObject.SetActive(false);
                }
                else
                {
                    numShow1.gameObject.SetActive(false);
                    bloodShow.SetActive(false);
                    iconShowImgUi.gameObject.SetActive(false);
                    icon2Show.gameObject.SetActive(true);
                }

                // The slot's name is its queue index. OnXClicked parses it back from the pressed
                // button's parent to know which entry to cancel.
                item.name = index.ToString();
                item.gameObject.SetActive(true);
                // A fresh clone has no parent yet, so it must be put under the items container.
                // Reused slots are already there.
                item.SetParent(trans);
                item.localScale = Vector3.one;


                Text numShow = GetUIObject(item, "num").GetComponent<Text>();
                Text timeShow = GetUIObject(item, "blood/time").GetComponent<Text>();
                Image bForce = GetUIObject(item, "blood/bloodStrip").GetComponent<Image>();
                GameObject xBtn = GetUIObject(item, "btn").gameObject;
                if (numShow != null)
                {
                    TranslationConfig t = DataCenter.Instance.GetConfigData<TranslationConfig>(11019189);
                    t.SetText(numShow, info.bulletlist[index] + string.Empty);
                }
                else
                {
                    numShow.text = info.bulletlist[index] + string.Empty;
                }
                // The running batch cannot be cancelled. Its countdown runs from the current
                // server time to its own end time.
                if (index == 0)
                {
                    xBtn.SetActive(false);
                    if (timeShow != null)
                    {
                        TranslationConfig t = DataCenter.Instance.GetConfigData<TranslationConfig>(11019190);
                        t.SetText(timeShow, GetSYTime((int)TimeManager.Instance.GetCurServerTimeStamp(), (int)info.bulletendtimes[index], false));
                    }
                    else
                    {
                        timeShow.text = GetSYTime((int)TimeManager.Instance.GetCurServerTimeStamp(), (int)info.bulletendtimes[index], false);
                    }
                    // The bar is remaining seconds divided by the batch's full duration
                    // (Productivity × units). For example, 120 s left with Productivity 30 and 8
                    // units gives 120/240 = 0.5, so the bar shrinks as the batch proceeds.
                    bForce.fillAmount = (((int)info.bulletendtimes[index] - (int)TimeManager.Instance.GetCurServerTimeStamp()) / ((float)(m_ConstructionConfig.Productivity * info.bulletlist[index])));
                }
                else
                {
                    if (timeShow != null)
                    {
                        TranslationConfig t = DataCenter.Instance.GetConfigData<TranslationConfig>(11019191);
                        // A waiting batch shows its own duration, the gap between the previous end
                        // time and its own. For example, end times 1200 and 1500 give 5m0s.
                        t.SetText(timeShow, GetSYTime((int)info.bulletendtimes[index - 1], (int)info.bulletendtimes[index], false));
                    }
                    else
                    {
                        timeShow.text = GetSYTime((int)info.bulletendtimes[index - 1], (int)info.bulletendtimes[index], false);
                    }
                    bForce.fillAmount = 1f;

                    xBtn.SetActive(true);
                    // Every waiting slot gets a cancel handler again on each rebuild.
                    EventTriggerListener.Get(xBtn).onClick = OnXClicked;
                }
            }
        }

        if (text_cangku1 != null)
        {
            TranslationConfig t = DataCenter.Instance.GetConfigData<TranslationConfig>(11019192);
            t.SetText(text_cangku1, UserManager.Instance.GetResouceAmount(18).ToString());
        }
        else
        {
            text_cangku1.text = UserManager.Instance.GetResouceAmount(18).ToString();
        }
        //钢材
        if (text_gangcai1 != null)
        {
            TranslationConfig t = DataCenter.Instance.GetConfigData<TranslationConfig>(11019239);
            t.SetText(text_gangcai1, UserManager.Instance.GetResouceAmount((int)EnumItemType.Steel).ToString());
        }
        else
        {
            text_gangcai1.text = UserManager.Instance.GetResouceAmount((int)EnumItemType.Steel).ToString();
        }
        if (text_cangku2 != null)
        {
            TranslationConfig t = DataCenter.Instance.GetConfigData<TranslationConfig>(11019193);
            t.SetText(text_cangku2, storeLimit.ToString());
        }

        else
        {
            text_cangku2.text = storeLimit.ToString();
        }
        // Refreshing at once keeps the texts current without waiting for the next one-second tick.
        RefreshAllTime();
    }

    /// <summary>
    /// Called by the ticker every second and after each rebuild. It updates slot 0's countdown and
    /// the total time until the last queued batch ends.
    /// </summary>
    public void RefreshAllTime()
    {
        if (currentBuilding == null)
            return;
        construction_info info = currentBuilding.Getconstruction_info();
        if (info.bulletendtimes != null && info.bulletendtimes.Length > 0)
        {
            // Looks up slot 0 by path, so it depends on SetBulletScroll having created a slot
            // named 0.
            GameObject ss = GetUIObject("main/down/items/0/blood/time");
            Text txt = ss.GetComponent<Text>();
            if (txt != null)
            {
                TranslationConfig t = DataCenter.Instance.GetConfigData<TranslationConfig>(11019194);
                t.SetText(txt, GetSYTime((int)TimeManager.Instance.GetCurServerTimeStamp(), (int)info.bulletendtimes[0], false));
            }
            else
            {
                txt.text = GetSYTime((int)TimeManager.Instance.GetCurServerTimeStamp(), (int)info.bulletendtimes[0], false);
            }

        }

        // An empty or missing queue shows zero total time.
        if (info.bulletendtimes == null || info.bulletendtimes.Length == 0)
        {
            if (text_allTime != null)
            {
                TranslationConfig t = DataCenter.Instance.GetConfigData<TranslationConfig>(11019195);
                t.SetText(text_allTime, "0h0m0s");
            }
            else
            {
                text_allTime.text = "0h0m0s";
            }
        }

        else
        {
            if (text_allTime != null)
            {
                TranslationConfig t = DataCenter.Instance.GetConfigData<TranslationConfig>(11019196);
                t.SetText(text_allTime, GetSYTime((int)TimeManager.Instance.GetCurServerTimeStamp(), (int)info.bulletendtimes[info.bulletendtimes.Length - 1], true));
            }
            else
            {
                text_allTime.text = GetSYTime((int)TimeManager.Instance.GetCurServerTimeStamp(), (int)info.bulletendtimes[info.bulletendtimes.Length - 1], true);
            }
        }
    }
    /// <summary>
    /// Splits the seconds between two timestamps. For example, 3725 s gives 1h2m5s with xiaoshi, or
    /// 2m5s without it, because the hours are dropped rather than folded into minutes. Zero gives
    /// 0m0s, and a negative gap returns the fixed text 已完成.
    /// </summary>
    private string GetSYTime(int startTime, int endTime, bool xiaoshi = false)
    {

        int remaining = endTime - startTime;
        if (remaining < 0)
            return "已完成";
        int hour = remaining / 3600;
        int minute = (remaining % 3600) / 60;
        int sec = (remaining % 3600) % 60;

        if (xiaoshi)
        {
            return hour + "h" + minute + "m" + sec + "s";
        }
        else
        {
            return minute + "m" + sec + "s";
        }
    }

    private void OnCompleteClicked()
    {
        // airType is set before sending, so the refresh that follows shows exactly one bubble.
        construction_air_bullet info = new construction_air_bullet();
        info.type = (int)airCreatType.complete;
        info.constructionid = currentBuilding.Getconstruction_info().constructionId;
        airType = airCreatType.complete;
        NetCore.Instance.Send(ENetMsgId.air_bullet_req, info);
    }

    public void BeSureBtn()
    {
        Debug.Log(11111);
    }

    private void OnbtnNowClicked(PointerEventData eventData)
    {
        construction_info info = currentBuilding.Getconstruction_info();
        // Nothing can be sped up when the queue is empty or its last end time has already passed.
        if (info.bulletendtimes == null || info.bulletendtimes.Length == 0 || (int)info.bulletendtimes[info.bulletendtimes.Length-1] <= TimeManager.Instance.GetCurServerTimeStamp())
        {
            Debug.Log("没有可加速的");
            return;
        }
        // Speeding up needs item 5006. With none held, a tip is shown and nothing is sent.
        int resouceAmount = UserManager.Instance.GetResouceAmount(5006);
        if (resouceAmount <= 0)
        {
            Debug.Log("道具5006没有");
            UIBase<ShowTipsUI>.Instance.ShowTips(DataCenter.Instance.GetConfigData<TranslationConfig>(50715).text, 1);
            return;
        }

        // The batch count is the smaller of the items held and the queue length. For example, 3
        // items and 5 queued batches gives 3. It only feeds the dialog's text and image count.
        int batches = ((resouceAmount > info.bulletendtimes.Length) ? info.bulletendtimes.Length : resouceAmount);
        string leftText = DataCenter.Instance.GetConfigData<TextConfig>(1177).text;
        string rightText = DataCenter.Instance.GetConfigData<TextConfig>(1178).text;

        string contentText = string.Format(DataCenter.Instance.GetConfigData<TranslationConfig>(50714).text, batches, resouceAmount);
        string tiptext = string.Empty;
        string iconName = DataCenter.Instance.GetConfigData<ItemConfig>(5006).icon;
        // The speed request is sent only from the dialog's confirm callback. It carries no count,
        // just the type and the construction id.
        UIBase<ToolTipBoxUI>.Instance.Show(EnumContentTipsType.TwoLineWithImage, EnumBtnTipsType.TwoBtn, string.Empty, string.Empty, DataCenter.Instance.GetConfigData<TextConfig>(1178).text, DataCenter.Instance.GetConfigData<TextConfig>(1177).text, null, delegate
        {
            construction_air_bullet infoSpeed = new construction_air_bullet();
            infoSpeed.type = (int)airCreatType.speed;
            infoSpeed.constructionid = currentBuilding.Getconstruction_info().constructionId;
            // Setting speed makes the next refresh show one bubble per queue slot that is active
            // at that moment.
            airType = airCreatType.speed;
            NetCore.Instance.Send(ENetMsgId.air_bullet_req, infoSpeed);
        }, false, false,iconName, batches);
    }

    private void OnXClicked(PointerEventData eventData)
    {

        // The button's parent slot is named after its queue index, as set in SetBulletScroll. That
        // index is sent as a short in the cancel request.
        int y = int.Parse(eventData.pointerPress.transform.parent.name);
        construction_air_bullet info = new construction_air_bullet();
        info.type = (int)airCreatType.cancel;
        info.constructionid = currentBuilding.Getconstruction_info().constructionId;
        info.index = (short)y;
        airType = airCreatType.cancel;
        NetCore.Instance.Send(ENetMsgId.air_bullet_req, info);
    }

    private void OnbtnCreatClicked(PointerEventData eventData)
    {
        Debug.Log("点击建造按钮");
        
        // The checks run in order: queue length, then storage room, then steel. A request is sent
        // only if all three pass.
        int amount = shuliang;
        int resouceAmount = UserManager.Instance.GetResouceAmount(18);
        if (currentBuilding.Getconstruction_info().bulletlist != null)
        {
            // The queue is full once its entry count reaches harvestLimit, which counts batches,
            // not units.
            if (currentBuilding.Getconstruction_info().bulletlist.Length >= harvestLimit)
            {
                UIBase<ShowTipsUI>.Instance.ShowTips(DataCenter.Instance.GetConfigData<TranslationConfig>(50270).text, 1);
                return;
            }
            else
            {
                for (int i = 0; i < currentBuilding.Getconstruction_info().bulletlist.Length; i++)
                {
                    // Adds each queued batch's units to the stock held, so units not yet delivered
                    // count against storage.
                    resouceAmount = resouceAmount + currentBuilding.Getconstruction_info().bulletlist[i];
                }
            }
        }
        // The storage check counts stock already held plus every unit still queued, so queued
        // batches reserve room. If the room left is no more than one batch, the batch shrinks to
        // fit, e.g. storeLimit 100, stock 70, queued 20, shuliang 20 gives amount = 10.
        if (storeLimit - resouceAmount <= shuliang)
        {
            amount = storeLimit - resouceAmount;
        }
        // Room below zero is clamped to zero, and a zero amount is rejected with a tip.
        if (amount <= 0)
        {
            amount = 0;
        }
        if (amount == 0)
        {
            UIBase<ShowTipsUI>.Instance.ShowTips(DataCenter.Instance.GetConfigData<TranslationConfig>(50272).text, 1);
            return;
        }
        
        // Steel is checked for the possibly reduced amount, so a shrunk batch costs xiaohao * amount,
        // not a full batch.
        if(UserManager.Instance.GetResouceAmount(EnumItemType.Steel)< (xiaohao * amount))
        {
            Debug.Log("钢材不足");
            UIBase<ShowTipsUI>.Instance.ShowTips(DataCenter.Instance.GetConfigData<TranslationConfig>(50268).text, 1);
            return;
        }

        construction_air_bullet info = new construction_air_bullet();
        info.type = (int)airCreatType.creat;
        info.constructionid = currentBuilding.Getconstruction_info().constructionId;
        // bulletnum carries amount, which can be smaller than shuliang after the storage clamp.
        info.bulletnum = amount;
        airType = airCreatType.creat;
        NetCore.Instance.Send(ENetMsgId.air_bullet_req, info);
    }

    private void OnCloseClicked(PointerEventData eventData)
    {
        Debug.Log("关闭UI");
        SetVisible(false, 0);
    }

    public  void RefreshBulletInfo(construction_info info)
    {
        // Updates are ignored until ShowDescriptionInfo has given the panel a building.
        if (currentBuilding != null)
        {
            // Bubbles play before the rebuild, so they count and read the slots as they were
            // before the server's change.
            BubbleTip(airType);
            // Fetches the building again by id, replacing the previous profile with the updated
            // queue data.
            currentBuilding = UserManager.Instance.GetConstruction(info.constructionId);
            SetBulletScroll();
        }
    }
    /// <summary>
    /// Complete shows one bubble, speed shows one per active queue slot, and other types show none.
    /// Bubble i sits on background slot i, shows a plus sign with the num text of queue slot i, and
    /// rises from y 50 to y 120 over 0.5 s at a linear pace.
    /// </summary>
    public void BubbleTip(airCreatType type) {
        Transform trans = GetUIObject("main/down/items").gameObject.transform;
        int bubbleCount = 0;
        if (type == airCreatType.complete) { bubbleCount = 1; }
        else if (type == airCreatType.speed)
        {
            // Uses the same bound as SetBulletScroll, which leaves out the temp template child.
            for (int i = 0; i < trans.childCount - 1; i++)
            {
                Transform temp2 = trans.Find(i.ToString());
                if (temp2.gameObject.activeSelf)
                {
                    bubbleCount++;
                }
            }
        }
        if (bubbleCount > 0) {
            for (int i = 0; i < bubbleCount; i++) {
                GameObject Bubble = GetUIObject("main/down/items2/" + i + "/TempBubble").gameObject;
                Bubble.transform.localPosition = new Vector3(0, 50, 0);
                Bubble.SetActive(true);
                Text txt = Bubble.transform.Find("Text").GetComponent<Text>();
                txt.text = "+" + trans.Find(Bubble.transform.parent.name + "/num").GetComponent<Text>().text;
                Bubble.transform.DOLocalMove(new Vector3(0, 120, 0), 0.5f).SetEase(Ease.Linear);
                // A separate hide coroutine starts for each bubble. The field keeps only the
                // latest one, and each of them hides all six bubbles.
                hideBubblesCoroutine = CoroutineManager.Instance.StartCoroutine(HideBubblesAfterRise());
            }
        }
    }
    IEnumerator HideBubblesAfterRise()
    {
        // Waits 0.6 s, slightly longer than the 0.5 s rise, so each bubble finishes moving before
        // it is hidden.
        yield return new WaitForSeconds(0.6f);
        MoveEnd();
        if (hideBubblesCoroutine != null)
        {
            CoroutineManager.Instance.StopCoroutine(hideBubblesCoroutine);
        }
    }
    /// <summary>
    /// Deactivates all six bubble objects. Their position is reset the next time BubbleTip shows
    /// them.
    /// </summary>
    public void MoveEnd() {
        Debug.Log("asd");
        for (int i = 0; i < 6; i++)
        {
            GameObject Bubble = GetUIObject("main/down/items2/" + i + "/TempBubble").gameObject;
            Bubble.SetActive(false);
        }
    }

}
