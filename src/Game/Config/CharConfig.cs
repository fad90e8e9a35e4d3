/*
 * Plain character row pairing a name with a type byte, keyed by id.
 */
namespace Game.Config
{
	public class CharConfig:IConfig
	{
		public int id;
		
		
		public string characterName;
		
		
		public byte characterType;
		
		public int Key { get { return id; } }
	}
}
