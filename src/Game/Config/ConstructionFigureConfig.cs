/*
 * Visual and audio asset names for a construction figure, plus a height value, keyed by id cast to
 * int.
 */
namespace Game.Config
{
	public class ConstructionFigureConfig:IConfig
	{
		public uint id;
		
		public string des;
		
		public string icon;
		
		public string model;
		
		public string damagedSound;
		
		public string sinkSound;
		
		public string dieAnim;
		
		public string fireEffects;
		
		public string dieEffects;
		
		public string damagedEffects;
		
		public string nameIcon;
		
		public float height;
		
		public int Key { get { return (int)id; } }
	}
}
