/*
 * Dorm row whose friendship-gift column is parsed into item/weight pairs; AfterInit triggers that
 * parse at load.
 */
using System;
using System.Collections.Generic;
namespace Game.Config
{
	public class DormConfig:IConfig,IConfigAfterInit
	{
		
		public class FriendshipGift {
			public int ItemId;
			public int Weight;
		}
		
		
		public int id;
		
		public int name;
		
		public string scene;
		
		public int happiness;
		
		public int unlockCost;

		
		public string friendshipGift;
List<FriendshipGift> friendshipGiftList;

		
		public int Key { get { return id; } }
		
		public List<FriendshipGift> FriendshipGiftList{
			get{
				if(friendshipGiftList == null){
					// The raw field is overwritten with the trimmed text, so after the first parse
					// friendshipGift no longer holds its outer wrapper.
					this.friendshipGift = this.friendshipGift.Substring(1,friendshipGift.Length-2);
					this.friendshipGift = this.friendshipGift.Replace("\"\"","\"");
					
					friendshipGiftList =  LitJson.JsonMapper.ToObject<List<FriendshipGift>>(friendshipGift);
				}
				return friendshipGiftList;
			}
		}
		
		public void AfterInit(){
			var a = this.FriendshipGiftList;
		}
	}
}
