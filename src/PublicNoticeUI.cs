/*
 * Shows a tips-layer popup whose title and body are looked up by translation IDs. With no
 * arguments, ShowUI uses 66500 and 66501. A missing entry leaves that field empty, and the close
 * button hides the popup again.
 */
using Game.Config;
using Game.UI;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 【通用公告模块】
/// </summary>
public class PublicNoticeUI : UIBase<PublicNoticeUI>
{
    private Text text_title;
    private Text text_content;
    private UnityEngine.GameObject btn_close;


    public override string ComponentName
    {
        get { return "PublicNoticeUI"; }
    }

    public override EnumUIType ComponentType
    {
        get { return EnumUIType.Tips; }
    }

    protected override string ComponentPath
    {
        get { return "PublicNoticeUI"; }
    }




    /// <summary>
    /// Caches the title and body Text components and binds the close button. ShowUI writes through
    /// these fields.
    /// </summary>
    protected override void OnLoad()
    {
        text_title = GetUIObject("text/text_title").GetComponent<Text>();
        text_content = GetUIObject("Scroll View/Viewport/Content/text_content").GetComponent<Text>();
        btn_close = GetUIObject("btn");
        PointerEventTrigger.Get(btn_close).onClick = this.OnClickCloseBtn;
    }

    private void OnClickCloseBtn(PointerEventData data)
    {
        UnityEngine.Debug.Log("OnClickCloseBtn");
        SetVisible(false);
    }

    /// <summary>
    /// title 和content默认值为停服公告
    /// </summary>
    public void ShowUI(int title=66500, int content=66501)
    {
        // Shown on layer 1 before the texts are filled in.
        SetVisible(true, 1);
        TranslationConfig textTitle = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(title);
        TranslationConfig textContent = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(content);
        UnityEngine.Debug.Log(textTitle != null ? textTitle.text : string.Empty);
        UnityEngine.Debug.Log(text_title.text);
        if (textTitle != null)
        {
            text_title.text = textTitle.text;
           
        }
        else
        {
            text_title.text = string.Empty;
        }
        if (textContent != null)
        {
            text_content.text = textContent.text;
            // Turns each literal backslash-n pair in the configured text into a real line break,
            // so "a\nb" stored as plain characters displays on two lines.
            text_content.text = text_content.text.Replace("\\n", "\n");
        }
        else
        {
            text_content.text = string.Empty;
        }
    }
}
