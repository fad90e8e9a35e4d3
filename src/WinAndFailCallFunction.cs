/*
 * A MonoBehaviour with two public parameterless handlers, both with empty bodies.
 */
using UnityEngine;
public class WinAndFailCallFunction : MonoBehaviour {
	public void WinAnimationComplete(){
	}

	public void FailAnimationComplete(){
	}
}
