/*
 * Main row for a construction. Names and descriptions come from TranslationConfig, and combat and
 * attribute rows are reached by id through DataCenter. Cost, repair, size, output and
 * attribute-bonus columns are parsed from quoted JSON on first read. Most parsers treat the
 * literal text null as empty; otherwise they drop the outer character on each side and collapse
 * doubled quotes before LitJson maps fields by name. AfterInit pre-parses consumption, size,
 * output and repair data, and the other lists wait for first access.
 */
using System;
using System.Collections.Generic;
namespace Game.Config
{
	public class ConstructionConfig:IConfig,IConfigAfterInit
	{
		//EnumBuildClassify
		
		public uint id;
		
		public uint typeId;
		
		public int name;
		/// <summary>
		/// Looked up on each read with no caching, unlike the parsed columns.
		/// </summary>
		public string Name{
			get{
				TranslationConfig config = DataCenter.Instance.GetConfigData<TranslationConfig>(this.name);
				return config.text;
			}
		}
		
		public int des;
		public string Des{
			get {
				TranslationConfig config=DataCenter.Instance.GetConfigData<TranslationConfig>(this.des);
				return config.text;
			}
		}
		
		public string frontId;
		
		public string consumption;
		private List<BuildConsumptionData> buildConsumption;
		public List<BuildConsumptionData> BuildConsumption{
			get{
				if(buildConsumption == null){
					buildConsumption = new List<BuildConsumptionData>();
					if(consumption != "null"){
						// Each object needs ItemId and ItemQuantity members to fill a
						// BuildConsumptionData.
						string date = consumption.Substring(1,consumption.Length-2).Replace("\"\"","\"");
						buildConsumption = LitJson.JsonMapper.ToObject<List<BuildConsumptionData>>(date);
						
					}
				}
				return buildConsumption;
			}
		}
		
		public string limitNum;
		private List<int> limitNumList;
		public List<int> LimitNumList {
			get {
				if(limitNumList == null){
					limitNumList = new List<int>();
					// Only quotes are stripped, so the text must be a plain int array.
					if(limitNum != "null")
						limitNumList = LitJson.JsonMapper.ToObject<List<int>>(limitNum.Replace("\"",string.Empty));
				}
				return limitNumList;
			}
		}
		
		
		public string size;
private SizeData buildSize;
		public SizeData BuildSize{
			get{
				if(buildSize == null){
					buildSize= new SizeData();
					if(size != "null"){
						string data = size.Substring(1,size.Length-2).Replace("\"\"","\"");
						LitJson.JsonData classify = LitJson.JsonMapper.ToObject(data);
						
						// x and y are read as text and parsed as ushort, so a value outside
						// 0–65535 throws.
						buildSize.X = ushort.Parse(classify["x"].ToString());
						buildSize.Y = ushort.Parse(classify["y"].ToString());
					}
				}
				return buildSize;
			}
		}
		
		public uint playerLv;
		
		public uint buildTime;
		
		public string output;
private BuildConsumptionData resours;
		public BuildConsumptionData Resours{
			get{
				if(resours == null){
					resours = new BuildConsumptionData();
					if(output !="null"){
						string data = output.Substring(1,output.Length-2).Replace("\"\"","\"");
						// Unlike BuildConsumption, output holds a single object, not an array.
						resours =LitJson.JsonMapper.ToObject<BuildConsumptionData>(data); 
					}
				}
				return resours;
			}
		}
		
		public uint harvestLimit;
		
		public int storeLimit;
		
		public string character;
		private List<string> buildCharacteristic;
		public List<string> BuildCharacteristic{
			get{
				if(buildCharacteristic == null){
					buildCharacteristic = new List<string>();
					if(character != "null"){
						// Brackets are stripped from character before it is split.
						string list = character.Replace("[",string.Empty).Replace("]",string.Empty);
						// Any quotes or spaces stay on the entries; e.g. [1,2] gives the strings 1
						// and 2.
						string [] datas =list.Split(new char[]{','});
						for(int i=0;i<datas.Length;i++){
							buildCharacteristic.Add (datas[i]);
						}

					}
				}
				if(buildCharacteristic == null) {
					UDebug.LogError("buildCharacteristic is null");
				}
				return buildCharacteristic;
			}
		}
		
		public uint figureId;
		
		public int attributeDes;
private List <ConstructAttDes> constructionAttDes;
		public List <ConstructAttDes> ConstructionAttDes{
			get{
				if(constructionAttDes == null){
					constructionAttDes = new List<ConstructAttDes>();
					// The translated text itself holds a JSON object, wrapped and with doubled
					// quotes like the other columns.
					string Des = DataCenter.Instance.GetConfigData<TranslationConfig>(attributeDes).text;
					string Data = Des.Substring(1,Des.Length-2).Replace("\"\"","\"");
					LitJson.JsonData attDes = LitJson.JsonMapper.ToObject(Data);
					
					// The first pass makes one entry per member value by position; the second pass
					// writes the names from Keys onto the same positions, so entry j gets the j-th
					// enumerated key.
					for(int i=0;i<attDes.Count;i++){
						ConstructAttDes tempDes =new ConstructAttDes();
						tempDes.des = attDes[i].ToString();
						constructionAttDes.Add(tempDes);
					}
					int j=0;
					foreach(object key in attDes.Keys){
						
						constructionAttDes[j].attName = key.ToString();
						j++;
					}
					
				}
				return constructionAttDes;
			}
		}
		
		
		public byte classify;
		public EnumBuildClassify Class {
			get {
				return (EnumBuildClassify)this.classify;
			}
		}
		
		public uint maxLevel;
		
		public int cost;
		
		public string repairConsumption;
		private List<BuildConsumptionData> repairConsumptionList;
		public List<BuildConsumptionData> RepairConsumption{
			get{
				if(repairConsumptionList == null){
					repairConsumptionList = new List<BuildConsumptionData>();
					if(repairConsumption !="null"){
						string data =repairConsumption.Substring(1,repairConsumption.Length-2).Replace("\"\"","\"");
						repairConsumptionList = LitJson.JsonMapper.ToObject<List<BuildConsumptionData>>(data);
					}
				}
				return repairConsumptionList;
			}
		}
		
		public int repairTime;
		
		public int combatId;
		
		public string developAttr;
		private List<AttrAddonData> attrAddonList;
		public List<AttrAddonData> AttrAddonList{
			get{
				if(attrAddonList == null){
					attrAddonList = new List<AttrAddonData>();
					// Unlike the other columns, the literal null is not special-cased; the text is
					// trimmed and parsed into objects with Type, AttrId and Value.
					string data = developAttr.Substring(1,developAttr.Length-2).Replace("\"\"","\"");
					attrAddonList = LitJson.JsonMapper.ToObject<List<AttrAddonData>>(data);
				}
				return attrAddonList;
			}
		}
		
		
		public int score;
		
		public int Productivity;
		#region Ex
		public ConstructionCombatConfig CombatConfig {
			get {
				// Uses combatId, so the combat row need not share this row's id.
				return DataCenter.Instance.GetConfigData<ConstructionCombatConfig>(this.combatId);
			}
		}
		public ConstructionAttrConfig Attribute {
			get {
				// Unlike CombatConfig, the attribute row is looked up with this construction's own
				// id.
				return DataCenter.Instance.GetConfigData<ConstructionAttrConfig>((int)this.id);
			}
		}
		#endregion
		
		public int Key {get{ return (int)id;}}
		
		/// <summary>
		/// Reading these properties fills their caches once at load, so later reads skip parsing.
		/// </summary>
		public void AfterInit(){
			
			object a =this.BuildConsumption;
			a = this.BuildSize;	
			a = this.Resours;
			a = this.RepairConsumption;
		}
	}
	
	/// <summary>
	/// Field names match the JSON keys, which LitJson uses to fill them by name.
	/// </summary>
	public class BuildConsumptionData{
		public int ItemId;
		public int ItemQuantity;
	}
	
	public class AttrAddonData{
		public byte Type;
		public int AttrId;
		public double Value;
	}
	
	/// <summary>
	/// Filled by hand in BuildSize from the x and y members.
	/// </summary>
	public class SizeData{
		public ushort X;
		public ushort Y;
	}
	
	/// <summary>
	/// One labelled description line built by ConstructionAttDes.
	/// </summary>
	public class ConstructAttDes{
		public string attName;
		public string des;
	}
	
}
