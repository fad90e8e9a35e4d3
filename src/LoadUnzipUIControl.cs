/*
 * A singleton that builds and owns the LoadUnzipUI loading screen. Opening it deserializes the
 * PreLoadConfig text asset into a dictionary, creates the prefab, adds LoadUnzipUI, hands it the
 * configs and stretches it under the Canvas. Close only hides the screen, while Remove destroys
 * it. SetLoadingTipsInfo needs an open screen, because it uses ui_script without a null check.
 */
using System.Collections.Generic;
using UnityEngine;
using Game.Config;

public class LoadUnzipUIControl : Singleton<LoadUnzipUIControl>
{
    LoadUnzipUI ui_script;
   
    /// <summary>
    /// 开启LoadUnzipUI
    /// </summary>
    public void OpenLoadUnzipUI()
    {
        var object_config = Resources.Load<TextAsset>("BaseAsset/PreLoadConfig");
        Dictionary<int, IConfig> configs = new Dictionary<int, IConfig>();
        TextConverter.Deserilize("PreLoadConfig", object_config.text, configs);
        var temp1 = Resources.Load("Loading/LoadUnzipUI") as GameObject;
        var temp2 = GameObject.Instantiate(temp1);
        ui_script = temp2.AddComponent<LoadUnzipUI>();
        // SetConfig runs right after AddComponent, before the screen's first Update, which needs
        // the entry list filled.
        ui_script.SetConfig(configs);
        var asset = temp2.transform as RectTransform;
        var temp3 = GameObject.Find("Canvas").transform;
        // After reparenting, scale, position and both offsets are reset so the screen fills the
        // Canvas.
        asset.SetParent(temp3);
        asset.localScale = Vector3.one;
        asset.localPosition = Vector3.zero;
        asset.offsetMax = Vector2.zero;
        asset.offsetMin = Vector2.zero;
    }

    /// <summary>
    /// 关闭loadUnzipUI,物体影藏
    /// </summary>
    public void CloseLoadUnzipUI()
    {
        if (ui_script != null)
        {
            ui_script.gameObject.SetActive(false);
        }
    }

    public void RemoveLoadUnzipUI()
    {
        if (ui_script != null)
        {
            GameObject.Destroy(ui_script.gameObject);
            // Clearing the reference lets the Close and Remove null checks skip a destroyed
            // screen.
            ui_script = null;
        }
    }

    /// <summary>
    /// 设置下方tips
    /// </summary>
    /// <param name="key">tips的key</param>
    /// <param name="with_param">tips是否带参数(带参数会隐藏下方txt)</param>
    public void SetLoadingTipsInfo(int key, bool with_param = false)
    {
        ui_script.SetTipsInfoKey(key, with_param);
    }
}
