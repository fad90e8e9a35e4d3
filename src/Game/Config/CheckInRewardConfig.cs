/*
 * Check-in reward row with a type and a condition value, whose item column is parsed on first
 * access into Item entries.
 */
using System;
using System.Collections.Generic;

namespace Game.Config
{
	public class CheckInRewardConfig:IConfig,IConfigAfterInit
	{
		public int id;
		
		public int type;
		
		public int condition;
		
		public string item;
		private List<Item> ItemList;
		
		public List<Item> itemList {
			get {
				
				if(null == ItemList) 
				{
					ItemList = new List<Item>();
					Item tempItem;
					// Drops one character on each side and collapses doubled quotes, so the text
					// becomes a JSON array of objects carrying ItemId and ItemQuantity.
					string newdata=item.Substring(1,item.Length-2).Replace("\"\"","\"");
					LitJson.JsonData items=LitJson.JsonMapper.ToObject (newdata);
					for(int i=0;i<items.Count;i++){
						tempItem= new Item();
						tempItem.itemid= int.Parse(items[i]["ItemId"].ToString());
						tempItem.itemcnt= int.Parse(items[i]["ItemQuantity"].ToString());
						ItemList.Add(tempItem);
					}
				}
				
				return ItemList;
			}
		}
		
		public int Key { get { return id; } }
		
		public void AfterInit(){
			// Touches only the ItemList field, so parsing still waits for the first itemList read.
			var a= this.ItemList;
		}
	}
}
