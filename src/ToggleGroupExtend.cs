/*
 * Wraps a ToggleGroup and a serialized toggle list, tracks the index of the toggle that is on, and
 * forwards value changes to a single registered callback. Awake switches every member off and
 * rebinds its listener. Start turns on the first member when none is selected. AddToggle and
 * RemoveToggle keep the list, the group and the listeners in step, shifting currentIndex when an
 * earlier member is removed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ToggleGroupExtend : MonoBehaviour {
    //定义委托OnValueChange，参数toggle:值改变的Toggle
    public delegate void OnValueChange(bool state, Toggle toggle);

    /// <summary>
    /// Marks "nothing selected" for both currentIndex and lastIndex.
    /// </summary>
    private const int kNA = -1;

    [SerializeField]
    private ToggleGroup toggleGroup;
    [SerializeField]
    private List<Toggle> toggleMembers;

    //当前选中个 Toggle
    public int currentIndex { get; private set; }
    //上次选中的 Toggle
    private int lastIndex { get; set; }

    private OnValueChange onValueChange;

    private void Awake () {
        //刚加载的时候，currenIndex、lastIndex都为 -1 ，因为这个toggle还没有被访问到，当点击任意一个 Toggle 的时候，lastIndex===currentIndex，
        currentIndex = kNA;
        lastIndex = kNA;

        for (int i = 0; i < toggleMembers.Count; i++) {
            Toggle toggle = toggleMembers[i];
            toggle.isOn = false;//全部都设置为false
            // Clears listeners added from script before adding this one, so OnValueChanged is
            // bound once.
            toggle.onValueChanged.RemoveAllListeners();
            toggle.onValueChanged.AddListener(OnValueChanged);//添加系统自带的Toggle状态改变绑定函数
        }
    }

    private void Start() {
        //当没有一个 Toggle 被选中时，currentIndex 为 -1
        if (currentIndex == kNA) {
            // Setting isOn fires OnValueChanged, which then sets currentIndex to 0; an empty list
            // leaves it at -1.
            SelectedToggle(0);
        }
    }

    /// <summary>
    /// 增加一个成员
    /// </summary>
    public void AddToggle(Toggle toggle) {
        if (!toggleMembers.Contains(toggle)) {
            toggleMembers.Add(toggle);
            toggleGroup.RegisterToggle(toggle);
            toggle.group = toggleGroup;
            toggle.onValueChanged.RemoveAllListeners();//保险起见还是全部移除在添加
            toggle.onValueChanged.AddListener(OnValueChanged);
        }
    }

    /// <summary>
    /// 移除一个成员
    /// </summary>
    public void RemoveToggle(Toggle toggle) {
        if (toggleMembers.Contains(toggle)) {
            int index = toggleMembers.IndexOf(toggle);
            toggleMembers.Remove(toggle);
            // Example: with members A, B, C and C selected (index 2), removing A moves C to index
            // 1, so currentIndex drops to 1.
            if (index == currentIndex) {
                currentIndex = kNA;
            } else if (index < currentIndex) {
                currentIndex--;
            }
            toggleGroup.UnregisterToggle(toggle);
            toggle.onValueChanged.RemoveListener(OnValueChanged);
        }
    }

    /// <summary>
    /// 获取一个成员
    /// </summary>
    public Toggle GetToggle(int index)
    {
        if (index >= 0 && index < toggleMembers.Count)
        {
            return toggleMembers[index];
        }
        return null;
    }


    /// <summary>
    /// 在没有用过 NotifyToggleOn 之前，监听 isOn 的值为 True 时才会被调用（而isOn的值为false的时候，不会调用），
    /// 因为（Toggle FixedUpdate(): if(this.isOn != this.m_IsOn) this.SetToggleProperty（）），this.m_IsOn是本身的属性，isOn是暴露出来的属性。
    /// 
    /// ValueChange方法是由 Graphic.UpdateClass(),和Graphic.Awake(),Graphic.OnTransformParentChanged()调用
    /// </summary>
    /// <param name="state">表示 isOn 值改变后的状态</param>
    /// <param name="toggle">改变的Toggle</param>
    public void RegisterEventValueChange(OnValueChange callback) {
        // Only one callback is kept; registering again replaces the previous one.
        this.onValueChange = callback;
    }

    private void OnValueChanged(bool state) {
        Toggle selectedToggle= null;

        // On an on event, the first member with isOn, in list order, becomes current. On an off
        // event, the old currentIndex moves to lastIndex and that toggle is reported.
        if (state) {
            for (int i = 0; i < toggleMembers.Count; i++) {
                selectedToggle = toggleMembers[i];
                if (selectedToggle.isOn) {
                    this.currentIndex = i;
                    break;
                }
            }
        }
        else {
            this.lastIndex = currentIndex;
            this.currentIndex = kNA;
            selectedToggle = toggleMembers[lastIndex];
        }

        if (this.onValueChange != null) {
            this.onValueChange(state, selectedToggle);
        }
    }

    /// <summary>
    /// 所有 toggle都设置为 off(可用在所有界面被关闭情况)
    /// </summary>
    public void SetAllTogglesOff() {
        // Does nothing unless the group's allowSwitchOff is set.
        if (toggleGroup.allowSwitchOff) {
            for (int i = 0; i < toggleMembers.Count; i++) {
                Toggle toggle = toggleMembers[i];
                toggle.isOn = false;
            }
        }
    }

    /// <summary>
    /// 手动选中第index个 toggle
    /// </summary>
    /// <param name="index">第 index个 toggle</param>
    public void SelectedToggle(int index) {
        // Selecting the current index, or an index out of range, does nothing. Otherwise
        // currentIndex is updated by OnValueChanged, not here.
        if (currentIndex != index) {
            if (index >= 0 && index < toggleMembers.Count) {
                Toggle selectedToggle = toggleMembers[index];
                selectedToggle.isOn = true;
            }
        }
    }
}
