/*
 * Holds one music row of id, name and type, keyed by id.
 */
namespace Game.Config
{
    public class MusicConfig : IConfig
    {
        public int id;

        public string name;

        public byte type;


        public int Key { get { return id; } }
    }
}
