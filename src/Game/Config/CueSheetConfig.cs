/*
 * Plain row naming a cue sheet by id.
 */
namespace Game.Config
{
	public class CueSheetConfig:IConfig
	{
		public int id;
		
		public string name;
		
		public int Key { get { return id; } }
	}
}
