/*
 * Draws a fixed 300x100 box near the top-left of the screen containing two instruction labels in
 * the assigned style, rebuilt on every OnGUI call.
 */
using UnityEngine;

/// <summary>
/// Example UI controls 
/// </summary>
public class bl_ExampleUI : MonoBehaviour {
  

    public GUIStyle Style;

    void OnGUI()
    {
        GUILayout.BeginArea(new Rect(10, 0, 300, 100), string.Empty, "box");
        GUILayout.Space(5);
        GUILayout.Label("  - click spheres to see the <color=orange>example</color>", Style);
        GUILayout.Space(20);
        GUILayout.Label("  - hold down the left click \n    to rotate with the mouse.", Style);
        GUILayout.EndArea();
    }
}
