/*
 * Shows a speech bubble with the given text and hides it two seconds later by rewinding its tween
 * and clearing the text. The state field records whether the bubble is up, and talkAnim holds the
 * timer coroutine running on CoroutineManager so it can be stopped. A Show while the bubble is up
 * only replaces the text and restarts the timer, without replaying the tween. Hiding the panel
 * clears the bubble through the same path.
 */
using System.Collections;
using DG.Tweening;
using Game.Config;
using Game.UI;
using Manager;
using UnityEngine;
using UnityEngine.UI;

public class DormitoryTalkUI : UIBase<DormitoryTalkUI>
{
    private DormitoryTalkUIController controller;
    private DOTweenAnimation animation;
    private Text contentText;

    private bool state;
    
    private IEnumerator talkAnim;

    public override string ComponentName
    {
        get
        {
            return "DormitoryTalkUI";
        }
    }

    public override EnumUIType ComponentType
    {
        get
        {
            return EnumUIType.Camp;
        }
    }

    protected override string ComponentPath
    {
        get
        {
            return "DormitoryTalkUI";
        }
    }

    public override void SetController(Controller c)
    {
        controller = c as DormitoryTalkUIController;
    }

    protected override void OnLoad()
    {
        contentText = GetUIObject("Talk/Text").GetComponent<Text>();
        animation = GetUIObject("Talk").GetComponent<DOTweenAnimation>();
    }
    
    protected override void OnVisible()
    {
        
    }

    protected override void OnDisVisible()
    {
        HideTalkAnim();
    }
    
    protected override void OnUnLoad()
    {
    }

    public void Show(string content)
    {
        SetVisible(true, 0);
        ShowTalkAnim(content);
    }

    private void ShowTalkAnim(string content)
    {
        TranslationConfig textTranslation = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(78133);
        textTranslation.SetText(contentText, content);
        
        // The entrance tween plays only on the first line; a later line while the bubble is shown
        // just stops the old timer and starts a new one.
        if (!state)
        {
            animation.DORestart();
            talkAnim = IETalkAnim();
            Singleton<CoroutineManager>.Instance.StartCoroutine(talkAnim);
            state = true;
        }
        else
        {
            if (talkAnim != null)
            {
                Singleton<CoroutineManager>.Instance.StopCoroutine(talkAnim);
            }
            talkAnim = IETalkAnim();
            Singleton<CoroutineManager>.Instance.StartCoroutine(talkAnim);
        }
    }

    private void HideTalkAnim()
    {
        // Clearing state makes the next Show replay the tween. This method runs both from the
        // timer itself and from OnDisVisible.
        state = false;
        if (talkAnim != null)
        {
            Singleton<CoroutineManager>.Instance.StopCoroutine(talkAnim);
        }

        talkAnim = null;
        
        animation.DORewind();
        contentText.text = string.Empty;
    }

    private IEnumerator IETalkAnim()
    {
        // Each new line restarts the full two seconds.
        yield return new WaitForSeconds(2f);
        HideTalkAnim();
    }
}
