/*
 * Reuses coroutine wait objects: one shared WaitForEndOfFrame and one WaitForSeconds per exact
 * float delay. The cache is never emptied, so each distinct delay stays stored.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 以静态变量缓存协程等待对象,避免重复创建
/// </summary>
public class StaticCoroutine
{
    public static WaitForEndOfFrame waitForFrame = new WaitForEndOfFrame();

    private static Dictionary<float, WaitForSeconds> secondDic = new Dictionary<float, WaitForSeconds>();

    public static WaitForSeconds WaitForSecond(float time)
    {
        WaitForSeconds wfs = null;
        if (!secondDic.TryGetValue(time, out wfs))
        {
            wfs = new WaitForSeconds(time);
            secondDic.Add(time, wfs);
        }
        return wfs;
    }
}
