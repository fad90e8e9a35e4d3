/*
 * Shows a help popup. ShowUI makes it visible, places it under the given parent, turns literal
 * backslash-n sequences into line breaks and formats the text through a translation entry. The
 * close button and the dark background both hide the popup and detach it from its parent.
 */
using System;
using Game.UI;
using Manager;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Game.Config;

public class HelpTipsUI : UIBase<HelpTipsUI>
{
	private Text contentText;

    public override string ComponentName { get { return "HelpTipsUI"; } }
    protected override string ComponentPath { get { return "HelpTipsUI"; } }
    public override EnumUIType ComponentType { get { return EnumUIType.Camp; } }
    
	public void ShowUI(Transform Parent, string str)
	{
        SetVisible (true, 0);
		// Assigning parent keeps the world position, so the popup keeps its current on-screen spot
		// under the new parent.
		thisTransform.parent = Parent;
        // Replaces the two characters backslash and n with a real newline, so "a\nb" written in
        // config text shows on two lines.
        str = str.Replace("\\n", "\n");
        TranslationConfig content = DataCenter.Instance.GetConfigData<TranslationConfig>(78042);
        if (content != null)
        {
            content.SetText(contentText, str);
        }
	}


    protected override void OnLoad()
    {
        base.OnLoad();
        contentText = GetUIObject("Scroll View/Viewport/Content/Text_wenben").GetComponent<Text>();
        
        // Both handlers are registered once at load, so the close button and the dark background
        // behave the same way.
        EventTriggerListener.Get(GetUIObject("close_button")).onClick = CloseBtnClick;
        EventTriggerListener.Get(GetUIObject("black")).onClick = CloseBtnClick;
    }
    private void CloseBtnClick(PointerEventData data)
    {
        SetVisible(false, 0);
        // Setting parent to null moves the popup to the scene root until the next ShowUI gives it
        // a parent.
        thisTransform.parent = null;
    }
	


}
