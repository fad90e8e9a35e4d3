/*
 * Cycles a bomb object. It starts hidden, appears after a random delay at a random uniform scale,
 * and hides again once duration seconds have passed, then the cycle repeats. Nothing runs if no
 * bomb is assigned.
 */
using UnityEngine;
using System.Collections;

public class BombRandom : MonoBehaviour
{
    public GameObject bomb;
    public float duration = 2f;
    public float minInternal = 1f;
    public float maxInternal = 10f;
    public float minSize = 0.5f;
    public float maxSize = 2f;

    private bool active = false;
    private float _timeTill = 0;
	
    // Start is called before the first frame update
    void Start()
    {
        // Without a bomb, no cycle starts and active stays false.
        if(bomb!=null)
        {
            bomb.SetActive(false);
            active = false;
            StartCoroutine(RandomTimeToActive());
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(active)
        {
            _timeTill += Time.deltaTime;
            if(_timeTill >= duration)
            {
                active = false;
                _timeTill = 0;
                bomb.SetActive(false);
                StartCoroutine(RandomTimeToActive());
            }
        }
    }

    IEnumerator RandomTimeToActive()
    {
        var time = UnityEngine.Random.Range(minInternal, maxInternal);
        var size = UnityEngine.Random.Range(minSize, maxSize);
        // Delay and size are chosen before waiting. For example, a delay of 4.2 and a size of 1.5
        // show a (1.5,1.5,1.5) bomb after 4.2 seconds.
        yield return new WaitForSeconds(time);
        bomb.SetActive(true);
        bomb.transform.localScale = new Vector3(size, size, size);
        active = true;
    }
}
