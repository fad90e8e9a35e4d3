/*
 * Holds one text string per id, with id as the key.
 */
using LitJson;
using Game.Config;

namespace Game.Config
{
    public class PlotTextConfig : IConfig
    {
        public int id;
        public string text;

		public int Key { get { return id; } }
    }
}
