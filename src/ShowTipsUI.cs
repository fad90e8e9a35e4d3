/*
 * Shows short floating text tips stacked upward, with at most a configured number on screen at
 * once. OnLoad clones a hidden template into a fixed pool held in a free queue. ShowTips takes an
 * item from that pool, or recycles the oldest visible item when every item is in use. It then
 * plays the item's ShowTip animation and appends the item to the visible list. When an item's
 * animation completes, PlayEnd returns it to the queue and hides the whole UI once no tip remains.
 * After each new tip, ShowItem lays the visible items out again, from the newest upward.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Game.UI;
using Summoner;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Game.Config;
using Manager;

public class ShowTipsUI : UIBase<ShowTipsUI>
{
    private TranslationConfig mainConfig;

    /// <summary>
    /// Holds free items. An item moves from here to usingDataList when it is shown, and back when
    /// PlayEnd runs.
    /// </summary>
    Queue<UIData> uiDataList = new Queue<UIData>();
    /// <summary>
    /// Holds the visible items in display order: index 0 is the oldest and the last index is the
    /// newest.
    /// </summary>
    List<UIData> usingDataList = new List<UIData>();
    /// <summary>
    /// Sets the pool size, read from ConstTipsNumMax, or 2 when that config entry is missing.
    /// </summary>
    int maxUINum = 0;
    int curUINum = 0;

    /// <summary>
    /// Keeps the pending layout coroutine so that a newer tip can stop it.
    /// </summary>
    IEnumerator ie;

    public class UIData
    {
        public Text mText;
        public GameObject item;
        public Animation anim;
        public bool usingState { get; set; }
        public AnimationCallUI callUI;
    }

    public override string ComponentName
    {
        get
        {
            return "ShowTipsUI";
        }
    }

    protected override string ComponentPath
    {
        get
        {
            return "ShowTipsUI";
        }
    }

    public override EnumUIType ComponentType
    {
        get
        {
            return EnumUIType.Tips;
        }
    }

    protected override void OnInit()
    {
        base.OnInit();
    }

    protected override void OnLoad()
    {
        uiDataList.Clear();

        ConstConfig constData = DataCenter.Instance.GetConfigData<ConstConfig>("ConstTipsNumMax");
        GameObject itemObj = GetUIObject("Item");
        itemObj.SetActive(false);

        if (constData != null)
        {
            // The config value must parse as an integer.
            maxUINum = int.Parse(constData.value.ToString());
        }
        else
        {
            maxUINum = 2;
        }

        for (int i = 0; i < maxUINum; i++)
        {
            // The template was deactivated first, so every clone starts hidden until ShowTips
            // activates it.
            GameObject item = UnityEngine.Object.Instantiate(itemObj);
            item.name = i.ToString();

            LoadUIData(item.transform, thisTransform);
        }

        mainConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11012300);

        OnInit();

    }

    protected override void OnVisible()
    {
        base.OnVisible();
    }

    public void ShowTips(string str,int layer=1)
    {
        SetVisible(true,layer);

        // When every pooled item is on screen, the oldest is recycled first so that GetUIData has
        // a free item to hand out.
        if (usingDataList.Count == maxUINum)
        {
            PlayEnd(usingDataList[0].item);
        }

        UIData data = GetUIData();
        if (data != null)
        {
            data.item.SetActive(true);
            data.mText.gameObject.SetActive(true);
            mainConfig.SetText(data.mText, str);
            data.usingState = true;
            // The item starts at the origin, and ShowItem moves it into place after its short
            // delay.
            data.item.transform.localPosition = Vector3.zero;
            // Assigned on every show, so that finishing ShowTip hands this same item back to
            // PlayEnd.
            data.callUI.onItemPlayAnimationComplete =  PlayEnd;
            data.anim.Play("ShowTip");

            if (!IsUsingItem(data.item))
            {
                usingDataList.Add(data);
            }
        }

        // Restarting means only the latest tip's layout pass runs, and rapid tips share one pass.
        if (ie != null)
        {
            CoroutineManager.Instance.StopCoroutine(ie);
        }

        ie = ShowItem(0.05f);
        CoroutineManager.Instance.StartCoroutine(ie);

    }


    IEnumerator ShowItem(float time)
    {
        yield return StaticCoroutine.WaitForSecond(time);

        float totalHeight = 0;

        // Walks from newest to oldest. The newest item sits at 0, and each older item rises by
        // half the sum of its own text height and the newer item's, plus 80. With heights 40, 60,
        // 40 (oldest first), the items land at 260, 130 and 0.
        for (int i = usingDataList.Count - 1; i >= 0; i--)
        {
            float curHeight = usingDataList[i].mText.preferredHeight;
            float nextHeight = i == usingDataList.Count - 1 ? 0 : usingDataList[i + 1].mText.preferredHeight;
            // If the newer item's preferred height is 0, no gap is added.
            float deltaHeight = nextHeight == 0 ? 0 : (nextHeight + curHeight) / 2.0f + 80;
            usingDataList[i].item.transform.localPosition = new Vector3(0, deltaHeight + totalHeight, 0);
            totalHeight += deltaHeight;
        }
    }

    void OnClickClose(PointerEventData eventData)
    {
        CoroutineManager.Instance.StartCoroutine(Destory());
    }

    void LoadUIData(Transform trans, Transform parent)
    {
        UIData data = new UIData();
        data.item = trans.gameObject;
        data.mText = trans.Find("Text").GetComponent<Text>();
        data.anim = trans.GetComponent<Animation>();
        data.usingState = false;
        data.callUI = trans.GetComponent<AnimationCallUI>();
        // Reparents the clone under this UI and resets its scale to one.
        data.item.transform.parent = parent;
        data.item.transform.localScale = Vector3.one;
        uiDataList.Enqueue(data);
    }

    bool IsUsingItem(GameObject item)
    {
        foreach (var data in usingDataList)
        {
            if (data.item == item)
            {
                return true;
            }
        }
        return false;
    }

    void PlayEnd(GameObject go)
    {

        // Matches by GameObject reference. A GameObject that is not in the visible list is
        // ignored, but the empty check below still runs.
        for (int i = usingDataList.Count - 1; i >= 0; i--)
        {
            var data = usingDataList[i];
            if (data.item == go)
            {
                data.item.SetActive(false);
                go.transform.localPosition = Vector3.zero;
                data.usingState = false;
                uiDataList.Enqueue(data);
                usingDataList.RemoveAt(i);
                break;
            }
        }

        // The whole tips UI hides only once no tip is left visible.
        if (usingDataList.Count == 0)
        {
            SetVisible(false);
        }

    }

    UIData GetUIData()
    {
        // When the free queue is empty, this falls back to taking the oldest visible item. It
        // returns null only when both lists are empty.
        if (uiDataList.Count == 0)
        {
            if (usingDataList.Count == 0)
            {
                return null;
            }

            UIData data = usingDataList[0];
            usingDataList.RemoveAt(0);
            return data;
        }
        else
        {
            return uiDataList.Dequeue();
        }
    }

    //延时关闭方法
    IEnumerator Destory()
    {
        // Hides the UI half a second after OnClickClose starts this coroutine.
        yield return StaticCoroutine.WaitForSecond(0.5f);
        SetVisible(false);
    }
}
