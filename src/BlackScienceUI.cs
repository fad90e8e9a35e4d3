/*
 * A debug panel that lets the user pick one of five cheat commands from a dropdown, fill in up to
 * two numeric fields, and send the request to BlackScienceController. OnLoad wires the dropdown
 * rows, the close and confirm buttons, and the label that opens the list. The selected 1-based
 * curIndex serves three purposes: it is the EnumRes value, the itemName position and the
 * cheatItemDir key. It also decides which input fields SetInputField shows. SureClick validates
 * the fields and fills empty ones with "0" before calling the controller, so SetController must
 * run first, because it is the only place controller is assigned.
 */
using System.Collections.Generic;
using Game.UI;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BlackScienceUI : UIBase<BlackScienceUI>
{
    /// <summary>
    /// Values start at 1 so that each one equals curIndex and the dropdown row named by that
    /// number.
    /// </summary>
    public enum EnumRes
    {
        oneKeyPass = 1,
        oneKeyALLShipLevel,
        highAccountEmail,
        singleResource,
        openArena,
    }
    private  GameObject dropdown;
    //当前选择项
    private  Text curText;
    private InputField upInputField;
    private InputField downInputField;
    /// <summary>
    /// The 1-based selected command, which is also the key into cheatItemDir.
    /// </summary>
    private int curIndex;
    private Text downTip;
    private Text upTip;
    /// <summary>
    /// Keyed by dropdown row number 1 to 5, each entry holds that row's checkmark and label.
    /// </summary>
    private Dictionary<int, CheatItem> cheatItemDir = new Dictionary<int, CheatItem>();
    BlackScienceController controller;
    EnumRes resEnum = EnumRes.oneKeyPass;
    /// <summary>
    /// Order must follow EnumRes: entry i-1 is the label for value i, so openArena (5) shows
    /// itemName[4].
    /// </summary>
    string[] itemName = new string[]{"一键通关", "修改舰船等级", "高级账号邮件", "发送资源", "解锁竞技场"};
    public override string ComponentName
    {
        get
        {
            return "BlackScienceUI";
        }
    }
    protected override string ComponentPath
    {
        get
        {
            return "BlackScienceUI";
        }
    }
    public override EnumUIType ComponentType
    {
        get
        {
            return EnumUIType.Camp;
        }
    }


    public override void SetController(Controller c)
    {
        controller = c as BlackScienceController;
    }
    protected override void OnLoad()
    {
        base.OnLoad();
        // Every load starts on the first command, oneKeyPass.
        curIndex = 1;
        cheatItemDir.Clear();
        //在dropDown中的子物体中找到对应的项
        Transform tran = GetUIObject("Dropdown/Template/Viewport/Content").transform;
        dropdown = GetUIObject("Dropdown/Template");
        curText = GetUIObject("Dropdown/Label").GetComponent<Text>();
        upInputField = GetUIObject("InputField1").GetComponent<InputField>();
        downInputField = GetUIObject("InputField2").GetComponent<InputField>();
        upTip = upInputField.transform.Find("Placeholder").GetComponent<Text>();
        downTip = downInputField.transform.Find("Placeholder").GetComponent<Text>();
        // The template holds rows named "1" to "7"; only the first itemName.Length (5) rows get
        // items and handlers, and rows 6 and 7 are hidden.
        for(int i =1;i<=7;i++)
        {
            GameObject chileObj = GetUIObject(tran, i.ToString());
            if(i<=itemName.Length)
            {
                CheatItem item = new CheatItem();
                item.okObj = GetUIObject(chileObj.transform, "Item Checkmark");
                item.text = GetUIObject(chileObj.transform, "Item Label").GetComponent<Text>();
                cheatItemDir.Add(i, item);
                chileObj.SetActive(true);
                item.text.text = itemName[i - 1];
                // The click lands on the label, so ItemClick reads the command number from the
                // label's parent row name.
                EventTriggerListener.Get(item.text.gameObject).onClick = ItemClick;
            }
            else
            {
                chileObj.SetActive(false);
            }
        }
        GameObject down = GetUIObject("Bth/Down");
        GameObject determin = GetUIObject("Bth/Determine");
        EventTriggerListener.Get(down).onClick = CloseUI;
        EventTriggerListener.Get(determin).onClick = SureClick;
        EventTriggerListener.Get(curText.gameObject).onClick = ShowDropDown;

    }

    protected override void DoVisible(bool mVisible)
    {
        base.DoVisible(mVisible);
         
        // Showing the panel again keeps the last selection but clears both inputs and closes the
        // list.
        curText.text = itemName[curIndex - 1];
        resEnum = (EnumRes)curIndex;
        dropdown.SetActive(false);
        upInputField.text = string.Empty;
        downInputField.text = string.Empty;
        SetInputField(curIndex);
    }
    protected override void OnUnLoad()
    {
        base.OnUnLoad();
    }

    public void ShowUI()
    {
        SetVisible(true);
    }
    void CloseUI(PointerEventData data)
    {
        SetVisible(false);
    }
    void SureClick(PointerEventData data)
    {
        int upValue = 0;
        int downValue = 0;
        bool isUpNull = string.IsNullOrEmpty(upInputField.text);
        bool isDownNull = string.IsNullOrEmpty(downInputField.text);
        if(!isUpNull)
        {
            // A non-integer entry such as "12a" stops here with a tip, and nothing is sent.
            if (!int.TryParse(upInputField.text, out upValue))
            {
                ShowTipsUI.Instance.ShowTips("请正确输入数字");
                return;
            }
        }
        if(!isDownNull)
        {
            if (!int.TryParse(downInputField.text, out downValue))
            {
                ShowTipsUI.Instance.ShowTips("请正确输入数字");
                return;
            }
        }
        // Only the ship-level command has an upper bound, so 100 passes and 101 is rejected.
        if(curIndex == (int)EnumRes.oneKeyALLShipLevel)
        {
            if(upValue>100)
            {
                ShowTipsUI.Instance.ShowTips("输入的值超过最大值");
                return;
            }
        }
        // Fields are cleared on every selection change, so commands without arguments always send
        // "0" for both values.
        if (isUpNull)
        {
            upInputField.text = "0";
        }
        if(isDownNull)
        {
            downInputField.text = "0";
        }
        // The original field text is sent, not the parsed integers.
        controller.SendCheatReq(curIndex, upInputField.text, downInputField.text);
        SetVisible(false);
    }
    void ItemClick(PointerEventData data)
    {
        CheatItem item;
        // Clears the checkmark of the previous selection before switching to the new one.
        if(cheatItemDir.TryGetValue(curIndex,out item))
        {
            item.okObj.SetActive(false);
        }
        Transform parent = data.pointerPress.transform.parent;
        // The row's GameObject name is its number, for example "4" selects singleResource.
        curIndex = int.Parse(parent.name);
        curText.text = itemName[curIndex - 1];
        resEnum = (EnumRes)curIndex;
        dropdown.gameObject.SetActive(false);
        upInputField.text = string.Empty;
        downInputField.text = string.Empty;
        SetInputField(curIndex);
    }
    /// <summary>
    /// Shows only the fields the command needs and sets their placeholder tips, so oneKeyPass,
    /// highAccountEmail and openArena hide both fields.
    /// </summary>
    void SetInputField(int curIndex)
    {
        switch ((EnumRes)curIndex)
        {
            case EnumRes.oneKeyPass:
                downInputField.gameObject.SetActive(false);
                upInputField.gameObject.SetActive(false);
                break;

            case EnumRes.oneKeyALLShipLevel:
                upTip.text = "请输入舰船等级";
                downInputField.gameObject.SetActive(false);
                upInputField.gameObject.SetActive(true);
                break;

            case EnumRes.highAccountEmail:
                downInputField.gameObject.SetActive(false);
                upInputField.gameObject.SetActive(false);
                break;

            case EnumRes.singleResource:
                upTip.text = "请输入资源id";
                downTip.text = "请输入资源数";
                downInputField.gameObject.SetActive(true);
                upInputField.gameObject.SetActive(true);
                break;

            case EnumRes.openArena:
                downInputField.gameObject.SetActive(false);
                upInputField.gameObject.SetActive(false);
                break;
        }
    }
    /// <summary>
    /// Marks the current selection with its checkmark when the list opens.
    /// </summary>
    void ShowDropDown(PointerEventData data)
    {
        CheatItem item;
        if (cheatItemDir.TryGetValue(curIndex, out item))
        {
            item.okObj.SetActive(true);
        }
        dropdown.gameObject.SetActive(true);
    }
}
/// <summary>
/// Pairs one dropdown row's checkmark object with its label text.
/// </summary>
public class CheatItem
{
    public GameObject okObj;
    public Text text;
}
