using UnityEngine;

public class FlameAnimate : MonoBehaviour {

    public float delta_scale;
    public float time;

    // Update is called once per frame
    void Update () {
        // The Y scale ping-pongs between 1 and 1 + delta_scale; `time` sets how fast.
        this.transform.localScale = new Vector3(2f, 1 + Mathf.PingPong(Time.time * time, delta_scale), 1f);
    }
}
