// Stand-in for the TextInlineSprite plug-in (sprites inside UI text): InlineSpriteManager. Keeps and draws nothing.
using UnityEngine;

public class InlineSpriteManager : MonoBehaviour
{
    /// <summary>
    /// Does nothing here.
    /// </summary>
    public void SaveTextfor()
    {
    }
}
