/*
 * Runs every rendered frame of its camera through mat; UIManager.SetBlurActive turns it on or off
 * per layer.
 */
using UnityEngine;

public class UIBlurEffect : MonoBehaviour {
    public Material mat;

    void OnRenderImage(RenderTexture src,RenderTexture dest)
    {
        if(src!=null&&dest!=null)
        {
            Graphics.Blit(src,dest,mat);
        }

    }
}
