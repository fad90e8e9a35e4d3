/*
 * Tracks campaign progress: per-level target task progress, completed points per level, claimed
 * level chests and a cache of completion rates. Init and UpdateExTaskProgress load task lists from
 * the server. AddTaskInfo and AddCompletePoint record completed points, with the level's start
 * point prefilled by AddStartPoint. After a point is cleared, RefreshLevelRate makes sure the
 * level has task entries and then advances each configured task by its type, capping progress at
 * requireNum. GetLevelRate turns the task lists into a fraction rounded to two decimals, and the
 * cache stores such rates, with -1 for a locked level.
 */
using System;
using System.Collections.Generic;
using Game.Config;
using NetProto.Proto;

/// <summary>
/// 存储战役相关任务状态信息的类
/// </summary>
public class CampaignData
{
		/// <summary>
		/// 战役对应的关卡任务存储字典 key：战役id Value：任务id 玩家对应任务进度
		/// </summary>
		private Dictionary<int, List<mission_task_info>> levelTaskDic = new Dictionary<int, List<mission_task_info>>();
		/// <summary>
		/// 已经完成的节点保存 key：levelId value：pointId
		/// </summary>
		private Dictionary<int, List<ushort>> pointCompleteDic = new Dictionary<int, List<ushort>>();
		/// <summary>
		/// 保存已经领取的宝箱 key：levelID
		/// </summary>
		private List<int> cashBoxList = new List<int>();
		/// <summary>
		/// 保存关卡的最新达成率 key：levelID value=0是没有打过的 -1是没有解锁的 k是打过的有达成信息的
		/// </summary>
		private Dictionary<int, float> cacheRateDic = new Dictionary<int, float>();

		public CampaignData()
		{
		}

		/// <summary>
		/// 初始化数据
		/// </summary>
		/// <param name='_battle_mission_task'>
		/// _battle_mission_task
		/// </param>
		public void Init(battle_mission_task _battle_mission_task)
		{
				levelTaskDic.Clear();
				// Level task lists are replaced wholesale; cacheRateDic and pointCompleteDic are
				// not cleared here.
				int count = _battle_mission_task.type.Length;
				for (int i = 0; i < count; i++)
				{
						int missionId = Convert.ToInt32(_battle_mission_task.type[i].id);
						mission_task_info[] tasks = _battle_mission_task.type[i].type;

						levelTaskDic[missionId] = new List<mission_task_info>(tasks);
				}
				//初始化数据的时候也进行关卡达成率的缓存
				for (int i = 0; i < count; i++)
				{
						// This pass runs only after the first loop has filled levelTaskDic for
						// every id, because GetLevelRate reads those lists. Locked levels get -1
						// instead of a computed rate.
						int campaignId = Convert.ToInt32(_battle_mission_task.type[i].id);
						if (CommonFunction.IsLevelUnlocked(campaignId))
						{
								this.cacheRateDic[campaignId] = this.GetLevelRate(campaignId);
						}
						else
						{
								this.cacheRateDic[campaignId] = -1;
						}
				}
		}

		public void AddTaskInfo(mission_info info)
		{
				// The server's point record replaces any list already held for this level.
				int missionId = Convert.ToInt32(info.id);
				if (!pointCompleteDic.ContainsKey(missionId))
				{
						pointCompleteDic.Add(missionId, new List<ushort>(info.pointRecord));
				}
				else
				{
						pointCompleteDic[missionId] = new List<ushort>(info.pointRecord);
				}

				// For any id but 0, the level's start point ids are inserted at the front of the
				// new list, so the start point counts as completed. This step needs a LevelConfig
				// for the id.
				if (missionId != 0)
				{
						AddStartPoint(missionId);
				}

				// Each call with a claimed reward appends the id again; LevelBoxCashed only checks
				// Contains, so repeats do not change its answer.
				if (info.levelRewardStatus == true)
				{
						cashBoxList.Add(missionId);
				}
		}


		public void AddCompletePoint(int levelID, int pointId)
		{
				//判断当前用户在1-1的1101就是两位数字
				ushort curpointid = Convert.ToUInt16(pointId % 100);

				// There are three cases. An existing list gets the point at most once, a null list
				// is replaced without start points, and an unknown level gets a new list followed
				// by AddStartPoint, which puts its start point in front.
				if (pointCompleteDic.ContainsKey(levelID))
				{
						if (pointCompleteDic[levelID] != null)
						{
								//如果没有再加载没加载到  老是已经加载
								if (!pointCompleteDic[levelID].Contains(curpointid))
								{
										pointCompleteDic[levelID].Add(curpointid);
								}
						}
						else
						{
								pointCompleteDic[levelID] = new List<ushort> { curpointid };
						}
				}
				else
				{
						pointCompleteDic.Add(levelID, new List<ushort> { curpointid });
						AddStartPoint(levelID);
				}
		}


		/// <summary>
		/// 添加起点信息
		/// </summary>
		/// <param name='levelId'>
		/// Level identifier.
		/// </param>
		private void AddStartPoint(int levelId)
		{
				// Requires pointCompleteDic[levelId] to exist and a LevelConfig for the id. Each
				// child point of type Start is inserted at index 0, stored as its last two digits.
				LevelConfig levelConfig = DataCenter.Instance.GetConfigData<LevelConfig>(levelId);
				for (int i = 0; i < levelConfig.ChildrenList.Count; i++)
				{
						LevelPointConfig pointConfig = DataCenter.Instance.GetConfigData<LevelPointConfig>(levelConfig.ChildrenList[i]);
						if (pointConfig.PointType == EnumLevelPointType.Start)
						{
								ushort pointId = (ushort)(levelConfig.ChildrenList[i] % 100);
								pointCompleteDic[levelId].Insert(0, pointId);
						}
				}
		}

		/// <summary>
		/// Determines whether this instance is finish point the specified pointId.
		/// </summary>
		/// <param name='pointId'>
		/// If set to <c>true</c> point identifier.
		/// </param>
		public bool IsFinishPoint(int pointId)
		{
				bool ret = false;
				// The id splits into level = pointId / 100 and point = pointId % 100, so 1101
				// checks level key 11 for point 1. Returns false when the level has no record.
				int giveLevelId = pointId / 100;
				List<ushort> completedPointList;
				if (pointCompleteDic.TryGetValue(giveLevelId, out completedPointList))
				{
						ushort filterPointId = Convert.ToUInt16(pointId % 100);
						if (completedPointList.Contains(filterPointId))
						{
								ret = true;
						}
				}

				return ret;
		}

		/// <summary>
		/// Gets the level rate.
		/// </summary>
		/// <returns>
		/// The level rate.
		/// </returns>
		/// <param name='levelID'>
		/// Level I.
		/// </param>
		public float GetLevelRate(int levelID)
		{
				float campaignRate = 0;

				//EX关卡的达成率需要法外计算
				LevelConfig levelConfig = DataCenter.Instance.GetConfigData<LevelConfig>(levelID);
				// Levels without config rate 0.
				if (levelConfig == null)
				{
						return 0;
				}
				// EX levels use only the first task's progress divided by requireNum, rounded to
				// two decimals; progress 3 with requireNum 4 gives 0.75. A level with no entry
				// gives 0.
				if (levelConfig.LevelType == EnumBattleLevelType.EX)
				{
						List<mission_task_info> finishTasks = null;
						if (levelTaskDic.TryGetValue(levelID, out finishTasks))
						{
								int levelTaskId = Convert.ToInt32(finishTasks[0].id);
								float progressForLevelTask = Convert.ToSingle(finishTasks[0].progress);
								LevelTaskConfig levelTaskProgressConfig = DataCenter.Instance.GetConfigData<LevelTaskConfig>(levelTaskId);
								progressForLevelTask /= Convert.ToSingle(levelTaskProgressConfig.requireNum);
								campaignRate = Convert.ToSingle(Math.Round(progressForLevelTask, 2));
						}
						return campaignRate;
				}

				List<mission_task_info> tasks = null;
				if (levelTaskDic.TryGetValue(levelID, out tasks))
				{
						int count = 0;
						// Other levels rate as the share of tasks whose progress reached
						// requireNum, and tasks without config never count. For example, 2 of 3
						// done gives 0.6667, rounded to 0.67. Empty or missing lists give 0.
						for (int i = 0; i < tasks.Count; i++)
						{
								mission_task_info task = tasks[i];
								int taskId = Convert.ToInt32(task.id);
								int progress = Convert.ToInt32(task.progress);
								LevelTaskConfig taskConfig = DataCenter.Instance.GetConfigData<LevelTaskConfig>(taskId);
								if (taskConfig != null && progress >= taskConfig.requireNum)
								{
										count++;
								}
						}
						float temprate = 0;
						if (tasks.Count > 0)
						{
								temprate = Convert.ToSingle(count) / Convert.ToSingle(tasks.Count);
						}
						campaignRate = Convert.ToSingle(Math.Round(temprate, 2));
				}

				return campaignRate;
		}

		/// <summary>
		/// Gets the cache level rate.
		/// </summary>
		/// <returns>
		/// The cache level rate.
		/// </returns>
		/// <param name='levelID'>
		/// 关卡的id.
		/// </param>
		public float GetCacheLevelRate(int levelID)
		{
				// Reading an unknown id stores -1 for it as a side effect, so the level reads as
				// locked until RefreshCacheLevelRate or Init sets a value.
				if (!cacheRateDic.ContainsKey(levelID))
				{
						cacheRateDic[levelID] = -1;
				}
				return cacheRateDic[levelID];
		}

		/// <summary>
		/// Refreshs the cache level rate.
		/// </summary>
		/// <param name='levelID'>
		/// 关卡优ID.
		/// </param>
		/// <param name='rate'>
		/// 缓存的达成率.
		/// </param>
		public void RefreshCacheLevelRate(int levelID, float rate)
		{
				// Any float is stored as given; -1 is the value the other methods use for a locked
				// level.
				cacheRateDic[levelID] = rate;
		}

		/// <summary>
		/// 检测宝箱是否已经领取
		/// </summary>
		/// <returns>
		/// true:已领取 false:未领取
		/// </returns>
		public bool LevelBoxCashed(int levelid)
		{
				if (cashBoxList.Contains(levelid))
				{
						return true;
				}
				return false;
		}


		/// <summary>
		/// 本地缓存领取关卡宝箱
		/// </summary>
		/// <param name='levelid'>
		/// 关卡id
		/// </param>
		public void CashLevelBox(int levelid)
		{
				// Appends even if the id is already present.
				cashBoxList.Add(levelid);
		}


		public void RefreshLevelRate(int levelId, int levelPointId)
		{
				LevelConfig levelConfig = DataCenter.Instance.GetConfigData<LevelConfig>(levelId);
				if (levelConfig != null)
				{
						//检测是否有目标数据信息 如果没有构建关卡星级目标数据信息

						InitTaskProgressData(levelId);

						// InitTaskProgressData above must run first: GetTaskInfo returns null for
						// a level missing from levelTaskDic, and every handler then skips its
						// update.
						List<int> levelTaskIDList = levelConfig.LevelTaskId;
						//计算目前已经完成的关卡目标
						foreach (int taskId in levelTaskIDList)
						{
								LevelTaskConfig taskConfig = DataCenter.Instance.GetConfigData<LevelTaskConfig>(taskId);
								if (taskConfig != null)
								{
										// Each task type has its own counter, and unknown types
										// are ignored. cacheRateDic is not updated here.
										switch ((EnumLevelTaskType)taskConfig.type)
										{
												case EnumLevelTaskType.KillAnyWarship:
														KillAnyWarship(levelId, levelPointId, taskId);
														break;
												case EnumLevelTaskType.KillSpecifiedTypeWarship:
														KillSpecifiedTypeWarship(levelId, levelPointId, taskId);
														break;
												case EnumLevelTaskType.KillSpecifiedIdWarship:
														KillSpecifiedIdWarship(levelId, levelPointId, taskId);
														break;
												case EnumLevelTaskType.PassSpecifiedLevelPoint:
														PassSpecifiedLevelPoint(levelId, levelPointId, taskId);
														break;
												case EnumLevelTaskType.PassAllLevelPoint:
														PassAllLevelPoint(levelId, levelPointId, taskId);
														break;
												default:
														break;
										}
								}
						}
				}
		}

		/// <summary>
		/// Inits the task progress data.
		/// </summary>
		/// <param name='levelId'>
		/// 关卡levelid
		/// </param>
		private void InitTaskProgressData(int levelId)
		{
				// Only a missing level gets entries, one per LevelTaskId with progress 0. An
				// existing list is left as it is, even if it lacks some configured tasks.
				if (!levelTaskDic.ContainsKey(levelId))
				{
						List<mission_task_info> taskInfoList = new List<mission_task_info>();
						var levelConfig = DataCenter.Instance.GetConfigData<LevelConfig>(levelId);

						foreach (int taskId in levelConfig.LevelTaskId)
						{
								var taskInfo = new mission_task_info();
								taskInfo.id = Convert.ToUInt32(taskId);
								taskInfo.progress = 0;
								taskInfoList.Add(taskInfo);
						}

						levelTaskDic[levelId] = taskInfoList;
				}
		}

		/// <summary>
		/// Gets the task info.
		/// </summary>
		/// <returns>
		/// The task info.
		/// </returns>
		/// <param name='levelId'>
		/// Level identifier.
		/// </param>
		/// <param name='taskId'>
		/// Task identifier.
		/// </param>
		private mission_task_info GetTaskInfo(int levelId, int taskId)
		{
				mission_task_info ret = null;

				// Linear search by task id; returns null when the level or the task is absent.
				if (levelTaskDic.ContainsKey(levelId))
				{
						List<mission_task_info> taskInfoList = levelTaskDic[levelId];
						foreach (mission_task_info taskInfo in taskInfoList)
						{
								int currentTaskId = Convert.ToInt32(taskInfo.id);
								if (currentTaskId == taskId)
								{
										ret = taskInfo;
										break;
								}
						}
				}

				return ret;
		}

		/// <summary>
		/// 更新任务列表
		/// </summary>
		/// <param name='info'>
		/// Info.
		/// </param>
		public void AddTaskInfo(int levelID, mission_task_info info)
		{
				// Updates by task id: a matching entry is replaced at its index so order is kept,
				// and otherwise the info is appended.
				if (!levelTaskDic.ContainsKey(levelID))
				{
						levelTaskDic[levelID] = new List<mission_task_info>();
				}
				int count = levelTaskDic[levelID].Count;
				for (int i = 0; i < count; i++)
				{
						if (levelTaskDic[levelID][i].id == info.id)
						{
								levelTaskDic[levelID][i] = info;
								return;
						}
				}
				levelTaskDic[levelID].Add(info);
		}

		#region 各个类型的任务统计
		/// <summary>
		/// Kills the any warship.
		/// </summary>
		/// <param name='levelId'>
		/// Level identifier.
		/// </param>
		/// <param name='levelPointId'>
		/// Level point identifier.
		/// </param>
		/// <param name='taskId'>
		/// Task identifier.
		/// </param>
		private void KillAnyWarship(int levelId, int levelPointId, int taskId)
		{
				int currentKillCount = 0;
				// Counts every monster in every formation of the point. Formations of 3 and 2
				// monsters with stored progress 4 and requireNum 6 give min(9, 6) = 6. Math.Min
				// also pulls any stored progress above requireNum down to it.
				LevelPointConfig levelPointConfig = DataCenter.Instance.GetConfigData<LevelPointConfig>(levelPointId);
				if (levelPointConfig != null)
				{
						foreach (int monsterFormationId in levelPointConfig.MonsterList)
						{
								MonsterFormationConfig formationConfig = DataCenter.Instance.GetConfigData<MonsterFormationConfig>(monsterFormationId);
								currentKillCount += formationConfig.MonsterList.Count;
						}
				}

				// With no task config nothing changes, and a level without an entry for taskId is
				// skipped because GetTaskInfo returns null.
				LevelTaskConfig taskConfig = DataCenter.Instance.GetConfigData<LevelTaskConfig>(taskId);
				if (taskConfig != null)
				{
						int requireCount = taskConfig.requireNum;
						mission_task_info taskInfo = GetTaskInfo(levelId, taskId);
						if (taskInfo != null)
						{
								int currentFinishedCount = Convert.ToInt32(taskInfo.progress) + currentKillCount;
								taskInfo.progress = Convert.ToUInt32(Math.Min(currentFinishedCount, requireCount));
						}
				}
		}
		/// <summary>
		/// Kills the specified type warship.
		/// </summary>
		/// <param name='levelId'>
		/// Level identifier.
		/// </param>
		/// <param name='levelPointId'>
		/// Level point identifier.
		/// </param>
		/// <param name='taskId'>
		/// Task identifier.
		/// </param>
		private void KillSpecifiedTypeWarship(int levelId, int levelPointId, int taskId)
		{
				int currentKillCount = 0;
				LevelPointConfig levelPointConfig = DataCenter.Instance.GetConfigData<LevelPointConfig>(levelPointId);
				LevelTaskConfig taskConfig = DataCenter.Instance.GetConfigData<LevelTaskConfig>(taskId);
				if (levelPointConfig != null && taskConfig != null)
				{
						// A monster counts when its config type equals the task's require value;
						// the progress update matches KillAnyWarship.
						int require = taskConfig.require;
						foreach (int monsterFormationId in levelPointConfig.MonsterList)
						{
								MonsterFormationConfig formationConfig = DataCenter.Instance.GetConfigData<MonsterFormationConfig>(monsterFormationId);
								foreach (int monsterId in formationConfig.MonsterList)
								{
										MonsterInfoConfig monsterConfig = DataCenter.Instance.GetConfigData<MonsterInfoConfig>(monsterId);
										if (Convert.ToInt32(monsterConfig.type) == require)
										{
												currentKillCount++;
										}
								}
						}
				}

				// This update runs even when the point config is missing, adding 0 kills.
				if (taskConfig != null)
				{
						int requireCount = taskConfig.requireNum;
						mission_task_info taskInfo = GetTaskInfo(levelId, taskId);
						if (taskInfo != null)
						{
								int currentFinishedCount = Convert.ToInt32(taskInfo.progress) + currentKillCount;
								taskInfo.progress = Convert.ToUInt32(Math.Min(currentFinishedCount, requireCount));
						}
				}
		}
		/// <summary>
		/// Kills the specified identifier warship.
		/// </summary>
		/// <param name='levelId'>
		/// Level identifier.
		/// </param>
		/// <param name='levelPointId'>
		/// Level point identifier.
		/// </param>
		/// <param name='taskId'>
		/// Task identifier.
		/// </param>
		private void KillSpecifiedIdWarship(int levelId, int levelPointId, int taskId)
		{
				int currentKillCount = 0;
				LevelPointConfig levelPointConfig = DataCenter.Instance.GetConfigData<LevelPointConfig>(levelPointId);
				LevelTaskConfig taskConfig = DataCenter.Instance.GetConfigData<LevelTaskConfig>(taskId);
				if (levelPointConfig != null && taskConfig != null)
				{
						// Here require is compared with the monster id itself, with no monster
						// config lookup.
						int require = taskConfig.require;
						foreach (int monsterFormationId in levelPointConfig.MonsterList)
						{
								MonsterFormationConfig formationConfig = DataCenter.Instance.GetConfigData<MonsterFormationConfig>(monsterFormationId);
								foreach (int monsterId in formationConfig.MonsterList)
								{
										if (monsterId == require)
										{
												currentKillCount++;
										}
								}
						}
				}

				if (taskConfig != null)
				{
						int requireCount = taskConfig.requireNum;
						mission_task_info taskInfo = GetTaskInfo(levelId, taskId);
						if (taskInfo != null)
						{
								int currentFinishedCount = Convert.ToInt32(taskInfo.progress) + currentKillCount;
								taskInfo.progress = Convert.ToUInt32(Math.Min(currentFinishedCount, requireCount));
						}
				}
		}
		/// <summary>
		/// Passes the specified level point.
		/// </summary>
		/// <param name='levelId'>
		/// Level identifier.
		/// </param>
		/// <param name='levelPointId'>
		/// Level point identifier.
		/// </param>
		/// <param name='taskId'>
		/// Task identifier.
		/// </param>
		private void PassSpecifiedLevelPoint(int levelId, int levelPointId, int taskId)
		{
				LevelTaskConfig taskConfig = DataCenter.Instance.GetConfigData<LevelTaskConfig>(taskId);
				// require is compared with the full point id, not its last two digits. Each
				// matching pass adds 1, capped at requireNum.
				if (taskConfig != null && taskConfig.require == levelPointId)
				{
						mission_task_info taskInfo = GetTaskInfo(levelId, taskId);
						if (taskInfo != null)
						{
								int requireCount = taskConfig.requireNum;
								int currentProgerss = Convert.ToInt32(taskInfo.progress + 1);
								taskInfo.progress = Convert.ToUInt32(Math.Min(currentProgerss, requireCount));
						}
				}
		}
		/// <summary>
		/// Passes the specified level point.
		/// </summary>
		/// <param name='levelId'>
		/// Level identifier.
		/// </param>
		/// <param name='levelPointId'>
		/// Level point identifier.
		/// </param>
		/// <param name='taskId'>
		/// Task identifier.
		/// </param>
		private void PassAllLevelPoint(int levelId, int levelPointId, int taskId)
		{
				LevelConfig levelConfig = DataCenter.Instance.GetConfigData<LevelConfig>(levelId);
				LevelTaskConfig taskConfig = DataCenter.Instance.GetConfigData<LevelTaskConfig>(taskId);
				if (taskConfig != null)
				{
						// Requires pointCompleteDic[levelId] and the level config. A level with
						// fewer stored entries than child points cannot cover them all; the stored
						// count includes start point entries.
						if (pointCompleteDic[levelId].Count < levelConfig.ChildrenList.Count)
						{
								return;
						}
						// Each child's last two digits must appear in the completed list. Any miss
						// returns without change, and a full match sets progress straight to
						// requireNum.
						for (int i = 0; i < levelConfig.ChildrenList.Count; i++)
						{
								ushort pointIndex = Convert.ToUInt16(levelConfig.ChildrenList[i] % 100);
								if (pointCompleteDic[levelId].Contains(pointIndex))
								{
										continue;
								}
								else
								{
										return;
								}
						}
						//如果全部遍历都没有问题说明达成目标
						mission_task_info taskInfo = GetTaskInfo(levelId, taskId);
						if (taskInfo != null)
						{
								taskInfo.progress = Convert.ToUInt32(taskConfig.requireNum);
						}
				}
		}
		#endregion

		#region 上线对关卡的任务数据初始化
		/// <summary>
		/// Clear this instance.
		/// </summary>
		public void Clear()
		{
				// Resets all four collections, whereas Init alone leaves pointCompleteDic,
				// cashBoxList and cacheRateDic in place.
				pointCompleteDic.Clear();
				levelTaskDic.Clear();
				cashBoxList.Clear();
				cacheRateDic.Clear();
		}

		/// <summary>
		/// 目标任务数据的刷新
		/// </summary>
		/// <param name='_battle_mission_task'>
		/// _battle_mission_task
		/// </param>
		public void UpdateExTaskProgress(battle_mission_task _battle_mission_task)
		{
				// Unlike Init, lists of levels not in the message stay and no rates are
				// recalculated; only each listed level's tasks are replaced.
				int count = _battle_mission_task.type.Length;
				for (int i = 0; i < count; i++)
				{
						int missionId = Convert.ToInt32(_battle_mission_task.type[i].id);
						mission_task_info[] tasks = _battle_mission_task.type[i].type;
						if (!levelTaskDic.ContainsKey(missionId))
						{
								levelTaskDic .Add(missionId, new List<mission_task_info>(tasks));
						}
						else
						{
								levelTaskDic[missionId] = new List<mission_task_info>(tasks);
						}
				}
		}
		#endregion
}
