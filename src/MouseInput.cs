/*
 * Caps the frame rate at 30 and, on a left click, moves this object to the clicked world point.
 */
using UnityEngine;

public class MouseInput : MonoBehaviour
{
    public float speed = 10.0f;
  
    private Vector3 _target = Vector3.zero;

    void Start()
    {
        Application.targetFrameRate = 30;
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Vector3 temp = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // The height is forced to 0, keeping only the clicked x and z.
            this.transform.position = new Vector3(temp.x, 0, temp.z);
        }
    }
}
