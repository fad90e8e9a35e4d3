/*
 * Gives the story player access to the nodes of the story prefab: buttons, stage layers, text
 * boxes, curtain and cursor. It also has per-location lookups for portraits, communication
 * windows, noise windows and bubbles, plus helpers that hide them. Each property looks up its path
 * once with GetUIObject and caches the Transform, so later reads reuse it. Location lookups pick a
 * child by index (int)location - 1, while bubbles are found by the location's name. The close and
 * open helpers call SetActive only when the current state differs.
 */
using System;
using Game.UI;
using Game.Config;
using Manager;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Game.Story
{
    /// <summary>
    /// 剧情界面 
    /// </summary>
    public class StoryUI : UIBase<StoryUI>
    {
		
        #region 属性字段

        /// <summary>
        /// Public state for callers; nothing in this class reads or writes these two fields.
        /// </summary>
        public string lastEmoji;
        public Dictionary<string, GameObject> emojiList = new Dictionary<string, GameObject>();

        /// <summary>
        /// Backing caches for the lazy properties; each stays null until first read, and because
        /// Unity's == null is also true for destroyed objects, a destroyed node is looked up again.
        /// </summary>
        private Transform _nextButton;
        private Transform _clickButton;
        private Transform _skipButton;

        private Transform _role;
        private Transform _cw;
        private Transform _sw;

        private Transform _backGround;
        private Transform _blackGround;

        private Transform _dialog;
        private Transform _aside;
        private Transform _bubble;
        private Transform _voiceOver;
        private Transform _choice;

        private Transform _textBox;
        private Transform _nametext;
        private Transform _dialogText;
        private Transform _asideText;
        private Transform _voiceText;
        private Transform _curtain;
        /// <summary>
        /// Public, so callers may assign it directly; the Cursor property only looks up
        /// Stage/Cursor while this is null.
        /// </summary>
        public Transform _cursor;

        #endregion

        #region 虚方法、抽象方法

        public override string ComponentName { get { return "StoryUI"; } }
        public override EnumUIType ComponentType { get { return EnumUIType.Story; } }
        protected override string ComponentPath { get { return "StoryUI"; } }
        #endregion

        #region 公共方法

        /// <summary>
        /// Forces the skeleton to recompute bone transforms so the current pose is used, then reads
        /// the "head" bone's Spine world coordinates, which are relative to the skeleton root
        /// rather than to the Unity scene. The Vector2 widens to a Vector3 with z = 0, and a
        /// skeleton without a head bone throws on the null bone.
        /// </summary>
        public Vector3 GetRoleBone(Enum_Story_Location location)
        {
            var skeletonAnimation = GetRole(location).GetComponent<Spine.Unity.SkeletonAnimation>();
            skeletonAnimation.Skeleton.UpdateWorldTransform();
            var boneData = skeletonAnimation.Skeleton.FindBone("head");
            return new Vector2(boneData.worldX, boneData.worldY);
        }
        #endregion

        #region 暴露属性
        public GameObject NextButton
        {
            get
            {
                if (_nextButton == null)
                {
                    _nextButton = GetUIObject("NextButton").transform;
                }

                return _nextButton.gameObject;
            }
        }

        public GameObject ClickButton
        {
            get
            {
                if (_clickButton == null)
                {
                    _clickButton = GetUIObject("BGButton").transform;
                }

                return _clickButton.gameObject;
            }
        }

        public GameObject SkipButton
        {
            get
            {
                if(_skipButton == null)
                {
                    _skipButton = GetUIObject("SkipButton").transform;
                }
                return _skipButton.gameObject;
            }
        }
        /// <summary>
        /// 立绘Bg
        /// </summary>
        public GameObject Role
        {
            get
            {
                if (_role == null)
                {
                    _role = GetUIObject("Stage/Role").transform;
                }

                return _role.gameObject;
            }
        }

        /// <summary>
        /// 通讯窗Bg
        /// </summary>
        public GameObject CW
        {
            get
            {
                if (_cw == null)
                {
                    _cw = GetUIObject("Stage/CommunicationWindow").transform;
                }

                return _cw.gameObject;
            }
        }

        /// <summary>
        /// 噪波窗Bg
        /// </summary>
        public GameObject SW
        {
            get
            {
                if (_sw == null)
                {
                    _sw = GetUIObject("Stage/SnowWindow").transform;
                }

                return _sw.gameObject;
            }
        }

        public GameObject BackGround
        {
            get
            {
                if (_backGround == null)
                {
                    _backGround = GetUIObject("Stage/BackGround").transform;
                }
                return _backGround.gameObject;
            }
        }

        public GameObject BlackGround
        {
            get
            {
                if (_blackGround == null)
                {
                    _blackGround = GetUIObject("Stage/BlackGround").transform;
                }
                return _blackGround.gameObject;
            }
        }

        /// <summary>
        /// 文本窗_剧情
        /// </summary>
        public GameObject Dialog
        {
            get
            {
                if (_dialog == null)
                {
                    _dialog = GetUIObject("Stage/TextBox/Dialog").transform;
                }

                return _dialog.gameObject;
            }
        }

        /// <summary>
        /// 文本窗_心声
        /// </summary>
        public GameObject Aside
        {
            get
            {
                if (_aside == null)
                {
                    _aside = GetUIObject("Stage/TextBox/Aside").transform;
                }

                return _aside.gameObject;
            }
        }

        /// <summary>
        /// 文本窗_气泡
        /// </summary>
        public GameObject Bubble
        {
            get
            {
                if (_bubble == null)
                {
                    _bubble = GetUIObject("Stage/TextBox/Bubble").transform;
                }

                return _bubble.gameObject;
            }
        }

        /// <summary>
        /// 文本窗_旁白
        /// </summary>
        public GameObject VoiceOver
        {
            get
            {
                if (_voiceOver == null)
                {
                    _voiceOver = GetUIObject("Stage/TextBox/VoiceOver").transform;
                }

                return _voiceOver.gameObject;
            }
        }

        /// <summary>
        /// 文本窗_选项
        /// </summary>
        public GameObject Choice
        {
            get
            {
                if (_choice == null)
                {
                    _choice = GetUIObject("Stage/TextBox/Choice").transform;
                }

                return _choice.gameObject;
            }
        }

        public GameObject TextBox
        {
            get
            {
                if (_textBox == null)
                {
                    _textBox = GetUIObject("Stage/TextBox").transform;
                }
                return _textBox.gameObject;
            }
        }

        /// <summary>
        /// 对话text(人名)
        /// </summary>
        public GameObject NameText
        {
            get
            {
                if (_nametext == null)
                {
                    _nametext = GetUIObject("Stage/TextBox/Dialog/nameText").transform;
                }
                return _nametext.gameObject;
            }
        }

        /// <summary>
        /// 对话text(剧情)
        /// </summary>
        public GameObject DialogText
        {
            get
            {
                if (_dialogText == null)
                {
                    _dialogText = GetUIObject("Stage/TextBox/Dialog/contentText").transform;
                }
                return _dialogText.gameObject;
            }
        }

        /// <summary>
        /// 心声text
        /// </summary>
        public GameObject AsideText
        {
            get
            {
                if (_asideText == null)
                {
                    _asideText = GetUIObject("Stage/TextBox/Aside/contentText").transform;
                }
                return _asideText.gameObject;
            }
        }

        /// <summary>
        /// 旁白text
        /// </summary>
        public GameObject VoiceText
        {
            get
            {
                if (_voiceText == null)
                {
                    _voiceText = GetUIObject("Stage/TextBox/VoiceOver/contentText").transform;
                }
                return _voiceText.gameObject;
            }
        }

        /// <summary>
        /// 震动节点
        /// </summary>
        public GameObject Curtain
        {
            get
            {
                if (_curtain == null)
                {
                    _curtain = GetUIObject("Stage/Curtain").transform;
                }
                return _curtain.gameObject;
            }
        }

        /// <summary>
        /// 光标节点
        /// </summary>
        public GameObject Cursor
        {
            get
            {
                if (_cursor == null)
                {
                    _cursor = GetUIObject("Stage/Cursor").transform;
                }
                return _cursor.gameObject;
            }
        }
        #endregion

        #region 节点操作

        #region 获取package中的对象

        /// <summary>
        /// The location value is converted to a child index of Role, so a value of 1 selects child
        /// 0. An index outside the children throws; the warning is logged and the exception is
        /// rethrown, so callers still fail.
        /// </summary>
        public GameObject GetRole(Enum_Story_Location location)
        {
            try
            {
                return GetUIObject(Role.transform.GetChild((int)location - 1), "spin_SkeletonRenderer");
            }
            catch (Exception)
            {
                UDebug.LogWarning("所以你是想要使用立绘，却不给一个立绘位置嘛？");
                throw;
            }
        }

        /// <summary>
        /// Same index rule as GetRole, applied to the children of the communication-window layer.
        /// </summary>
        public GameObject GetCommunicationWindow(Enum_Story_Location location)
        {
            try
            {
                return GetUIObject(CW.transform.GetChild((int)location - 1), "messageBox");
            }
            catch (Exception)
            {
                UDebug.LogWarning("所以你是想要使用通讯窗，却不给一个通讯窗位置嘛？");
                throw;
            }
        }

        /// <summary>
        /// Same index rule as GetRole, applied to the children of the noise-window layer.
        /// </summary>
        public GameObject GetSnowWindow(Enum_Story_Location location)
        {
            try
            {
                return GetUIObject(SW.transform.GetChild((int)location - 1), "snowMessageBox");
            }
            catch (Exception)
            {
                UDebug.LogWarning("所以你是想要使用噪波窗，却不给一个噪波窗位置嘛？");
                throw;
            }
        }

        /// <summary>
        /// 获取焦点节点（彩色且闪烁白光）
        /// </summary>
        public RawImage GetCWFocus(Enum_Story_Location location)
        {
            // Resolves the window first, so an invalid location throws from GetCommunicationWindow
            // before the image path is searched.
            return GetUIObject(GetCommunicationWindow(location).transform, "fankui3_group/fankui3_group/tupian").GetComponent<RawImage>();
        }

        /// <summary>
        /// 获取扰动节点（黑白且扰动）
        /// </summary>
        public RawImage GetCWAnamorphose(Enum_Story_Location location)
        {
            // The distortion image is a child of the focus image found by GetCWFocus, so the two
            // overlap inside the same window.
            return GetUIObject(GetCommunicationWindow(location).transform, "fankui3_group/fankui3_group/tupian/wenluan").GetComponent<RawImage>();
        }

        public GameObject GetBubble(Enum_Story_Location location)
        {
            
            // Unlike the index-based lookups, this uses the enum name as a path segment: Left
            // gives "Stage/TextBox/Bubble/Left/Bubble", so child names must match the enum names.
            return GetUIObject(string.Format("Stage/TextBox/Bubble/{0}/Bubble",location.ToString()));
        }
        #endregion
        #region 关闭立绘窗口

        /// <summary>
        /// 关闭立绘
        /// </summary>
        public void CloseRole()
        {
            // All three portraits are resolved before any is hidden, so a missing location child
            // throws and leaves every portrait unchanged.
            var role0 = GetRole(Enum_Story_Location.Left);
            var role1 = GetRole(Enum_Story_Location.Center);
            var role2 = GetRole(Enum_Story_Location.Right);
            if (role0.activeSelf)
                role0.SetActive(false);
            if (role1.activeSelf)
                role1.SetActive(false);
            if (role2.activeSelf)
                role2.SetActive(false);

        }

        /// <summary>
        /// 关闭通讯窗
        /// </summary>
        public void CloseCW()
        {
            var role0 = GetCommunicationWindow(Enum_Story_Location.Left);
            var role1 = GetCommunicationWindow(Enum_Story_Location.Center);
            var role2 = GetCommunicationWindow(Enum_Story_Location.Right);
            if (role0.activeSelf)
                role0.SetActive(false);
            if (role1.activeSelf)
                role1.SetActive(false);
            if (role2.activeSelf)
                role2.SetActive(false);
        }

        /// <summary>
        /// 关闭噪波窗
        /// </summary>
        public void CloseSW()
        {
            var role0 = GetSnowWindow(Enum_Story_Location.Left);
            var role1 = GetSnowWindow(Enum_Story_Location.Center);
            var role2 = GetSnowWindow(Enum_Story_Location.Right);
            if (role0.activeSelf)
                role0.SetActive(false);
            if (role1.activeSelf)
                role1.SetActive(false);
            if (role2.activeSelf)
                role2.SetActive(false);

        }

        /// <summary>
        /// 关闭角色区域
        /// </summary>
        public void CloseRoleRegion()
        {
            // Only the three container layers are hidden, and each location child keeps its own
            // active flag, so OpenRoleRegion brings back whatever was showing before.
            if (Role.activeSelf)
                Role.SetActive(false);

            if (CW.activeSelf)
                CW.SetActive(false);

            if (SW.activeSelf)
                SW.SetActive(false);
        }
        #endregion

        public void OpenRoleRegion()
        {
            if(!Role.activeSelf)
                Role.SetActive(true);

            if(!CW.activeSelf)
                CW.SetActive(true);

            if(!SW.activeSelf)
                SW.SetActive(true);
        }
        /// <summary>
        /// 关闭TextBox下所有
        /// textobj
        /// </summary>
        public void CloseTextBoxChild()
        {
            // Hides every direct child of TextBox, which includes the Dialog, Aside, Bubble,
            // VoiceOver and Choice containers.
            for (int i = 0; i < TextBox.transform.childCount; i++)
            {
                if(TextBox.transform.GetChild(i).gameObject.activeSelf)
                    TextBox.transform.GetChild(i).gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 关闭Choice节点下所有
        /// </summary>
        public void CloseChoiceChild()
        {
            // For each active option, clears the Text on its first child and then hides it.
            // Options that are already inactive keep their old text, and an option whose first
            // child has no Text throws.
            for (int i = 0; i < Choice.transform.childCount; i++)
            {
                if (Choice.transform.GetChild(i).gameObject.activeSelf)
                {
                    Choice.transform.GetChild(i).GetChild(0).GetComponent<Text>().text = string.Empty;
                    Choice.transform.GetChild(i).gameObject.SetActive(false);
                }
                    
            }
        }

        /// <summary>
        /// 关闭Bubble节点下 所有
        /// 三个位置使用后的气泡
        /// </summary>
        public void CloseBubble()
        {
            // Hides the per-location containers directly under Bubble, not the inner Bubble nodes
            // that GetBubble returns, so reactivating a container shows its inner bubble in the
            // state it was left.
            for (int i = 0; i < Bubble.transform.childCount; i++)
            {
                if (Bubble.transform.GetChild(i).gameObject.activeSelf)
                    Bubble.transform.GetChild(i).gameObject.SetActive(false);
            }
        }

        #endregion
		
    }
}
