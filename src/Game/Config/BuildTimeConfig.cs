/*
 * Plain row tying a type to a cooldown time, keyed by id.
 */
namespace Game.Config
{
	public class BuildTimeConfig:IConfig
	{
		public int id;
		
		public int type;
		
		public int cdTime;
		
		
		public int Key { get { return id; } }
	}
}
