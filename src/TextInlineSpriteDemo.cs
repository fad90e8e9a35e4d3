/*
 * Calls SaveTextfor on the assigned manager once at startup.
 */
using UnityEngine;

public class TextInlineSpriteDemo : MonoBehaviour
{

    public InlineSpriteManager lsManager ;

    void Start()
    {
        lsManager.SaveTextfor();
    }

    void Update()
    {

    }
}
