using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

/// <summary>
/// 监听按下和抬起
/// </summary>
public class PointerDownAndUp : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{

	public UnityEvent onPointerDown = new UnityEvent ();
	public UnityEvent onPointerUp = new UnityEvent ();

	// Use this for initialization
	void Start()
    {
		
	}
	
	// Update is called once per frame
	void Update()
    {
		
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		// The field initializers keep these non-null unless code assigns null.
		if(onPointerDown != null)
		{
			onPointerDown.Invoke ();
		}
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if(onPointerUp != null)
		{
			onPointerUp.Invoke ();
		}
	}
}
