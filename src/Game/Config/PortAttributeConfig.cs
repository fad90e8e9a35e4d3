/*
 * Holds a port row with four size and model cell pairs, each parsed once on first read. Size cells
 * are quote-stripped JSON int lists, and model cells go to Util.GetArraryList as nested int lists.
 * A cell equal to "null" is not parsed: Size1 then caches an empty list, while the other getters
 * return null and check again on each read.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

namespace Game.Config
{
    public class PortAttributeConfig : IConfig
    {
        public int id;
        public string name;
        public string weather;
        public string watercoler;
        public int buffid;
        public string size1;
        public string model1;
        public string size2;
        public string model2;
        public string size3;
        public string model3;
        public string size4;
        public string model4;

        /// <summary>
        /// Parsed caches for the sizeN and modelN cells, filled by the matching properties.
        /// </summary>
        List<int> _size1;
        List<List<int>> _model1;
        List<int> _size2;
        List<List<int>> _model2;
        List<int> _size3;
        List<List<int>> _model3;
        List<int> _size4;
        List<List<int>> _model4;

        public List<int> Size1
        {
            get
            {
                if (null == _size1)
                {
                    // Only Size1 substitutes an empty list for "null"; Size2 through Size4 return
                    // null in that case.
                    if (size1 != "null")
                        _size1 = JsonMapper.ToObject<List<int>>(size1.Replace("\"",string.Empty));
                    else
                        _size1 = new List<int>();
                }
                return _size1;
            }
        }

        public List<List<int>> Model1
        {
            get
            {
                // The "null" check sits in the same condition as the cache check, so a "null" cell
                // skips parsing and null is returned.
                if (null == _model1 && model1 != "null")
                {
                    _model1 = Util.GetArraryList<List<int>>(model1);
                }
                return _model1;
            }
        }

        public List<int> Size2
        {
            get
            {
                // Parsed with quotes removed, so a quoted [2,3] gives 2 and 3.
                if (null == _size2 && size2 != "null")
                {
                    _size2 = JsonMapper.ToObject<List<int>>(size2.Replace("\"",string.Empty));
                }
                return _size2;
            }
        }

        public List<List<int>> Model2
        {
            get
            {
                if (null == _model2 && model2 != "null")
                {
                    _model2 = Util.GetArraryList<List<int>>(model2);
                }
                return _model2;
            }
        }

        public List<int> Size3
        {
            get
            {
                if (null == _size3 && size3 != "null")
                {
                    _size3 = JsonMapper.ToObject<List<int>>(size3.Replace("\"",string.Empty));
                }
                return _size3;
            }
        }

        public List<List<int>> Model3
        {
            get
            {
                if (null == _model3 && model3 != "null")
                {
                    _model3 = Util.GetArraryList<List<int>>(model3);
                }
                return _model3;
            }
        }


        public List<int> Size4
        {
            get
            {
                if (null == _size4 && size4 != "null")
                {
                    _size4 = JsonMapper.ToObject<List<int>>(size4.Replace("\"",string.Empty));
                }
                return _size4;
            }
        }

        public List<List<int>> Model4
        {
            get
            {
                if (null == _model4 && model4 != "null")
                {
                    _model4 = Util.GetArraryList<List<int>>(model4);
                }
                return _model4;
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
