/*
 * Counts time since Awake and gives a size that grows linearly from a start value to an end value
 * over a duration. Awake copies the inspector values into working fields, which the setters can
 * then override.
 */
using UnityEngine;

public class HitEffectBehaviour : MonoBehaviour
{
    public float Duration;

    private float current;

    public float StartSize;
    public float EndSize;
    private float useDuration;
    private float useStartSize;
    private float useEndSize;


    void Start()
    {
    }

    void Awake()
    {
        current = 0f;

        useDuration = Duration;
        useStartSize = StartSize;
        useEndSize = EndSize;
    }

    void Update()
    {
        current += TimeManager.DeltaTime;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, StartSize);
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, EndSize);
    }

    public float currentScale()
    {
        // E.g. start 1, end 3, duration 2, at 1 second gives 2; the clamp holds it at the end size
        // after the duration.
        var value = useStartSize + (useEndSize - useStartSize) * current / useDuration;
        return Mathf.Clamp(value, useStartSize, useEndSize);
    }

    public float currentTime()
    {
        // Clamped against the inspector Duration, not the value set by SetUseDuration.
        return Mathf.Clamp(current, 0, Duration);
    }


    public void SetUseStartSize(float v)
    {
        useStartSize = v;
    }

    public void SetUseEndSize(float v)
    {
        useEndSize = v;
    }

    public void SetUseDuration(float v)
    {
        useDuration = v;
    }
}
