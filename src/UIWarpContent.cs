using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Recycling list on a ScrollRect: only viewCount lines of maxPerLine cells exist as objects, and
/// while the content scrolls the cells that leave the kept lines are moved to the data indexes
/// that enter them. Each cell is a goItemPrefab object under the content, with a
/// UIWarpContentItem whose Index is the data index (also its name) and whose realIndex is its
/// fixed slot in the pool (0 .. viewCount * maxPerLine - 1).
/// </summary>
[DisallowMultipleComponent]
public class UIWarpContent : MonoBehaviour
{
    public delegate void OnInitializeItem(GameObject go, int dataIndex, int realIndex);
    public delegate void OnInitializeItemInfo(GameObject go, int dataIndex, int realIndex, bool playAnimation);
    public delegate void OnFirstInitializeItem();
    public delegate void OnRecycleItem(GameObject go);

    public enum Arrangement
    {
        Horizontal,
        Vertical,
    }

    /// <summary>
    /// Called each time a cell is given a data index.
    /// </summary>
    public OnInitializeItem onInitializeItem;
    /// <summary>
    /// Same moment as onInitializeItem, with the animation flag false.
    /// </summary>
    public OnInitializeItemInfo onInitializeItemInfo;
    /// <summary>
    /// Called once at the end of every Init, when the first cells are in place (also for an empty
    /// list).
    /// </summary>
    public OnFirstInitializeItem onFirstInitializeItem;
    /// <summary>
    /// Called for each cell before it is reset or released.
    /// </summary>
    public OnRecycleItem onRecycleItem;

    /// <summary>
    /// Asset name of the cell prefab, loaded through the pooled asset manager.
    /// </summary>
    public string goItemPrefab;

    public Arrangement arrangement = Arrangement.Vertical;
    /// <summary>
    /// Cells per line (per column when horizontal).
    /// </summary>
    public int maxPerLine = 1;
    /// <summary>
    /// Lines kept as objects; the pool holds viewCount * maxPerLine cells.
    /// </summary>
    public int viewCount = 5;
    /// <summary>
    /// Cell size; 0 takes the size of the prefab's RectTransform.
    /// </summary>
    public float cellWidth;
    public float cellHeight;
    /// <summary>
    /// Gap between cells; may be negative to overlap them.
    /// </summary>
    public float cellWidthSpace;
    public float cellHeightSpace;

    public ScrollRect scrollRect;
    /// <summary>
    /// Parent of the cells; the ScrollRect's content unless set.
    /// </summary>
    public RectTransform content;

    private readonly List<UIWarpContentItem> items = new List<UIWarpContentItem>();
    private int dataCount;
    private int firstLine = -1;
    private Vector2 itemPivot = new Vector2(0.5f, 0.5f);
    private bool resolved;

    /// <summary>
    /// Shows count data entries from the top: sizes the content, scrolls it back to the start,
    /// binds the first cells and then calls onFirstInitializeItem.
    /// </summary>
    public void Init(int count)
    {
        Resolve();
        dataCount = Mathf.Max(0, count);
        firstLine = 0;

        int needed = Mathf.Min(dataCount, PoolSize);
        while (items.Count < needed)
        {
            UIWarpContentItem created = CreateItem(items.Count);
            if (created == null)
            {
                break;
            }
            items.Add(created);
        }

        if (content != null)
        {
            content.anchoredPosition = Vector2.zero;
            ResizeContent();
        }

        for (int i = 0; i < items.Count; i++)
        {
            UIWarpContentItem item = items[i];
            item.realIndex = i;
            if (i < needed)
            {
                item.gameObject.SetActive(true);
                item.Index = i;
            }
            else
            {
                item.gameObject.SetActive(false);
            }
        }

        if (onFirstInitializeItem != null)
        {
            onFirstInitializeItem();
        }
    }

    /// <summary>
    /// Gives every cell that holds data its data again, so the callbacks redraw it.
    /// </summary>
    public void RefreshShowItemData()
    {
        for (int i = 0; i < items.Count; i++)
        {
            UIWarpContentItem item = items[i];
            if (item.gameObject.activeSelf && item.Index >= 0 && item.Index < dataCount)
            {
                item.Index = item.Index;
            }
        }
    }

    /// <summary>
    /// Resets the cells for a new Init but keeps them: onRecycleItem runs on each, and the same
    /// objects with the same realIndex are bound again by the next Init.
    /// </summary>
    public void RecycleItemAnimation()
    {
        for (int i = 0; i < items.Count; i++)
        {
            if (onRecycleItem != null)
            {
                onRecycleItem(items[i].gameObject);
            }
        }
        dataCount = 0;
        firstLine = -1;
    }

    /// <summary>
    /// Resets the cells for a new Init and hides them until it binds them again. The cells stay this
    /// list's own, so a slot keeps its object (the screens keep each cell's parts by realIndex), also
    /// when another list loads cells of the same prefab from the pool.
    /// </summary>
    public void Recycle()
    {
        for (int i = 0; i < items.Count; i++)
        {
            UIWarpContentItem item = items[i];
            if (item == null)
            {
                continue;
            }
            if (onRecycleItem != null)
            {
                onRecycleItem(item.gameObject);
            }
            item.gameObject.SetActive(false);
        }
        dataCount = 0;
        firstLine = -1;
    }

    /// <summary>
    /// Local position of the cell for a data index inside the content, measured from the
    /// content's top-left corner along the arrangement.
    /// </summary>
    public Vector3 getLocalPositionByIndex(int index)
    {
        Resolve();
        int perLine = Mathf.Max(1, maxPerLine);
        int line = index / perLine;
        int inLine = index % perLine;
        float w = cellWidth;
        float h = cellHeight;

        int column = arrangement == Arrangement.Vertical ? inLine : line;
        int row = arrangement == Arrangement.Vertical ? line : inLine;

        float x = column * (w + cellWidthSpace) + w * itemPivot.x;
        float y = -(row * (h + cellHeightSpace) + h * (1f - itemPivot.y));

        if (content != null)
        {
            Rect rect = content.rect;
            x -= rect.width * content.pivot.x;
            y += rect.height * (1f - content.pivot.y);
        }
        return new Vector3(x, y, 0f);
    }

    private void Update()
    {
        if (content == null || dataCount <= items.Count)
        {
            return;
        }
        int line = CurrentFirstLine();
        if (line != firstLine)
        {
            firstLine = line;
            Rebind();
        }
    }

    /// <summary>
    /// Moves the cells whose data index left the kept lines to the indexes that entered them.
    /// </summary>
    private void Rebind()
    {
        int perLine = Mathf.Max(1, maxPerLine);
        int start = firstLine * perLine;
        int end = Mathf.Min(dataCount, start + PoolSize);

        HashSet<int> shown = new HashSet<int>();
        List<UIWarpContentItem> free = new List<UIWarpContentItem>();
        for (int i = 0; i < items.Count; i++)
        {
            UIWarpContentItem item = items[i];
            if (item.Index >= start && item.Index < end && !shown.Contains(item.Index))
            {
                shown.Add(item.Index);
            }
            else
            {
                free.Add(item);
            }
        }

        int next = 0;
        for (int index = start; index < end && next < free.Count; index++)
        {
            if (shown.Contains(index))
            {
                continue;
            }
            UIWarpContentItem item = free[next++];
            item.gameObject.SetActive(true);
            item.Index = index;
        }
        for (; next < free.Count; next++)
        {
            free[next].gameObject.SetActive(false);
        }
    }

    private int CurrentFirstLine()
    {
        float offset;
        float step;
        if (arrangement == Arrangement.Vertical)
        {
            offset = content.anchoredPosition.y;
            step = cellHeight + cellHeightSpace;
        }
        else
        {
            offset = -content.anchoredPosition.x;
            step = cellWidth + cellWidthSpace;
        }
        if (step <= 0f)
        {
            return 0;
        }
        int perLine = Mathf.Max(1, maxPerLine);
        int lines = (dataCount + perLine - 1) / perLine;
        int maxFirst = Mathf.Max(0, lines - Mathf.Max(1, viewCount));
        return Mathf.Clamp(Mathf.FloorToInt(offset / step), 0, maxFirst);
    }

    private void ResizeContent()
    {
        int perLine = Mathf.Max(1, maxPerLine);
        int lines = (dataCount + perLine - 1) / perLine;
        Vector2 size = content.sizeDelta;
        if (arrangement == Arrangement.Vertical)
        {
            size.y = Mathf.Max(0f, lines * (cellHeight + cellHeightSpace) - cellHeightSpace);
        }
        else
        {
            size.x = Mathf.Max(0f, lines * (cellWidth + cellWidthSpace) - cellWidthSpace);
        }
        content.sizeDelta = size;
    }

    private UIWarpContentItem CreateItem(int slot)
    {
        if (string.IsNullOrEmpty(goItemPrefab) || content == null)
        {
            UDebug.LogError("UIWarpContent needs goItemPrefab and a content: " + name);
            return null;
        }
        GameObject go = Summoner.AssetManager.LoadGameObjectPooledSync(goItemPrefab);
        if (go == null)
        {
            return null;
        }
        go.transform.SetParent(content, false);
        go.transform.localScale = Vector3.one;

        RectTransform rt = go.transform as RectTransform;
        if (rt != null)
        {
            itemPivot = rt.pivot;
            if (cellWidth <= 0f)
            {
                cellWidth = rt.rect.width;
            }
            if (cellHeight <= 0f)
            {
                cellHeight = rt.rect.height;
            }
        }

        UIWarpContentItem item = go.GetComponent<UIWarpContentItem>();
        if (item == null)
        {
            item = go.AddComponent<UIWarpContentItem>();
        }
        item.WarpContent = this;
        item.realIndex = slot;
        return item;
    }

    private void Resolve()
    {
        if (resolved)
        {
            return;
        }
        resolved = true;
        if (scrollRect == null)
        {
            scrollRect = GetComponentInChildren<ScrollRect>(true);
        }
        if (content == null && scrollRect != null)
        {
            content = scrollRect.content;
        }
        if (scrollRect != null && scrollRect.horizontal && !scrollRect.vertical)
        {
            arrangement = Arrangement.Horizontal;
        }
    }

    private int PoolSize
    {
        get { return Mathf.Max(1, maxPerLine) * Mathf.Max(1, viewCount); }
    }
}
