/// <summary>
/// 界面音效
/// </summary>
public enum EnumUIVoice
{
    /// <summary>
    /// Values are explicit and run contiguously from 0 to 36 with no gaps, 37 members in all.
    /// </summary>
    ResearchDoorsClickBtnVoice = 0,
    ResearchBuildClickBtnVoice = 1,
    ResearchDismissClickBtnVoice = 2,
    ResearchStrengthsVoice = 3,
    /// <summary>
    /// The six star-click sounds occupy 4 to 9 in order, so star n from 1 to 6 maps to 3 + n; for
    /// example, star 3 is 6.
    /// </summary>
    ResearchStarClickVoice_1 = 4,
    ResearchStarClickVoice_2 = 5,
    ResearchStarClickVoice_3 = 6,
    ResearchStarClickVoice_4 = 7,
    ResearchStarClickVoice_5 = 8,
    ResearchStarClickVoice_6 = 9,
    PortStrengthsGainResVoice = 10,
    SkillActivateVoice = 11,
    SkillUnLockVoice = 12,
    PVELaser_Energy_StorageVoice = 13,
    PVELaser_ShotVoice = 14,
    PVEShieldOpenVoice = 15,
    PVEShieldHitVoice = 16,
    PVEShieldBrokenVoice = 17,
    PVEBuffVoice = 18,
    PVEBossWarningVoice = 19,
    PVEDialogOpenVoice = 20,
    PVEDialogCloseVoice = 21,
    PVEWinVoice = 22,
    PVELoseVoice = 23,
    PVEEnermyAppear = 24,
    StagePortMoveVoice = 25,
    StageWarningVoice = 26,
    StageGoBattleVoice = 27,
    RepairFinishVoice = 28,
    Openging_nameSuccess = 29,
    /// <summary>
    /// The three finger sounds also run in order, finger01 at 30 through finger03 at 32.
    /// </summary>
    Openging_finger01 = 30,
    Openging_finger02 = 31,
    Openging_finger03 = 32,
    Openging_active = 33,
    Openging_activing = 34,
    Openging_actived = 35,
    Openging_mahan = 36,
}
