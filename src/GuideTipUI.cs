/*
 * Shows a paged tutorial for one EnumTipPlane, where each page has its own object and two text
 * strings and up to five indicator dots mark the current page. OpenUI picks the plane and shows
 * the panel, and OnVisible then resets to the first page and redraws pages, dots and text
 * together. Clicking the background advances one page, wrapping back to the first after the last.
 * After setForceOver(true), the close button does nothing, and the next button keeps advancing
 * until the last page has been reached; the press after that closes the panel and runs a one-shot
 * callback. Close hides the panel and runs CloseCallBack, which is kept for later openings.
 */
using System;
using System.Collections.Generic;
using Game.Config;
using UnityEngine;

using UnityEngine.UI;
using DG.Tweening;
using Game.UI;
using UnityEngine.EventSystems;

// 引导提示UI

public class GuideTipUI : UIBase<GuideTipUI>
{
    public Transform ThisTransform
    {
        get { return thisTransform; }
    }

    public override string ComponentName { get { return "GuideTipUI"; } }

    protected override string ComponentPath { get { return "GuideTips"; } }

    public override EnumUIType ComponentType { get { return EnumUIType.Guide; } }

    // 指向ui的图片列表
    private List<Image> pointImageList = new List<Image>();

    //不同说明列表
    private Dictionary<EnumTipPlane, GameObject> tipParentDic = new Dictionary<EnumTipPlane, GameObject>();
    //不同说明下的列表
    private Dictionary<EnumTipPlane, List<GameObject>> tipsDic = new Dictionary<EnumTipPlane, List<GameObject>>();
    /// <summary>
    /// Holds two strings per page for each plane: index 2p is the left text and 2p+1 the right text
    /// of page p.
    /// </summary>
    private Dictionary<EnumTipPlane, List<string>> tipsMsgDic = new Dictionary<EnumTipPlane, List<string>>();

    //指向中 选中状态sprite
    private Sprite activePointSprite;
    //默认状态sprite
    private Sprite defaultPointSprite;

    private Text leftText;
    private Text rightText;
    private int showIndex;
    private int maxShow;
    private float dragStartX;
    private float dragEndX;
    /// <summary>
    /// Set to false by setForceOver(true); while false, CloseClick does nothing.
    /// </summary>
    private bool freeClose = true;

    private EnumTipPlane curTipType;

    //显示文案是否必须翻到最后
    private bool forceOver= false;
    //是否看完文案
    private bool lookOver = false;

    /// <summary>
    /// Run once by OnClickNext when the forced read-through ends, then cleared.
    /// </summary>
    private Action<PointerEventData> overCallBack = null;

    //必须显示时UI上的 按钮
    private GameObject forceOverObj;


    public bool FreeClose { set { freeClose = value; } }

    //引导关闭回调
    private Action CloseCallBack;

  

    /// <summary>
    /// The sprites of dots 1 and 2 are read before SetPoint ever changes them, to serve as the
    /// default and active looks. Every TipItems child must be named exactly after an EnumTipPlane
    /// member, or Enum.Parse throws.
    /// </summary>
    protected override void OnLoad()
    {
        pointImageList.Clear();
        defaultPointSprite = GetUIObject(thisTransform, "Main/Index/1").GetComponent<Image>().sprite;
        activePointSprite = GetUIObject(thisTransform, "Main/Index/2").GetComponent<Image>().sprite;
        for (int i = 1; i <= 5; i++)
        {
            Image tempImage = GetUIObject(thisTransform, "Main/Index/" + i).GetComponent<Image>();
            pointImageList.Add(tempImage);
        }

        tipParentDic.Clear();
        Transform Items = ThisTransform.Find("Main/TipItems");
        int len = Items.childCount;
        for (int i = 0; i < len; i++)
        {
            tipParentDic.Add((EnumTipPlane)Enum.Parse(typeof(EnumTipPlane), Items.GetChild(i).name),Items.GetChild(i).gameObject);
        }

        forceOverObj = GetUIObject("Main/forceOver");

        tipsDic.Clear();
        foreach (var item in tipParentDic)
        {
            // All children but one are taken as pages, found by the names "01" up to "0"+count; 4
            // children give pages "01", "02" and "03".
            int count = item.Value.transform.childCount-1;
            List<GameObject> li = new List<GameObject>();
            for (int i = 1; i <= count; i++)
            {
                GameObject tipObj = GetUIObject(item.Value.transform,"0"+i);
                li.Add(tipObj);
            }
            tipsDic.Add(item.Key,li);
        }

        tipsMsgDic.Clear();
        // This assumes the planes are the enum values 1 to N. Text ids are 8000 + plane*10 + j, so
        // plane 2 with 3 pages loads ids 8021 to 8026.
        for (int i = 1; i <= tipParentDic.Count; i++)
        {
            EnumTipPlane type = (EnumTipPlane)i;
            List<string> li = new List<string>();
            int count = tipsDic[type].Count;
            for (int j = 1; j <= count*2; j++)
            {
                var configid = 8000 + i * 10 + j;

                var message = DataCenter.Instance.GetConfigData<TranslationConfig>(configid).text;
                li.Add(message);
            }
            tipsMsgDic.Add(type,li);
        }

        leftText = GetUIObject("Main/bg/01/Text").GetComponent<Text>();
        rightText = GetUIObject("Main/bg/02/Text").GetComponent<Text>();

        GameObject bg = GetUIObject("Main/bg");
        EventTriggerListener.Get(bg).onClick = PanelClick;
        EventTriggerListener.Get(GetUIObject(thisTransform, "ButtonClose")).onClick = CloseClick;
        EventTriggerListener.Get(GetUIObject(thisTransform, "Main/forceOver/next")).onClick = OnClickNext;
    }

    protected override void OnVisible()
    {
        base.OnVisible();
        UIManager.Instance.SetBlurActive(true);
        showIndex = 0;
        // maxShow is the last page index, so 3 pages give 2.
        maxShow = tipsDic[curTipType].Count - 1;
        InitPanel();
        SetPanel();
        SetPoint();
        SetMsg();
    }

    protected override void OnDisVisible()
    {
        base.OnDisVisible();
        UIManager.Instance.SetBlurActive(false);
    }


    /// <summary>
    /// plane类型 回调
    /// </summary>
    /// <param name=""></param>
    public void OpenUI(EnumTipPlane tipType,Action callback=null)
    {
        // A null callback leaves the previous CloseCallBack in place rather than clearing it.
        if (callback != null)
            CloseCallBack = callback;

        curTipType = tipType;
        SetVisible(true);
    }

    /// <summary>
    /// Also resets lookOver and shows or hides the forced next button, so a new forced run starts
    /// unread.
    /// </summary>
    public void setForceOver(bool forceOver,Action<PointerEventData> overCallBack = null)
    {
        this.forceOver = forceOver;
        this.overCallBack = overCallBack;
        FreeClose = !forceOver;
        lookOver = false;
        forceOverObj.SetActive(forceOver);
    }

    private void InitPanel()
    {
        foreach (var item in tipParentDic)
        {
            if (item.Key == curTipType)
                item.Value.SetActive(true);
            else
                item.Value.SetActive(false);
        }
    }

    private void SetPanel()
    {
        for (int i = 0; i < tipsDic[curTipType].Count; i++)
        {
            tipsDic[curTipType][i].SetActive(i == showIndex);
        }
    }

    private void SetPoint()
    {
        for (int i = 0; i < pointImageList.Count; i++)
        {
            // Dots beyond the page count are hidden, and a plane with more than five pages gets no
            // dot for the extra pages.
            pointImageList[i].gameObject.SetActive(i <= maxShow);

            // The current page's dot turns orange and grows to 22x22; the others go back to white
            // at 14x14.
            if (i == showIndex)
            {
                pointImageList[i].type = Image.Type.Sliced;
                pointImageList[i].color = new Color32(238, 170, 51, 255);
                pointImageList[i].sprite = activePointSprite;
                pointImageList[i].GetComponent<RectTransform>().sizeDelta = new Vector2(22, 22);
            }
            else
            {
                pointImageList[i].color = Color.white;
                pointImageList[i].sprite = defaultPointSprite;
                pointImageList[i].GetComponent<RectTransform>().sizeDelta = new Vector2(14, 14);
            }
        }
    }

    private void SetMsg()
    {
        if(leftText!=null)
        {
            TranslationConfig config = DataCenter.Instance.GetConfigData<TranslationConfig>(11019220);
            config.SetText(leftText, tipsMsgDic[curTipType][showIndex*2]);
        }
        else
            leftText.text = tipsMsgDic[curTipType][showIndex * 2];

        if(rightText!=null)
        {
            TranslationConfig config = DataCenter.Instance.GetConfigData<TranslationConfig>(11019221);
            config.SetText(rightText, tipsMsgDic[curTipType][showIndex * 2 + 1]);
        }
        else
            rightText.text = tipsMsgDic[curTipType][showIndex * 2+1];
    }

    private void OnRight()
    {
        // Goes back one page, wrapping from the first page to the last.
        if (showIndex > 0)
            showIndex--;
        else
            showIndex = maxShow;

        SetPanel();
        SetPoint();
        SetMsg();
    }

    private void OnLeft()
    {
        // Goes forward one page and wraps to 0 after the last. Landing on the last page marks the
        // text as read; with 3 pages, the second advance sets lookOver.
        if (showIndex < maxShow)
            showIndex++;
        else
            showIndex = 0;

        if (showIndex == maxShow)
            lookOver = true;
        SetPanel();
        SetPoint();
        SetMsg();
    }

    private void PanelClick(PointerEventData data)
    {
        OnLeft();
    }


    private void PanelBeginDrag(PointerEventData data)
    {
        dragStartX = data.position.x;
    }

    private void PanelEndDrag(PointerEventData data)
    {
        dragEndX = data.position.x;
        float offsetX = dragEndX - dragStartX;
        if (offsetX > 0)
        {
            OnRight();
        }
        else if (offsetX < 0)
        {
            OnLeft();
        }
    }

    private void CloseClick(PointerEventData data)
    {
        if (freeClose)
        {
            Close();
        }
    }

    private void OnClickNext(PointerEventData data)
    {
        // Until the last page has been reached, the button only advances. The press after that
        // clears lookOver, closes the panel and runs overCallBack once.
        if (!lookOver)
        {
            OnLeft();
        }
        else
        {
            lookOver = false;
            Close();
            if (overCallBack != null)
            {
                overCallBack(data);
                overCallBack = null;
            }
        }
    }

    /// <summary>
    /// 关闭功能
    /// </summary>
    private void Close()
    {
        // CloseCallBack runs after hiding and is not cleared, so it fires again on later closes
        // unless OpenUI replaces it.
        SetVisible(false);

        //如果存在回调则执行
        if (CloseCallBack != null)
            CloseCallBack.Invoke();
    }
}
