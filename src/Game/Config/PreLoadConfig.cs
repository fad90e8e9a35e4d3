/*
 * Holds one preload row of picture names, star and text numbers and a time value, keyed by id.
 */
namespace Game.Config
{
    public class PreLoadConfig : IConfig
    {
        public int id;
        public string shipPicture;
        public string namePicture;
        public int starPicture;
        public string cvPicture;
        public int time;
        public int text;

        public int Key { get { return id; } }
    }
}
