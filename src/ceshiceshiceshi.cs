using UnityEngine;

/// <summary>
/// Unity serializes these public fields, so they are set in the Inspector.
/// </summary>
public class ceshiceshiceshi : MonoBehaviour
{
    public int startGuide;
    public int Num_ships;
    public int[] aaa;
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }


}
