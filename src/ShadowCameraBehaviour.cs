using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class ShadowCameraBehaviour : MonoBehaviour
{
    public Shader shader;

    public Camera cam;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Applied every frame. Each object is drawn with the replacement subshader whose "Queue"
        // tag matches its own shader's tag; objects with no match are not drawn.
        cam.SetReplacementShader(shader, "Queue");
        
    }
}
