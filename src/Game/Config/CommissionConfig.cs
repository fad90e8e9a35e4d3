/*
 * Commission row whose unlock, position and task columns are parsed on first use and cached.
 * Parsing rewrites the raw string fields in place, so afterwards those fields hold the trimmed
 * text. Also declares V3 and V2, small float holders that convert to Unity vectors.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
namespace Game.Config
{
	public class CommissionConfig:IConfig
	{
		
		public class LevelRateCondition {
			public int id;
			public int rate;
		}
		
		
		public int id;
		
		public int name;
		
		public string nameIcon;
		
		public string unlockCondition1;
		private LevelRateCondition levelRateCondition;
		
		public int unlockCondition2;
		
		public string map;
		
		public int taskIcon;

		public string taskPos;
		private List<int> taskPosList;
		
		
		public string commonTasks;
		private List<List<int>> taskList;
		public int Key { get { return id; } }
		
		public List<int> TaskPosList{
			get{
				// An empty taskPos leaves the result null, whereas TaskList returns an empty list
				// for an empty commonTasks.
				if(taskPosList == null && false == string.IsNullOrEmpty(this.taskPos)){
					this.taskPos = this.taskPos.Substring(1,this.taskPos.Length-2);
					this.taskPos = this.taskPos.Replace("\"\"","\"");
					this.taskPosList = LitJson.JsonMapper.ToObject<List<int>>(this.taskPos);
				}
				return taskPosList;
			}
		}
		public List<List<int>> TaskList{
			get{
				if(taskList == null){
					taskList = new List<List<int>>();
					if(false == string.IsNullOrEmpty(this.commonTasks)){
						this.commonTasks = this.commonTasks.Substring(1,this.commonTasks.Length-2);
						this.commonTasks = this.commonTasks.Replace("\"\"","\"");
						// Nested int lists are read with Newtonsoft rather than LitJson; the list
						// created above is replaced by the parsed one.
						this.taskList = JsonConvert.DeserializeObject<List<List<int>>>(this.commonTasks);
					}
				}
				return taskList;
			}
		}
		
		public LevelRateCondition LevelRate{
			get{
				if(null == levelRateCondition){
					levelRateCondition = new LevelRateCondition();
					// Two characters are cut from each end, then the rest is split on a comma:
					// "[3,50]" with its quotes becomes 3,50, giving id 3 and rate 50.
					this.unlockCondition1 = this.unlockCondition1.Substring(2,this.unlockCondition1.Length-4);
					levelRateCondition.id = int.Parse(this.unlockCondition1.Split(new char[]{','})[0]);
					levelRateCondition.rate = int.Parse(this.unlockCondition1.Split(new char[]{','})[1]);
				}
				return levelRateCondition;
			}
		}
		
		public int PlayerLevel{
			get{
				return this.unlockCondition2;
			}
		}
	}
	public class V3{
		public float X;
		public float Y;
		public float Z;
		
		public UnityEngine.Vector3 ToVector3(){
			return new UnityEngine.Vector3(this.X,this.Y,this.Z);
		}
	}
	public class V2{
		public float X;
		public float Y;
		public UnityEngine.Vector2 ToVector2(){
			return new UnityEngine.Vector2(this.X,this.Y);
		}
	}
}
