/*
 * Each frame, while a target is set, moves endPoint onto the target and turns startPoint to face
 * it.
 */
using UnityEngine;
using Game.Battle;

public class LaserEndBehaviour : MonoBehaviour
{
	private Transform mTarget;
	public Transform startPoint;
	public Transform endPoint;
	
	public void SetTarget(Transform target)
	{
		this.mTarget = target;
	}
	private void Update()
	{
		if (mTarget != null)
		{
			endPoint.position = mTarget.position;
			startPoint.LookAt(mTarget);
		}
	}
}
