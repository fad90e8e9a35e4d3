/*
 * Switches this object's Image between two sprites from one atlas depending on the size of another
 * RectTransform. While Target's sizeDelta stays within DistanceX and DistanceY the Image shows
 * MinSpriteName, otherwise MaxSpriteName; each sprite is loaded synchronously through
 * Summoner.AssetManager and the Image is resized to its native size.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDynamicReplace : MonoBehaviour {

    public RectTransform         Target;
    public string                AtlasName = string.Empty;
    public string                MinSpriteName = string.Empty;
    public string                MaxSpriteName = string.Empty;
    public float                 DistanceX;
    public float                 DistanceY;

    private Image                MyImage;

	// Use this for initialization
	void Start () {
        if (MyImage == null)
        {
            MyImage = GetComponent<Image>();
        }
	}
	
	// Update is called once per frame
	void Update () {
	    if (Target != null && MyImage != null && 
            !string.IsNullOrEmpty(AtlasName) && !string.IsNullOrEmpty(MinSpriteName) && !string.IsNullOrEmpty(MaxSpriteName))
        {
            var V2 = Target.sizeDelta;
            // A zero limit turns off that axis's check. With DistanceX 0 and DistanceY 100, a size
            // of (500, 80) picks the min sprite and (500, 120) the max sprite.
            if ((V2.x <= DistanceX || DistanceX == 0) && (Target.sizeDelta.y <= DistanceY || DistanceY == 0))
            {
                // Comparing names first keeps the sprite from being reloaded and resized every
                // frame once it is already correct.
                if (MyImage.sprite == null || MyImage.sprite.name != MinSpriteName)
                {
                    MyImage.sprite = Summoner.AssetManager.FetchSpriteSync(AtlasName, MinSpriteName);
                    MyImage.SetNativeSize();
                }
            }
            else
            {
                if (MyImage.sprite == null || MyImage.sprite.name != MaxSpriteName)
                {
                    MyImage.sprite = Summoner.AssetManager.FetchSpriteSync(AtlasName, MaxSpriteName);
                    MyImage.SetNativeSize();
                }
            }
        }
	}
}
