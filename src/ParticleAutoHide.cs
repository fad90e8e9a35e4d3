/*
 * Each frame, deactivates its GameObject once every ParticleSystem found under it at Start has
 * stopped. If none was found, it deactivates on the first Update.
 */
using UnityEngine;

public class ParticleAutoHide : MonoBehaviour
{
    private ParticleSystem[] particleSystems;

    void Start()
    {
        particleSystems = GetComponentsInChildren<ParticleSystem> ();
    }
	
    void Update ()
    {
        var autochange = true;
        for (var i = 0; i < particleSystems.Length; ++i) 
        {
            if (!particleSystems[i].isStopped) 
            {
                autochange = false;
                break;
            }
        }
        if (autochange) 
        {
            gameObject.SetActive(false);
        }
    }
}
