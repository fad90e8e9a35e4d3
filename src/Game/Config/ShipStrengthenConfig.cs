/*
 * Maps a strengthening row id to a single float ratio.
 */
using Game.Config;
using LitJson;
using UnityEngine;

namespace Game.Config
{
    public class ShipStrengthenConfig : IConfig
    {
        public int id;
        public float ratio;

        public int Key
        {
            get
            {
                return this.id;
            }
        }
    }
}
