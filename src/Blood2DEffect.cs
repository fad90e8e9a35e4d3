using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Floating damage numbers over a unit (the "LoseBloodEffect" node of its HUD). Each Add shows a
/// copy of the template Text that rises by riseDistance while it stays, and fades out over the
/// last fadeSeconds; copies are reused. The font follows the DamageFontType when one is set for
/// it, otherwise the template's font is kept.
/// </summary>
public class Blood2DEffect : MonoBehaviour
{
    /// <summary>
    /// Text copied for each number; the first Text below this object when unset.
    /// </summary>
    public Text template;
    public Font normalFont;
    public Font skillFont;
    public Font skillBuffFont;
    public float riseDistance = 60f;
    public float fadeSeconds = 0.3f;

    private class Entry
    {
        public Text text;
        public Color color;
        public float age;
        public float stay;
    }

    private readonly List<Entry> shown = new List<Entry>();
    private readonly Stack<Text> free = new Stack<Text>();
    private Vector3 startPosition;
    private bool resolved;

    public void Add(object value, Color color, float stayDuration, DamageFontType type = DamageFontType.NormalFont)
    {
        if (!Resolve())
        {
            return;
        }
        Text text = free.Count > 0 ? free.Pop() : Instantiate(template.gameObject, template.transform.parent).GetComponent<Text>();
        text.text = value == null ? string.Empty : value.ToString();
        text.color = color;
        Font font = FontOf(type);
        if (font != null)
        {
            text.font = font;
        }
        text.transform.localPosition = startPosition;
        text.transform.SetAsLastSibling();
        text.gameObject.SetActive(true);
        shown.Add(new Entry { text = text, color = color, age = 0f, stay = Mathf.Max(0.01f, stayDuration) });
    }

    private void Update()
    {
        float dt = Time.deltaTime;
        for (int i = shown.Count - 1; i >= 0; i--)
        {
            Entry e = shown[i];
            e.age += dt;
            float total = e.stay + fadeSeconds;
            if (e.age >= total)
            {
                e.text.gameObject.SetActive(false);
                free.Push(e.text);
                shown.RemoveAt(i);
                continue;
            }
            float t = e.age / total;
            e.text.transform.localPosition = startPosition + new Vector3(0f, riseDistance * t, 0f);
            float alpha = e.age <= e.stay ? 1f : 1f - (e.age - e.stay) / Mathf.Max(0.01f, fadeSeconds);
            Color c = e.color;
            c.a *= alpha;
            e.text.color = c;
        }
    }

    private void OnDisable()
    {
        for (int i = 0; i < shown.Count; i++)
        {
            shown[i].text.gameObject.SetActive(false);
            free.Push(shown[i].text);
        }
        shown.Clear();
    }

    private Font FontOf(DamageFontType type)
    {
        switch (type)
        {
            case DamageFontType.SkillFont:
                return skillFont;
            case DamageFontType.SkillBuffFont:
                return skillBuffFont;
            default:
                return normalFont;
        }
    }

    private bool Resolve()
    {
        if (resolved)
        {
            return template != null;
        }
        resolved = true;
        if (template == null)
        {
            template = GetComponentInChildren<Text>(true);
        }
        if (template == null)
        {
            UDebug.LogError("Blood2DEffect has no Text to copy: " + name);
            return false;
        }
        startPosition = template.transform.localPosition;
        template.gameObject.SetActive(false);
        return true;
    }
}
