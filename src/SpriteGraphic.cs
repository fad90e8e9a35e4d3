/*
 * UI graphic that draws with the source texture of its assigned SpriteAsset, and falls back to the
 * built-in white texture when the asset or its texture is unset.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpriteGraphic : MaskableGraphic
{
    public SpriteAsset m_spriteAsset;
    public override Texture mainTexture
    {
        get
        {
            if (m_spriteAsset == null)
            {
                return s_WhiteTexture;
            }
        
            if (m_spriteAsset.texSource == null)
            {
                return s_WhiteTexture;
            }

            return m_spriteAsset.texSource;
        }
    }

    protected override void OnEnable()
    {

    }

    protected override void OnRectTransformDimensionsChange()
    { 
    
    }

    /// <summary>
    /// Makes the protected base material refresh callable from outside this class.
    /// </summary>
    public void UpdateMaterial()
    {
        base.UpdateMaterial();
    }

}
