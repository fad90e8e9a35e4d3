/*
 * Check-in row for a group whose item column is parsed on first access into Item entries with an
 * id and a count.
 */
using System;
using System.Collections.Generic;


namespace Game.Config
{
	public class CheckInConfig:IConfig,IConfigAfterInit
	{
		public int id;
		
		public int groupId;
		
		public string item;
		private List<Item> ItemList;
		
		public List<Item> itemList {
			get {
				
				if(null == ItemList) 
				{
					ItemList = new List<Item>();
					Item tempItem;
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
			// Reads the backing field ItemList, not the itemList property, so the list is still
			// built on the first itemList read.
			var a= this.ItemList;
		}
	}
}
