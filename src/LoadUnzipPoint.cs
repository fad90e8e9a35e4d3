/*
 * Swaps its GameObject's Image between two sprites: SetSprites stores a normal and a selected
 * sprite, and SetState shows one of them.
 */
using UnityEngine;
using UnityEngine.UI;
public class LoadUnzipPoint : MonoBehaviour
{

	private Sprite normal_sprite_name;
	private Sprite select_sprite_name;
	private Image image;
	void Awake()
	{
		image = gameObject.GetComponent<Image>();
	}
	void Start()
	{
	}

	void Update()
	{

	}

	public void SetSprites(Sprite normal,Sprite select)
	{
		normal_sprite_name = normal;
		select_sprite_name = select;
	}

	public void SetState(bool select)
	{
		// Does nothing when Awake found no Image on this object.
		if (image != null)
		{
			if (select)
			{
				image.sprite = select_sprite_name;
			}
			else
			{
				image.sprite = normal_sprite_name;
			}
		}
	}
}
