/*
 * Waiting overlay that shows its spinner only after the view has been visible for more than 1.5
 * seconds. It also runs an item-opening request through WaitingController and closes itself when
 * the server answers. OpenBox sends the request, registers the reply callback and then shows the
 * view. On success it defers the reward dialog until the given animation raises its middle event.
 */
using System.Collections.Generic;
using Game.UI;
using NetProto.Proto;
using UnityEngine;
///<summary>
///等待界面
///</summary>
public class WaitingUI : UIBase<WaitingUI>
{
    public override string ComponentName
    {
        get
        {
            return "WaitingUI";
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
            return "WaitingUI";
        }
    }

    //控制器
    private WaitingController controller;
    //等待界面上的等待中界面
    private Transform loading;

    //计时器
    private float cd;
    //延迟时间
    private float delay = 1.5f;

    public override void SetController(Controller c)
    {
        base.SetController(c);
        // Stores the controller cast to WaitingController; OpenBox relies on it, so a different
        // controller type leaves it null.
        controller = c as WaitingController;
    }

    protected override void OnLoad()
    {
        loading = GetUIObject("Waiting").transform;
        base.OnLoad();
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
        if (!IsVisible)
        {
            //非当前节点关闭
            return;
        }

        // cd grows only while the spinner is hidden. Once cd passes delay (1.5 s), the spinner is
        // shown and cd is reset; at 60 fps that happens on about the 91st visible frame.
        if (cd > delay && !loading.gameObject.activeSelf)
        {
            loading.gameObject.SetActive(true);
            cd = 0f;
        }
        else
        {
            if (!loading.gameObject.activeSelf)
            {
                cd += Time.deltaTime;
            }
        }
    }

    protected override void DoVisible(bool mVisible)
    {
        base.DoVisible(mVisible);
        if (mVisible)
        {
        }
        else
        {
            // Hiding resets the timer and the spinner, so the next showing waits the full delay
            // again.
            cd = 0f;
            loading.gameObject.SetActive(false);
        }
    }

    public void OpenBox(use_item item, System.Action action, System.Action closeCall,AnimationCallUI anim)
    {
        controller.SendServerAndWaitBox(item);
        controller.SetWaitBoxCallBack((box_info) =>
        {
            // errorcode 0 means success: action runs first, the view unloads, and the reward list
            // is built now but shown only when anim raises onItemPlayAnimationMiddle. Any other
            // code just unloads and calls closeCall.
            if (box_info.errorcode == 0)
            {
                action();
                UnLoad();
                List<PropData> propList = PropIconHandle.Instance.GetItemDataList(box_info.itemChange, false);

                anim.onItemPlayAnimationMiddle += (obj) =>
                {
                    UIBase<ShowRewardDialogUI>.Instance.ShowUI(propList, null, closeCall, EnumShowRewardTitle.GXHD);
                };
            }
            else
            {
                UnLoad();
                closeCall();
            }
        });
        SetVisible(true);
    }
}
