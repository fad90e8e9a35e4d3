/*
 * At Start, enlarges a RectTransform once on screens narrower than the 2208:1242 reference,
 * scaling x and y by reference aspect over device aspect. For example, a 4:3 screen (1.333) gives
 * 1.778 / 1.333, about 1.333.
 */
using UnityEngine;

public class UIScaleWidth : MonoBehaviour
{
    Vector3 origScale;
    RectTransform rect;
    // Use this for initialization
    void Start()
    {
        rect = GetComponent<RectTransform>();
        origScale = rect.localScale;
        Fit();
    }

    void Fit()
    {
        float maxWidth = 2208f;
        float maxheight = 1242f;
        float scaleF = maxWidth / maxheight; // platform w/h
        float scaleS = Screen.width / (float)Screen.height;//设备 w/h
        if (scaleS < scaleF)
        {
            float scale = scaleF / scaleS;
            Vector3 scaleV = new Vector3(origScale.x * scale, origScale.y * scale, origScale.z);
            rect.localScale = scaleV;
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
}
