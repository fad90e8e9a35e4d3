/*
 * Represents one map cell: its X and Y index, a byte area type read as EnumAreaType, and at most
 * one IGridObject for each layer number. The layer dictionary is created only by the first
 * AddContent, so lookups, removals and clears first check for null and return nothing instead of
 * failing.
 */
using System.Collections.Generic;
using UnityEngine;
using Game.Config;
namespace Game.GridObject
{
    public class Grid
    {
        #region Private data
        /// <summary>
        /// Keyed by IGridObject.GridLayer, so a cell holds one object per layer; null until the
        /// first AddContent.
        /// </summary>
        private Dictionary<int, IGridObject> objDic;
        #endregion
        #region Attribute
        public int X { get; set; }
        public int Y { get; set; }
        public byte Type { get; set; }
        public EnumAreaType AreaType
        {
            // Plain cast of the stored byte; Type starts at 0 for a new Grid, so it reads as the
            // enum member with value 0 until Type is set.
            get { return (EnumAreaType)Type; }
        }

        public Dictionary<int, IGridObject> ObjectDic
        {
            get { return objDic; }
        }
        #endregion
        #region Constructor
        public Grid(int x, int y)
        {
            X = x;
            Y = y;
        }
        #endregion
        #region Method
        public IGridObject GetContent(int layer)
        {
            if (objDic == null)
            {
                return null;
            }
            IGridObject content = null;
            objDic.TryGetValue(layer, out content);
            return content;
        }

        /// <summary>
        /// Adding a second object on a layer that is already used replaces the first rather than
        /// failing.
        /// </summary>
        public void AddContent(IGridObject obj)
        {
            if (objDic == null)
            {
                objDic = new Dictionary<int, IGridObject>();
            }
            if (!objDic.ContainsKey(obj.GridLayer))
            {
                objDic.Add(obj.GridLayer, obj);
            }
            else
            {
                objDic[obj.GridLayer] = obj;
            }
        }

        /// <summary>
        /// Removes by layer key only, so it clears whatever object sits on obj's layer, even if
        /// that is a different object.
        /// </summary>
        public void RemoveContent(IGridObject obj)
        {
            if (objDic == null)
            {
                return;
            }
            if (objDic.ContainsKey(obj.GridLayer))
            {
                objDic.Remove(obj.GridLayer);
            }
        }

        public void ClearContent()
        {
            if (objDic != null)
            {
                objDic.Clear();
            }
        }
        #endregion
    }
}
