/*
 * Defines a chapter row and caches each value after first use. Display text is resolved through
 * TranslationConfig lookups in DataCenter. Child stage ids are parsed from customsPass, and unlock
 * conditions from pointLimit.
 */
using System;
using System.Collections.Generic;
namespace Game.Config
{
	public class ChapterConfig:IConfig
	{
		public int id;
		
		public int nameTrans;
		private string _name;
		public string Name {
			get {
				// An empty or missing translation is looked up again on the next read, since only
				// a non-empty string counts as cached.
				if(string.IsNullOrEmpty(_name)) {
					_name = DataCenter.Instance.GetConfigData<TranslationConfig>(nameTrans).text;
				}
				return _name;
			}
		}
		public int chapterTextTrans;
		private string _chapterText;
		public string ChapterText {
			get {
				if(string.IsNullOrEmpty(_chapterText)) {
					_chapterText = DataCenter.Instance.GetConfigData<TranslationConfig>(chapterTextTrans).text;
				}
				return _chapterText;
			}
		}
		
		public string customsPass;
		
		private List<int> childrenList;
		public List<int> ChildrenList {
			get {
				if(this.childrenList == null) {
					childrenList = new List<int>();
					childrenList = LitJson.JsonMapper.ToObject<List<int>>(this.customsPass.Replace("\"",string.Empty));
				}
				return childrenList;
			}
		}
		
		
		public string pointLimit;
		private List<UnlockOrShowCondition> unlockCons;
		public List<UnlockOrShowCondition> UnLockCondition {
			get {
				// An empty cached list is rebuilt on every read; the "[]" case never stays empty
				// because it adds a single condition with type 0.
				if(unlockCons == null || unlockCons.Count == 0) {
					unlockCons = new List<UnlockOrShowCondition>();
					if(pointLimit.Equals("[]")) {
						this.unlockCons.Add(new UnlockOrShowCondition()
				                       {
					type = 0
				});
					}else {
						unlockCons = LitJson.JsonMapper.ToObject<List<UnlockOrShowCondition>>(this.pointLimit.Substring(1, this.pointLimit.Length - 2).Replace("\"\"", "\""));
					}
				}
				return unlockCons;
			}
		}
		
		public string button;
		
		public byte chapterId;
		
		public string backgroundAsset;
		
		public int Key { get { return id; } }
	}
}
