using UnityEngine;

/// <summary>
/// Sits on an animated UI object and tells the screen when its legacy Animation reaches the middle
/// mark or the end. The clips call PlayAnimationMiddle / PlayAnimationComplete as animation
/// events; a run that ends without the end event still reports its end once, when the Animation
/// stops playing. The callbacks get this GameObject.
/// </summary>
public class AnimationCallUI : MonoBehaviour
{
    public delegate void OnItemPlayAnimationComplete(GameObject go);

    public OnItemPlayAnimationComplete onItemPlayAnimationComplete;
    public OnItemPlayAnimationComplete onItemPlayAnimationMiddle;

    private Animation anim;
    private bool wasPlaying;
    private bool completeSent;

    /// <summary>
    /// Animation event at the middle mark of a clip.
    /// </summary>
    public void PlayAnimationMiddle()
    {
        if (onItemPlayAnimationMiddle != null)
        {
            onItemPlayAnimationMiddle(gameObject);
        }
    }

    /// <summary>
    /// Animation event at the end of a clip.
    /// </summary>
    public void PlayAnimationComplete()
    {
        completeSent = true;
        if (onItemPlayAnimationComplete != null)
        {
            onItemPlayAnimationComplete(gameObject);
        }
    }

    private void Update()
    {
        if (anim == null)
        {
            anim = GetComponent<Animation>();
            if (anim == null)
            {
                return;
            }
        }
        bool playing = anim.isPlaying;
        if (playing && !wasPlaying)
        {
            completeSent = false;
        }
        else if (!playing && wasPlaying && !completeSent)
        {
            PlayAnimationComplete();
        }
        wasPlaying = playing;
    }
}
