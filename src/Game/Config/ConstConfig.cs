/*
 * Named float constant keyed by its name's hash code, not by id.
 */
namespace Game.Config
{
	public class ConstConfig:IConfig
	{
		public int id;
		
		public string key;
		
		public float value;
		
		public int Key { get { return key.GetHashCode(); } }
	}
}
