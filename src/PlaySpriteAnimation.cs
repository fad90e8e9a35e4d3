/*
 * Plays a frame animation on this object's Image by swapping sprites from an atlas loaded whenever
 * the component is enabled. Frames are named sprite_name plus a zero-padded index and advance at
 * anim_speed frames per second. After the last frame, the loop pauses for anim_wait_time before
 * starting again.
 */
using UnityEngine;
using UnityEngine.UI;
using Summoner;

public class PlaySpriteAnimation : MonoBehaviour
{
    public string atlas_name;
    public string sprite_name;
    public int sprite_name_length = 3;

    private AtlasObject atlas_object;

    public int sprite_number = 1;
    public int anim_speed = 24;
    public float anim_wait_time = 1;

    private float anim_delta_time;
    private float current_time;
    private int current_index;

    private Image image;

    void Awake()
    {
        //查找Image组件，动画处理
        image = GetComponent<Image>();
    }

    void OnEnable()
    {
        //加载图集
        if (!string.IsNullOrEmpty(atlas_name))
        {
            atlas_object = AssetManager.LoadAtlasSync(atlas_name);
        }

        // At anim_speed 24, each frame lasts 1/24 s, about 0.042 s.
        anim_delta_time = anim_speed <= 0 ? 24 : (1.0f / anim_speed);
        current_time = anim_delta_time;
        current_index = 0;

        SetSprite();
    }

    void Update()
    {
        if (current_time <= 0)
        {

            SetSprite();
            current_time += anim_delta_time;
            current_index++;
            // The wrap adds anim_wait_time on top of the frame interval, so the last frame stays
            // up for one interval plus the wait.
            if (current_index >= sprite_number)
            {
                current_index = 0;
                current_time += anim_wait_time;
            }
        }
        current_time -= Time.deltaTime;
    }

    void SetSprite()
    {
        if (atlas_object != null && image != null)
        {
            //动做的命名格式为ui_forge_gou1.jpg 
            string indexStr = string.Empty;
            if (!string.IsNullOrEmpty(sprite_name))
            {
                indexStr += sprite_name;
            }
            if (sprite_name_length == 0)
            {
                indexStr += current_index;
            }
            else
            {
                // With sprite_name_length 3 and index 7, the key is the name plus "007"; a length
                // of 0 gives a plain "7".
                indexStr += string.Format("{0:D" + sprite_name_length + "}", current_index);
            }
            Sprite sprite = atlas_object.GetSprite(indexStr);
            image.sprite = sprite;
            // Resizes the rect to each sprite's own size, so frames of different sizes change the
            // Image's layout size.
            image.SetNativeSize();
        }
    }
}
