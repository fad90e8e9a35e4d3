/*
 * Lays out the active children of a content transform in a row or column, each one cell size plus
 * spacing from the last. It then pages between them by tweening the content with DOTween so that
 * the chosen child sits at the content parent's origin. Init builds the item list and one pooled
 * dot per item, then moves to a starting index. The left and right handlers step nowIndex, and
 * Update can call them on a timer that bounces between the two ends. nowIndex drives the tween
 * target, the highlighted dot and the arrow visibility, and isCanClick blocks a new step until the
 * current tween finishes.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScrollUIItem : MonoBehaviour
{
    /// <summary>
    /// Position in uiItemList of the panel now shown; it also selects which dot is highlighted.
    /// </summary>
    private int nowIndex;
    /// <summary>
    /// Seconds AutoScroll has counted since its last step; reset to zero after each step and by
    /// Init.
    /// </summary>
    private float caculateTime;
    public enum Arrangement
    {
        Horizontal,
        Vertical,
    }
    // uiItemList 装需要摆放的ui
    private List<Transform> uiItemList = new List<Transform>();
    /// 摆放的内容
    public Transform content;
    // cellWith 宽
    public float cellWith = 100;
    // cellHight 高
    public float cellHeight = 100;
    // spacing 间隔
    public float spacing = 10;
    //动画播放时间
    public float Duration = 1.6f;
    //滚动动画播放时间
    public float ScrollDuration = 6f;
    //排列方式
    public Arrangement arrangement;
    //是否滚动
    public bool isScroll = true;
    //按钮
    public Transform LeftArrow;
    public Transform RightArrow;
    //列表pos
    public Transform dotGrid;
    /// <summary>
    /// Holds one dot per entry of uiItemList, in the same order, so a dot's index equals its
    /// panel's index.
    /// </summary>
    private List<Transform> dotGridList = new List<Transform>();
    //确定滚动动画的时间
    private bool refreshDuration = true;
    //按钮防抖
    private bool isCanClick = true;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Runs every frame, but the timer only advances when there is more than one item and
        // isScroll is set.
        AutoScroll();
    }

    /// <summary>
    /// Resetting refreshDuration to true means a later Init starts automatic scrolling towards the
    /// right.
    /// </summary>
    void OnDestroy()
    {
        uiItemList.Clear();
        nowIndex = 0;
        caculateTime = 0;
        refreshDuration = true;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="index">索引</param>
    public void Init(int index)
    {
        // With no content the lists keep their old entries, but the reset and MoveByIndex below
        // still run.
        if (content != null)
        {
            // Clearing both lists lets Init be called again after the children change.
            uiItemList.Clear();
            dotGridList.Clear();
            //初始化
            for (int i = 0; i < content.childCount; i++)
            {
                Transform t = content.GetChild(i);
                // Inactive children are skipped, so they get no position, no dot and no index.
                if (!t.gameObject.activeInHierarchy) continue;
                if (arrangement == Arrangement.Horizontal)
                {
                    // Children are laid out by their position among active children, matching
                    // the carousel index, which counts only active panels.
                    t.transform.localPosition = new Vector3(uiItemList.Count * cellWith + uiItemList.Count * spacing, 0, 0);
                }
                else
                {
                    // Example: with cellHeight 100 and spacing 10, the third active child goes to
                    // y = 2*100 + 2*10 = 220.
                    t.transform.localPosition = new Vector3(0, uiItemList.Count * cellHeight + uiItemList.Count * spacing, 0);
                }
                uiItemList.Add(t);
                if (dotGrid != null)
                {
                    // A dot is fetched from the pool for every active child, reparented under
                    // dotGrid and given unit scale.
                    GameObject dot = Summoner.AssetManager.LoadGameObjectPooledSync("dot", true);
                    dot.transform.SetParent(dotGrid);
                    dot.transform.localScale = Vector3.one;
                    dot.name = "dot";
                    dotGridList.Add(dot.transform);
                }
            }
        }
        // The first automatic step then comes a full ScrollDuration after Init, and clicks are
        // accepted at once.
        caculateTime = 0;
        refreshDuration = true;
        isCanClick = true;
        // An out-of-range index only logs an error, yet the arrows and dots are still refreshed
        // from the unchanged nowIndex.
        MoveByIndex(index);
        //刷新按钮状态
        SetButtonActive();
        SetDotColor(nowIndex);
    }

    /// <summary>
    /// 点击左边是触发的方法
    /// </summary>
    public void LeftButtonClick()
    {
        // Clicks are ignored while a tween runs; MoveToTarget's completion callback enables them
        // again.
        if (!isCanClick) return;
        isCanClick = false;
        // Nothing moves when the first panel is already shown.
        if (nowIndex > 0)
        {
            nowIndex--;
            MoveToTarget(nowIndex);
            SetDotColor(nowIndex);
            SetButtonActive();
        }
    }

    /// <summary>
    /// 点击右边是触发的方法
    /// </summary>
    public void RightButtonClick()
    {
        if (!isCanClick) return;
        isCanClick = false;
        // Nothing moves when the last panel is already shown.
        if (nowIndex < uiItemList.Count - 1)
        {
            nowIndex++;
            MoveToTarget(nowIndex);
            SetDotColor(nowIndex);
            SetButtonActive();
        }
    }

    /// <summary>
    /// 指定下标  
    /// </summary>
    /// <param name="index">下标ID</param>
    private void MoveByIndex(int index)
    {
        // Only 0 through Count-1 pass, so with an empty list every index is rejected.
        if (index <= uiItemList.Count - 1 && index >= 0)
        {
            nowIndex = index;
            MoveToTarget(nowIndex);
        }
        else
        {
            UDebug.LogError("Error :" + index + ":" + uiItemList.Count + " Out of list.Count Range");
        }
    }

    /// <summary>
    /// 设置左右按钮的状态
    /// </summary>
    private void SetButtonActive()
    {
        // If either arrow is unassigned, neither arrow is touched.
        if (RightArrow == null || LeftArrow == null) return;
        if (uiItemList.Count <= 1)
        {
            RightArrow.gameObject.SetActive(false);
            LeftArrow.gameObject.SetActive(false);
            return;
        }
        // At the last panel only the left arrow shows, at the first panel only the right arrow
        // shows, and in between both show.
        if (nowIndex >= uiItemList.Count - 1)
        {
            RightArrow.gameObject.SetActive(false);
            LeftArrow.gameObject.SetActive(true);
        }
        else if (nowIndex <= 0)
        {
            RightArrow.gameObject.SetActive(true);
            LeftArrow.gameObject.SetActive(false);
        }
        else
        {
            RightArrow.gameObject.SetActive(true);
            LeftArrow.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 执行动画移动到下一个显示面板
    /// </summary>
    /// <param name="index">面板下标</param>
    private void MoveToTarget(int index)
    {
        // Example: index 2 with cellWith 100 and spacing 10 tweens x to -220 over Duration seconds
        // and keeps the current y. Child 2 sits at +220, so it lands at the parent's origin.
        if (arrangement == Arrangement.Horizontal)
        {
            var tweener = content.DOLocalMove(new Vector3(-(index * cellWith + index * spacing), content.localPosition.y, 0), Duration);
            tweener.OnComplete(() =>
            {
                // Clicks unlock only when the tween completes, which makes Duration the shortest
                // gap between two steps.
                isCanClick = true;
            });
        }
        else
        {
            // Vertical moves use a negative offset, the opposite sign to the panel layout.
            var tweener = content.DOLocalMove(new Vector3(content.localPosition.x, -(index * cellHeight + index * spacing), 0), Duration);
            tweener.OnComplete(() =>
            {
                isCanClick = true;
            });
        }

    }

    /// <summary>
    /// 设置点的颜色
    /// </summary>
    /// <param name="index">当前ID</param>
    private void SetDotColor(int index)
    {
        // The dot at index gets the fixed highlight colour and every other dot is set to opaque
        // white, so an old highlight is cleared on each call. Each dot needs an Image component.
        for (int i = 0; i < dotGridList.Count; i++)
        {
            if (index == i)
            {
                dotGridList[i].GetComponent<Image>().color = new Color(242 / 255f, 166 / 255f, 18 / 255f, 1);
            }
            else
            {
                dotGridList[i].GetComponent<Image>().color = new Color(1, 1, 1, 1);
            }
        }
    }

    /// <summary>
    /// 控制滚动
    /// </summary>
    void AutoScroll()
    {
        // Nothing scrolls with zero or one item, or when isScroll is false.
        if (uiItemList.Count <= 1 || !isScroll) return;
        caculateTime += Time.deltaTime;
        // Direction flips only at the ends: index 0 heads right, the last index heads left, and in
        // between the previous direction is kept. With three items the order is 0,1,2,1,0,1 and so
        // on.
        if (caculateTime > ScrollDuration)
        {
            //从左边向右边
            if (nowIndex <= 0)
            {
                refreshDuration = true;
            }
            //从右边向左边
            else if (nowIndex >= uiItemList.Count - 1)
            {
                refreshDuration = false;
            }
            if (refreshDuration)
            {
                // Steps go through the click handlers, so a step is dropped while a tween is still
                // running; the timer is reset either way.
                RightButtonClick();
            }
            else
            {
                LeftButtonClick();
            }
            caculateTime = 0;
        }
    }
}
