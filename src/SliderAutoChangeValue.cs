/*
 * Moves a Slider's value back and forth between a low and a high end at value_change_speed units
 * per second. Start clamps the range into 0 to 1 and swaps the ends if reversed; Update steps the
 * value and, on reaching the current target, reverses and has GetTargetValue draw a new target
 * with a random offset.
 */
using UnityEngine;
using UnityEngine.UI;

public class SliderAutoChangeValue : MonoBehaviour {

    private Slider slider;

    [SerializeField]
    private float min_value = 0;
    [SerializeField]
    private float min_value_offset = 0;

    [SerializeField]
    private float max_value = 1;
    [SerializeField]
    private float max_value_offset = 0;

    [SerializeField]
    private float value_change_speed = 1;
    /// <summary>
    /// Current position, kept here rather than read back from the Slider, so it still advances when
    /// no Slider exists.
    /// </summary>
    private float value;
    private float target_value;
    private bool move_to_max = true;
	
    // Use this for initialization
	void Start () {
        slider = this.GetComponent<Slider>();

        if (min_value<0)
        {
            min_value = 0;
        } 
        if(max_value>1)
        {
            max_value = 1;
        }
        if(min_value>max_value)
        {
            float temp = min_value;
            min_value = max_value;
            max_value = temp;
        }

        value = min_value;
          move_to_max = true;

           GetTargetValue();

        ChangeValue();
    }
	
	// Update is called once per frame
	void Update () {
        float addValue = Time.deltaTime * value_change_speed;
        if(move_to_max)
        {
            // The value may overshoot the target by up to one frame's step before the direction
            // flips.
            value+=addValue;
            if(value>=target_value)
            {
                move_to_max = false;
                GetTargetValue();
            }
        }
        else
        {
            value-=addValue;
            if(value<=target_value)
            {
                move_to_max = true;
                GetTargetValue();
            }
        }
        ChangeValue();
    }

    void GetTargetValue()
    {
        if (move_to_max)
        {
             // Random.Range(-offset, offset) picks a float in that span: max 0.8 with offset 0.1
             // gives a target between 0.7 and 0.9, then capped at 1.
             target_value = max_value + Random.Range(max_value_offset*-1,max_value_offset);
            if(target_value>1)
            {
                target_value = 1;
            }
        }
        else
        {
             // A low target below 0 is raised to 0.
             target_value = min_value + Random.Range(min_value_offset * -1, min_value_offset);
            if(target_value<0)
            {
                target_value = 0;
            }
        }
    }
    void ChangeValue()
    {
        if(slider!=null)
        {
            slider.value = value;
        }
    }
}
