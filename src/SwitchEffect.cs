/*
 * Plays a fade-in transition on a mesh. After enabling, Update waits until a MeshRenderer with a
 * material exists, then saves the original shader, switches every material to switchShader and
 * places a pooled effect below the object. Each LateUpdate raises _InvFade by FadeSpeed per second
 * and lifts the effect by FXSpeed. With the defaults, 0.45 reaches 0.689 after (0.689 - 0.45) /
 * 0.1 = 2.39 seconds. Stop then restores the shaders, returns the effect, disables the component
 * and calls EndAction. Disabling early also goes through Stop.
 */
using UnityEngine;
using System;

public class SwitchEffect : MonoBehaviour
{
    public MeshRenderer render;
    public Action EndAction { get; set; }
    GameObject fx;
    public Shader switchShader;
    public Shader originalShader;
    public float FXSpeed = 0.06f;
    public float FadeSpeed = 0.1f;
    public float StartFade = 0.45f;
    public float EndFade = 0.689f;
    public float StartFxY = -3f;
    /// <summary>
    /// Current _InvFade value, starting from StartFade.
    /// </summary>
    float fade;
    int count;
    SwitchState state;
    /// <summary>
    /// Always set to 1 and written to each material as _MobileP.
    /// </summary>
    int mobile;
    enum SwitchState
    {
        SwitchState_Wait,
        SwitchState_Change,
        SwitchState_End
    }

    void OnEnable()
    {
        state = SwitchState.SwitchState_Wait;
    }

    void Update()
    {
        if (state == SwitchState.SwitchState_Wait)
        {
            if (render == null)
            {
                render = GetComponent<MeshRenderer>();
            }
            if (render != null && render.material != null)
            {
                // The shader is taken from the first material only, but Stop puts it back on all
                // of them.
                originalShader = render.material.shader;
                WaitInit();
                state = SwitchState.SwitchState_Change;
            }
        }
    }

    void WaitInit()
    {
        mobile = 1;
        // Overrides any inspector value, so the effect always starts at y -20, offset 0.5 in z.
        StartFxY = -20f;
        for (int i = 0; i < render.materials.Length; i++)
        {
            render.materials[i].shader = switchShader;
            render.materials[i].SetInt("_MobileP", mobile);
        }
        fade = StartFade;
        render.material.SetFloat("_InvFade", fade);
        if (fx == null)
        {
            fx = Summoner.AssetManager.LoadGameObjectPooledSync("FX_skill_qiehuan_01");
        }
        if (fx != null)
        {
            fx.transform.position = new Vector3(transform.position.x, StartFxY, transform.position.z + 0.5f);
        }
        // Uses the UI layer while the transition runs; OnDisable sets Default.
        gameObject.layer = LayerMask.NameToLayer("UI");
    }

    public void Stop()
    {
        StopCoroutine("WaitInit");

        if (fx != null)
        {
            // Restores the name the effect was loaded under before handing it to DeleteAsset.
            fx.name = "FX_skill_qiehuan_01";
            Summoner.AssetManager.DeleteAsset(fx);
            fx = null;
        }
        if (render != null)
        {
            if (originalShader != null)
            {
                for (int i = 0; i < render.materials.Length; i++)
                {
                    render.materials[i].shader = originalShader;
                }                
            }
            // The first material gets a neutral 0.5 grey tint.
            render.material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 0.5f));
        }
        // Disabling triggers OnDisable, which skips Stop once the state is End, so EndAction runs
        // once.
        state = SwitchState.SwitchState_End;
        enabled = false;
        if (EndAction != null)
        {
            EndAction();
        }
    }

    void OnDisable()
    {
        if (state != SwitchState.SwitchState_End)
        {
            Stop();
        }
        gameObject.layer = LayerMask.NameToLayer("Default");
    }

    private void LateUpdate()
    {
        if (state == SwitchState.SwitchState_Change)
        {
            // Stop disables the component, and OnDisable sets the Default layer; the next line
            // then puts the object back on UI.
            if (fade >= EndFade)
            {
                Stop();
                gameObject.layer = LayerMask.NameToLayer("UI");
            }
            else
            {
                fade += Time.deltaTime * FadeSpeed;
                if (render != null)
                {
                    for (int i = 0; i < render.materials.Length; i++)
                    {
                        // Switches back any material whose shader was changed during the fade.
                        if (render.materials[i].shader != switchShader)
                        {
                            render.materials[i].shader = switchShader;
                            render.materials[i].SetInt("_MobileP", mobile);
                        }
                        render.materials[i].SetFloat("_InvFade", fade);
                    }
                }
                if (fx != null)
                {
                    // The effect rises FXSpeed units per second, 0.06 by default.
                    fx.transform.position += Vector3.up * Time.deltaTime * FXSpeed;
                }
            }
        }
    }
}
