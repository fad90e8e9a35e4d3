/*
 * A loading screen that cycles through a list of preload entries. For each entry it shows a role
 * image, cv and name sprites, a star count and translated info text, with one page dot per entry
 * and left and right arrows to step through them. Update runs the loop: ChangeRole applies the
 * next entry and plays "start", Start lasts one second, Wait counts down the entry's own time,
 * then "end" plays and End waits for it to stop before returning to ChangeRole. SetConfig must run
 * before the first Update, because the initial ChangeRole state indexes the entry list at once.
 * Separately, UpdateGame events drive the progress bar, the percent text and the tip texts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using DG.Tweening;
using Game.Config;
using Game.Event;
using Game.UI;

public class LoadUnzipUI : MonoBehaviour
{
    /// <summary>
    /// Phases of the loop in Update; ChangeRole is the entry point, because SetRoleInfo applies an
    /// entry and then moves to Start.
    /// </summary>
    private enum AnimationState
    {
        /// <summary>
        /// 开始
        /// </summary>
        AnimationState_Start = 0,
        /// <summary>
        /// 停留
        /// </summary>
        AnimationState_Wait = 1,
        /// <summary>
        /// 结束
        /// </summary>
        AnimationState_End = 2,
        /// <summary>
        /// 图片改变
        /// </summary>
        AnimationState_ChangeRole = 3
    }

    /// <summary>
    /// Starting in ChangeRole makes the first Update show entry 0, so pre_load_configs has to be
    /// filled by then.
    /// </summary>
    private AnimationState current_state = AnimationState.AnimationState_ChangeRole;
    /// <summary>
    /// Role pictures are loaded one at a time from this Resources folder, with shipPicture appended
    /// to the path.
    /// </summary>
    private string role_pic_path = "Loading/LoadingRole/";
    /// <summary>
    /// Every sprite under this path is loaded in SetConfig and keyed by sprite name; the dots, cv
    /// images and name images all come from it.
    /// </summary>
    private string name_pic_path = "Loading/LoadingUnzip";
    private List<PreLoadConfig> pre_load_configs = new List<PreLoadConfig>();
    /// <summary>
    /// Cache of loaded role sprites keyed by shipPicture, so each picture is loaded once; OnDestroy
    /// unloads them.
    /// </summary>
    private Dictionary<string, Sprite> role_sprites = new Dictionary<string, Sprite>();
    private Dictionary<string, Sprite> atlas_sprites = new Dictionary<string, Sprite>();
    private List<LoadUnzipPoint> points = new List<LoadUnzipPoint>();

    /// <summary>
    /// Index shared by pre_load_configs and points; last_index keeps the previous one so its dot
    /// can be switched off.
    /// </summary>
    private int current_index;
    private int last_index;
    /// <summary>
    /// Seconds left in the Wait phase, taken from the entry's time in milliseconds; an arrow click
    /// sets it to zero.
    /// </summary>
    private float wait_time;
    private float start_time;
    private Animation bg_animation_object;
    private Animation animation_object;
    private Image role_image;
    private Image cv_image;
    private Image name_image;
    private Text info_text;
    private Transform point_parent;
    private GameObject point_prefab;
    private List<GameObject> stars = new List<GameObject>();
    private GameObject slide_obj;
    private Image loading_percent_image;
    private Text percent_text;
    private Text tips_text;
    /// <summary>
    /// Step added to current_index at the next change: the arrows set -1 or +1, and SetRoleInfo
    /// resets it to 1 so the loop moves forward on its own.
    /// </summary>
    private int next_change;
    private Text no_slide_tips_text;
    /// <summary>
    /// Translation key for no_slide_tips_text; each progress event redraws that text with the
    /// current percent.
    /// </summary>
    private int tips_info_key;

    private void Awake()
    {
        // The arrow objects get Button components added here, and those buttons feed OnClickScene
        // with a direction.
        var left_obj = transform.Find("arrowLeft").gameObject;
        var left_arrow = left_obj.AddComponent<Button>();
        left_arrow.onClick.AddListener(OnClickLeftScene);
        var right_obj = transform.Find("arrowRight").gameObject;
        var right_arrow = right_obj.AddComponent<Button>();
        right_arrow.onClick.AddListener(OnClickRightScene);


        var bg_animation = transform.Find("BG").gameObject;
        bg_animation_object = bg_animation.GetComponent<Animation>();
        animation_object = transform.Find("Ani").GetComponent<Animation>();
        role_image = transform.Find("Ani/Lihui/role").GetComponent<Image>();
        cv_image = transform.Find("Ani/CV/cvimg").GetComponent<Image>();
        name_image = transform.Find("Ani/title/name").GetComponent<Image>();
        // Collects star1 to star6; SetRoleInfo shows the first starPicture of them.
        for (var i = 1; i <= 6; ++i)
        {
            stars.Add(transform.Find("Ani/title/star" + i).gameObject);
        }
        info_text = transform.Find("Ani/title/info").GetComponent<Text>();
        point_parent = transform.Find("point");
        // Child "0" is the template for the dots; it is hidden so that only its clones appear.
        point_prefab = transform.Find("point/0").gameObject;
        point_prefab.SetActive(false);
        slide_obj = transform.Find("Slide").gameObject;
        loading_percent_image = transform.Find("Slide/Loadbg/Loading").GetComponent<Image>();
        percent_text = transform.Find("Slide/Text").GetComponent<Text>();
        tips_text = transform.Find("Slide/txt").GetComponent<Text>();
        no_slide_tips_text = transform.Find("TipsText").GetComponent<Text>();

        // Registers for progress events; OnDestroy removes the same listener.
        EventCenter.Instance.RegisterListener(EnumEventType.UpdateGame, OnGameUpdate);
        InputManager.Instance.RegisterTouchEvent();
        // The slide bar starts hidden, but OnGameUpdate still writes into its image and texts.
        slide_obj.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        switch (current_state)
        {
            case AnimationState.AnimationState_Start:
                {
                    var t = Time.deltaTime;
                    start_time += t;
                    // Time spent in Start adds up from deltaTime and is reset by PlayAniamtion(1),
                    // so the phase lasts about one second.
                    if (start_time >= 1.0f)
                    {
                        current_state = AnimationState.AnimationState_Wait;
                    }
                }
                break;
            case AnimationState.AnimationState_Wait:
                {
                    var t = Time.deltaTime;
                    wait_time -= t;
                    // When the countdown runs out, or an arrow has zeroed it, PlayAniamtion(2)
                    // switches to End, so this branch fires once per cycle.
                    if (wait_time <= 0)
                    {
                        PlayAniamtion(2);
                    }
                }
                break;
            case AnimationState.AnimationState_End:
                {
                    // The next entry is applied only after the "end" clip has finished playing.
                    if (!animation_object.isPlaying)
                    {
                        current_state = AnimationState.AnimationState_ChangeRole;
                    }
                }
                break;
            case AnimationState.AnimationState_ChangeRole:
                {
                    // SetRoleInfo ends in PlayAniamtion(1), which leaves ChangeRole, so it runs
                    // once per cycle.
                    SetRoleInfo();
                }
                break;
        }
    }

    void OnDestroy()
    {
        EventCenter.Instance.UnRegisterListener(EnumEventType.UpdateGame, OnGameUpdate);
        // Releases each cached role sprite before asking Resources to drop everything else unused.
        foreach (var i in role_sprites.Values)
        {
            Resources.UnloadAsset(i);
        }
        Resources.UnloadUnusedAssets();
    }

    public void SetConfig(Dictionary<int, IConfig> configs)
    {
        pre_load_configs.Clear();
        role_sprites.Clear();
        // Entries are added in the order the dictionary enumerates them, and that order sets the
        // display order and the dot order.
        foreach (var i in configs.Keys)
        {
            var v = configs[i] as PreLoadConfig;
            pre_load_configs.Add(v);
        }
        var atlas_list = Resources.LoadAll<Sprite>(name_pic_path);
        foreach (var i in atlas_list)
        {
            // The sheet must contain round_grey and round_light, because the indexer below throws
            // KeyNotFoundException for a missing name.
            atlas_sprites.Add(i.name, i);
        }
        // One dot per entry; grey marks a normal dot and light marks the selected one.
        SetPoints(pre_load_configs.Count, atlas_sprites["round_grey"], atlas_sprites["round_light"]);
        current_index = 0;
        current_state = AnimationState.AnimationState_ChangeRole;
        bg_animation_object.Play("huan");
    }

    /// <summary>
    /// Clones the dot template once per entry under point_parent and keeps the LoadUnzipPoint
    /// scripts in points, in entry order.
    /// </summary>
    private void SetPoints(int number, Sprite normal, Sprite select)
    {
        points.Clear();
        for (var i = 0; i < number; ++i)
        {
            var temp = Instantiate(point_prefab);
            temp.transform.parent = point_parent;
            // Assigning parent keeps world scale, so local scale is reset to one here.
            temp.transform.localScale = Vector3.one;
            temp.SetActive(true);
            var script = temp.AddComponent<LoadUnzipPoint>();
            script.SetSprites(normal, select);
            points.Add(script);
        }
    }

    /// <summary>
    /// 1 plays "start", resets the Start timer and enters Start; 2 plays "end" and enters End.
    /// </summary>
    private void PlayAniamtion(int state)
    {
        string play_name = string.Empty;
        switch (state)
        {
            case 1:
                play_name = "start";
                current_state = AnimationState.AnimationState_Start;
                start_time = 0.0f;
                break;
            case 2:
                play_name = "end";
                current_state = AnimationState.AnimationState_End;
                break;

        }
        animation_object.Play(play_name);
    }

    private void SetRoleInfo()
    {
        // Wraps in both directions: with 5 entries, index 4 plus 1 gives 5, which becomes 0; index
        // 0 minus 1 gives -1, which becomes 4.
        last_index = current_index;
        current_index += next_change;
        if (current_index >= pre_load_configs.Count)
        {
            current_index = 0;
        }
        if (current_index < 0)
        {
            current_index = pre_load_configs.Count - 1;
        }
        var pre_load_config = pre_load_configs[current_index];
        if (!role_sprites.ContainsKey(pre_load_config.shipPicture))
        {
            role_sprites.Add(pre_load_config.shipPicture, Resources.Load<Sprite>(role_pic_path + pre_load_config.shipPicture));
        }
        role_image.sprite = role_sprites[pre_load_config.shipPicture];
        Sprite return_sprite = null;
        // TryGetValue leaves the sprite null when the name is not in the sheet, so a missing cv or
        // name picture shows nothing instead of throwing.
        atlas_sprites.TryGetValue(pre_load_config.cvPicture, out return_sprite);
        cv_image.sprite = return_sprite;
        cv_image.SetNativeSize();
        return_sprite = null;
        atlas_sprites.TryGetValue(pre_load_config.namePicture, out return_sprite);
        name_image.sprite = return_sprite;
        name_image.SetNativeSize();
        // With starPicture 3, star1 to star3 are shown and star4 to star6 are hidden.
        for (var index = 0; index < stars.Count; ++index)
        {
            if (index < pre_load_config.starPicture)
            {
                stars[index].SetActive(true);
            }
            else
            {
                stars[index].SetActive(false);
            }
        }
        var t_config = DataCenter.Instance.GetConfigData<TranslationConfig>(pre_load_config.text);
        if (t_config != null)
        {
            t_config.SetText(info_text);
        }
        SetPointState();
        // Converts milliseconds to seconds, so a time of 3000 waits for 3.0 seconds.
        wait_time = pre_load_config.time * 0.001f;
        PlayAniamtion(1);
        next_change = 1;
    }

    /// <summary>
    /// On the first call both indices are 0, so dot 0 is switched off and then back on.
    /// </summary>
    private void SetPointState()
    {
        points[last_index].SetState(false);
        points[current_index].SetState(true);
    }

    private void OnClickLeftScene()
    {
        OnClickScene(-1);
    }

    private void OnClickRightScene()
    {
        OnClickScene(1);
    }

    /// <summary>
    /// The direction is kept for the next change. During Wait the countdown is zeroed so the "end"
    /// clip starts on the next Update; in any other phase the step waits for the current cycle to
    /// finish.
    /// </summary>
    private void OnClickScene(int direct)
    {
        next_change = direct;
        if (current_state == AnimationState.AnimationState_Wait)
        {
            wait_time = 0.0f;
        }
    }

    /// <summary>
    /// Progress is in the range 0 to 1. The percent is formatted with two decimals, so 0.4567
    /// becomes "45.67", and the same argument array also fills the bottom tip through SetTipsParam.
    /// </summary>
    private void OnGameUpdate(GameEvent mEvent)
    {
        var update_msg = mEvent.Param as UpdateMessage;
        if (loading_percent_image != null)
        {
            loading_percent_image.fillAmount = update_msg.Progress;
        }
        object[] param;
        param = new string[] { (update_msg.Progress * 100).ToString("f2") };
        var t_config_1 = DataCenter.Instance.GetConfigData<TranslationConfig>(78807);
        if (t_config_1 != null)
        {
            t_config_1.SetText(percent_text, param);
        }
        var t_config_2 = DataCenter.Instance.GetConfigData<TranslationConfig>(78808);
        if (t_config_2 != null)
        {
            t_config_2.SetText(tips_text, update_msg.Message);
        }
        SetTipsParam(param);
    }

    /// <summary>
    /// Redraws the bottom tip from tips_info_key with the percent argument, if both the key's text
    /// and the label exist.
    /// </summary>
    private void SetTipsParam(object[] param)
    {
        var t_config_1 = DataCenter.Instance.GetConfigData<TranslationConfig>(tips_info_key);
        if (t_config_1 != null && no_slide_tips_text != null)
        {
            t_config_1.SetText(no_slide_tips_text, param);
        }
    }

    /// <summary>
    /// loading中下方tips的id
    /// </summary>
    /// <param name="key">id</param>
    /// <param name="with_param">是否带有参数</param>
    public void SetTipsInfoKey(int key, bool with_param)
    {
        tips_info_key = key;
        if (no_slide_tips_text != null)
        {
            // Without parameters the text is set once here; with parameters it is cleared and then
            // filled by the next progress event.
            if (!with_param)
            {
                var t_config = DataCenter.Instance.GetConfigData<TranslationConfig>(tips_info_key);
                if (t_config != null)
                {
                    t_config.SetText(no_slide_tips_text);
                }
            }
            else
            {
                no_slide_tips_text.text = string.Empty;
            }
        }
    }
}
