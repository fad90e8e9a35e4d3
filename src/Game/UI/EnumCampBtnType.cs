/*
 * Identifies the camp screen buttons, from Task at 0 to Quick at 9.
 */
using UnityEngine;
using Game.UI;

namespace Game.UI
{
    public enum EnumCampBtnType
    {
        Task,
        Mail,
        Port,
        Book,
        Friend,
        Active,
        Dock,
        Research,
        Dormitory,
        Quick,
    }
}
