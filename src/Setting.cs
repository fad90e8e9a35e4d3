/*
 * Holds startup and debug flags as inspector-editable fields on a MonoBehaviour and exposes them
 * as static properties. Each property reads or writes the fields of the single object returned by
 * Instance. Instance first looks for an existing Setting in the scene and otherwise creates a
 * GameObject named "Setting" carrying one. Touching any property can therefore create that object.
 * The LogEnbale setter also switches Unity's logger on or off.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 游戏设置
/// 可以调整一些默认参数,目前都是测试参数
/// </summary>
[AddComponentMenu("Apple/Setting", 601)]
public class Setting : MonoBehaviour
{
    public int startNode;
    //---静态变量,在编译后还有效
    [SerializeField]
    private static Setting _instance;
    [SerializeField]
    private bool _logEnable = true;

    [SerializeField]
    private bool _skipGuide = false;
    [SerializeField]
    private bool _skipLoginAnim = false;

    [SerializeField]
    private bool _skipLogoAnim = false;

    [SerializeField]
    private bool _isHarmony = false;

    [SerializeField]
    private bool _assetDebugMode = false;

    [SerializeField]
    private List<uint> _arrGuide;
    public static List<uint> ArrGuide
    {
        get
        {
            // The list is returned by reference, so callers that change it change the stored
            // setting.
            return Instance._arrGuide;
        }
        set
        {
            Instance._arrGuide = value;
        }
    }

    public static bool LogEnbale
    {
        get
        {
            return Instance._logEnable;
        }
        set
        {
            Instance._logEnable = value;
            Debug.logger.logEnabled = value;
        }
    }

    public static bool SkipGuide
    {
        get
        {
            return Instance._skipGuide;
        }
        set
        {
            Instance._skipGuide = value;
        }
    }

    public static bool SkipLoginAnim
    {
        get
        {
            return Instance._skipLoginAnim;
        }
        set
        {
            Instance._skipLoginAnim = value;
        }
    }

    public static bool SkipLogoAnim
    {
        get
        {
            return Instance._skipLogoAnim;
        }
        set
        {
            Instance._skipLogoAnim = value;
        }
    }
    public static bool IsHarmony
    {
        get
        {
            return Instance._isHarmony;
        }
        set
        {
            Instance._isHarmony = value;
        }
    }

    /// <summary>
    /// 资源模式 debug
    /// </summary>
    public static bool AssetDebugMode
    {
        get
        {
            return Instance._assetDebugMode;
        }
        set
        {
            Instance._assetDebugMode = value;
        }
    }

    public static Setting Instance
    {
        get
        {
            // Unity's overloaded == treats a destroyed component as null, so a destroyed Setting
            // is searched for or recreated again.
            if (_instance == null)
            {
                _instance = FindObjectOfType<Setting>();
            }

            if(_instance == null)
            {
                _instance = new GameObject("Setting").AddComponent<Setting>();
            }
            return _instance;
        }
    }
}
