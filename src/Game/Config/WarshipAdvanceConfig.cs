/*
 * Holds one warship advancement row keyed by id. On first read, its attribute text is parsed into
 * pairs of attribute id and value.
 */
using System.Collections.Generic;
namespace Game.Config
{
    public class WarshipAdvanceConfig : IConfig
    {
        public int id;
        public int needLev;
        public int consume;
        public string attribute;

        List<AttriEnum> arrtiList;

        public int Key
        {
            get
            {
                return id;
            }
        }


        public List<AttriEnum> ArrtiList
        {
            get
            {
                if(arrtiList==null&& !string.IsNullOrEmpty(attribute))
                {
                    arrtiList = new List<AttriEnum>();
                    // Two characters are cut from each end. A result such as "[1,50],[2,30]" loses
                    // its outer brackets and becomes "1,50;2,30", giving two pairs, while "1,50"
                    // gives one pair. A null or empty attribute leaves the list null.
                    string str = attribute.Substring(2, attribute.Length - 4);
                    if (str.Contains("],["))
                        str = str.Substring(1, str.Length - 2).Replace("],[", ";");
                    string[] strs = str.Split(';');
                    string[] values;
                    for (int i = 0, length = strs.Length; i < length; i++)
                    {
                        values = strs[i].Split(',');
                        arrtiList.Add(new AttriEnum(int.Parse(values[0]), int.Parse(values[1])));
                    }
                }
                return arrtiList;
            }
        }
    }
    public class AttriEnum
    {
        public int AttriID;
        public int AttriValue;
        public AttriEnum(int _AttriID,int _AttriValue)
        {
            AttriID = _AttriID;
            AttriValue = _AttriValue;
        }
    }
}
