using UnityEngine;

public class TrailUI : MonoBehaviour
{
    TrailRenderer renderer;
    public int orderInLayer;
    // Use this for initialization
    void Start()
    {
        // Puts the trail on the "UI" sorting layer at orderInLayer; this is applied once, so later
        // changes to orderInLayer have no effect.
        renderer = GetComponent<TrailRenderer>();
        renderer.sortingLayerName = "UI";
        renderer.sortingOrder = orderInLayer;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
