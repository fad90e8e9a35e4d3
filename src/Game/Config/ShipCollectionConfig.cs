/*
 * A ship collection entry keyed by figureId rather than id, so rows are found by figure.
 */
using Game.Config;
using LitJson;
using UnityEngine;

namespace Game.Config
{
    public class ShipCollectionConfig : IConfig
    {
        public int id;
        public int figureId;
        public string name;
        public int shipType;
        public int page;
        public bool open;    //船只是否能获得
        public int number;
        public int star;

        public ShipType Class
        {
            get
            {
                return (ShipType)this.shipType;
            }
        }

        /// <summary>
        /// The page number is stored 1-based, so subtracting one maps page 1 to the enum's value 0.
        /// </summary>
        public EnumPersonType Page
        {
            get
            {
                return (EnumPersonType)(this.page - 1);
            }
        }

        public int Key
        {
            get
            {
                return this.figureId;
            }
        }
    }
}
