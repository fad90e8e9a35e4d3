using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class MaterialColorAlpha : MonoBehaviour
{
    public Color color;

    private MaskableGraphic tweenColor;

    // Use this for initialization
    void Start()
    {
        tweenColor = GetComponent<MaskableGraphic>();
        // The material is copied so setting _Color affects only this graphic, not others sharing
        // the material.
        tweenColor.material = Instantiate(tweenColor.material);
    }

    // Update is called once per frame
    void Update()
    {

    }

    void LateUpdate()
    {
        // _Color is written every frame, in edit mode too, so it overrides other changes to that
        // property.
        tweenColor.material.SetColor("_Color", color);
    }
}
