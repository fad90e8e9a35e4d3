/*
 * Declares the UI type enum and the contracts for UI components, for the manager that holds them,
 * and for pop-up windows. A component reports its name, type and visibility and is linked to a
 * parent UI and a Controller. The manager adds, removes, clears and unloads components and opens
 * windows from a description and button data.
 */
using System;
using UnityEngine;
using Game.GridObject;

namespace Game.UI
{
    public enum EnumUIType
    {
        Login,
        Camp,
        Loading,
        PVP,
        PVE,
        Build,
        Tips,
        Plot,
        Story,
        Common,
        Guide,
        Home,
        Dormitory,
        WeaponReform,
        Arena,
        AirWar,
        Level,
        PlatformLogin,//本地登录界面
        SkillTest, // 技能测试界面
    }

    public interface IUIBase : IDisposable
    {
        void Init();
        /// <summary>
        /// The layer default of 0, here and on SetVisible, comes from this declaration whenever the
        /// call goes through the interface, even if an implementation declares another default.
        /// </summary>
        bool Load(int layer = 0);
        void UnLoad();
        /// <summary>
        /// Update
        /// </summary>
        void Update();
        /// <summary>
        /// SetVisible
        /// </summary>
        void SetVisible(bool isVisible, int layer = 0);
        void SetFreezed(bool isFreezed);
        void Refresh();

        string ComponentName { get; }

        EnumUIType ComponentType { get; }

        bool IsVisible { get; }

        bool IsReturn { get; set; }

        bool IsLoad { get; }

        void SetParentUI(IUIBase parentUI);

        void SetController(Controller c);
    }

    public interface IUIManager
    {
        void Init();
        void Update();

        void AddUIComponent(IUIBase thisUI);
        void RemoveUIComponent(IUIBase thisUI);
        void ClearAllComponent();

        void UnLoadUIType(EnumUIType type);

        void OpenWindow(string description, int buttonNum, string[] buttonString, System.Action[] callBackArray);
    }

    public interface IWindow
    {
        void Open(string description, int buttonNum, string[] buttonString, System.Action[] callBackArray);
    }
}
