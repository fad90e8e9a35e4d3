/*
 * Holds a sprite plus one color for each interaction state, all colors defaulting to white.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace SRF.UI
{
    using SRF;

    [Serializable]
    public class Style
    {
        public Sprite Image;

        public Color ActiveColor = Color.white;

        public Color DisabledColor = Color.white;

        public Color HoverColor = Color.white;

        public Color NormalColor = Color.white;


        /// <summary>
        /// Builds a new Style and copies every field into it through CopyFrom.
        /// </summary>
        public Style Copy()
        {
            Style style = new Style();
            style.CopyFrom(this);
            return style;
        }


        /// <summary>
        /// The colors are structs and are copied by value. The Sprite is a reference, so both
        /// styles share the same Sprite asset.
        /// </summary>
        public void CopyFrom(Style style)
        {
            this.Image = style.Image;
            this.NormalColor = style.NormalColor;
            this.HoverColor = style.HoverColor;
            this.ActiveColor = style.ActiveColor;
            this.DisabledColor = style.DisabledColor;
        }
    }
}
