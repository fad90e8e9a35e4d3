/*
 * Holds a weapon reform row whose position cell and two cost cells are flat lists of integer
 * pairs. str2List parses them into GenericsPair values on first read, and the results are cached.
 * Pos keeps the first pair of pos, while WeaponAndNum and ItemAndNum keep every pair of consume1
 * and consume2.
 */
using System.Collections.Generic;
namespace Game.Config
{
    public class WeaponReformConfig : IConfig
    {
        public int id;
        public int type;
        public string subType;
        public string pos;
        public string consume1;
        public string consume2;
        public int tag;

        private GenericsPair<int, int> _pos;
        private List<GenericsPair<int, int>> _weaponAndNum;
        private List<GenericsPair<int, int>> _itemAndNum;


        public int Key
        {
            get { return id; }
        }

        public Enum_WeaponReform_Type Type
        {
            get { return (Enum_WeaponReform_Type)type; }
        }

        /// <summary>
        /// 装备栏目下标
        /// </summary>
        public GenericsPair<int, int> Pos
        {
            get
            {
                if (_pos == null)
                {
                    // Only the first pair is kept, so pos must hold at least one pair or indexing
                    // the empty list throws.
                    _pos = str2List(pos)[0];
                }
                return _pos;
            }
        }


        /// <summary>
        /// 消耗武器Id及数量
        /// </summary>
        public List<GenericsPair<int, int>> WeaponAndNum
        {
            get
            {

                if (_weaponAndNum == null)
                {
                    _weaponAndNum = str2List(consume1);
                }
                return _weaponAndNum;
            }
        }

        /// <summary>
        /// 消耗物品Id及数量
        /// </summary>
        public List<GenericsPair<int, int>> ItemAndNum
        {
            get
            {
                if (_itemAndNum == null)
                {
                    _itemAndNum = str2List(consume2);
                }
                return _itemAndNum;
            }
        }

        /// <summary>
        /// Strips all quotes and brackets, splits on commas and pairs each odd index with the value
        /// before it. For example, [[1,2],[3,4]] gives (1,2) and (3,4). An odd trailing value is
        /// dropped.
        /// </summary>
        private List<GenericsPair<int, int>> str2List(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                // The error is only logged. An empty string then goes on to yield an empty list.
                UDebug.LogError("字段不能为空！");
            }
            List<GenericsPair<int, int>> list = new List<GenericsPair<int, int>>();
            string tmpStr = str.Replace("\"", string.Empty).Replace("[", string.Empty).Replace("]", string.Empty);
            string[] strs = tmpStr.Split(',');
            for (int i = 0; i < strs.Length; i++)
            {
                if (i % 2 != 0)
                {
                    GenericsPair<int, int> p = new GenericsPair<int, int>(int.Parse(strs[i - 1]), int.Parse(strs[i]));
                    list.Add(p);
                }
            }
            return list;
        }

    }
    /// <summary>
    /// Read-only pair. Left and Right return the values given to the constructor.
    /// </summary>
    public class GenericsPair<T, V>
    {
        private T _t;
        private V _v;
        public GenericsPair(T t, V v)
        {
            _t = t;
            _v = v;
        }

        public T Left
        {
            get { return _t; }
        }

        public V Right
        {
            get { return _v; }
        }
    }


}
