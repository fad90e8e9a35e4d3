/*
 * Holds one experience item row and parses its exp column into ExpItem type/value pairs on first
 * read. ExpItem is the plain pair class the parser fills.
 */
using System;
using System.Collections.Generic;
using LitJson;
using System.Linq;

namespace Game.Config
{
    public class ExpItemConfig : IConfig
    {
        /// <summary>
        /// ID
        /// </summary>
        public UInt32 id;

        /// <summary>
        /// 名称
        /// </summary>
        public string name;

        public string exp;
        private List<ExpItem> attriList;
        public List<ExpItem> AttriList
        {
            get
            {
                if (attriList == null)
                {
                    string src = string.Empty;
                    // An empty or null exp leaves attriList null, so the property returns null and
                    // checks again on the next read.
                    if (!string.IsNullOrEmpty(exp))
                    {
                        attriList = new List<ExpItem>();
                        // Drops two characters from each end. A quoted [[1,100],[2,200]] leaves
                        // [1,100],[2,200]; a quoted [[1,100]] leaves [1,100].
                        src = exp.Substring(2, exp.Length - 4);
                        if (src.Contains("],["))
                        {
                            // With several pairs, the outer brackets go and each ],[ becomes a
                            // semicolon. 1,100;2,200 then splits into the pairs (1,100) and
                            // (2,200).
                            src = src.Substring(1, src.Length-2).Replace("],[", ";");
                            string[] strList = src.Split(';');
                            foreach (string s in strList)
                            {
                                string[] str = s.Split(',');
                                attriList.Add(new ExpItem(int.Parse(str[0]), int.Parse(str[1])));
                            }
                        }
                        else
                        {
                            // With a single pair and [ at index 0, taking IndexOf("]") - 1
                            // characters from index 1 leaves just 1,100.
                            src = src.Substring(src.IndexOf("[")+1, src.IndexOf("]")-1);
                            string[] strList = src.Split(',');
                            attriList.Add(new ExpItem(int.Parse(strList[0]), int.Parse(strList[1])));
                        }
                    }
                }
                return attriList;
            }
        }

        public int Key { get { return (int)id; } }
    }

    public class ExpItem
    {
        public int type;
        public int value;
        public ExpItem(int _type, int _value)
        {
            type = _type;
            value = _value;
        }
    }
}
