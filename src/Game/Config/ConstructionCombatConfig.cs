/*
 * Combat profile of a construction: the attribute row is looked up from attrId and skills from a
 * list of ids. Weapon mounts come from a JSON array that also feeds WeaponSlot objects. Parsing
 * failures are caught and logged, leaving the cached value null or partly filled. AfterInit parses
 * the bind data and skills ahead of use.
 */
using System;
using System.Collections.Generic;
namespace Game.Config
{
	public class ConstructionCombatConfig:IConfig,IConfigAfterInit
	{
		
		public int id;
		
		public string name;
		
		public byte type;
		
		public uint attrId;
		private ConstructionAttrConfig attribute;
		public ConstructionAttrConfig Attribute {
			get {
				// Fetched from DataCenter on every read; nothing is cached here.
				return DataCenter.Instance.GetConfigData<ConstructionAttrConfig> ((int)this.attrId);
			}
		}
		
		public string skillId;
		private List<SkillConfig> skillList;
		public List<SkillConfig> SkillList {
			get {
				// The literal text null means no skills and returns null without caching.
				if(skillId == "null") {
					return null;
				}
				if(skillList == null) {
					try {
						List<int> skillIds = LitJson.JsonMapper.ToObject<List<int>>(this.skillId.Replace("\"",string.Empty));
						this.skillList = new List<SkillConfig>();
						for(int i = 0;i < skillIds.Count;i++) {
							// Id 0 is skipped, so [0,12] yields one skill entry, for id 12.
							if(skillIds[i] != 0) {
								SkillConfig skillConfig = DataCenter.Instance.GetConfigData<SkillConfig>(skillIds[i]);
								this.skillList.Add(skillConfig);
							}
						}
					} catch(Exception ex) {
						UDebug.LogError(ex);
						UDebug.Log("Skill list read Error:" + this.skillId.Replace("\"",string.Empty));
					}
				}
				return skillList;
			}
		}
		
		public string weaponConfig;
protected List<WeaponSlot> weaponSlots;
		
		public string target;
protected List<byte> targetList;
		
		
		public byte shipType;
private WeaponBindData[] bindData;
		public WeaponBindData[] BindDataArray {
			get {
				if(this.weaponConfig == "null") {
					return null;
				}
				// If parsing throws, bindData stays null and the parse is retried on the next
				// read.
				if(bindData == null) {
					try {
						string bindDataStr = this.weaponConfig.Substring(1,this.weaponConfig.Length - 2).Replace("\"\"","\"");
						bindData = LitJson.JsonMapper.ToObject<WeaponBindData[]>(bindDataStr);
					} catch(Exception ex) {
						UDebug.LogError(ex);
						UDebug.Log("BindDataArray read Error:" + this.weaponConfig.Replace("\"",string.Empty));
					}
				}
				return bindData;
			}
		}
		public List<WeaponSlot> GetWeaponSlots() {
			// The slot list is cached even when it ends up empty, so a failed build is not
			// retried.
			if(this.weaponSlots == null) {
				this.weaponSlots = new List<WeaponSlot>();
				if(weaponConfig != "null") {
					try {
						bindData = this.BindDataArray;
						// A null BindDataArray makes this throw; the catch logs it and leaves an
						// empty slot list.
						for(int i=0; i<bindData.Length; i++) {
							WeaponBindData b = bindData[i];
							var a = new WeaponSlot(b.pos, b.isAir == 1, b.isMain == 1, b.size,
							                       null, 0);
							this.weaponSlots.Add(a);
						}
					}catch(Exception ex) {
						UDebug.LogError(ex);
					}
				}
			}
			return this.weaponSlots;
		}
		
		public void AfterInit() {
			object t =this.BindDataArray;
			t = this.SkillList;
		}

		public WeaponBindData[] WeaponBinds {
			get {
				return this.BindDataArray;
			}
		}

		public List<byte> TargetList{
			get{
				if(this.targetList == null) {
					this.targetList = LitJson.JsonMapper.ToObject<List<byte>>(this.target.Replace("\"",string.Empty));
				}
				return targetList;
			}
		}
		

		
		public int Key { get { return id; } }
	}
}
