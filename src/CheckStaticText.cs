/*
 * Editor-time text audit: ticking IsCheckStart makes the next Update log the id, font name, size
 * and text of every TextController under this object, inactive ones included, or note that one has
 * no Text component.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class CheckStaticText : MonoBehaviour {

    public bool     IsCheckStart;

    // Update is called once per frame
    public void Update()
    {
        if (IsCheckStart)
        {
            // Cleared before the scan so that each tick of the flag produces a single pass, not a
            // log every frame.
            IsCheckStart = false;
            foreach (var item in transform.GetComponentsInChildren<TextController>(true))
            {
                var Ttext = item.GetComponent<Text>();
                if (Ttext != null)
                {
                    Debug.LogFormat("id={0},font={1},size={2},text={3}", item.text_id, 
                        Ttext.font == null ? "无" : Ttext.font.name, 
                        Ttext.fontSize, Ttext.text); 
                }
                else
                {
                    Debug.LogFormat("{0}上没有Text控件", item.text_id);
                }
            }
        }
    }
}
