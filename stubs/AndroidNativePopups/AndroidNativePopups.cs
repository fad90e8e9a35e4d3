// Stand-in for the Android Native Popups plug-in (TheNextFlow.UnityPlugins): AndroidNativePopups. A dialog shows nothing and answers at once with its negative button.
using System;

namespace TheNextFlow.UnityPlugins
{
    public static class AndroidNativePopups
    {
        /// <summary>
        /// No dialog is shown: the negative button's action is called at once, the positive one never.
        /// </summary>
        public static void OpenAlertDialog(string title, string message, string positiveButtonText, string negativeButtonText, Action positiveButtonAction, Action negativeButtonAction)
        {
            if (negativeButtonAction != null)
            {
                negativeButtonAction();
            }
        }
    }
}
