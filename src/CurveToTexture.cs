/*
 * Bakes an AnimationCurve into a 64x1 ARGB32 texture, one grey pixel per evenly spaced curve
 * sample.
 */
using UnityEngine;

public class CurveToTexture : MonoBehaviour {

	public Texture2D lookupTexture;
	public AnimationCurve colorChannel = new AnimationCurve();

	public bool fastPreview = true;


	public void UpdateParameters () {

		// Allocated once; later calls reuse and overwrite the existing texture.
		if (lookupTexture == null) lookupTexture = new Texture2D(64, 1, TextureFormat.ARGB32, false);

		if (colorChannel != null)
		{
			Color myColor = new Color();
			for ( int i = 0; i <= 63; i++)
			{
				// Steps t from 0 to 1 inclusive in 63 intervals, so pixel 0 reads t = 0 and pixel
				// 63 reads t = 1.
				float p = i * 1f/63f;
				float mapValue = Mathf.Clamp(colorChannel.Evaluate(p),0f,1f);
				myColor.r = mapValue; 
				myColor.g = mapValue;
				myColor.b = mapValue;
				lookupTexture.SetPixel(i,0,myColor);
			}
			// Apply uploads the pixels set above to the GPU.
			lookupTexture.Apply();
		}
	}
}
