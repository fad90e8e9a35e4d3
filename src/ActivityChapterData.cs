/*
 * Keeps a two-level table of activity map points, keyed first by chapter (warzone) id and then by
 * node id, and fills it from server messages and config. Team warzone messages and expedition
 * messages are merged into the same table. An existing PointData is updated in place through
 * SetData; otherwise a new one is created, so callbacks attached to a PointData survive later
 * refreshes. After team warzones are parsed, UpdateLimitBoss adds or refreshes points from config
 * entry 67 while one of its time windows is open. The getters scan this table to return a
 * chapter's points, expedition points, random points or a single point by id.
 */
using System;
using System.Collections.Generic;
using Game.Config;
using NetProto.Proto;

/// <summary>
/// 		//活动章节相关数据类
/// </summary>
public class ActivityChapterData
{
		//章节id，key为节点id
		private Dictionary<int, Dictionary<int, PointData>>	chapterData	=	new Dictionary<int, Dictionary<int, PointData>>();

		//章节数据解析
		public void	AnalysisActivityChapter(team_warzones tw)
		{
				// Each zone gets its inner table before its nodes are parsed, because both
				// AnalysisNode overloads index chapterData[warzoneid] directly and would throw
				// KeyNotFoundException otherwise.
				for(int i = 0; i < tw.teamzone.Length; i++)
				{
						int	warzoneId	=	tw.teamzone[i].teamwarzoneid;
						if(!chapterData.ContainsKey(warzoneId))
						{
								chapterData[warzoneId]	=	new Dictionary<int, PointData>();
						}

						for(int j = 0; j < tw.teamzone[i].teams_nodes.Length; j++)
						{
								AnalysisNode(warzoneId, ref tw.teamzone[i].teams_nodes[j]);
						}

						// Each zone carries one random-node record next to its regular node array,
						// and it is merged after the regular nodes.
						AnalysisNode(warzoneId, ref tw.teamzone[i].team_rand_nodes);
				}
				// Limit-boss points are refreshed once per message, after every zone has been
				// merged.
				UpdateLimitBoss();
		}

		//远征点解析
		public void	AnalysisActivityChapter(activity_expeditions ae)
		{
				// Expedition records may name warzones or nodes not seen before, so both levels
				// are created on demand.
				for(int i = 0; i < ae.aEds.Length; ++i)
				{
						expedition expedition	=	ae.aEds[i];
						if(!chapterData.ContainsKey(expedition.warzoneid))
						{
								chapterData[expedition.warzoneid]	=	new Dictionary<int, PointData>();
						}
						if(!chapterData[expedition.warzoneid].ContainsKey(expedition.nodeid))
						{
								// The constructor already calls SetData, so the SetData below
								// repeats it for new points and is the real update for existing
								// ones.
								chapterData[expedition.warzoneid][expedition.nodeid]	=	new PointData(expedition);
						}
						chapterData[expedition.warzoneid][expedition.nodeid].SetData(expedition);
				}
		}

		//节点解析
		public void	AnalysisNode(int warzoneid, ref team_node_info tni)
		{
				// Requires chapterData[warzoneid] to exist. Reusing the existing PointData keeps
				// its expeditionTimeAction and randomPointTimeAction subscribers attached.
				if(chapterData[warzoneid].ContainsKey(tni.nodeid))
				{
						chapterData[warzoneid][tni.nodeid].SetData(tni);
				}
				else
				{
						PointData point	=	new PointData(tni);
						chapterData[warzoneid][point.nodeid]	=	point;
				}
		}

		//随机点解析
		public void	AnalysisNode(int warzoneid, ref team_random_node_info trni)
		{
				// A randpoint of 0 is ignored, so node key 0 is never created from this record;
				// otherwise randpoint itself serves as the node key.
				if(trni.randpoint == 0)
						return;

				if(chapterData[warzoneid].ContainsKey(trni.randpoint))
				{
						chapterData[warzoneid][trni.randpoint].SetData(trni);
				}
				else
				{
						PointData point	=	new PointData(trni);
						chapterData[warzoneid][trni.randpoint]	=	point;
				}
		}

		//更新限时Boss节点数据
		public void	UpdateLimitBoss()
		{
				MiscellaneousConfig	limitBoss	=	DataCenter.Instance.GetConfigData<MiscellaneousConfig>(67);
				bool	isOpen	=	false;
				long	endTime	=	-1;
				// Only the first window in ConditionDoubleList that CheckTimeIsStart reports as
				// started is used, and its second value also gives endTime through GetEndTime.
				// With no open window, isOpen stays false and the table is left untouched, so
				// points added earlier keep their last IsShow and end time.
				for(int i = 0; i < limitBoss.ConditionDoubleList.Count; i++)
				{
						isOpen	=	CommonFunction.CheckTimeIsStart(limitBoss.ConditionDoubleList[i][0], limitBoss.ConditionDoubleList[i][1]);
						if(isOpen)
						{
								endTime	=	CommonFunction.GetEndTime(limitBoss.ConditionDoubleList[i][1]);
								break;
						}
				}

				if(isOpen)
				{
						for(int i = 0; i < limitBoss.Condition3Item.Count; i++)
						{
								// Each Condition3Item's skillID is used as the chapter key and
								// each entry of its gradeRequestLevel list as a node id; both
								// levels are created when missing.
								if(!chapterData.ContainsKey(limitBoss.Condition3Item[i].skillID))
								{
										chapterData[limitBoss.Condition3Item[i].skillID]	=	new Dictionary<int, PointData>();
								}

								for(int j = 0; j < limitBoss.Condition3Item[i].gradeRequestLevel.Count; j++)
								{
										if(!chapterData[limitBoss.Condition3Item[i].skillID].ContainsKey(limitBoss.Condition3Item[i].gradeRequestLevel[j]))
										{
												chapterData[limitBoss.Condition3Item[i].skillID][limitBoss.Condition3Item[i].gradeRequestLevel[j]]	=	new PointData(limitBoss.Condition3Item[i].gradeRequestLevel[j], isOpen, endTime);
										}

										chapterData[limitBoss.Condition3Item[i].skillID][limitBoss.Condition3Item[i].gradeRequestLevel[j]].SetData(limitBoss.Condition3Item[i].gradeRequestLevel[j], isOpen, endTime);
								}
						}
				}
		}

		//获取章节内所有节点数据
		public List<PointData>	GetActivityChapterData(int chapterID)
		{
				// Returns a new list holding the chapter's PointData references, and throws
				// KeyNotFoundException if chapterID was never filled.
				return new List<PointData>(chapterData[chapterID].Values);
		}

		//获取所有的远征点
		public List<PointData>	GetAllExpeditionPoint()
		{
				// Walks every chapter and keeps points whose isExpedition flag is set, building a
				// fresh list on each call.
				List<PointData>	points	=	new List<PointData>();
				List<int>	chapters	=	new List<int>(chapterData.Keys);
				for(int i = 0; i < chapters.Count; i++)
				{
						List<int>	points_id	=	new List<int>(chapterData[chapters[i]].Keys);
						for(int j = 0; j < points_id.Count; j++)
						{
								PointData	data	=	chapterData[chapters[i]][points_id[j]];
								if(data.isExpedition)
								{
										points.Add(data);
								}
						}
				}
				return points;
		}

		//获取所有的随机点
		public List<PointData>	GetAllRandomPoint()
		{
				// Same walk as GetAllExpeditionPoint, keeping points flagged IsRandom, which
				// includes limit-boss points.
				List<PointData>	points	=	new List<PointData>();
				List<int>	chapters	=	new List<int>(chapterData.Keys);
				for(int i = 0; i < chapters.Count; i++)
				{
						List<int>	points_id	=	new List<int>(chapterData[chapters[i]].Keys);
						for(int j = 0; j < points_id.Count; j++)
						{
								PointData	data	=	chapterData[chapters[i]][points_id[j]];
								if(data.IsRandom)
								{
										points.Add(data);
								}
						}
				}
				return points;
		}

		//获取数据
		public PointData	GetActivityPointData(int levelID)
		{
				PointData	data	=	null;;
				List<int>	ids	=	new List<int>(chapterData.Keys);
				// The id is checked in every chapter without stopping at the first hit. If the
				// same id exists in several chapters, the one from the chapter enumerated last is
				// returned; the result is null when none has it.
				for(int i = 0; i < ids.Count; i++)
				{
						if(chapterData[ids[i]].ContainsKey(levelID))
						{
								data	=	chapterData[ids[i]][levelID];
						}
				}
				return data;
		}

		//清空
		public void	Clear()
		{
				chapterData.Clear();
		}

		/// <summary>
		/// 章节节点数据
		/// </summary>
		public class PointData
		{
				//是否是随机点
				public bool				IsRandom;
				//是否显示
				public bool				IsShow;
				//节点id
				public int				nodeid;
				//杀敌数量
				public int				zhanShaTimes;
				//伤害数（平定记录）
				public int				nodeidHurt;
				//是否有远征信息
				public bool				isExpedition;
				//远征完成时间
				public long				expeditiontime;
				//精英怪
				public byte				teamid;

				//随机点结束时间
				private long			pointEndTime;

				/// <summary>
				/// Observers for the two timers. Each is invoked with the new value whenever the
				/// matching property setter runs, and is cleared by ExpeditionComplete or
				/// PointTimeEnd.
				/// </summary>
				public System.Action<long>	expeditionTimeAction;
				public System.Action<long>	randomPointTimeAction;

				private long			expeditionTimeRemaining;

				public long ExpeditionTimeRemaining
				{
						get
						{
								return expeditionTimeRemaining;
						}
						set 
						{
								expeditionTimeRemaining = value;
								if(expeditionTimeAction != null)
								{
										expeditionTimeAction(value);
								}
						}
				}

				//随机点结束时间
				public long PointEndTime
				{
						get
						{
								return pointEndTime;
						}

						set
						{
								pointEndTime = value;
								if(randomPointTimeAction != null)
								{
										randomPointTimeAction(value);
								}
						}
				}

				/// <summary>
				/// Each constructor only forwards to the matching SetData, so fields that overload
				/// does not set keep their defaults.
				/// </summary>
				public PointData(team_random_node_info random)
				{
						SetData(random);
				}

				public PointData(team_node_info chapter)
				{
						SetData(chapter);
				}

				public PointData(expedition exp)
				{
						SetData(exp);
				}

				public PointData(int limitBossPointID, bool isOpen, long endTime)
				{
						SetData(limitBossPointID, isOpen, endTime);
				}

				public void	SetData(team_random_node_info random)
				{
						nodeid		=	random.randpoint;
						zhanShaTimes	=	Convert.ToInt32(random.zhanShaTimes);
						// Assigned through the property so that randomPointTimeAction is notified
						// of the new end time.
						PointEndTime	=	random.randpointendtime;
						isExpedition	=	random.isExpedition;
						expeditiontime	=	random.expeditiontime;
						teamid		=	random.teamid;

						IsRandom	=	true;
						IsShow		=	!random.isDelay;//是否有延迟
				}

				public void	SetData(team_node_info chapter)
				{
						nodeid		=	chapter.nodeid;
						zhanShaTimes	=	Convert.ToInt32(chapter.zhanShaTimes);
						nodeidHurt	=	chapter.nodeidHurt;
						isExpedition	=	chapter.isExpedition;
						expeditiontime	=	chapter.expeditiontime;
						teamid		=	chapter.teamid;

						IsRandom	=	false;
						IsShow		=	true;
				}

				/// <summary>
				/// Only expedition fields are set here. IsRandom, zhanShaTimes and nodeidHurt keep
				/// whatever an earlier SetData left, and IsShow is forced to false.
				/// </summary>
				public void	SetData(expedition exp)
				{
						nodeid		=	exp.nodeid;
						isExpedition	=	true;
						expeditiontime	=	exp.expeditiontime;
						teamid		=	exp.teamid;

						IsShow		=	false;
				}

				public void	SetData(int limitBossPoint, bool isOpen, long endTime)
				{
						nodeid		=	limitBossPoint;
						isExpedition	=	false;
						IsRandom	=	true;
						IsShow		=	isOpen;
						// Writes the field directly, so unlike SetData(team_random_node_info) this
						// does not invoke randomPointTimeAction.
						pointEndTime	=	endTime;
				}

				//完成远征
				public void	ExpeditionComplete()
				{
						isExpedition			=	false;
						expeditiontime			=	0;

						//回调置空
						ExpeditionTimeRemaining		=	0;
						// The property assignment above runs first, so current subscribers receive
						// 0 before the callback is dropped; swapping the two steps would skip that
						// final notification.
						expeditionTimeAction		=	null;
				}

				//随机点时间到
				public void	PointTimeEnd()
				{
						IsShow				=	false;
						// Set through the property before randomPointTimeAction is nulled, so
						// subscribers get a final 0.
						PointEndTime			=	0;

						//回调置空
						randomPointTimeAction		=	null;
				}
		}

}
