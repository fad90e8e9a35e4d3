/*
 * Maps a sound effect id to its sound resource name and an integer time value.
 */
using Game.Config;
using LitJson;

namespace Game.Config
{
    public class SoundEffectConfig : IConfig
    {
        public int id;
        public string sound;
        public int time;

        public int Key
        {
            get
            {
                return this.id;
            }
        }
    }
}
