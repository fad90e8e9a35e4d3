/*
 * Holds the client-side commission state: which war zones are unlocked, the tasks in each zone,
 * and the team, zone and slot that are current or last selected. SetWarZoneDataByUnLockIds
 * rebuilds the zone table from the full CommissionConfig list. SetWarZoneTaskDatas and
 * SetWarZoneTaskData fill the per-zone task lists from server warzone_task records and keep each
 * list sorted by slot position. ExecuteWarZoneTask and CancelWarZoneTask then change a task's team
 * and time in place, writing into its network record, and GetAllExpedList gathers the tasks that
 * have a team. Lookups go by zone id plus raw slot PosId, and return null, -1, false or an empty
 * list when nothing matches.
 */
using System.Collections.Generic;
using Game.Config;
using NetProto.Proto;
using System;

public class CommissionData
{
    /// <summary>
    /// Behaves as a set: AddCompleteTeam skips ids already present, and RemoveCompleteTeam ignores
    /// ids that are absent.
    /// </summary>
    private List<byte> completeTeamList = new List<byte>(); // 当前编队组征收互斥

    public void AddCompleteTeam(byte teamId)
    {
        if (!this.completeTeamList.Contains(teamId))
        {
            this.completeTeamList.Add(teamId);
        }
    }

    public void RemoveCompleteTeam(byte teamId)
    {
        if (this.completeTeamList.Contains(teamId))
        {
            this.completeTeamList.Remove(teamId);
        }
    }

    /// <summary>
    /// Returns the live list rather than a copy, so changes the caller makes show up here.
    /// </summary>
    public List<byte> CompleteTeamList
    {
        get { return this.completeTeamList; }
    }

    /// <summary>
    /// Set to -1 when no zone is selected; Clear restores that value, and CurrentWarZoneTaskId then
    /// yields -1.
    /// </summary>
    private int currentWarZoneId = -1; // 本地当前星球id
    public int CurrentWarZoneId
    {
        get
        {
            return this.currentWarZoneId;
        }
        set
        {
            this.currentWarZoneId = value;
        }
    }

    private int currentWarZoneTaskPos = -1;// 本地当前征收位置
    public int CurrentWarZoneTaskPos
    {
        get
        {
            return this.currentWarZoneTaskPos;
        }
        set
        {
            this.currentWarZoneTaskPos = value;
        }
    }

    private int lastTeamId;
    public int LastTeamId
    {
        get
        {
            return this.lastTeamId;
        }
        set
        {
            this.lastTeamId = value;
        }
    }

    private int lastWarZoneId = -1;
    public int LastWarZoneId
    {
        get
        {
            return this.lastWarZoneId;
        }
        set
        {
            this.lastWarZoneId = value;
        }
    }

    private int lastWarZoneTaskPos = -1;
    public int LastWarZoneTaskPos
    {
        get
        {
            return this.lastWarZoneTaskPos;
        }
        set
        {
            this.lastWarZoneTaskPos = value;
        }
    }

    private int currentTeamId;
    public int CurrentTeamId
    {
        get
        {
            return this.currentTeamId;
        }
        set
        {
            this.currentTeamId = value;
        }
    }



    /// <summary>
    /// Resolves the selected zone and slot through GetWarZoneTaskDataById and returns that task's
    /// config id, or -1 when either part is unset or no task sits at that slot.
    /// </summary>
    public int CurrentWarZoneTaskId
    {
        get
        {
            WarZoneTaskDate date = GetWarZoneTaskDataById(CurrentWarZoneId, CurrentWarZoneTaskPos);
            if (date == null)
            {
                return -1;
            }
            return date.Id;
        }
    }

    /// <summary>
    /// Zone id to zone state, rebuilt in full by SetWarZoneDataByUnLockIds.
    /// </summary>
    private Dictionary<int, WarZoneData> warZoneDataLookup = new Dictionary<int, WarZoneData>();
    /// <summary>
    /// Zone id to its task list, each list kept in ascending PosId order by the setters.
    /// </summary>
    private Dictionary<int, List<WarZoneTaskDate>> warZoneTaskDataLookup = new Dictionary<int, List<WarZoneTaskDate>>();
    /// <summary>
    /// Scratch list that GetAllWarZoneTaskDatas clears and refills on each call.
    /// </summary>
    private List<WarZoneTaskDate> allWarZoneTaskDatas = new List<WarZoneTaskDate>();

    /// <summary>
    /// Builds a new list on each call, in the dictionary's enumeration order.
    /// </summary>
    public List<WarZoneData> GetAllWarZoneData()
    {
        List<WarZoneData> warZoneDatas = new List<WarZoneData>();
        foreach (KeyValuePair<int, WarZoneData> data in warZoneDataLookup)
        {
            warZoneDatas.Add(data.Value);
        }
        return warZoneDatas;
    }

    /// <summary>
    /// An id missing from the table counts as locked.
    /// </summary>
    public bool IsWarZoneIdUnLocked(int warZoneId)
    {
        WarZoneData warZoneData = null;
        if (!warZoneDataLookup.TryGetValue(warZoneId, out warZoneData))
        {
            return false;
        }
        if (!warZoneData.IsUnLock)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns -1 when no zone is unlocked. Example: zones 3 unlocked, 1 locked and 2 unlocked give
    /// 2, because the locked 1 is skipped.
    /// </summary>
    public int GetMinUnLockWarZoneId()
    {
        int minWarZoneId = -1;
        foreach (KeyValuePair<int, WarZoneData> data in warZoneDataLookup)
        {
            if (data.Value.IsUnLock)
            {
                if (minWarZoneId == -1)
                {
                    minWarZoneId = data.Key;
                }
                else
                {
                    if (data.Key < minWarZoneId)
                    {
                        minWarZoneId = data.Key;
                    }
                }
            }
        }
        return minWarZoneId;
    }

    public WarZoneData GetWarZoneDataById(int warZoneId)
    {
        WarZoneData warZoneData = null;
        if (warZoneDataLookup.TryGetValue(warZoneId, out warZoneData))
        {
            return warZoneData;
        }
        return null;
    }

    /// <summary>
    /// Returns the stored list itself, so sorting or adding to it changes the cached data.
    /// </summary>
    public List<WarZoneTaskDate> GetAllWarZoneTaskData(int warZoneId)
    {
        List<WarZoneTaskDate> warZoneTaskDatas = null;
        warZoneTaskDataLookup.TryGetValue(warZoneId, out warZoneTaskDatas);
        if (warZoneTaskDatas != null)
        {
            return warZoneTaskDatas;
        }
        // This empty list is not stored, so adding to it does not create the zone's entry.
        return new List<WarZoneTaskDate>(); // 返回空时注意处理
    }

    /// <summary>
    /// Returns the shared scratch list. A later call, including one made inside GetAllExpedList,
    /// clears and refills it, so a caller that needs a stable result must copy it first.
    /// </summary>
    public List<WarZoneTaskDate> GetAllWarZoneTaskDatas()
    {
        allWarZoneTaskDatas.Clear();
        foreach (KeyValuePair<int, List<WarZoneTaskDate>> item in warZoneTaskDataLookup)
        {
            allWarZoneTaskDatas.AddRange(item.Value);
        }
        return allWarZoneTaskDatas;
    }

    /// <summary>
    /// A task counts as in progress when its network team is nonzero; CancelWarZoneTask resets the
    /// team to 0, so cancelled tasks drop out of this list.
    /// </summary>
    public List<WarZoneTaskDate> GetAllExpedList()
    {
        List<WarZoneTaskDate> warZoneTaskDatalist = new List<WarZoneTaskDate>();
        List<WarZoneTaskDate> allWarZoneTaskList = GetAllWarZoneTaskDatas();
        for (int i = 0; i < allWarZoneTaskList.Count; i++)
        {
            if (allWarZoneTaskList[i].netData.team != 0) {
                warZoneTaskDatalist.Add(allWarZoneTaskList[i]);
            }
        }
        return warZoneTaskDatalist;
    }

    /// <summary>
    /// Matches on the raw slot PosId, not on the config-mapped Pos, and returns the first match or
    /// null.
    /// </summary>
    public WarZoneTaskDate GetWarZoneTaskDataById(int warZoneId, int warZoneTaskPosId)
    {
        List<WarZoneTaskDate> warZoneTaskDatas = null;
        if (warZoneTaskDataLookup.TryGetValue(warZoneId, out warZoneTaskDatas))
        {
            for (int i = 0; i < warZoneTaskDatas.Count; i++)
            {
                if (warZoneTaskDatas[i].PosId == warZoneTaskPosId)
                {
                    return warZoneTaskDatas[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Discards every existing zone entry and creates one entry per CommissionConfig row, so zones
    /// absent from unlockIds still appear, marked locked.
    /// </summary>
    public void SetWarZoneDataByUnLockIds(uint[] unlockIds)
    {
        List<IConfig> configs = Singleton<DataCenter>.Instance.GetConfigList<CommissionConfig>();
        warZoneDataLookup.Clear();
        for (int i = 0; i < configs.Count; i++)
        {
            CommissionConfig warZoneConfig = configs[i] as CommissionConfig;
            // True here means the zone id was found in unlockIds, that is, the zone is unlocked.
            bool islock = false;
            for (int j = 0; j < unlockIds.Length; j++)
            {
                if (unlockIds[j] == warZoneConfig.id)
                {
                    islock = true;
                }
            }
            // Init also loads the zone's config row by id, which Id, Name and Map later read.
            WarZoneData warZoneData = new WarZoneData();
            warZoneData.Init(warZoneConfig.id, islock);
            warZoneDataLookup.Add(warZoneConfig.id, warZoneData);
        }
    }

    /// <summary>
    /// Replaces the zone's whole list, so tasks from earlier calls that are absent from
    /// warZoneTasks are dropped.
    /// </summary>
    public void SetWarZoneTaskDatas(int warZoneId, warzone_task[] warZoneTasks)
    {
        List<WarZoneTaskDate> warZoneTaskDateList = new List<WarZoneTaskDate>();
        for (int i = 0; i < warZoneTasks.Length; i++)
        {
            WarZoneTaskDate warZoneTaskData = new WarZoneTaskDate();

            warZoneTaskData.Init(warZoneId, warZoneTasks[i]);
            warZoneTaskDateList.Add(warZoneTaskData);
        }
        // The list is stored before it is sorted; because it is the same object, the sort below
        // still applies to the stored list.
        warZoneTaskDataLookup[warZoneId] = warZoneTaskDateList;

        // Sorts by ascending PosId. Example: tasks at slots 3, 1, 2 end up in the order 1, 2, 3.
        warZoneTaskDateList.Sort(delegate (WarZoneTaskDate dataA, WarZoneTaskDate dataB)
        {
                 if (dataA.PosId > dataB.PosId)
                {
                    return 1;
                }
                else if (dataA.PosId == dataB.PosId)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
        });
    }

    /// <summary>
    /// Clears team and time on every task at that slot, not only the first, by writing through to
    /// each task's network record. An unknown zone does nothing.
    /// </summary>
    public void CancelWarZoneTask(int warZoneId, int warZoneTaskPos)
    {
        List<WarZoneTaskDate> warZoneTaskDatas = null;
        if (warZoneTaskDataLookup.TryGetValue(warZoneId, out warZoneTaskDatas))
        {
            for (int i = 0; i < warZoneTaskDatas.Count; i++)
            {
                if (warZoneTaskDatas[i].PosId == warZoneTaskPos)
                {
                    warZoneTaskDatas[i].TeamId = 0;
                    warZoneTaskDatas[i].Time = 0;
                }
            }
        }
    }

    /// <summary>
    /// Inserts or updates one task by slot, then sorts again, because an appended task may belong
    /// before existing slots.
    /// </summary>
    public void SetWarZoneTaskData(int warZoneId, warzone_task warZoneTask)
    {
        List<WarZoneTaskDate> warZoneTaskDatas = null;
        if (warZoneTaskDataLookup.TryGetValue(warZoneId, out warZoneTaskDatas))
        {
            WarZoneTaskDate warZoneTaskData = null;
            for (int i = 0; i < warZoneTaskDatas.Count; i++)
            {
                if (warZoneTaskDatas[i].PosId == warZoneTask.pos)
                {
                    warZoneTaskData = warZoneTaskDatas[i];
                    break;
                }
            }

            if (warZoneTaskData == null)
            {
                warZoneTaskData = new WarZoneTaskDate();
                warZoneTaskData.Init(warZoneId, warZoneTask);
                warZoneTaskDatas.Add(warZoneTaskData);
            }
            else
            {
                // Re-initialises the existing object rather than replacing it, so references held
                // elsewhere, such as in the scratch list, see the new data.
                warZoneTaskData.Init(warZoneId, warZoneTask);
            }
        }
        else
        {
            // When the zone has no list yet, a new one-item list is stored for it.
            WarZoneTaskDate warZoneTaskData = new WarZoneTaskDate();
            warZoneTaskData.Init(warZoneId, warZoneTask);
            warZoneTaskDatas = new List<WarZoneTaskDate>();
            warZoneTaskDatas.Add(warZoneTaskData);

            warZoneTaskDataLookup[warZoneId] = warZoneTaskDatas;
        }

        warZoneTaskDatas.Sort(delegate (WarZoneTaskDate dataA, WarZoneTaskDate dataB)
        {
            if (dataA.PosId > dataB.PosId)
            {
                return 1;
            }
            else if (dataA.PosId == dataB.PosId)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        });
    }

    /// <summary>
    /// Assigns a team and a time to every task at the slot. An unknown zone or slot leaves
    /// everything unchanged.
    /// </summary>
    public void ExecuteWarZoneTask(int warZoneId, int warZoneTaskPos, int teamId, long time)
    {
        List<WarZoneTaskDate> warZoneTaskDatas = null;
        if (warZoneTaskDataLookup.TryGetValue(warZoneId, out warZoneTaskDatas))
        {
            for (int i = 0; i < warZoneTaskDatas.Count; i++)
            {
                if (warZoneTaskDatas[i].PosId == warZoneTaskPos)
                {
                    // The cast keeps only the low eight bits, so a teamId of 257 is stored as 1.
                    warZoneTaskDatas[i].TeamId = (byte)teamId;
                    warZoneTaskDatas[i].Time = time;
                }
            }
        }
    }

    /// <summary>
    /// Resets only the current zone, the current slot and the last slot to -1. LastTeamId,
    /// CurrentTeamId and LastWarZoneId keep their values.
    /// </summary>
    public void Clear()
    {
        completeTeamList.Clear();
        warZoneDataLookup.Clear();
        warZoneTaskDataLookup.Clear();

        lastWarZoneTaskPos = -1;
        currentWarZoneTaskPos = -1;
        currentWarZoneId = -1;
    }

}
