/*
 * Stores saved progress loaded from a mission_save message by AddMissionInfo. The node path
 * arrives as uint[] and is converted lazily to a List<int> the first time PointPathList is read.
 * AddMissionInfo drops that list so the next read rebuilds it.
 */
using System;
using System.Collections.Generic;
using NetProto.Proto;

/// <summary>
/// 破界存储用户进度的类型
/// </summary>
public class BreakLineData
{
		//战斗点
		private int		fightPoint;
		//队伍点
		private int		teamPoint;
		//随机点
		private int		randomPoint;
		//队伍ID
		private byte		teamId;
		//是否自动补给
		private bool		autoSupply;
		//每个宙域的节点路径
		private uint[]		pointPath;
		//转存uint[] 转为int[]
		private List<int>	pointPathList;
		//判断查询没
		private bool		isHasPointUI;

		public BreakLineData()
		{
		}

		public int FightPoint
		{
				get
				{
						return fightPoint;
				}
				set
				{
						fightPoint = value;
				}
		}

		public int TeamPoint
		{
				get
				{
						return teamPoint;
				}
				set
				{
						teamPoint = value;
				}
		}

		public int RandomPoint
		{
				get
				{
						return randomPoint;
				}
				set
				{
						randomPoint = value;
				}
		}

		public byte TeamId
		{
				get
				{
						return teamId;
				}
		}

		public bool AutoSupply
		{
				get
				{
						return autoSupply;
				}
		}

		public List<int> PointPathList
		{
				get
				{
						if(pointPathList == null)
						{
								pointPathList = new List<int>();
								if(pointPath != null)
								{
										for(int i = 0; i < pointPath.Length; ++i)
										{
												// Convert.ToInt32 throws OverflowException for any
												// path value above int.MaxValue.
												pointPathList.Add(Convert.ToInt32(pointPath[i]));
										}
								}
						}
						return pointPathList;
				}
		}

		public bool IsHasPointUI
		{
				get
				{
						return isHasPointUI;
				}

				set
				{
						isHasPointUI = value;
				}
		}

		/// <summary>加载协议存储的数据</summary>
		public void AddMissionInfo(mission_save info)
		{
				// A null message leaves all previous progress in place.
				if (info == null)
						return;

				fightPoint	=	Convert.ToInt32(info.FightingPoint);
				teamPoint	=	Convert.ToInt32(info.FoughtPoint);
				teamId		=	info.teamId;
				autoSupply	=	info.autoSupply;
				pointPath	=	info.PointPath;
				pointPathList	=	null;
				randomPoint	=	Convert.ToInt32(info.RandomPoint);
		}

		public void Clear()
		{
				fightPoint	=	0;
				teamPoint	=	0;
				randomPoint	=	0;
				teamId		=	0;
				autoSupply	=	false;
				// Reading PointPathList first builds the list from pointPath if none is cached,
				// then empties it. pointPath and isHasPointUI are not reset, but the getter
				// returns the empty list until the next AddMissionInfo.
				PointPathList.Clear();
		}
}
