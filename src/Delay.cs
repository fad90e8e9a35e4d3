/*
 * Hides its GameObject on Start and shows it again delayTime seconds later through Invoke.
 */
using UnityEngine;
using Game.Config;
using Game.Battle;
using UnityEngine.SceneManagement;

public class Delay : MonoBehaviour
{
	public float delayTime = 1f;

	private void Start()
	{
		gameObject.SetActive(false);
		Invoke("DelayFunc", delayTime);
	}

	private void DelayFunc()
	{
		gameObject.SetActive(true);
	}
}
