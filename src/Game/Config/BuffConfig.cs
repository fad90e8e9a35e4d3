namespace Game.Config
{
	/// <summary>
	/// Values are explicit with gaps: 2, 3, 25, 29, 30, 32 and 33 are unused. Each Anti member
	/// equals its counterpart plus 30; for example ArmorAddOn is 4 and AntiArmor is 34.
	/// </summary>
	public enum EnumBuffType
	{
        ConstantDamage = 1, //持续伤害

        ArmorAddOn = 4, //  装甲增加
        TorpedoArmorAddOn = 5, //  鱼雷装甲增加
        DodgeAddOn = 6,  // 回避增加
        GunAddOn = 7,  // 火炮增加
        TorpedoAddOn = 8,  //  鱼雷增加
        AntAirAddOn = 9,  // 对空增加
        AircraftAddOn = 10,  //  航空增加
        HitAddOn = 11,  //  命中增加 
        RangeAddOn = 12,  //   射程增加
        ReloadAddOn = 13,  // 	装填增加
        SpeedAddOn = 14,  //  速度增加
        APAddOn = 15,  //  穿甲增加
        TorpedoAPAddOn = 16,  // 鱼雷穿甲增加
        ImmuneDebuffAndClear = 17,  //   免疫debuff 且清除debuff
        ImmuneDebuff = 18,  // 	免疫debuff
        PasuTarget = 19,   // 目标暂停
        ClearBuff = 20,    // 清除BUFF
        Taunt = 21,   //  嘲讽
        HitReplace = 22,  //  替代命中
        DodgeReplace = 23,  // 替代回避
        Sheild = 24,        // 护盾
     


        CauseDamage = 26,//造成伤害
        GetDamage=27,//获取伤害

        ConstantAddHP = 28,     //持续回血

        // 扣除对方
        AntiConstantDamage = 31,//持续伤害
        AntiArmor = 34,//装甲
        AntiTorpedoArmor = 35,//鱼雷装甲
        AntiDodge = 36,//回避
        AntiGun = 37,//火炮
        AntiTorpedo = 38,//鱼雷
        AntiAA = 39, //对空
        AntiAircraft = 40,//航空
        AntiHit = 41,//命中
        AntiRange = 42,//射程
        AntiReload = 43,//装填
    }

	/// <summary>
	/// Neither EnumBuffTarget nor EnumBuffProfit has a zero member, so a default value of either is
	/// not a named member.
	/// </summary>
	public enum EnumBuffTarget
	{
		Self = 1,
		SkillTarget = 2,
	}

    public enum EnumBuffProfit
    {
        Gain = 1,
        Reduction = 2,         
    }
}
