/*
 * Holds one surname and name pair per id, with id returned as Key for lookups.
 */
namespace Game.Config
{
    public class RandomNameConfig : IConfig
    {
        public int id;
        /// <summary>
        /// 姓
        /// </summary>
        public string surname;
        /// <summary>
        /// 名字
        /// </summary>
        public string name;

        public int Key
        {
            get { return id; }
        }
    }
}
