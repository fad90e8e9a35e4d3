/// <summary>
/// Four formation screen states with implicit values, Display 0 through Zilv 3.
/// </summary>
public enum EnumBattleFormationState
{
	Display,
	Choose,
	PVPSelect,
	Zilv
}
