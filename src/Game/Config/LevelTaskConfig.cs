/*
 * Holds a task row and resolves Des by looking up desTrans in TranslationConfig through
 * DataCenter, caching the text.
 */
namespace Game.Config
{
    public class LevelTaskConfig : IConfig
    {
        public int id;
        public byte type;
        public int require;
        public int requireNum;
        public string des;
        public int desTrans;

        string _des;

        public string Des
        {
            get
            {
                // An empty translation text is not cached, so the lookup repeats on every read.
                if (string.IsNullOrEmpty(_des))
                {
                    _des = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(desTrans).text;
                }
                return _des;
            }
        }

        public int Key
        {
            get { return id; }
        }
    }
}
