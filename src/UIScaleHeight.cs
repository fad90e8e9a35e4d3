/*
 * At Start, shrinks a RectTransform once on screens wider than the 2208:1242 reference (about
 * 1.778), scaling x and y by reference aspect over device aspect. For example, a 2436x1125 screen
 * (about 2.165) gives a scale near 0.821. When moveUp is set, the element also rises by (device -
 * reference aspect) * 100, about 38.8 units in that example.
 */
using UnityEngine;

public class UIScaleHeight : MonoBehaviour
{
    Vector3 origScale;
    RectTransform rect;
    Vector2 origPos;

    public bool moveUp;
    // Use this for initialization
    void Start()
    {
        rect = GetComponent<RectTransform>();
        origScale = rect.localScale;
        origPos = rect.anchoredPosition;
        Fit();
    }

    void Fit()
    {
        float maxWidth = 2208f;
        float maxheight = 1242f;
        float scaleF = maxWidth / maxheight; // platform w/h
        float scaleS = Screen.width / (float)Screen.height;//设备 w/h
        if(scaleS>scaleF)
        {
            float scale = scaleF / scaleS;
            Vector3 scaleV = new Vector3(origScale.x * scale, origScale.y * scale, origScale.z);
            if (rect.localScale != scaleV)
            {
                rect.localScale = scaleV;
            }
            scale = (scaleS - scaleF) * 100;
            
            if(moveUp)
                rect.anchoredPosition = new Vector2(origPos.x,origPos.y+scale);
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
}
