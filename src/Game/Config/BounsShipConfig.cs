/*
 * Holds one row of a bonus table that ties a plan id and a ship id to a float bonus value, keyed
 * by id.
 */
namespace Game.Config
{
    /// <summary>
    ///卷轴加成表
    /// </summary>
    public class BounsShipConfig : IConfig
    {
        public int id;
        public int planId;
        public int shipId;
        public float bounsValue;

     
        public int Key {
            get { return id;  }
        }

        public BounsShipConfig() {

        }
    }
}
