/*
 * Defines a chapter-set row: chapter ids parse from chapterID, and show and unlock conditions
 * parse from their own columns. In both condition columns "[]" means one type-0 condition.
 * modeType is exposed both directly and grouped into a UI region, and all parsed lists are cached
 * after first read.
 */
using System;
using System.Collections.Generic;
namespace Game.Config
{
	public class ChapterSetConfig:IConfig
	{
		public int id;
		
		public int modeType;
		
		public int modeName;
		
		public string chapterID;
		private List<int> chapterList;
		public List<int> ChildrenList {
			get {
				if(chapterList == null) {
					chapterList = LitJson.JsonMapper.ToObject<List<int>>(this.chapterID.Replace("\"",string.Empty));
				}
				return chapterList;
			}
		}
		
		public string button;
		
		public string showCondition;
		private List<UnlockOrShowCondition> showCons;
		public List<UnlockOrShowCondition> ShowCondition {
			get {
				if(showCons == null || showCons.Count == 0) {
					showCons = new List<UnlockOrShowCondition>();
					// The "[]" text becomes a single condition with type 0 instead of an empty
					// list, so this path always returns one entry.
					if(showCondition.Equals("[]")) {
						this.showCons.Add(new UnlockOrShowCondition()
				                   {
					type = 0
				});
					}
					 else {
						// Otherwise the outer wrapper character is dropped and doubled quotes
						// collapsed, and LitJson maps type, key and value by field name.
						showCons = LitJson.JsonMapper.ToObject<List<UnlockOrShowCondition>>(this.showCondition.Substring(1, this.showCondition.Length - 2).Replace("\"\"", "\""));
					}
				}
				return showCons;
			}
		}
		
		public string unlockCondition;
		private List<UnlockOrShowCondition> unlockCons;
		public List<UnlockOrShowCondition> UnLockCondition {
			get {
				if(unlockCons == null || unlockCons.Count == 0) {
					unlockCons = new List<UnlockOrShowCondition>();
					if(unlockCondition.Equals("[]")) {
						this.unlockCons.Add(new UnlockOrShowCondition()
				                      {
					type = 0
				});
					}else {
						unlockCons = LitJson.JsonMapper.ToObject<List<UnlockOrShowCondition>>(this.unlockCondition.Substring(1, this.unlockCondition.Length - 2).Replace("\"\"", "\""));
					}
				}
				return unlockCons;
			}
		}
		public EnumChapterSetType ModeType{
			get{
				return (EnumChapterSetType)modeType;     
			}
		}
		public EnumChapterSetType UIRegionType{
			get{
				EnumChapterSetType result = EnumChapterSetType.None;
				// Groups mode types by tens: 1–10 Campaign, 11–20 Commission, 21–30 Additional. 0,
				// negatives and anything above 30 fall to None; e.g. modeType 15 gives Commission.
				if(1 <= this.modeType && this.modeType <= 10){
					result = EnumChapterSetType.Campaign;
				}else if(11 <= this.modeType && this.modeType <= 20){
					result = EnumChapterSetType.Commission;
				}else if(21 <= this.modeType && this.modeType <= 30){
					result = EnumChapterSetType.Additional;
				}else result = EnumChapterSetType.None;
				return result;
			}
		}
		
		public int Key { get { return id; } }
	}
}
