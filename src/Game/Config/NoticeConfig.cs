/*
 * Holds one notice row with importance, channel type, index, title and text, keyed by id.
 */
namespace Game.Config
{
    public class NoticeConfig : IConfig
    {
        public int id;

        public int important;

        public int channeltype;

        public int index;

        public string title;

        public string des;


        public int Key { get { return id; } }
    }
}
