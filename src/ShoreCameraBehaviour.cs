using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class ShoreCameraBehaviour : MonoBehaviour
{
    public Shader shader;

    public Camera cam;

    // Use this for initialization
    IEnumerator Start()
    {
        // Renders by "RenderType" replacement, then after the yielded wait drops the target
        // texture and destroys this whole object. It is one-shot.
        cam.SetReplacementShader(shader, "RenderType");
        yield return StaticCoroutine.WaitForSecond(1);
        cam.targetTexture = null;
        Destroy(gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
