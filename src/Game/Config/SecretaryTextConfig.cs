/*
 * Holds one text and description pair per id, keyed by id.
 */
using LitJson;

namespace Game.Config
{
    public class SecretaryTextConfig : IConfig
    {
        public int id;

        public string des;

        public string text;

        public int Key { get { return id; } }
    }
}
