/// <summary>
/// Plain data record of one attack: attacker, victim, hit and immunity flags, damage and absorbed
/// amounts.
/// </summary>
public class AttackInfo
{
	public Game.Battle.IUnitController attacker;
	public Game.Battle.IUnitController victim;
	public bool isHit;
	public bool isImmune;
	public int damage;
	public int absorb;

}
