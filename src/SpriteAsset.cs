using UnityEngine;
using System.Collections.Generic;
using System;
/// <summary>
/// 文本插入小图
/// </summary>
public class SpriteAsset : ScriptableObject
{
    /// <summary>
    /// 源纹理
    /// </summary>
    public Texture texSource;
    /// <summary>
    /// 小图列表
    /// </summary>
    public List<SpriteInfor> listSpriteInfor ;
}
/// <summary>
/// 小图信息
/// </summary>
[System.Serializable]
public class SpriteInfor
{
    /// <summary>
    /// 编号，用于对应表情的id
    /// </summary>
    public int ID;
    /// <summary>
    /// 偏色轴
    /// </summary>
    public Vector2 pivot;

    public string name;
    /// <summary>
    /// 生成的小图
    /// </summary>
    public Sprite sprite;

    /// <summary>
    /// Duplicate IDs are not rejected by this class; any lookup by ID must settle which entry wins.
    /// </summary>
    public Rect rect;
}
