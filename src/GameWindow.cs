/*
 * Shows a message box with one or two buttons. When two or more buttons are asked for, it hands
 * the text, labels and callbacks to ToolTipBoxUI's two-button box, loading that box first if
 * needed. Otherwise, or when loading fails, it instantiates a window prefab under "Canvas" and
 * wires its buttons through EventTriggerListener. Each button runs its callback from actionArray
 * and then destroys the window it opened.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class GameWindow : Game.UI.IWindow
{
    GameObject thisRoot;
    /// <summary>
    /// When buttonNum is above 1, tries the tooltip box first, loading it if needed. Otherwise, or if loading fails, it builds the
    /// window from the "UI/Window" prefab under the object named "Canvas". The tooltip path always
    /// reads buttonString and callBackArray at indexes 0 and 1.
    /// </summary>
    public void Open(string description, int buttonNum, string[] buttonString, Action[] callBackArray)
    {
        // The callbacks are stored before branching because the prefab window's click handlers
        // read them later, after Open has returned.
        actionArray = callBackArray;
        if (buttonNum > 1 && Game.UI.UIBase<ToolTipBoxUI>.Instance.IsLoad == true)
        {
            Game.UI.UIBase<ToolTipBoxUI>.Instance.Show(EnumContentTipsType.BigChara, EnumBtnTipsType.TwoBtn, description, null, buttonString[0], buttonString[1], callBackArray[0], callBackArray[1], false, false, string.Empty, 1);
        }
        else if (buttonNum > 1 && Game.UI.UIBase<ToolTipBoxUI>.Instance.Load(1))
        {
            Game.UI.UIBase<ToolTipBoxUI>.Instance.Show(EnumContentTipsType.BigChara, EnumBtnTipsType.TwoBtn, description, null, buttonString[0], buttonString[1], callBackArray[0], callBackArray[1], false, false, string.Empty, 1);
        }
        else
        {
            var Canvas = GameObject.Find("Canvas").transform;
            thisRoot = GameObject.Instantiate(Resources.Load("UI/Window")) as GameObject;
            thisRoot.transform.SetParent(Canvas);
            thisRoot.transform.localScale = Vector3.one;
            RectTransform rect = thisRoot.transform as RectTransform;
            // Zero offsets put the rect's edges on its anchors, so the window takes the size of
            // its anchor area within the Canvas.
            rect.offsetMax = Vector2.zero;
            rect.offsetMin = Vector2.zero;
            thisRoot.transform.localPosition = Vector3.zero;
            thisRoot.name = "Window";
            thisRoot.transform.Find("DesText").GetComponent<Text>().text = description;
            var leftButton = thisRoot.transform.Find("Grid/ButtonLeft");
            var rightButton = thisRoot.transform.Find("Grid/ButtonRight");

            // Assigning with = replaces any handler the listener already had, which matters when
            // the prefab carries one.
            EventTriggerListener.Get(leftButton.gameObject).onClick = OnLeftButtonClicked;
            leftButton.Find("Text").GetComponent<Text>().text = buttonString[0];
            // The right button starts hidden so that a one-button window shows only the left
            // button, which always gets label 0.
            rightButton.gameObject.SetActive(false);
            if (buttonNum > 1)
            {
                rightButton.gameObject.SetActive(true);
                EventTriggerListener.Get(rightButton.gameObject).onClick = OnRightButtonClicked;
                rightButton.Find("Text").GetComponent<Text>().text = buttonString[1];
            }
        }
       
    }
    Action[] actionArray;
    void OnLeftButtonClicked(UnityEngine.EventSystems.PointerEventData eventData)
    {
        // A missing or short callback array skips the call, but the window still closes.
        if (actionArray != null && actionArray.Length >= 1)
        {
            actionArray[0]();
        }
        CloseWindow();
    }
    void OnRightButtonClicked(UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (actionArray != null && actionArray.Length >= 2)
        {
            actionArray[1]();
        }
        CloseWindow();
    }
    /// <summary>
    /// thisRoot holds only the window from the most recent prefab-path Open, so only that one is
    /// destroyed here.
    /// </summary>
    void CloseWindow()
    {
        GameObject.Destroy(thisRoot);
    }
}
