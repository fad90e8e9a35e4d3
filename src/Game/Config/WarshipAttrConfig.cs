/*
 * Holds one row of base warship attributes keyed by id, with plain numeric columns for combat,
 * movement, load and weapon counts. GetAttributeByType maps an EnumShipAttrType value to the
 * matching column as a float. LoadPenalty turns the loadPenalty text into a set of attribute types
 * on first read.
 */
using LitJson;
using System.Collections.Generic;

namespace Game.Config
{ 
    public class WarshipAttrConfig : IConfig
    {
        public uint id;
        public float maxHp;
        public float armor;
        public float torpedoArmor;
        public float ap;
        public float torpedoAp;
        public float gunPower;
        public float torpedoPower;
        public float aaPower;
        public float aircraftPower;
        public float hit;
        public float dodge;
        public ushort range;
        public float reload;
        public byte sight;
        public float maxSpeed;
        public float acceleration;
        public float steer;
        public float gunEfficiency;
        public float torpedoEfficiency;
        public float aaEfficiency;
        public float bomberEfficiency;
        public float torpedoPlaneEfficiency;
        public float fighterEfficiency;

        public uint load;
        public uint reasonable;
        public string loadPenalty;
        /// <summary>
        /// Built once by LoadPenalty and reused afterwards; stays null while loadPenalty is "null".
        /// </summary>
        HashSet<EnumShipAttrType> penaltyHash;
        public float weaponControl;
        public float gunNum;
        public float torpedoNum;
        public float aaNum;
        /// <summary>
        /// WarshipConfig.GetWeaponSlots divides this total among the ship's air weapon slots as
        /// GarageMax; a value of zero skips that split.
        /// </summary>
        public int garage;
        public int Key
        {
            get
            {
                return (int)id;
            }
        }
        /// <summary>
        /// Quotes are stripped and the rest is parsed as a JSON int array whose entries are cast to
        /// EnumShipAttrType. Duplicates collapse, so "[3,3,5]" gives a set of two members. If the
        /// parser returns null, the set stays empty rather than null.
        /// </summary>
        public HashSet<EnumShipAttrType> LoadPenalty
        {
            get
            {
                if (penaltyHash == null && loadPenalty != "null")
                {
                    penaltyHash = new HashSet<EnumShipAttrType>();
                    int[] values = JsonMapper.ToObject<int[]>(loadPenalty.Replace("\"", string.Empty));
                    if (values != null)
                    {
                        for (int i = 0; i < values.Length; i++)
                        {
                            penaltyHash.Add((EnumShipAttrType)values[i]);
                        }
                    }
                }
                return penaltyHash;
            }
        }

        /// <summary>
        /// Returns 0 for any type that has no case below, the same value a zero column gives.
        /// </summary>
        public float GetAttributeByType(EnumShipAttrType type)
        {
            float val = 0;
            // Each case copies one column into val. Types match columns by name, except LoadLimit,
            // which reads load, and LoadReasonable, which reads reasonable.
            switch (type)
            {
                case EnumShipAttrType.MaxHp:
                    val = maxHp;
                    break;
                case EnumShipAttrType.Armor:
                    val = armor;
                    break;
                case EnumShipAttrType.TorpedoArmor:
                    val = torpedoArmor;
                    break;
                case EnumShipAttrType.Dodge:
                    val = dodge;
                    break;
                case EnumShipAttrType.GunPower:
                    val = gunPower;
                    break;
                case EnumShipAttrType.TorpedoPower:
                    val = torpedoPower;
                    break;
                case EnumShipAttrType.AaPower:
                    val = aaPower;
                    break;
                case EnumShipAttrType.AircraftPower:
                    val = aircraftPower;
                    break;
                case EnumShipAttrType.Hit:
                    val = hit;
                    break;
                // range is a ushort and sight, further down, is a byte; both widen to float
                // without loss.
                case EnumShipAttrType.Range:
                    val = range;
                    break;
                case EnumShipAttrType.Ap:
                    val = ap;
                    break;
                case EnumShipAttrType.TorpedoAp:
                    val = torpedoAp;
                    break;
                case EnumShipAttrType.Reload:
                    val = reload;
                    break;
                case EnumShipAttrType.Sight:
                    val = sight;
                    break;
                case EnumShipAttrType.MaxSpeed:
                    val = maxSpeed;
                    break;
                case EnumShipAttrType.Acceleration:
                    val = acceleration;
                    break;
                case EnumShipAttrType.Steer:
                    val = steer;
                    break;
                case EnumShipAttrType.GunEfficiency:
                    val = gunEfficiency;
                    break;
                case EnumShipAttrType.TorpedoEfficiency:
                    val = torpedoEfficiency;
                    break;
                case EnumShipAttrType.AaEfficiency:
                    val = aaEfficiency;
                    break;
                case EnumShipAttrType.FighterEfficiency:
                    val = fighterEfficiency;
                    break;
                case EnumShipAttrType.BomberEfficiency:
                    val = bomberEfficiency;
                    break;
                case EnumShipAttrType.TorpedoPlaneEfficiency:
                    val = torpedoPlaneEfficiency;
                    break;
                // LoadLimit and LoadReasonable read the unsigned load and reasonable columns.
                // Converting a uint to float keeps every value up to 16777216 exactly and rounds
                // larger ones.
                case EnumShipAttrType.LoadLimit:
                    val = load;
                    break;
                case EnumShipAttrType.LoadReasonable:
                    val = reasonable;
                    break;
                case EnumShipAttrType.WeaponControl:
                    val = weaponControl;
                    break;
                case EnumShipAttrType.GunNum:
                    val = gunNum;
                    break;
                case EnumShipAttrType.TorpedoNum:
                    val = torpedoNum;
                    break;
                case EnumShipAttrType.AANum:
                    val = aaNum;
                    break;
                default:
                    break;
            }

            return val;
        }
    }
}
