/*
 * Shows a tips panel that lists one or two newly unlocked features, each with a translated name
 * and an icon taken from an unlock config. OnLoad caches the background frame and both message
 * rows. ShowUI stores the config and callback, fills the rows through InitUI, writes the caller's
 * key to PlayerPrefs and then starts a five-second timer. When the timer ends, the panel hides.
 * Only if CampUI is visible does it also step the UI manager back and run the callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Summoner;
using Game.UI;
using UnityEngine.UI;
using Game.Config;
using Manager;

public class ShowFunctionToUnlockUI : UIBase<ShowFunctionToUnlockUI>
{
    RectTransform frame;
    public GameObject message01;
    Text name01;
    Image unlockIcon01;
    GameObject message02;
    Text name02;
    Image unlockIcon02;

    public delegate void CallBackPlayAnimation();
    /// <summary>
    /// Set by ShowUI, and invoked only after the timed close, and only while CampUI is visible.
    /// </summary>
    public CallBackPlayAnimation CallBackPlay;

    UnlockEffectConfig mConfig = null;

    public override string ComponentName
    {
        get
        {
            return "ShowFunctionToUnlockUI";
        }
    }

    protected override string ComponentPath
    {
        get
        {
            return "ShowFunctionToUnlockUI";
        }
    }

    public override EnumUIType ComponentType
    {
        get
        {
            return EnumUIType.Tips;
        }
    }


    protected override void OnLoad()
    {
        Transform tran = this.thisTransform;
        if (tran != null)
        {
            frame = GetUIObject(tran, "frame/bg").GetComponent<RectTransform>();
            message01= GetUIObject(thisTransform, "message01");
            name01 = GetUIObject(thisTransform, "message01/name").GetComponent<Text>();
            unlockIcon01 = GetUIObject(thisTransform, "message01/unlockIcon").GetComponent<Image>();
            message02 = GetUIObject(thisTransform, "message02");
            name02 = GetUIObject(thisTransform, "message02/name").GetComponent<Text>();
            unlockIcon02 = GetUIObject(thisTransform, "message02/unlockIcon").GetComponent<Image>();
        }

    }


    public void ShowUI(string key, UnlockEffectConfig config,CallBackPlayAnimation callback)
    {
        CallBackPlay = callback;
        mConfig = config;
        InitUI();
        // The flag is written as soon as the panel is filled, not when it closes.
        PlayerPrefs.SetInt(key, 1);
        CoroutineManager.Instance.StartCoroutine(DelayCloseUI ());
    }

    protected override void OnUpdate()
    {
        // Runs every frame so the second row stays 170 units below the first, wherever the first
        // has moved.
        message02.transform.localPosition = message01.transform.localPosition+new Vector3(0f, -170f, 0f);
    }


    void InitUI()
    {
        // The entry count drives the layout. The background is 120 tall plus 90 per entry, so one
        // entry gives 210 and two give 300. Any count other than one takes the two-row branch,
        // which reads entries 0 and 1.
        int index = mConfig.InfoList.Count;
        frame.sizeDelta = new Vector2(633.5f,120 + index * 90);
        if (index == 1)
        {
            message01.SetActive(true);
            message02.SetActive(false);
            if(name01 != null){
				TranslationConfig unlockTitle = DataCenter.Instance.GetConfigData<TranslationConfig>(11019217);
				// MarkingName must parse as an integer translation id. The resolved name is
				// written into the row through the single-row title entry's SetText.
				unlockTitle.SetText(name01, DataCenter.Instance.GetConfigData<TranslationConfig>(int.Parse(mConfig.InfoList [0].MarkingName)).text);
            }else{
                name01.text = DataCenter.Instance.GetConfigData<TranslationConfig>(int.Parse(mConfig.InfoList [0].MarkingName)).text;
            }
            // The icon is fetched synchronously from the unlock atlas by the entry's MarkingIcon.
            unlockIcon01.sprite = Summoner.AssetManager.FetchSpriteSync("unlock",mConfig.InfoList[0].MarkingIcon);

        }
        else
        {
            message01.SetActive(true);
            message02.SetActive(true);
            if(name01 != null){
				// With two rows, each row uses its own title entry, and both differ from the one
				// used in the single-row case.
				TranslationConfig unlockText1 = DataCenter.Instance.GetConfigData<TranslationConfig>(11019218);
				unlockText1.SetText(name01, DataCenter.Instance.GetConfigData<TranslationConfig>(int.Parse(mConfig.InfoList [0].MarkingName)).text);
            }else{
                name01.text = DataCenter.Instance.GetConfigData<TranslationConfig>(int.Parse(mConfig.InfoList [0].MarkingName)).text;
            }
            unlockIcon01.sprite = Summoner.AssetManager.FetchSpriteSync("unlock", mConfig.InfoList[0].MarkingIcon);

            if(name02 != null){
				TranslationConfig unlockText2 = DataCenter.Instance.GetConfigData<TranslationConfig>(11019219);
				unlockText2.SetText(name02, DataCenter.Instance.GetConfigData<TranslationConfig>(int.Parse(mConfig.InfoList [1].MarkingName)).text);
            }else{
                name02.text = DataCenter.Instance.GetConfigData<TranslationConfig>(int.Parse(mConfig.InfoList [1].MarkingName)).text;
            }
            unlockIcon02.sprite = Summoner.AssetManager.FetchSpriteSync("unlock", mConfig.InfoList[1].MarkingIcon);
        }

    }

    IEnumerator DelayCloseUI()
    {
        // The coroutine runs on CoroutineManager rather than on this component, and the wait comes
        // from StaticCoroutine.
        yield return StaticCoroutine.WaitForSecond(5f);
        SetVisible(false);
        // When CampUI is not visible, the panel only hides; Backward and the callback are both
        // skipped.
        if (CampUI.Instance.IsVisible)
        {
            UIManager.Instance.Backward();

            if (CallBackPlay!=null)
            {
                CallBackPlay();
            }
        }
    }
}
