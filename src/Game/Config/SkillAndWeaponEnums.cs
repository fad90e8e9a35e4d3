namespace Game.Config
{
    /// <summary>
    /// Gun 1, Torpedo 2 and AA 3 have the same values here as in EnumSkillDamageType,
    /// EnumWeaponType and EnumSkillAnimType.
    /// </summary>
    public enum EnumDamageType
    {
        Gun = 1,
        Torpedo = 2,
        AA = 3
    }

    /// <summary>
    /// 修正类型
    /// </summary>
    public enum EnumBuffAddOnType
    {
        /// <summary>
        /// 百分比
        /// </summary>
        Percent, 
        /// <summary>
        /// 绝对值
        /// </summary>
        Absolute,
    }

    /// <summary>
    /// 技能效果
    /// </summary>
    public enum EnumSkillEffect
    {
        /// <summary>
        /// 默认（无效果）
        /// </summary>
        Default = -1,
        /// <summary>
        /// 恢复固定值
        /// </summary>
        FixedRecover = 0,
        /// <summary>
        /// 固定伤害
        /// </summary>
        FixedDamage = 1,
        /// <summary>
        /// 按伤害类型确定百分比伤害
        /// </summary>
        PercentDamage = 2,
        /// <summary>
        /// Has no summary of its own. The EnumSkillDamageType summary says that type also applies
        /// when hit points go up.
        /// </summary>
        PercentRecover = 3,

        /// <summary>
        /// ClearCD is 101, apart from the hit-point effects. Default is -1, so a zero value means
        /// FixedRecover, not "no effect".
        /// </summary>
        ClearCD=101,
    }

    /// <summary>
    /// 技能实际效果的动作类型
    /// </summary>
    public enum EnumSkillAnimType
    {
        /// <summary>
        /// Values are explicit. 11, 17 and 507 are skipped, fire actions use 101 to 104, and NL_
        /// shapes use 501 to 508. A zero value is Recover.
        /// </summary>
        Recover = 0, //回复 
        Gun = 1, // 火炮
        Torpedo = 2, // 鱼雷
        AA = 3, // 对空
        Laser = 4, 
        Missile=5, //导弹
        None = 6,
        Bomber = 7,           //轰炸	
        TorpedoPlane = 8,     //鱼雷机
        Missile2 = 9, //导弹2
        Missile3 = 10, //导弹3
        LaserSingle = 12, //单体激光
        AOEShot = 13,   // 齐射AOE
        AOEVertical=14,     //纵射AOE
        AOEDouble = 15, //双弹道AOE
        AOEShot2 = 16,  //齐射AOE2
        SelfBuff=18,    //自身BUFF
        LockSkill = 19,
        GunFire = 101,  //舰炮开火
        TorpedoFire=102,//鱼雷开火
        AAFire=103, //对空开火
        FighterFire = 104,             //战斗机 
        NL_Bomber = 501, //扇形炸弹-非轮船
        NL_Sector = 502, //扇形	-非轮船
        NL_Rect = 503, //矩形	-非轮船
        NL_Circle = 504,//圆形-非轮船
        NL_SectorFish = 505,// 扇形鱼雷	-非轮船
        NL_RectangleFish = 506,//  矩形鱼雷	-非轮船
        NL_CircleTrap = 508,//  非狼行区域(连锁闪电,烈焰风暴)-非轮船
    }

    /// <summary>
    /// 技能伤害类型(当是针对血量时应该激发伤害,伤害包括减血加血都采用这个类型)
    /// </summary>
    public enum EnumSkillDamageType
    {
        /// <summary>
        /// 火炮
        /// </summary>
        Gun = 1,
        /// <summary>
        /// 鱼雷
        /// </summary>
        Torpedo = 2,
        /// <summary>
        /// 对空
        /// </summary>
        AA = 3,

        /// <summary>
        /// 使用者最大生命值
        /// </summary>
        SelfMaxHp = 4,
        /// <summary>
        /// 使用者当前生命值
        /// </summary>
        SelfCurrHp = 5,
        /// <summary>
        /// 目标最大生命值
        /// </summary>
        TargetMaxHp = 7,
        /// <summary>
        /// 目标当前生命值
        /// </summary>
        TargetCurrHp = 8,
        /// <summary>
        /// 目标已损失生命值
        /// </summary>
        TargetLostHp = 10,
        /// <summary>
        /// 使用者已损失生命值
        /// </summary>
        SelfLostHp = 9,
        /// <summary>
        /// 用户的等级
        /// </summary>
        SelfLevel = 11,
    }

    /// <summary>
    /// 技能触发类型
    /// </summary>
    public enum EnumSkillTrigger
    {
        /// <summary>
        /// 怪物AI用
        /// </summary>
        None=0,
        /// <summary>
        /// 命中目标触发
        /// </summary>
        Hit,
        /// <summary>
        /// 命中目标并杀死目标
        /// </summary>
        Kill,
        /// <summary>
        /// 生命值达到X% 品质
        /// </summary>
        Hp,
        /// <summary>
        /// 命中指定数量目标
        /// </summary>
        HitNum,
        /// <summary>
        /// 命中指定舰种
        /// </summary>
        SpecShip,
        /// <summary>
        /// 生命最大的角色
        /// </summary>
        HpMax,
        /// <summary>
        /// 攻击目标为驱逐
        /// </summary>
        ATTQingXun,
        /// <summary>
        /// 攻击目标为轻巡
        /// </summary>
        ATTZhongXun,
        /// <summary>
        /// 攻击目标为重巡
        /// </summary>
        ATTQuZhu,
        /// <summary>
        /// 攻击目标为战列
        /// </summary>
        ATTZhanlie,
        /// <summary>
        /// 攻击目标为轻航
        /// </summary>
        ATTQingHang,
        /// <summary>
        /// 攻击目标为正航
        /// </summary>
        ATTZhengHang,
        /// <summary>
        /// 命中目标为驱逐
        /// </summary>
        HitQingXun,
        /// <summary>
        /// 命中目标为轻巡
        /// </summary>
        HitZhongXun,
        /// <summary>
        /// 命中目标为重巡
        /// </summary>
        HitQuZhu,
        /// <summary>
        /// 命中目标为战列
        /// </summary>
        HitZhanLie,
        /// <summary>
        /// 命中目标为轻航
        /// </summary>
        HitQingHang,
        /// <summary>
        /// 命中目标为正航
        /// </summary>
        HitZhengHang,
        /// <summary>
        /// 命中目标为火炮
        /// </summary>
        HitGun,
        /// <summary>
        /// 命中目标为鱼雷
        /// </summary>
        HitTorpedo,
        /// <summary>
        /// 命中目标为防空
        /// </summary>
        HitAA,
        /// <summary>
        /// 命中失败
        /// </summary>
        MissSuc,
        /// <summary>
        /// 攻击对方为飞机
        /// </summary>
        AttAir,
    }

    /// <summary>
    /// Starts at 1, so a default of zero is not a named class.
    /// </summary>
    public enum EnumSciamachyClass
    {
        Chuji = 1 ,
        Zhongji = 2 ,
        Gaoji = 3,
    }
    /// <summary>
    /// Defend is 0 and the others follow implicitly, so Drag is 1 and Boss is 2.
    /// </summary>
    public enum EnumSciamachyType
    {
        Defend =0,
        Drag,
        Boss,
    }


    /// <summary>
    /// 武器品质
    /// </summary>
    public enum EnumWeaponQuality
    {
        /// <summary>
        /// 不存在
        /// </summary>
        None,
        /// <summary>
        /// Implicit after None = 0: White is 1 up to Colorful at 6. Inserting a member shifts every
        /// later grade.
        /// </summary>
        White,
        Green,
        Blue,
        Purple,
        Gold,
        Colorful,
    }

    /// <summary>
    /// 武器口径
    /// </summary>
    public enum EnumWeaponSize
    {
        /// <summary>
        /// Implicit from None = 0: S is 1 up to SA at 6.
        /// </summary>
        None,
        S,
        M,
        L,
        XL,
        A,
        SA,
    }

    /// <summary>
    /// 武器类型
    /// </summary>
    public enum EnumWeaponType
    {
        /// <summary>
        /// 0 is no weapon type; WarShipProfile.GetWeaponNum counts every weapon for it. The types
        /// start at 1.
        /// </summary>
        None = 0,
        Gun = 1,
        Torpedo = 2,
        AA = 3,
        Fighter = 4,
        Bomber = 5,
        TorpedoPlane = 6,
        Laser = 7,
        Center = 8,
        LineGun = 9,
    }

    /// <summary>
    /// Numbered differently from EnumWeaponType. Torpedo is 3 here but 2 there, so a cast between
    /// them changes the meaning.
    /// </summary>
    public enum Enum_WeaponReform_Type
    {
        None = 0, // 无
        Cannon = 1, // 大炮
        AirDefense = 2, // 防空炮
        Torpedo = 3, // 鱼雷
        Plane = 4//飞机
    }
}
