/*
 * Indexes buildings by instance id and answers queries over them: storage limits, levels, counts
 * by type, and how many are being built or upgraded. GetConstructionList refills one reused list
 * on every call, and GetEngineeringAmount goes through it. GetBuildingByType, and with it
 * GetBuildingLevel, reads UserManager's construction list rather than this object's dictionary.
 */
using System.Collections.Generic;

public class BuildingData
{
		/// <summary>
		/// 实例ID--- BuildingProfile
		/// </summary>
		private Dictionary<ulong, BuildingProfile> m_DicBuild = new Dictionary<ulong, BuildingProfile>();
		private List<BuildingProfile> buildingList = new List<BuildingProfile>();
		public BuildingData()
		{
		}

		public void AddConstruction(BuildingProfile building)
		{
				// Dictionary.Add throws ArgumentException if a building with the same InstanceId
				// is already stored, so an entry must be removed before it is added again.
				m_DicBuild.Add(building.InstanceId, building);
		}


		public BuildingProfile GetConstruction(ulong ulConstructionID)
		{
				BuildingProfile temp = null;
				m_DicBuild.TryGetValue(ulConstructionID, out temp);
				return temp;
		}

		public List<BuildingProfile> GetConstructionList()
		{
				// The same list instance is cleared and refilled on each call, so a list returned
				// earlier changes under its holder on the next call or on Clear.
				buildingList.Clear();
				var it = m_DicBuild.Values.GetEnumerator();
				while (it.MoveNext())
				{
						buildingList.Add(it.Current);
				}
				it.Dispose();
				return buildingList;
		}
		public bool HasConstruction(ulong ulConstructionID)
		{
				return m_DicBuild.ContainsKey(ulConstructionID);
		}

		public void RemoveConstruction(ulong ulConstructionID)
		{
				m_DicBuild.Remove(ulConstructionID);
		}


		private int GetStoreLimit(ushort iTempBuildID)
		{
				int iValue = 0;
				var it = m_DicBuild.Values.GetEnumerator();
				while (it.MoveNext())
				{
						// Only buildings of the requested type whose BuildTLeftime is 0 or less
						// contribute. For example, two such buildings with ResourceLimit 3000 and
						// 2000 give 5000.
						if (it.Current.Type == iTempBuildID && it.Current.BuildTLeftime <= 0)
						{
								iValue += it.Current.ResourceLimit;
						}
				}
				it.Dispose();
				return iValue;
		}
		public int GetMaterialNumLimit()
		{
				int iValue = GetStoreLimit(10800) ;
				// When no finished building of type 10800 adds capacity, the sum is 0 and the
				// ConstResourceCapacity3 constant is used instead; the two methods below follow
				// the same pattern.
				if (iValue == 0)
						iValue = (int)Singleton<Game.Config.DataCenter>.Instance.GetConfigData<Game.Config.ConstConfig>("ConstResourceCapacity3").value;
				return iValue ;
		}
		public int GetFuelNumLimit()
		{
				int iValue = GetStoreLimit(10600) ;
				if (iValue == 0)
						iValue = (int)Singleton<Game.Config.DataCenter>.Instance.GetConfigData<Game.Config.ConstConfig>("ConstResourceCapacity2").value;
				return iValue ;
		}
		public int GetGoldNumLimit()
		{
				int iValue = GetStoreLimit(10400);
				if (iValue == 0)
						iValue = (int)Singleton<Game.Config.DataCenter>.Instance.GetConfigData<Game.Config.ConstConfig>("ConstResourceCapacity1").value;
				return iValue;
		}

		public uint GetBuildingLevel(int iTempBuildID)
		{
				uint level = 0;
				// Returns 0 when no building of that type exists; with several, the first match's
				// level is used.
				BuildingProfile building = GetBuildingByType(iTempBuildID);
				if (building != null)
				{
						level = building.Level;
				}
				return level;
		}

		public BuildingProfile GetBuildingByType(int type)
		{
				// Returns the first building of the given type, or null.
				List<BuildingProfile> buildingList = Singleton<UserManager>.Instance.GetConstructionList();
				for (int i = 0; i < buildingList.Count; i++)
				{
						if (buildingList[i].Type == type)
						{
								return buildingList[i];
						}
				}

				return null;
		}

		public uint GetBuildingNumByType(uint iTempBuildID)
		{
				uint count = 0;
				var it = m_DicBuild.Values.GetEnumerator();
				while (it.MoveNext())
				{
						if (it.Current.Type == iTempBuildID)
								count++;
				}
				it.Dispose();
				return count;
		}

		//正在建造中或者正在升级的建筑个数
		public uint GetBuildingCount()
		{
				uint count = 0;
				var it = m_DicBuild.Values.GetEnumerator();
				while (it.MoveNext())
				{
						// A building counts once even if both its build and upgrade timers are
						// positive.
						if (it.Current.BuildTLeftime > 0 || it.Current.UpgradeLeftTime > 0)
						{
								count++;
						}
				}
				it.Dispose();
				return count;
		}
		//获取工程队的建设度
		public uint GetEngineeringAmount()
		{
				uint iValue = 0;
				// Sums Level over all type-10200 buildings, so levels 3 and 5 give 8. This call
				// also refills the shared list returned by GetConstructionList.
				List<BuildingProfile> buildingList = GetConstructionList();
				for (int i = 0; i < buildingList.Count; i++)
				{
						BuildingProfile building = buildingList[i];
						if (building.Type == 10200)
						{
								iValue += building.Level;
						}
				}
				return iValue;
		}

		/// <summary>
		/// 重置
		/// </summary>
		public void Clear()
		{
				m_DicBuild.Clear();
				buildingList.Clear();
		}
}
