/*
 * Keeps one fleet as an ordered list of ShipControllers whose first entry is the leader, and
 * supplies the slot offsets ships keep relative to each other. AddToFormation numbers ships in
 * arrival order and backs the number up. RemoveFromFormation marks a ship with -1 and promotes the
 * new first entry, and AddToFormationReset puts a removed ship back at its place by that number.
 * Each leader change moves one shared direction effect onto the new leader when it is on team 0.
 * SetFormation chooses offsets from config or the default goose layout, scaled by spacings read
 * lazily from ConstConfig, and GetRelativeVector reads the offset between two slots.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.Battle
{
    public class BattleFormation
    {
        /// <summary>
        /// Cached spacings; 0 means not read yet, so a configured 0 is fetched again on every
        /// access.
        /// </summary>
        static float _line = 0;
        static float _row = 0;

        private int formationId;
        private List<ShipController> formation = new List<ShipController>();

        /// <summary>
        /// Filled during static initialization, which reads Line and Row at that moment, so config
        /// data must be loaded before the class is first used. Offsets are relative to slot 0, with
        /// Row along x and Line along z.
        /// </summary>
        private static Vector3[] gooseFormation = new Vector3[]
        {
            Vector3.zero,
            new Vector3(0,0,Line*2),
            new Vector3(-Row,0,Line),
            new Vector3(Row,0,Line),
            new Vector3(-Row*2,0,0),
            new Vector3(Row*2,0,0)
        };

        private static Vector3[] ladderFormation = new Vector3[]
        {
            Vector3.zero,
            new Vector3(Row*0.5f,0,Line*0.75f),
            new Vector3(Row*0.5f,0,-Line*0.75f),
            new Vector3(0,0,Line*1.5f),
            new Vector3(Row*0.5f,0,Line*2.25f),
            new Vector3(0,0,Line*3)
        };

        private static Vector3[] rectangleFormation = new Vector3[]
        {
            Vector3.zero,
            new Vector3(-Row,0,Line),
            new Vector3(0,0,Line),
            new Vector3(Row,0,Line),
            new Vector3(-Row*1,0,0),
            new Vector3(Row*1,0,0)
        };

        private static Vector3[] flowerFormation = new Vector3[]
        {
            Vector3.zero,
            new Vector3(-Row*1,0,Line),
            new Vector3(Row*1,0,Line),
            new Vector3(-Row*2,0,0),
            new Vector3(Row*2,0,0),
            new Vector3(0,0,-Line*2)
        };

        private static Vector3[] swordFormation = new Vector3[]
        {
            Vector3.zero,
            new Vector3(0,0,Line*2),
            new Vector3(0,0,Line),
            new Vector3(-Row,0,-Line),
            new Vector3(Row,0,-Line),
            new Vector3(0,0,-Line*2)
        };

        /// <summary>
        /// Offsets chosen by the last SetFormation call; GetRelativeVector reads its Length, so
        /// SetFormation has to run first.
        /// </summary>
        private Vector3[] chooseForm;

        /// <summary>
        /// Lowest MaxSpeed, cached; 0 marks it as not computed and only Clear resets it, so ships
        /// added or removed later leave it unchanged.
        /// </summary>
        private float avgSpeed;

        /// <summary>
        /// One effect object is shared by whichever leader holds it; _lastShip is the ship
        /// currently referencing it.
        /// </summary>
        private GameObject _fleetDirection;
        private ShipController _lastShip;

        public BattleFormation()
        {
        }

        // 获取队形中心
        public Vector3 GetFormationCenter()
        {
            Vector3 center = Vector3.zero;
            for (int i = 0; i < formation.Count; i++)
            {
                center += formation[i].Position;
            }
            // With no ships this divides by a zero count and returns NaN components.
            return center / formation.Count;
        }

        // 获取队长
        public ShipController GetLeader()
        {
            ShipController leader = null;
            for (int i = 0; i < formation.Count; i++)
            {
                // A leader with zero hp is skipped, so null comes back when the leader is dead or
                // there is none.
                if (formation[i].IsLeader && formation[i].CurrentHp != 0)
                {
                    leader = formation[i];
                    break;
                }
            }
            return leader;
        }

        // 获取队形单位数
        public int GetCount()
        {
            return formation.Count;
        }

        // 获取所有船只
        public List<ShipController> GetAllShips()
        {
            // A copy, so callers may change the list without touching the formation.
            List<ShipController> list = new List<ShipController>();
            list.AddRange(formation);
            return list;
        }

        // 从队形移除单位
        public void RemoveFromFormation(ShipController ship)
        {
            // -1 marks a ship outside the formation, so a second removal does nothing.
            if (ship.FormationID == -1)
                return;

            ship.FormationID = -1;
            ship.IsLeader = false;
            formation.Remove(ship);
            // Leadership passes to whoever is now first, and every other ship is cleared.
            if (formation.Count > 1)
            {
                for (int i = 1; i < formation.Count; i++)
                {
                    formation[i].IsLeader = false;
                }
            }
            if (formation.Count > 0)
            {
                formation[0].IsLeader = true;
                ShowFleetDirection(formation[0]);
            }
        }

		// 加入队形
		public void AddToFormation(ShipController ship, byte formType)
		{
			// IDs run 0, 1, 2 in call order until Clear; FormationIDBak keeps the number for
			// AddToFormationReset. Only the ship given ID 0 becomes leader here.
			ship.FormationID = formationId;
			ship.FormationIDBak = formationId;
			if (formationId == 0)
			{
				ship.IsLeader = true;
				ShowFleetDirection(ship);
			}
			formationId++;
			formation.Add(ship);
		}

		// 加入队形
		public void AddToFormationReset(ShipController ship, byte formType)
		{
			if (ship.FormationID != -1)
				return;

			// Inserts before the first ship with a larger ID to keep the list ordered by ID: with
			// IDs 0, 2, 3 present, ship 1 goes to index 1; if none is larger it is appended.
			ship.FormationID = ship.FormationIDBak;
			int index = -1;
			for (int i = 0; i < formation.Count; i++)
			{
				ShipController temp = formation[i];
				if (ship.FormationID < temp.FormationID)
				{
					index = i;
					break;
				}
			}
			if (index == -1)
			{
				formation.Add(ship);
			}
			else
			{
				formation.Insert(index, ship);
			}
			if (formation.Count > 1)
			{
				for (int i = 1; i < formation.Count; i++)
				{
					formation[i].IsLeader = false;
				}
			}
			if (formation.Count > 0)
			{
				formation[0].IsLeader = true;
                ShowFleetDirection(formation[0]);
            }
        }

        void ShowFleetDirection(ShipController ship)
        {
            // Only team 0 ships carry the direction effect.
            if (ship.TeamID == 0)
            {
                // The previous holder drops its reference so only the new leader points at the
                // shared object.
                if (_lastShip != null && _lastShip != ship)
                {
                    _lastShip.FleetDirObj = null;
                }
                _lastShip = ship;
                ship.onDeath += OnShipDeath;
                if (_fleetDirection == null)
                {
                    // First use loads the effect synchronously, parents it to the ship, hides it
                    // and places it half the ship's CollectionRange ahead at a scale of 0.3.
                    _fleetDirection = Summoner.AssetManager.LoadGameObjectSync("FX_zheng_01");
                    _fleetDirection.transform.SetParent(ship.UnitTransform);
                    ship.FleetDirObj = _fleetDirection;
                    if (ship.FleetDirObj.activeSelf)
                    {
                        ship.FleetDirObj.SetActive(false);
                    }
                    _fleetDirection.transform.localPosition = Vector3.zero + Vector3.forward * (ship.CollectionRange * 0.5f);
                    _fleetDirection.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
                }
                else
                {
                    // Detached and reparented so its local position and scale are set relative to
                    // the new leader.
                    if (_fleetDirection.transform.parent != null)
                    {
                        _fleetDirection.transform.SetParent(null);
                    }
                    ship.FleetDirObj = _fleetDirection;
                    if (ship.FleetDirObj.activeSelf)
                    {
                        ship.FleetDirObj.SetActive(false);
                    }
                    _fleetDirection.transform.SetParent(ship.UnitTransform);
                    _fleetDirection.transform.localPosition = Vector3.zero + Vector3.forward * (ship.CollectionRange * 0.5f);
                    _fleetDirection.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
                }
            }
        }

        /// <summary>
        /// On the holder's death the ship loses its reference and this handler, and the effect is
        /// detached and hidden until the next leader takes it.
        /// </summary>
        private void OnShipDeath(IUnitController obj)
        {
            ShipController ship = (ShipController)obj;
            ship.FleetDirObj = null;
            ship.onDeath -= OnShipDeath;
            if (_fleetDirection.transform.parent != null)
            {
                _fleetDirection.transform.SetParent(null);
            }
            if (_fleetDirection.activeSelf)
            {
                _fleetDirection.SetActive(false);
            }
        }

        // 获取队形速度（速度取决于最慢的单位）
        public float GetFormationSpeed()
        {
            // Needs at least one ship, as formation[0] is read; speeds 12, 8 and 10 give 8.
            if (avgSpeed == 0)
            {
                avgSpeed = formation[0].MaxSpeed;
                for (int i = 1; i < formation.Count; i++)
                {
                    if (avgSpeed > formation[i].MaxSpeed)
                    {
                        avgSpeed = formation[i].MaxSpeed;
                    }
                }
            }
            return avgSpeed;
        }

        // 获取队形视野（取决于旗舰）
        public float GetFormationVision()
        {
            ShipController leader = GetLeader();
            if (leader != null)
            {
                return leader.Horizon;
            }
            return 0;
        }

        // 是否存在队形中的船只（不包括队长）
        public bool HasFleetInFormation()
        {
            // True when any non-leader has no target.
            bool b = false;
            for (int i = 0; i < formation.Count; i++)
            {
                if (!formation[i].IsLeader && formation[i].Target == null)
                {
                    b = true;
                    break;
                }
            }
            return b;
        }

        // 清空队形
        public void Clear()
        {
            formation.Clear();
            formationId = 0;
            avgSpeed = 0;
        }

        // 非空
        public bool IsExist()
        {
            return formation.Count > 0;
        }

        public Vector3 GetRelativeVector(int from, int to)
        {
            // Both slots must be inside the chosen layout; otherwise the pair is logged and zero
            // returned.
            if (to >= 0 && from >= 0 && to < chooseForm.Length && from < chooseForm.Length)
            {
                return chooseForm[to] - chooseForm[from];
            }
            else
            {
                Debug.LogError(to + " - " + from);
                return Vector3.zero;
            }
        }

        // 设置队形
        public Vector3[] SetFormation(byte formation)
        {
            var con = Game.Config.DataCenter.Instance.GetConfigData<Game.Config.BattleFormationConfig>(formation);
            // Formation 0 or a missing config entry falls back to the goose layout.
            if (formation == 0 || con == null)
            {
                chooseForm = gooseFormation;
            }
            else
            {
                var list = con.FormationList;
                // 阵型列表
                var result = new Vector3[list.Count];
                for (int i = 0; i < result.Length; i++)
                {
                    // Config z times Row goes on the x axis and config x times Line on the z axis:
                    // an entry with x 1 and z -1 becomes (-Row, 0, Line).
                    result[i] = list[i].z * Row * Vector3.right + list[i].x * Line * Vector3.forward;
                }
                chooseForm = result;
            }
            return chooseForm;
        }

        static float Line
        {
            get
            {
                if (_line == 0)
                {
                    _line = Game.Config.DataCenter.Instance.GetConfigData<Game.Config.ConstConfig>("FormationSpacingx").value;
                }
                return _line;
            }
        }
        static float Row
        {
            get
            {
                if (_row == 0)
                {
                    _row = Game.Config.DataCenter.Instance.GetConfigData<Game.Config.ConstConfig>("FormationSpacingy").value;
                }
                return _row;
            }
        }
    }
}
