/*
 * Commission task row with plain condition, cost, reward and timing fields, plus two reward lists
 * parsed on first read from quoted JSON arrays.
 */
using System;
using System.Collections.Generic;
namespace Game.Config
{
	public class CommissionTaskConfig:IConfig
	{
		
		public int id;
		
		public int name;
		
		public int type;
		
		public string typeRes;
		
		public string conditionDes;		
		public int condition1;
		
		public int condition2;
		
		public int condition3;
		
		public int consumptionID;
		public int consumptionNum;
		public string awardId;
		private List<int> awardIdList;		
		
		public string awardNum;
		private List<int> awardNumList;		
		
		public int awardId2; 
		
		public int awardNum2;         
		
		public float rate;
		
		public int time;
		
		public float bigSuccess;
		
		public int Key { get { return id; } }
		
		
		public List<int> AwardIdList{
			get{
				// Strips all quotes and stores the cleaned text back into awardId before parsing;
				// an empty column leaves the list null on every read.
				if(awardIdList == null && false == string.IsNullOrEmpty(this.awardId)){
					this.awardId = this.awardId.Replace("\"",string.Empty);
					this.awardIdList = LitJson.JsonMapper.ToObject<List<int>>(this.awardId);
				}
				return awardIdList;
			}
		}		
		public List<int> AwardNumList{
			get{
				// An empty awardNum likewise yields null rather than an empty list.
				if(awardNumList == null && false == string.IsNullOrEmpty(this.awardNum)){
					this.awardNum = this.awardNum.Replace("\"",string.Empty);
					this.awardNumList = LitJson.JsonMapper.ToObject<List<int>>(this.awardNum);
				}
				return awardNumList;
			}
		}
	}
}
