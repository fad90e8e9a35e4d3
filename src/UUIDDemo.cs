using UnityEngine;

public class UUIDDemo : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
        // Logged at error level, so the identifier stands out in the log.
        Debug.LogError(DeviceInfoBinding.GetSystemUUID());
    }

    // Update is called once per frame
    void Update () {
	
	}
}
