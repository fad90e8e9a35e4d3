/*
 * Shows two render textures in a split view: a left mask image over a right image, with a slanted
 * divider line. SetAirWarType picks the layout and must come before MoveRawImage. MoveRawImage
 * starts a slide for types 2, 3 and 4. The slide advances only through OnUpdate, which the owner
 * must call each frame, and stops at CloseMove.
 */
using Game.UI;
using UnityEngine;
using UnityEngine.UI;


public class BattleAirWarUI : UIBase<BattleAirWarUI>
{
    private CustomRawImage left_custom_raw_image;
    private RawImage right_custom_raw_image;
    private GameObject mid_line_image;
    private int war_type;
    private Vector2 canvas_size = Vector2.zero;
    private float move_percent;
    private bool move_image;
    private float wait_time;


    public override string ComponentName
    {
        get
        {
            return "BattleAirWar_UI";
        }
    }
    public override EnumUIType ComponentType
    {
        get
        {
            return EnumUIType.AirWar;
        }
    }
    protected override string ComponentPath
    {
        get
        {
            return "BattleAirWar_UI";
        }
    }
    protected override void OnLoad()
    {
        left_custom_raw_image = GetUIObject("Canvas/LeftMask").GetComponent<CustomRawImage>();
        right_custom_raw_image = GetUIObject("Canvas/RightMask").GetComponent<RawImage>();
        mid_line_image = GetUIObject("Canvas/MidLineImage");
    }
    protected override void OnUnLoad()
    {
        base.OnUnLoad();
        left_custom_raw_image = null;
        right_custom_raw_image = null;
        mid_line_image = null;
    }

    public void SetAirWarType(int war_type,RenderTexture left_texture,RenderTexture right_texture,Vector2 canvas_pixel)
    {
        move_image = false;
        this.war_type = war_type;
        canvas_size = canvas_pixel;
        left_custom_raw_image.texture = left_texture;
        // A null right texture keeps whatever texture the right image already had.
        if (right_texture != null)
        {
            right_custom_raw_image.texture = right_texture;
        }
        switch (war_type)
        {
            // Type 1 shows the left texture across the whole view with no divider. Every other
            // type fills half at a 20-degree slant, matching the line's -20 rotation.
            case 1:
                left_custom_raw_image.FillAmount = 1f;
                mid_line_image.SetActive(false);
                break;
            default:
                left_custom_raw_image.FillAmount = 0.5f;
                left_custom_raw_image.Degrees = 20f;
                mid_line_image.SetActive(true);
                mid_line_image.transform.localPosition = Vector3.zero;
                mid_line_image.transform.eulerAngles = new Vector3(0, 0, -20);
                break;
        }
    }

    public void MoveRawImage()
    {
        switch (war_type)
        {
            case 2:
            case 4:
                move_percent = -0.2f;
                move_image = true;
                wait_time = 0f;
                break;
            case 3:
                move_percent = 0.2f;
                move_image = true;
                wait_time = 0f;
                break;
        }
    }

    public void CloseMove()
    {
        move_image = false;
    }

    public void OnUpdate(float delta_time)
    {
        if (move_image)
        {
            // The first second after MoveRawImage only counts time. After that, with move_percent
            // -0.2, a delta of 0.016 lowers the fill by 0.0032 and shifts the line by 0.0032 of
            // the canvas width, about 3.5 pixels on a 1080-wide canvas. Nothing here stops either
            // one before CloseMove.
            if (wait_time >= 1f)
            {
                float tt = move_percent * delta_time;
                left_custom_raw_image.FillAmount += tt;

                Vector3 pos = mid_line_image.transform.localPosition;
                pos.x += canvas_size.x * tt;
                mid_line_image.transform.localPosition = pos;
            }
            wait_time += delta_time;
        }
    }

    public void Clear()
    {
        // Drops the texture references only. The render textures themselves are not released here.
        left_custom_raw_image.texture = null;
        right_custom_raw_image.texture = null;
    }
}
