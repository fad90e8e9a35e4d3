/*
 * Flat table of numeric combat stats for one construction, with no derived values.
 */
namespace Game.Config
{
	public class ConstructionAttrConfig:IConfig
	{
		public uint id;
		
		public float maxHp;
		
		public float armor;
		
		public float torpedoArmor;
		
		public float ap;
		
		public float torpedoAp;
		
		public float gunPower;
		
		public float torpedoPower;
		
		public float aaPower;
		
		public float aircraftPower;
		
		public float hit;
		
		public float dodge;
		
		public ushort range;
		
		public float reload;
		
		public byte sight;
		
		public byte maxSpeed;
		
		public float acceleration;
		
		public float steer;
		
		public float gunEfficiency;
		
		public float torpedoEfficiency;
		
		public float aaEfficiency;

		public float bomberEfficiency;

		public float torpedoPlaneEfficiency;

		public float fighterEfficiency;

		public float gunNum;

		public float torpedoNum;

		public float aaNum;

		/// <summary>
		/// The uint id is cast to int for the key; in the default unchecked context an id above
		/// int.MaxValue becomes negative.
		/// </summary>
		public int Key { get { return (int)id; } }
	}
}
