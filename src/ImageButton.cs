/*
 * Swaps the Image's sprite to clickedSprite while the pointer is held down and restores it on
 * release, using down and up handlers added to the shared EventTriggerListener.
 */
using Game.Event;
using UnityEngine;
using UnityEngine.UI;


[RequireComponent(typeof(Image))]
public class ImageButton : MonoBehaviour
{
    private Image mImage;
    private Sprite originalSprite;
    public Sprite clickedSprite;

    void Awake()
    {
        mImage = GetComponent<Image>();
        // The sprite is captured once in Awake, so a sprite assigned to the Image later is lost
        // after the first release.
        originalSprite = mImage.sprite;
        EventTriggerListener.Get(gameObject).onDown += OnPointDown;
        EventTriggerListener.Get(gameObject).onUp += OnPointUp;
    }

    private void OnPointDown(UnityEngine.EventSystems.PointerEventData eventData)
    {
        mImage.sprite = clickedSprite;
    }
    private void OnPointUp(UnityEngine.EventSystems.PointerEventData eventData)
    {
        mImage.sprite = originalSprite;
    }
}
