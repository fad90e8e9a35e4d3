/*
 * Holds one text row keyed by id. Its display string comes from the TranslationConfig row numbered
 * textTransint on first read and is then cached; an empty translation is fetched again on every
 * read.
 */
namespace Game.Config
{

    public class TextConfig : IConfig
    {
        public int id;
        public string name;
        public string textstr;
        public int textTransint;
        string _text = string.Empty;
        public string text
        {
            get
            {
                if (string.IsNullOrEmpty(_text))
                {
                    _text = DataCenter.Instance.GetConfigData<TranslationConfig>(textTransint).text;
                }
                return _text;
            }
        }

        public int Key
        {
            get
            {
                return id;
            }
        }
    }
}
