/*
 * A style sheet asset that maps string keys to styles, with lookup falling back along a parent
 * chain.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SRF.UI
{
    using SRF;

    [System.Serializable]
    public class StyleSheet : ScriptableObject
    {
        [SerializeField]
        public StyleSheet Parent;

        /// <summary>
        /// Parallel to _styles: the key at index i names the style at index i, so both lists must
        /// stay the same length.
        /// </summary>
        [SerializeField]
        private List<string> _keys = new List<string>();

        [SerializeField]
        private List<Style> _styles = new List<Style>();


        public Style GetStyle(string key, bool searchParent = true)
        {
            // With duplicate keys, the first match wins.
            int i = this._keys.IndexOf(key);
            if (i < 0)
            {
                if (searchParent && this.Parent != null)
                {
                    // The recursive call uses the default searchParent, so every ancestor is
                    // searched. A key missing from all of them yields null.
                    return this.Parent.GetStyle(key);
                }
                return null;
            }

            return this._styles[i];
        }
    }
}
