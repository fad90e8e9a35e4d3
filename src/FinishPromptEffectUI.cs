/*
 * Shows a completion prompt with a main line and an optional second line, each formatted through
 * its translation entry. The root is then switched off and on again, so enable-time behaviour on
 * the panel runs again every time it is shown, even if it is already visible.
 */
using Game.Config;
using Game.UI;
using Manager;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class FinishPromptEffectUI : UIBase<FinishPromptEffectUI> 
{
	private Text desText;
    private Text secondDesText;

    public override string ComponentName { get { return "FinishPromptEffectUI"; } }
    protected override string ComponentPath { get { return "FinishPromptEffectUI"; } }
    public override EnumUIType ComponentType { get { return EnumUIType.Camp; } }

    protected override void OnLoad()
    {
        base.OnLoad();
       
        desText = GetUIObject("Text_prompt").GetComponent<Text>();
        secondDesText = GetUIObject("Text_prompt/Text").GetComponent<Text>();
    }

    public void ShowUI(string tipStr, string secondTipStr = null)
    {

        SetVisible(true, 1);

        // The main entry is used without a null check, unlike the secondary one below.
        TranslationConfig config = DataCenter.Instance.GetConfigData<TranslationConfig>(78179);

        TranslationConfig secondaryTitleConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(78187);

        config.SetText(desText, tipStr);

        // A null or empty second tip hides the second line and blanks its text, so a previous
        // call's text does not reappear later.
        if (!string.IsNullOrEmpty(secondTipStr))
        {
            secondDesText.gameObject.SetActive(true);

            if (secondaryTitleConfig != null)
            {
                secondaryTitleConfig.SetText(secondDesText, secondTipStr);
            }
        }
        else
        {
            secondDesText.gameObject.SetActive(false);
            if (secondaryTitleConfig != null)
            {
                secondaryTitleConfig.SetText(secondDesText, string.Empty);
            }
        }

        // Deactivating and then reactivating makes Unity call OnDisable and OnEnable on this
        // object and its active children on every ShowUI.
        thisGameObject.SetActive(false);
        thisGameObject.SetActive(true);
    }

    public void HideUI()
    {
        SetVisible(false, 0);
    }
}
