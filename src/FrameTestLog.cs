/*
 * Saves and replays a battle for testing: Save writes the recorder's JSON and the collected log
 * lines to record.txt and framelog.txt under Application.dataPath, and Load reads them back, hands
 * the recorder to FrameEventCenter and turns on replay mode. In replay mode AddLog no longer
 * appends but compares each new line with the oldest saved one, logging both on a mismatch. The
 * handlers turn attack, skill and buff damage events into such lines.
 */
using Game.Battle;
using System.IO;
using System.Collections.Generic;
using Game.Event;
using LitJson;

public class FrameTestLog
{
	private static bool isRegistered;
	private static bool isTestReplay;

	public static void Init()
	{
	}

	private static void OnUnitAttack(GameEvent e)
	{
		AttackInfo info = e.Param as AttackInfo;
		// Attacks that deal zero damage produce no line.
		if (info.damage != 0)
		{
			string s = info.attacker.InstanceID + " attack " + info.victim.InstanceID
				+ " damage:" + info.damage;
			AddLog(s);
		}
	}

	private static void OnUnitSkill(GameEvent e)
	{
		SkillInfo info = e.Param as SkillInfo;
		string s = info.attacker.InstanceID + " use skill " + info.victim.InstanceID
			+ " value:" + info.value;
		AddLog(s);
	}

	private static void OnBuffDamage(GameEvent e)
	{
		SkillInfo info = e.Param as SkillInfo;
		string s = info.attacker.InstanceID + " buff damage " + info.victim.InstanceID;
		s += " value:" + info.value;
		AddLog(s);
	}

	public static void Save()
	{
		// Without a recorder nothing is written, the log list included.
		if (FrameEventCenter.Instance.recorder != null)
		{
			string recordString = FrameEventCenter.Instance.recorder.Serialize();
			string path = UnityEngine.Application.dataPath + "/record.txt";
			File.WriteAllText(path, recordString);

			path = UnityEngine.Application.dataPath + "/framelog.txt";
			string logString = JsonMapper.ToJson(logList);
			File.WriteAllText(path, logString);
		}
	}

	public static void Load()
	{
		FrameRecorder recorder = null;
		isTestReplay = true;

		string path = UnityEngine.Application.dataPath + "/record.txt";
		// A missing record file still leaves replay mode on, with the queue and seed unchanged.
		if (File.Exists(path))
		{
			string data = File.ReadAllText(path);
			recorder = JsonMapper.ToObject<FrameRecorder>(data);
			FrameEventCenter.Instance.SetRecord(recorder);
			UnityEngine.Random.InitState(recorder.randomSeed);
			UDebug.Log("Seed Inited:" + recorder.randomSeed);
		}

		path = UnityEngine.Application.dataPath + "/framelog.txt";
		if (File.Exists(path))
		{
			string data = File.ReadAllText(path);
			logList = JsonMapper.ToObject<List<string>>(data);
			UDebug.Log("Log loaded:" + logList.Count);
		}
	}

	public static void AddLog(string s)
	{
		if (!isTestReplay)
		{
			logList.Add(s);
		}
		else
		{
			// Once the saved lines run out, further lines are neither stored nor checked.
			if (logList.Count > 0)
			{
				string record = logList[0];
				logList.RemoveAt(0);
				if (record != s)
				{
					UDebug.LogError("Log not match!");
					UDebug.LogError("Record is:" + record);
					UDebug.LogError("Current is:" + s);
				}
			}
		}
	}

	public static List<string> logList = new List<string>();
}
