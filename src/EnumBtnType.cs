/// <summary>
/// Button kinds starting at None_Type -1, so Notice_Type is 0 and LimitActivity_Type is 3. Huodong6
/// jumps to 6 and the members count up to PlayerLevel_Type 16. LronGullSevenLogin_Type restarts at
/// 21 and the rest run to LronGullLinkageTwo 30. Values 4, 5 and 17 to 20 have no member.
/// </summary>
public enum EnumBtnType
{
	None_Type = -1,
	Notice_Type,
	SignIns_Type,
	LvReward_Type,
	LimitActivity_Type,
	Huodong6 = 6,
	Exchange_Type,
	BattleBuff_Type,
	FirstPay_Type,
	AcquireDiamond_Type,
	ConsumeDiamond_Type,
	ExpendTask_Type,
	ExpendTime_Type,
	IceAction_Type,
	LimitedTimeLianJalvelor,
	PlayerLevel_Type,
	LronGullSevenLogin_Type = 21,
	LimitedOfLexington,
	LimitedOfElizabeth,
	LimitedOfCleveland,
	LimitedOfNotKnowFire,
	LimitedOfFiona,
	LimitedOfHelena,
	LimitedOfLimitedTime,
	LronGullLinkageOne,
	LronGullLinkageTwo
}
