/*
 * On start, adds an event at the end of the clip that calls OnEvent, which runs the one registered
 * action.
 */
using UnityEngine;

public class AnimationCallBack : MonoBehaviour
{
	System.Action action;

	AnimationEvent evt = new AnimationEvent ();

	void Start ()
	{
		
		AnimationClip clip = gameObject.GetComponent<Animation> ().GetClip ("fx_laser_gathering_02");
		evt.time = clip.length;

		evt.functionName = "OnEvent";
		// Clips are shared assets, so an identical event is skipped to keep OnEvent from firing
		// twice.
		foreach (AnimationEvent existing in clip.events)
			if (existing.functionName == evt.functionName && existing.time == evt.time)
				return;
		clip.AddEvent (evt);
	}
	//直接给方法的

	public void RegisterListener (System.Action act)
	{
		action = act;
	}


	void OnEvent ()
	{
		action ();
	}
}
