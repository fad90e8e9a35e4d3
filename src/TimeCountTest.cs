/*
 * Registers four TimeWatcher callbacks that only log. Two use a millisecond delay and two use a
 * time of day taken from the inspector strings. All four are removed when the application quits.
 */
using UnityEngine;
using Summoner;
using System;

public class TimeCountTest : MonoBehaviour {

	public string specificTime = "16:35:00";
	public string dailyTime = "16:40:00";
	// Use this for initialization
	void Start () {
		TimeWatcher.AddWatcher ("test01", 5000, false, OnTest01);
		TimeWatcher.AddWatcher ("test02", 3000, true, OnTest02);
		// Today's date as a short date string, joined with the time string, is parsed back into a
		// DateTime. Both strings therefore have to be readable by the current culture.
		TimeWatcher.AddWatcher ("test03", DateTime.Parse(DateTime.Now.Date.ToShortDateString() + " " + specificTime), false, OnTest03);
		TimeWatcher.AddWatcher ("test04", DateTime.Parse(DateTime.Now.Date.ToShortDateString() + " " + dailyTime), true, OnTest04);
	}

	void OnTest01()
	{
		Debug.Log ("Test01 run 5's later once");
	}
	void OnTest02()
	{
		Debug.Log ("Test02 run every 3's");
	}
	void OnTest03()
	{
		Debug.Log ("Test03 run at " + specificTime);
	}

	void OnTest04()
	{
		Debug.Log ("Test03 run at " + dailyTime + "everyday!");
	}

	private void OnApplicationQuit()
	{
		// test01 and test03, registered with false, are removed only when ContainKey finds them.
		// test02 and test04, registered with true, are removed without a check.
		if(TimeWatcher.ContainKey("test01"))
		{
			TimeWatcher.RemoveWatcher("test01");
		}
		TimeWatcher.RemoveWatcher("test02");
		if(TimeWatcher.ContainKey("test03"))
		{
			TimeWatcher.RemoveWatcher("test03");
		}
		TimeWatcher.RemoveWatcher("test04");
	}
}
