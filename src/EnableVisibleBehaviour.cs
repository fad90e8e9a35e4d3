/*
 * Shows target only while this component is enabled and its renderer is visible to a camera; each
 * callback updates one flag and re-evaluates, deactivating target otherwise.
 */
using UnityEngine;

public class EnableVisibleBehaviour : MonoBehaviour {

	public GameObject target;

	bool isVisible = false;
	bool isEnable = false;
	public EnableVisibleBehaviour(){

	}

	void Awake(){
	}
		
	void OnEnable()
	{
		isEnable = true;
		ActiveTarget ();
	}

	void OnDisable()
	{
		isEnable = false;
		ActiveTarget ();
	}

	void OnBecameVisible()
	{
		isVisible = true;
		ActiveTarget ();
	}

	void OnBecameInvisible()
	{
		isVisible = false;
		ActiveTarget ();
	}

	void ActiveTarget()
	{
		if (isVisible && isEnable) {
			if (target != null)
				target.SetActive (true);
		} else {
			if (target != null)
				target.SetActive (false);
		}
	}
}
