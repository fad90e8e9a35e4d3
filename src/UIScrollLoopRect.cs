using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Vertical looping list on a ScrollRect (this object or a child): the first child of the content
/// is the row template, only the rows that fit the viewport plus one exist, and while the content
/// scrolls each row is bound again to the entry that comes into its place.
/// </summary>
public class UIScrollLoopRect : MonoBehaviour
{
    /// <summary>
    /// Row template; the content's first child when unset.
    /// </summary>
    public RectTransform itemTemplate;
    /// <summary>
    /// Gap between rows.
    /// </summary>
    public float spacing;

    private ScrollRect scrollRect;
    private RectTransform content;
    private Vector2 firstRowPosition;
    private float step;
    private readonly List<RectTransform> rows = new List<RectTransform>();
    private int count;
    private Action<GameObject, int> bind;
    private int firstShown = -1;

    /// <summary>
    /// Shows list; onItem(row, entry, index) fills a row each time it is given an entry. The scroll
    /// position is kept.
    /// </summary>
    public void SetData<T>(IList<T> list, Action<GameObject, T, int> onItem)
    {
        if (!Prepare())
        {
            return;
        }
        count = list == null ? 0 : list.Count;
        bind = (row, index) => onItem(row, list[index], index);

        Vector2 size = content.sizeDelta;
        size.y = count * step;
        content.sizeDelta = size;

        firstShown = -1;
        Refresh();
    }

    /// <summary>
    /// Scrolls so the entry at index is the top row (as far as the list allows); a negative index
    /// leaves the position.
    /// </summary>
    public void SetPosition(int index)
    {
        if (index < 0 || !Prepare())
        {
            return;
        }
        float maxY = Mathf.Max(0f, count * step - ViewportHeight());
        Vector2 pos = content.anchoredPosition;
        pos.y = Mathf.Clamp(index * step, 0f, maxY);
        content.anchoredPosition = pos;
        firstShown = -1;
        Refresh();
    }

    private void Update()
    {
        if (content != null && bind != null)
        {
            Refresh();
        }
    }

    private void Refresh()
    {
        int first = step > 0f ? Mathf.Max(0, Mathf.FloorToInt(content.anchoredPosition.y / step)) : 0;
        if (first == firstShown)
        {
            return;
        }
        firstShown = first;

        int needed = Mathf.Min(count, Mathf.CeilToInt(ViewportHeight() / Mathf.Max(1f, step)) + 1);
        while (rows.Count < needed)
        {
            RectTransform row = (RectTransform)UnityEngine.Object.Instantiate(itemTemplate.gameObject, content).transform;
            rows.Add(row);
        }
        for (int i = 0; i < rows.Count; i++)
        {
            int index = first + i;
            RectTransform row = rows[i];
            if (i < needed && index < count)
            {
                row.gameObject.SetActive(true);
                row.anchoredPosition = firstRowPosition + new Vector2(0f, -index * step);
                row.name = index.ToString();
                bind(row.gameObject, index);
            }
            else
            {
                row.gameObject.SetActive(false);
            }
        }
    }

    private bool Prepare()
    {
        if (content != null)
        {
            return true;
        }
        scrollRect = GetComponentInChildren<ScrollRect>(true);
        if (scrollRect == null || scrollRect.content == null)
        {
            UDebug.LogError("UIScrollLoopRect needs a ScrollRect with a content: " + name);
            return false;
        }
        content = scrollRect.content;
        if (itemTemplate == null)
        {
            if (content.childCount == 0)
            {
                UDebug.LogError("UIScrollLoopRect has no row template: " + name);
                content = null;
                return false;
            }
            itemTemplate = (RectTransform)content.GetChild(0);
        }
        itemTemplate.gameObject.SetActive(false);
        firstRowPosition = itemTemplate.anchoredPosition;
        step = itemTemplate.rect.height + spacing;
        return true;
    }

    private float ViewportHeight()
    {
        RectTransform view = scrollRect.viewport != null ? scrollRect.viewport : (RectTransform)scrollRect.transform;
        return view.rect.height;
    }
}
