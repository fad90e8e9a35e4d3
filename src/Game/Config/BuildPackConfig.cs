/*
 * Holds one build-pack row whose list-like columns arrive as quoted text. Each column is parsed by
 * LitJson the first time its property is read, and the result is cached in a private field. Each
 * bound column holds a two-number list read as [down, up]. The weight and slot columns become
 * lists, and the item column is split by hand into id/weight pairs. Cached values are never
 * refreshed, so the raw string fields must be set before any property is read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Game.Config
{
	public class BuildPackConfig:IConfig
	{
		

				/// <summary>
				/// -1 marks a bound that has not been parsed yet; each Up/Down getter parses its
				/// column only while its cache still holds -1.
				/// </summary>
				private int goodsUp = -1;
				private int goodsDown = -1;
				private int fuelUp = -1;
				private int fuelDown = -1;
				private int steelUp = -1;
				private int steelDown = -1;
		/// <summary>
		/// One id/weight pair produced by PropweightList from the itemId column.
		/// </summary>
		public struct PropWeight {
			public int ItemId;
			public int ItemWeight;
			}
		
		
		public int id;
		public string name;
		public string goodsBound;
		
		public string fuelBound;
		
		public string steelBound;
		
		public string baseValue;
		
		public string baseregIncrease;
		
		public string weight;
		private List<int> weightList;
		
		
		public string itemId;
		private List<PropWeight> pweightList;
		
		public int cdTime;
		
		public string awardType;
		public struct SlotWeight{
			public int LotteryId;
			public int LotteryWeight;
		}
		private List<SlotWeight> slotWeightList;
		public int GoodsUp {
			get {
				if(goodsUp==-1){
					// Index 1 is the upper bound and index 0 the lower, so a goodsBound of
					// [100,500] gives GoodsUp 500 and GoodsDown 100; all quotes are stripped first
					// so the text parses as a plain int array.
					goodsUp = LitJson.JsonMapper.ToObject<List<int>>(this.goodsBound.Replace("\"",string.Empty))[1];
				}
				return goodsUp;
			}
		}
		public int GoodsDown {
			get {
				if(goodsDown==-1){
					goodsDown = LitJson.JsonMapper.ToObject<List<int>>(this.goodsBound.Replace("\"",string.Empty))[0];
				}
				return goodsDown;
			}
		}
		public int FuelUp {
			get {
				if(fuelUp==-1){
					fuelUp = LitJson.JsonMapper.ToObject<List<int>>(this.fuelBound.Replace("\"",string.Empty))[1];
				}
				return fuelUp;
			}
		}
		public int FuelDown {
			get {
				if(fuelDown==-1){
					fuelDown = LitJson.JsonMapper.ToObject<List<int>>(this.fuelBound.Replace("\"",string.Empty))[0];
				}
				return fuelDown;
			}
		}
		public int SteelUp {
			get {
				if(steelUp==-1){
					steelUp = LitJson.JsonMapper.ToObject<List<int>>(this.steelBound.Replace("\"",string.Empty))[1];
				}
				return steelUp;
			}
		}
		public int SteelDown {
			get {
				if(steelDown == -1){
					steelDown = LitJson.JsonMapper.ToObject<List<int>>(this.steelBound.Replace("\"",string.Empty))[0];
				}
				return steelDown;
			}
		}
		public List<int> WeightList{
			get{
				if(weightList == null){
					weightList = LitJson.JsonMapper.ToObject<List<int>>(this.weight.Replace("\"",string.Empty));
				}
				return weightList;
			}
		}
		public List<PropWeight> PropweightList{
			get{
				if(pweightList ==null){
					pweightList = new List<PropWeight>();
					
					// Reusing one tempProp works because PropWeight is a struct, so each Add
					// stores a copy of its current values.
					PropWeight tempProp = new PropWeight();
					// The literal text null yields an empty list instead of a parse.
					if(itemId != "null"){
						// Two characters are cut from each end and doubled quotes collapsed, then
						// pairs are split on commas and colons; e.g. "{""5"":10,""7"":20}" becomes
						// "5":10,"7":20, giving (5,10) and (7,20) once each key's own quotes are
						// removed.
						string oldData = itemId.Substring(2,itemId.Length-4).Replace("\"\"","\"");
						string[] arrdata = oldData.Split(new char[]{','});
						for(int i = 0; i < arrdata.Length; i++){
							string itemid = arrdata[i].Split(new char[]{':'})[0];
							string weight = arrdata[i].Split(new char[]{':'})[1];
							tempProp.ItemId = Int32.Parse(itemid.Substring(1,itemid.Length-2));
							tempProp.ItemWeight = Int32.Parse(weight);
							pweightList.Add(tempProp);
						}
					}
					
				}
				return pweightList;
			}
		}
		public List<BuildPackConfig.SlotWeight> SlotWeightList{
			get{
				if(slotWeightList==null){
					// The first and last characters are dropped and doubled quotes collapsed
					// before LitJson maps each object's LotteryId and LotteryWeight by name.
					slotWeightList = LitJson.JsonMapper.ToObject<List<BuildPackConfig.SlotWeight>>(this.awardType.Substring(1,this.awardType.Length-2).Replace("\"\"","\""));
				}
				return slotWeightList;
			}
		}
		
		public int Key { get { return id; } }
	}
}
