/*
 * Shows four point buttons and a close button. A click on a point button reads the digit at the
 * end of the selected object's name and passes it to the controller's SelectPoint. The close
 * button steps the UI manager back. Handlers are wired once in OnLoad, and the DOTween animations
 * on all five buttons restart each time the panel becomes visible.
 */
using DG.Tweening;
using Game.UI;
using UnityEngine.EventSystems;
using UnityEngine;

/// <summary>
/// 玩家选择最左边点的界面
/// </summary>
public class PvpSelectPointUI : Game.UI.UIBase<PvpSelectPointUI>
{
    private PvpSelectPointController controller;

    public override string ComponentName
    {
        get { return "PortSelectPointUI"; }
    }

    protected override string ComponentPath
    {
        get { return "PortSelectPointUI"; }
    }

    public override EnumUIType ComponentType
    {
        get { return EnumUIType.PVP; }
    }

    public override void SetController(Controller c)
    {
        controller = c as PvpSelectPointController;
    }

    protected override void OnLoad()
    {
        GameObject point = GetUIObject("pointButton0");
        // All four buttons share one handler, which tells them apart only by the last character of
        // the object name.
        EventTriggerListener.Get(point).onClick = OnClickPointButton;
        point = GetUIObject("pointButton1");
        EventTriggerListener.Get(point).onClick = OnClickPointButton;
        point = GetUIObject("pointButton2");
        EventTriggerListener.Get(point).onClick = OnClickPointButton;
        point = GetUIObject("pointButton3");
        EventTriggerListener.Get(point).onClick = OnClickPointButton;

        GameObject closeButton = GetUIObject("closeButton");
        EventTriggerListener.Get(closeButton).onClick = OnClickCloseButton;
    }

    protected override void OnVisible()
    {
        GetUIObject("pointButton0").GetComponent<DOTweenAnimation>().DORestart();
        GetUIObject("pointButton1").GetComponent<DOTweenAnimation>().DORestart();
        GetUIObject("pointButton2").GetComponent<DOTweenAnimation>().DORestart();
        GetUIObject("pointButton3").GetComponent<DOTweenAnimation>().DORestart();
        GetUIObject("closeButton").GetComponent<DOTweenAnimation>().DORestart();
    }

    private void OnClickPointButton(PointerEventData eventData)
    {
        byte pointById = 0;
        string selectObjName = eventData.selectedObject.name;
        // Only the last character is parsed. For example, "pointButton2" gives 2, and a name
        // ending in a non-digit logs a warning and selects nothing.
        if (byte.TryParse(selectObjName.Substring(selectObjName.Length - 1, 1), out pointById))
        {
            controller.SelectPoint(pointById);
        }
        else
        {
            UDebug.LogWarning("pointIndex error");
        }
    }

    private void OnClickCloseButton(PointerEventData eventData)
    {
        // Backward(true) is called on the UIManager; this panel does not hide itself directly.
        UIManager.Instance.Backward(true);
    }
}
