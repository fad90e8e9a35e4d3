/*
 * Holds one row of an object-attribute table and turns its bracketed string cells into typed
 * lists. Each list property parses its cell on first read, caches the result in a private field,
 * and returns that same list on later reads. Only the literal "null" is treated as absent.
 * AfterInit reads four of the properties so that their parsing runs during initialisation.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;

namespace Game.Config
{
    public class ObjectAttributeConfig : IConfig, IConfigAfterInit
    {
        public int id;
        public string name;
        public int bout;
        public string cooldown;
        public string size;
        public string model;
        public int collision;
        public string skillid;
        public string dropEffect;
        public string effectTime;

        /// <summary>
        /// A null field means the list has not been parsed yet. Once a list is set it is never
        /// reset, so changing the matching string field later does not change the list.
        /// </summary>
        List<string> _dropEffectList;
        List<float> _effectTimeList;
        List<int> _cooldownList;
        List<int> _sizeList;
        List<int> _skillidList;


        /// <summary>
        /// The literal "null" gives an empty list instead of null, and the other lists in this
        /// class do the same.
        /// </summary>
        public List<int> CooldownList
        {
            get
            {
                if (null == _cooldownList)
                {
                    // Quote characters are stripped before parsing, so a cell holding "[3,5]" in
                    // quotes becomes [3,5] and yields {3,5}. A null cooldown throws in Replace,
                    // because only the literal "null" is checked.
                    if (cooldown != "null")
                        _cooldownList = JsonMapper.ToObject<List<int>>(cooldown.Replace("\"",string.Empty));
                    else
                        _cooldownList = new List<int>();
                }
                return _cooldownList;
            }
        }

        public List<int> SizeList
        {
            get
            {
                if (null == _sizeList)
                {
                    // This uses the same pattern as CooldownList: quotes are stripped and the text
                    // is parsed as a JSON int array.
                    if (size != "null")
						
                        _sizeList = JsonMapper.ToObject<List<int>>(size.Replace("\"",string.Empty));
                    else
                        _sizeList = new List<int>();
                }
                return _sizeList;
            }
        }


        public List<int> SkillIdList
        {
            get
            {
                if (null == _skillidList)
                {
                    if (skillid != "null")
                    {
                        _skillidList = JsonMapper.ToObject<List<int>>(skillid.Replace("\"",string.Empty));
                    }
                    else
                        _skillidList = new List<int>();
                }
                return _skillidList;
            }
        }

        public List<string> DropEffectList
        {
            get
            {
                if (null == _dropEffectList)
                {
                    // For example, "[[a,b],[c]]" gives the three entries a, b and c. An empty cell
                    // gives a list holding a single empty string.
                    if (dropEffect != "null")
                    {
                        _dropEffectList = new List<string>();
						
                        // Brackets and quotes are removed and the text is split on commas, so
                        // nested arrays are flattened into one list of strings.
                        string[] effectStr = dropEffect.Replace("\"",string.Empty).Replace("[",string.Empty).Replace("]",string.Empty).Split(',');
                        for (int i = 0; i < effectStr.Length; i++)
                        {
                            _dropEffectList.Add(effectStr[i]);
                        }
                    }
                    else
                        _dropEffectList = new List<string>();

                }
                return _dropEffectList;
            }
        }

        public List<float> EffectTimeList
        {
            get
            {
                if (null == _effectTimeList)
                {
                    if (effectTime != "null")
                    {
                        _effectTimeList = new List<float>();

                        // This uses the same flattening as DropEffectList. InvariantCulture makes
                        // "0.5" parse with a dot as the decimal separator whatever the device
                        // locale is.
                        string[] effTimeStr = effectTime.Replace("\"",string.Empty).Replace("[",string.Empty).Replace("]",string.Empty).Split(',');
                        for (int i = 0; i < effTimeStr.Length; i++)
                        {
                            // Every element must parse as a float. An empty cell fails here
                            // because only "null" is special-cased.
                            _effectTimeList.Add(float.Parse(effTimeStr[i], System.Globalization.CultureInfo.InvariantCulture));
                        }
                    }
                    else
                        _effectTimeList = new List<float>();

                }
                return _effectTimeList;
            }
        }

        /// <summary>
        /// The config table uses id as the lookup key for this row.
        /// </summary>
        public int Key { get { return id; } }

        /// <summary>
        /// EffectTimeList is not touched here, so its parse errors surface on first use.
        /// </summary>
        public void AfterInit()
        {
            // Each assignment only forces a property getter to run, so its parse happens now. The
            // value in c is discarded.
            object c = CooldownList;
            c = SizeList;
            c = SkillIdList;
            c = DropEffectList;
        }
    }
}
