using System;

/// <summary>
/// 剧情节点: one step of a story graph made in the map editor and read back by StoryManager. The
/// children of a Choice node are its options; every other node goes on to its first child.
/// </summary>
[Serializable]
public class StoryNode : NodeRoot
{
    public Enum_Story_Type type;

    /// <summary>
    /// PlotTextConfig id of the line shown; 0 shows no text.
    /// </summary>
    public int textId;

    /// <summary>
    /// ShipFigureConfig id of the role; 0 means no role.
    /// </summary>
    public int roleId;

    public Enum_Story_Role roleType;

    public Enum_Story_Location location;

    public Enum_Story_RoleAnim animType;

    public Enum_Story_Emoji emoji;

    /// <summary>
    /// Texture name of the background image; empty keeps the current one.
    /// </summary>
    public string backGround1;

    /// <summary>
    /// Any value hides the image background; empty keeps it shown.
    /// </summary>
    public string backGround2;

    public Enum_Story_BGM bgmType;

    /// <summary>
    /// Music played when bgmType is Play.
    /// </summary>
    public string BGM;

    /// <summary>
    /// When set, the story goes on by itself after delayTime instead of waiting for a click.
    /// </summary>
    public bool autoPlay;

    /// <summary>
    /// Autoplay wait in milliseconds; StoryController raises it to at least 1000.
    /// </summary>
    public float delayTime;

    public StoryNode() { }
}
