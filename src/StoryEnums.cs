/*
 * Story script enums in which every member carries an EnumAlias attribute with a Chinese display
 * label. Every enum starts with None at 0 and uses explicit values that rise by one.
 */
using Tool;

/// <summary>
/// 剧情背景音乐操作
/// </summary>
public enum Enum_Story_BGM
{
    [EnumAlias("无")]
    None = 0,
    [EnumAlias("播放")]
    Play = 1,
    [EnumAlias("暂停")]
    Pause = 2,
    [EnumAlias("继续")]
    Continue = 3,
    [EnumAlias("停止")]
    Stop = 4,
    /// <summary>
    /// ReplayInitBGM is 5, the last BGM action, one past Stop at 4.
    /// </summary>
    [EnumAlias("回到初始音乐")]
    ReplayInitBGM = 5,
}

/// <summary>
/// 剧情角色位置
/// </summary>
public enum Enum_Story_Location
{
    [EnumAlias("无")]
    None = 0,
    [EnumAlias("左")]
    Left = 1,
    [EnumAlias("中")]
    Center = 2,
    [EnumAlias("右")]
    Right = 3,
}

/// <summary>
/// 剧情角色显示方式
/// </summary>
public enum Enum_Story_Role
{
    [EnumAlias("无")]
    None = 0,
    /// <summary>
    /// Normal is labelled as a standing portrait, so the alias, not the member name, holds the
    /// shown label.
    /// </summary>
    [EnumAlias("立绘")]
    Normal = 1,
    [EnumAlias("通讯窗")]
    Window = 2,
    /// <summary>
    /// Window at 2 and NoiseWindow at 3 are the two window display styles.
    /// </summary>
    [EnumAlias("雪花窗")]
    NoiseWindow = 3,
}

/// <summary>
/// 剧情角色动画
/// </summary>
public enum Enum_Story_RoleAnim
{
    [EnumAlias("无")]
    None = 0,
    [EnumAlias("登场")]
    Appear = 1,
    [EnumAlias("退场")]
    Disappear = 2,
    [EnumAlias("平移")]
    Move = 3,
    [EnumAlias("跳动")]
    Jump = 4,
    [EnumAlias("震动")]
    Rock = 5,
}

/// <summary>
/// 剧情文字显示方式
/// </summary>
public enum Enum_Story_TextType
{
    [EnumAlias("无")]
    None = 0,
    /// <summary>
    /// Narrator is labelled as typing, which is the text display style, not a speaker.
    /// </summary>
    [EnumAlias("打字")]
    Narrator = 1,
    [EnumAlias("渐显")]
    Alpha = 2,
}

/// <summary>
/// 剧情类型
/// </summary>
public enum Enum_Story_Type
{
    [EnumAlias("无")]
    None = 0,
    [EnumAlias("对话")]
    Dialog = 1,
    [EnumAlias("旁白")]
    Aside = 2,
    [EnumAlias("转场")]
    CutTo = 3,
    [EnumAlias("选择")]
    Choice = 4,
    [EnumAlias("冒泡")]
    Bubble = 5,
    /// <summary>
    /// VoiceOver, at 6, is labelled as subtitles and is the highest story type.
    /// </summary>
    [EnumAlias("字幕")]
    VoiceOver = 6,
}
