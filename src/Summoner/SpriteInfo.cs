/*
 * Serializable container for a sprite's name, rect, pivot, pixels-per-unit and border values.
 */
using System;
using UnityEngine;

namespace Summoner{
    [Serializable]
    public class SpriteInfo
    {
        public string name { get; set; }
        public Rect rect { get; set; }
        public Vector2 pivot { get; set; }
        public float pixelsPerUnit { get; set; }
        public Vector4 border { get; set; }
    }
}
