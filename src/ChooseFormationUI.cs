/*
 * Shows six formation slots (zhenxing1 to zhenxing6) and builds them in OnLoad, hiding slots 5 and
 * 6. Each slot's lock state comes from its FormationConfig condition level. SetChooseFormation
 * stores the profile and highlights its ChooseFormation, a zero-based slot index. A click on a
 * locked slot shows a tip. A click on an unlocked, different slot sends a request through the
 * controller, and the highlight is refreshed only when SetFormationSuccess is called.
 */
using Game;
using Game.Config;
using Game.SDK.Analyse;
using Game.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ChooseFormationUI : UIBase<ChooseFormationUI>
{
    /// <summary>
    /// Holds the UI parts and lock state for one formation slot.
    /// </summary>
    public class ChooseFormationItem
    {
        public GameObject obj;

        public GameObject lockObj;

        public GameObject chooseObj;

        public GameObject arrowObj;

        public GameObject numObj;

        public Animation anim;

        public bool isUnlock;

        public int unlockLevelId;

        /// <summary>
        /// formationId is the FormationConfig id, from 1 to 6. If the condition level has no config, the
        /// formation counts as unlocked.
        /// </summary>
        public void RefreshLockState(int formationId)
        {
            FormationConfig configData = Singleton<DataCenter>.Instance.GetConfigData<FormationConfig>(formationId);
            LevelConfig configData2 = Singleton<DataCenter>.Instance.GetConfigData<LevelConfig>(configData.condition);
            if (configData2 == null)
            {
                isUnlock = true;
            }
            else
            {
                isUnlock = CommonFunction.IsLevelUnlocked(configData.condition);
            }
            lockObj.SetActive(!isUnlock);
            arrowObj.SetActive(isUnlock);
            if (!isUnlock)
            {
                // unlockLevelId is written only while the slot is locked. It is read in
                // OnFormClick to build the tip text.
                unlockLevelId = configData.condition;
            }
        }
    }

    private ChooseFormationController controller;

    private FormationProfile curFormationProfile;

    private List<ChooseFormationItem> ChooseFormList = new List<ChooseFormationItem>();

    public override string ComponentName => "ChooseFormationUI";

    protected override string ComponentPath => "ChooseFormationUI";

    public override EnumUIType ComponentType => EnumUIType.Camp;

    public override void SetController(Controller c)
    {
        controller = (c as ChooseFormationController);
    }

    protected override void OnLoad()
    {
        base.OnLoad();
        InitChooseFormation();
    }

    protected override void OnVisible()
    {
        base.OnVisible();
    }

    /// <summary>
    /// Loads and shows the panel, then places it under parent at the local origin.
    /// </summary>
    public void OnOpen(Transform parent)
    {
        Load();
        SetVisible(true);
        thisTransform.SetParent(parent);
        thisGameObject.GetComponent<RectTransform>().localPosition = Vector3.zero;
    }

    /// <summary>
    /// Detaches from the parent on hide, so the panel is not left under whichever parent OnOpen
    /// last used.
    /// </summary>
    protected override void OnDisVisible()
    {
        base.OnDisVisible();
        thisTransform.SetParent(null);
    }

    protected override void OnUnLoad()
    {
        base.OnUnLoad();
    }

    private void InitChooseFormation()
    {
        ChooseFormList.Clear();
        // Slot i uses FormationConfig id i, so list position i - 1 holds formation i.
        for (int i = 1; i <= 6; i++)
        {
            ChooseFormationItem chooseFormationItem = new ChooseFormationItem();
            chooseFormationItem.obj = GetUIObject(thisTransform, "zhenxing" + i);
            chooseFormationItem.lockObj = GetUIObject(chooseFormationItem.obj.transform, "lock");
            chooseFormationItem.chooseObj = GetUIObject(chooseFormationItem.obj.transform, "choose");
            chooseFormationItem.arrowObj = GetUIObject(chooseFormationItem.obj.transform, "img");
            chooseFormationItem.numObj = GetUIObject(chooseFormationItem.obj.transform, "txt");
            chooseFormationItem.anim = chooseFormationItem.obj.GetComponent<Animation>();
            if (i > 4)
            {
                chooseFormationItem.obj.SetActive(value: false);
            }
            chooseFormationItem.RefreshLockState(i);
            EventTriggerListener.Get(chooseFormationItem.obj).onClick = OnFormClick;
            ChooseFormList.Add(chooseFormationItem);
        }
    }

    public void SetChooseFormation(FormationProfile profile)
    {
        curFormationProfile = profile;
        UpdateFormState(curFormationProfile.ChooseFormation);
    }

    /// <summary>
    /// index is zero-based. The chosen slot plays its animation. The other slots stop it and reset
    /// the arrow alpha to 1 and the number alpha to 0.
    /// </summary>
    private void UpdateFormState(int index)
    {
        for (int i = 0; i < ChooseFormList.Count; i++)
        {
            ChooseFormationItem chooseFormationItem = ChooseFormList[i];
            if (i == index)
            {
                chooseFormationItem.chooseObj.SetActive(value: true);
                chooseFormationItem.anim.Play("zhenixng");
            }
            else
            {
                chooseFormationItem.chooseObj.SetActive(value: false);
                chooseFormationItem.anim.Stop("zhenixng");
                chooseFormationItem.arrowObj.GetComponent<CanvasGroup>().alpha = 1f;
                chooseFormationItem.numObj.GetComponent<CanvasGroup>().alpha = 0f;
            }
        }
    }

    private void OnFormClick(PointerEventData data)
    {
        string name = data.pointerPress.transform.name;
        // The slot number is the last character of the clicked object's name, so "zhenxing3" gives
        // index 2. This only works for single-digit slot numbers.
        int index = int.Parse(name.Substring(name.Length - 1, 1)) - 1;
        bool isUnlock = ChooseFormList[index].isUnlock;
        ChooseFormList[index].lockObj.SetActive(!isUnlock);
        if (!isUnlock)
        {
            string text = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(51200).text;
            // Splits unlockLevelId into two numbers for the tip. For example, 10305 gives 3 (the
            // hundreds pair) and 5 (the last two digits).
            int num2 = ChooseFormList[index].unlockLevelId / 100 % 100;
            int num3 = ChooseFormList[index].unlockLevelId % 100;
            string mContent = string.Format(text, num2, num3);
            UIBase<ShowTipsUI>.Instance.ShowTips(mContent, 1);
        }
        else if (curFormationProfile.ChooseFormation != index)
        {
            // The highlight is not changed here. SetFormationSuccess refreshes it once
            // curFormationProfile.ChooseFormation has been updated.
            controller.SendSetFormationReq(curFormationProfile, index);
        }
    }

    public void SetFormationSuccess()
    {
        UpdateFormState(curFormationProfile.ChooseFormation);
        AnalyseManager.OnEvent("FormationChange");
    }
}
