/*
 * Holds one warship evolution row keyed by id. Its maximum, increment and costId are plain values,
 * read as loaded.
 */
using LitJson;

namespace Game.Config
{
    public class WarshipEvolutionConfig : IConfig
    {
        public  int id;
        public  uint maximum;
        public  uint increment;
        public  int costId;
        public int Key
        {
            get
            {
                return id;
            }

        }
    }
}
