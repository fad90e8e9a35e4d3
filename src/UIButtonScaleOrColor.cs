/*
 * Gives a pressed look while the pointer is held. Pointer down applies toScale and/or toColor to
 * game, and pointer up restores fromScale and/or fromColor. Setting noClickable to false disables
 * both.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class UIButtonScaleOrColor : MonoBehaviour,IPointerDownHandler,IPointerUpHandler {

	public Transform game;
	public Vector3 fromScale = Vector3.one, toScale =Vector3.one;
	public Color fromColor = Color.white,toColor = Color.white;
	public bool isScale;
	public bool isColor;
	public float duration;
	private Image image;

	public bool noClickable = true;

	// Use this for initialization
	void Start () 
	{
		if(isColor)
		{
			// For colour mode the Image's own colour replaces the inspector's fromColor, so
			// release restores the original tint.
			image = game.GetComponent<Image>();

			if(image != null)
			{
				this.fromColor = image.color;
			}
		}
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if(noClickable == false)return;

		if(isScale)
		{
			game.localScale = toScale;
		}
		// image stays null if isColor was off at Start or game has no Image, and then colour
		// changes are skipped.
		if(isColor && image)
		{
			image.color = toColor;
		}
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if(noClickable == false)return;

		if(isScale)
		{
			game.localScale = fromScale;
		}
		if(isColor && image)
		{
			image.color = fromColor;
		}
	}
}
