/*
 * Turns gameplay audio events into AudioManager calls. RegisterAudioPlayEvent subscribes one
 * private handler per event type on EventCenter. Each handler unpacks the event's Param into one
 * of the payload classes below, then either plays a cue at once or, for bullet sounds, looks the
 * sound up in config and plays it after a delay on a coroutine. Bullet sounds are chosen by
 * position in BulletConfig.SoundEffectList, UI cues by GetUIVoiceName, and story lines by
 * BattleLinesConfig. Each payload class hands out one shared static instance that its Get method
 * overwrites, so senders reuse one object per payload type instead of allocating.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Game.Event;
using Game.Config;
using Manager;

public class AudioPlayHelper : MonoBehaviour
{
    /// <summary>
    /// Stays null until the first read of Instance creates the helper.
    /// </summary>
    protected static AudioPlayHelper mInstance;
    protected List<LineVoiceInfo> _voiceList = new List<LineVoiceInfo>();
    /// <summary>
    /// The first read creates a new GameObject holding this component and marks it
    /// DontDestroyOnLoad, so the helper and its event subscriptions outlive scene loads; later
    /// reads return the same component.
    /// </summary>
    public static AudioPlayHelper Instance
    {
        get
        {
            if (mInstance == null)
            {
                if (mInstance == null)
                {
                    GameObject singleton = new GameObject("AudioPlayHelper");
                    mInstance = singleton.AddComponent<AudioPlayHelper>();
                    GameObject.DontDestroyOnLoad(singleton);
                }
            }
            return mInstance;
        }
    }

    /// <summary>
    /// 注册声音相关的事件
    /// </summary>
    public void RegisterAudioPlayEvent()
    {
        // Each registration here is paired with one in UnRegisterAudioPlayEvent.
        EventCenter.Instance.RegisterListener(EnumEventType.NoHitEffect, PlayNoHitVoice);
        EventCenter.Instance.RegisterListener(EnumEventType.HitVoice, PlayVoiceByType);
        EventCenter.Instance.RegisterListener(EnumEventType.FireVoice, PlayFireVoiceByType);
        EventCenter.Instance.RegisterListener(EnumEventType.EffectPortVoice, PlayEffectPortVoice);
        EventCenter.Instance.RegisterListener(EnumEventType.OldVersionVoice, PlayOldVersionVoice);
        EventCenter.Instance.RegisterListener(EnumEventType.NewVersionVoice, PlayNewVersionVoice);
        EventCenter.Instance.RegisterListener(EnumEventType.PlayVoiceLines, PlayVoiceLine);
        EventCenter.Instance.RegisterListener(EnumEventType.PlayBGM, PlayMusic);
        // StopMusic is the only handler here that does not read Param.
        EventCenter.Instance.RegisterListener(EnumEventType.StopMusic, StopMusic);
    }


    /// <summary>
    /// 解除声音相关事件的注册
    /// </summary>
    public void UnRegisterAudioPlayEvent()
    {
        // Removes exactly the nine handlers added by RegisterAudioPlayEvent, one for one.
        EventCenter.Instance.UnRegisterListener(EnumEventType.NoHitEffect, PlayNoHitVoice);
        EventCenter.Instance.UnRegisterListener(EnumEventType.HitVoice, PlayVoiceByType);
        EventCenter.Instance.UnRegisterListener(EnumEventType.FireVoice, PlayFireVoiceByType);
        EventCenter.Instance.UnRegisterListener(EnumEventType.EffectPortVoice, PlayEffectPortVoice);
        EventCenter.Instance.UnRegisterListener(EnumEventType.OldVersionVoice, PlayOldVersionVoice);
        EventCenter.Instance.UnRegisterListener(EnumEventType.NewVersionVoice, PlayNewVersionVoice);
        EventCenter.Instance.UnRegisterListener(EnumEventType.PlayVoiceLines, PlayVoiceLine);
        EventCenter.Instance.UnRegisterListener(EnumEventType.PlayBGM, PlayMusic);
        EventCenter.Instance.UnRegisterListener(EnumEventType.StopMusic, StopMusic);
    }

    /// <summary>
    /// HIT时音效
    /// </summary>
    private void PlayVoiceByType(GameEvent eventData)
    {
        // Param is expected to be a BattleBulletVoiceInfo; its three fields go to the public
        // overload, which also drops misses.
        if (eventData.Param == null) return;
		BattleBulletVoiceInfo info = eventData.Param as BattleBulletVoiceInfo;
		PlayVoiceByType(info.bulletInfo, info.isHit, info.emitter);
    }

    

    /// <summary>
    /// 未命中音效
    /// </summary>
    private void PlayNoHitVoice(GameEvent data)
    {
        // Uses the same payload as the hit handler but reads only bulletInfo and emitter; isHit is
        // not checked, so the sender decides that this was a miss.
        if (data.Param == null) return;       
		BattleBulletVoiceInfo info = data.Param as BattleBulletVoiceInfo;
		PlayNoHitVoice(info.bulletInfo, info.emitter);
    }

    /// <summary>
    /// 发射音效
    /// </summary>
    private void PlayFireVoiceByType(GameEvent eventData)
    {
        if (eventData.Param == null) return;
		BattleBulletVoiceInfo info = eventData.Param as BattleBulletVoiceInfo;
		// The argument order is emitter first, then bulletInfo, to match the public overload.
		PlayFireVoiceByType(info.emitter, info.bulletInfo);
    }

    /// <summary>
    /// 港口音效背景
    /// </summary>
    private void PlayEffectPortVoice(GameEvent eventData)
    {
        if (eventData.Param == null) return;
        // Only voiceType is read from the payload, and the cue is always played as a 2D sound.
        EffectPortVoiceInfo info = eventData.Param as EffectPortVoiceInfo;
        string path = GetUIVoiceName(info.voiceType);
        Singleton<AudioManager>.Instance.Play2DVoice(path);
    }

    /// <summary>
    /// 老的音效播放时间
    /// </summary>
    private void PlayOldVersionVoice(GameEvent eData)
    {
        if (eData.Param == null) return;
        OldVersionVoiceInfo info = eData.Param as OldVersionVoiceInfo;
        // Only name is used, passed straight to Play2DVoice as the cue name, so the other fields
        // set by GetOldVersionVoiceInfo have no effect here.
        Singleton<AudioManager>.Instance.Play2DVoice(info.name);
    }

    /// <summary>
    /// 新的音效播放
    /// </summary>
    private void PlayNewVersionVoice(GameEvent eData)
    {
        if (eData.Param == null) return;
        NewVersionVoiceInfo info = eData.Param as NewVersionVoiceInfo;
        string path = GetUIVoiceName(info.voiceType);
        // A null target3D selects 2D playback; otherwise the cue plays in 3D on the target's
        // GameObject.
        if (info.target3D == null)
        {
            Singleton<AudioManager>.Instance.Play2DVoice(path);
            return;
        }
        Singleton<AudioManager>.Instance.Play3DVoice(path, info.target3D.gameObject);
    }

    /// <summary>
    /// 台词
    /// </summary>
    private void PlayVoiceLine(GameEvent eData)
    {
        if (eData.Param == null) return;
        LineVoiceInfo info = eData.Param as LineVoiceInfo;
        // Only linesId is read; is3D and emitter are not consulted, so story lines always play in
        // 2D and lower the music.
        BattleLinesConfig lineInfo = DataCenter.Instance.GetConfigData<BattleLinesConfig>(info.linesId);
        if (lineInfo != null)
        {           
			Singleton<AudioManager>.Instance.Play2DStoryAndReduceMusic(lineInfo.cuename);
        }
        else
        {
            // A missing config entry is only logged, and nothing plays.
            Debug.LogWarning("缺少台词:" + info.linesId);
        }
    }

    /// <summary>
    /// 播放音效
    /// </summary>
    private void PlayMusic(GameEvent eData)
    {
        if (eData.Param == null) return;
        MusicInfo info = eData.Param as MusicInfo;
        // isChange and isLoop are not forwarded; only the file name and fade time reach
        // AudioManager.PlayMusic.
        Singleton<AudioManager>.Instance.PlayMusic(info.fileName, info.fade_time);
    }


    /// <summary>
    /// 静音
    /// </summary>
    private void StopMusic(GameEvent eData)
    {
        Singleton<AudioManager>.Instance.StopMusic();
    }   


    /// <summary>
    /// 播放音效方法
    /// </summary>
    public void PlayVoiceById(int linesId)
    {
        // Does the same lookup and playback as the PlayVoiceLines handler, for callers that hold
        // only an id; here a missing entry is logged as an error rather than a warning.
        BattleLinesConfig LinesData = DataCenter.Instance.GetConfigData<BattleLinesConfig>(linesId);
        if (LinesData != null)
        {
            Singleton<AudioManager>.Instance.Play2DStoryAndReduceMusic(LinesData.cuename);
        }
        else
        {
            Debug.LogError(linesId + " BattleLinesConfig表中未找到。");
        }
    }

    /// <summary>
    /// 未命中效果
    /// </summary>
    public void PlayNoHitVoice(BulletConfig bulletInfo, GameObject parent)
    {
        if (bulletInfo == null || parent == null) return;
        // SoundEffectList is read by position: index 0 is the hit sound, 1 the miss sound and 2
        // the firing sound. With a list of exactly two entries, hit and miss sounds play but
        // firing stays silent.
        List<int> SfxList = bulletInfo.SoundEffectList;
        if (SfxList.Count >= 2)
        {
            SoundEffectConfig sfxInfo = DataCenter.Instance.GetConfigData<SoundEffectConfig>(SfxList[1]);
            // Both the delay and the cue name come from SoundEffectConfig; the coroutine runs on
            // CoroutineManager, not on this component.
            if (sfxInfo != null)
            Singleton<CoroutineManager>.Instance.StartCoroutine(DelayPlayVoice(sfxInfo.sound, sfxInfo.time, parent.transform));
        }
    }
    
    /// <summary>
    /// 命中声音
    /// </summary>
    public void PlayVoiceByType(BulletConfig bulletInfo, bool isHit, GameObject parent)
    {
        // Misses return here without sound; a miss sound comes only through PlayNoHitVoice.
        if (parent == null || bulletInfo == null || !isHit)
        {
            return;
        }
        List<int> SfxList = bulletInfo.SoundEffectList;
        if (SfxList.Count >= 1)
        {
            SoundEffectConfig sfxInfo = DataCenter.Instance.GetConfigData<SoundEffectConfig>(SfxList[0]);
			if (sfxInfo != null)
			Singleton<CoroutineManager>.Instance.StartCoroutine(DelayPlayVoice(sfxInfo.sound, sfxInfo.time, parent.transform));
        }
    }

    /// <summary>
    /// 发射
    /// </summary>
   
    public void PlayFireVoiceByType(GameObject bullet, BulletConfig bulletInfo)
    {
        if (bulletInfo == null || bullet == null) return;
        List<int> SfxList = bulletInfo.SoundEffectList;
        if (SfxList.Count >= 3)
        {
            SoundEffectConfig sfxInfo = DataCenter.Instance.GetConfigData<SoundEffectConfig>(SfxList[2]);
            if (sfxInfo != null)
            Singleton<CoroutineManager>.Instance.StartCoroutine(DelayPlayVoice(sfxInfo.sound, sfxInfo.time, bullet.transform));
        }
    }

    //延迟播放音效
    private IEnumerator DelayPlayVoice(string sound, float time, Transform parent)
    {
        // time is in seconds. The Transform is captured when the coroutine starts, and the 3D
        // voice is attached to its GameObject after the wait.
        yield return StaticCoroutine.WaitForSecond(time);
		Singleton<AudioManager>.Instance.Play3DVoice(sound, parent.gameObject);
    }

    /// <summary>
    /// Both ResearchDoorsClickBtnVoice and StageGoBattleVoice map to "Lab_Click". Any value without
    /// a case returns string.Empty, which the handlers above pass on to AudioManager unchanged.
    /// </summary>
    public string GetUIVoiceName(EnumUIVoice type)
    {
        switch (type)
        {
            case EnumUIVoice.ResearchDoorsClickBtnVoice: return "Lab_Click";    //科研舱大门（建造舰船/废弃舰船/卡片进阶/体力强化）
            case EnumUIVoice.ResearchBuildClickBtnVoice: return "Lab_Build";    //科研舱建造舰船
            case EnumUIVoice.ResearchDismissClickBtnVoice: return "Lab_Dismantle";//科研舱废弃舰船
            case EnumUIVoice.ResearchStrengthsVoice: return "Lab_Intensify";    //科研舱体力强化
            case EnumUIVoice.ResearchStarClickVoice_1: return "Lab_Star1";      //科研舱卡片进阶
            case EnumUIVoice.ResearchStarClickVoice_2: return "Lab_Star2";
            case EnumUIVoice.ResearchStarClickVoice_3: return "Lab_Star3";
            case EnumUIVoice.ResearchStarClickVoice_4: return "Lab_Star4";
            case EnumUIVoice.ResearchStarClickVoice_5: return "Lab_Star5";
            case EnumUIVoice.ResearchStarClickVoice_6: return "Lab_Star6";

            case EnumUIVoice.PortStrengthsGainResVoice: return "Port_Gain"; //港口展示舰船A/B/C点击说话

            case EnumUIVoice.SkillActivateVoice: return "Skill_Update"; 
            case EnumUIVoice.SkillUnLockVoice: return "Skill_Unlock";

            case EnumUIVoice.PVELaser_Energy_StorageVoice: return "PVE_Laser1";//激光炮 蓄能
            case EnumUIVoice.PVELaser_ShotVoice: return "PVE_Laser2";      //激光炮 发射

            case EnumUIVoice.PVEShieldOpenVoice: return "PVE_Shield1";     //发射罩 开启
            case EnumUIVoice.PVEShieldHitVoice: return "PVE_Shield2";      //发射罩 受击
            case EnumUIVoice.PVEShieldBrokenVoice: return "PVE_Shield3";   //发射罩 破损

            case EnumUIVoice.PVEBuffVoice: return "PVE_Buff";              //BUFF 出现

            case EnumUIVoice.PVEBossWarningVoice: return "PVE_BossWarning";//关卡BOSS出现警报自动修复弹出层适用于所有关卡）

            case EnumUIVoice.PVEDialogOpenVoice: return "PVE_Open";        //关卡弹出层（进入战术页面/点击采矿（战术界面）
            case EnumUIVoice.PVEDialogCloseVoice: return "PVE_Close";      //弹出层关闭关卡弹出层（进入战术页面）

            case EnumUIVoice.PVEWinVoice: return "PVE_Win";                //战术界面获得胜利
            case EnumUIVoice.PVELoseVoice: return "PVE_Lose";              //战术界面失败

            case EnumUIVoice.PVEEnermyAppear: return "Tips_Enermy_Appear"; //关卡飞机船警戒

            case EnumUIVoice.StagePortMoveVoice: return "PVE_Go";          //港口界面移动部队
            case EnumUIVoice.StageWarningVoice: return "PVE_Warning";      //战术界面进入撤退倒数

            case EnumUIVoice.StageGoBattleVoice: return "Lab_Click";       //港口界面-战术按键

            case EnumUIVoice.RepairFinishVoice: return "Repair_Finish";    //自动修复完成

            case EnumUIVoice.Openging_nameSuccess: return "Opening_202";    //名字语音
            case EnumUIVoice.Openging_finger01: return "Opening_203";
            case EnumUIVoice.Openging_finger02: return "Opening_204";
            case EnumUIVoice.Openging_finger03: return "Opening_205";
            case EnumUIVoice.Openging_active: return "Opening_206";
            case EnumUIVoice.Openging_activing: return "Opening_207";
            case EnumUIVoice.Openging_actived: return "Opening_208";
            case EnumUIVoice.Openging_mahan: return "Opening_302";    //名字语音
            default: return string.Empty;

        }
    }
}

/// <summary>
/// 子弹声音播放信息
/// </summary>
public class BattleBulletVoiceInfo
{
	//子弹配置
	public BulletConfig bulletInfo;

	//是否命中
	public bool isHit;

	//声音播放目标
	public GameObject emitter;
	
	//单例
	private static BattleBulletVoiceInfo instance=new BattleBulletVoiceInfo();
	/// <summary>
	/// Every sender of a bullet voice event gets this same object back from
	/// GetBattleBulletVoiceInfo.
	/// </summary>
	public static BattleBulletVoiceInfo Instance { get { return instance; } }

	/// <summary>
	/// Overwrites all three fields and returns the shared instance, so a payload kept past a later
	/// call shows the newer values; isHit defaults to false, which the hit handler treats as no
	/// sound.
	/// </summary>
	public BattleBulletVoiceInfo GetBattleBulletVoiceInfo(GameObject emitter, BulletConfig bulletinfo, bool ishit = false)
	{
		this.bulletInfo = bulletinfo;
		this.emitter = emitter;
		isHit = ishit;
		return this;
	}
}

/// <summary>
/// 港口声音播放信息（防止来回切换bug）
/// </summary>
public class EffectPortVoiceInfo
{
	public EnumUIVoice voiceType;
	public Transform emitter;

	private static EffectPortVoiceInfo instance = new EffectPortVoiceInfo();
	public static EffectPortVoiceInfo Instance { get { return instance; } }

	/// <summary>
	/// Follows the same reuse pattern; emitter is stored, but the port voice handler does not read
	/// it.
	/// </summary>
	public EffectPortVoiceInfo GetEffectPortVoiceInfo(EnumUIVoice type, Transform emitter)
	{
		this.voiceType = type;
		this.emitter = emitter;
		return this;
	}
}

/// <summary>
/// 老的播放音效的信息
/// </summary>
public class OldVersionVoiceInfo
{
    public string name;
    public string cuesheetName;
    public string togherName;
    public string toghcuesheetName;
    public float   volue;
    public GameObject carrierObj;
    public bool loop;
    public bool is3D;
    public int type;//不需要外界输入，播放声音的时候填写正确的值；

    private static OldVersionVoiceInfo instance = new OldVersionVoiceInfo();
    public static OldVersionVoiceInfo Instance { get { return instance; } }

    /// <summary>
    /// Overwrites every field except volue, which keeps whatever value it last had; type defaults
    /// to 1.
    /// </summary>
    public OldVersionVoiceInfo GetOldVersionVoiceInfo(string name, string cuesheetname = null, string toghername = null, string toghcuesheetname = null, GameObject go = null, bool loop = false, bool is3d = false, int type = 1)
    {
        this.name = name;
        this.cuesheetName = cuesheetname;
        this.togherName = toghername;
        this.toghcuesheetName = toghcuesheetname;
        this.carrierObj = go;
        this.loop = loop;
        this.is3D = is3d;
        this.type = type;

        return this;
    }
}

/// <summary>
/// 新的播放音效的信息
/// </summary>
public class NewVersionVoiceInfo
{
    //声音编号
    public EnumUIVoice voiceType;

    //声音目标
    public Transform target3D;

    private static NewVersionVoiceInfo instance = new NewVersionVoiceInfo();
    public static NewVersionVoiceInfo Instance { get { return instance; } }

    /// <summary>
    /// Leaving target3D null makes the handler play the cue in 2D.
    /// </summary>
    public NewVersionVoiceInfo GetNewVersionVoiceInfo(EnumUIVoice voiceType, Transform target3D=null)
    {
        this.voiceType = voiceType;
        this.target3D = target3D;

        return this;
    }


}

/// <summary>
/// 台词播放的信息
/// </summary>
public class LineVoiceInfo
{
    //台词发音
    public int linesId;

    //是否3D声音
    public bool is3D;

    //播放声音的目标
    public GameObject emitter;

    //播放是否完毕
    public bool done;

    private static LineVoiceInfo instance = new LineVoiceInfo();
    public static LineVoiceInfo Instance { get { return instance; } }

    /// <summary>
    /// Overwrites the shared instance; the line handler reads only linesId.
    /// </summary>
    public LineVoiceInfo GetLineVoiceInfo(int linesId, GameObject emitter = null, bool is3D=false,bool isDone=false)
    {
        this.linesId = linesId;
        this.is3D = is3D;
        this.emitter = emitter;
        this.done = isDone;

        return this;
    }
}

/// <summary>
/// Payload for the PlayBGM event; like the other payload classes, it hands out one shared instance.
/// </summary>
public class MusicInfo
{
    //音效文件路径
    public string fileName;

    //是否被重写
    public bool isChange;

	//是否循环
	public bool isLoop;

	//过渡时间
	public float fade_time;


    private static MusicInfo instance = new MusicInfo();
    public static MusicInfo Instance { get { return instance; } }

    /// <summary>
    /// Defaults are a one-second fade, isChange true and looping on; the music handler reads only
    /// fileName and fade_time.
    /// </summary>
    public MusicInfo GetMusicInfo(string fileName, bool isChange = true, float fade_time=1, bool isLoop=true)
    {
        this.fileName = fileName;
        this.isChange = isChange;
		this.isLoop = isLoop;
		this.fade_time = fade_time;
        return this;
    }

}
