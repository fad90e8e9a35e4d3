/*
 * Plays and tracks game audio through pools of AudioSource wrappers kept in separate groups: two
 * for background music, a growing list for 2D sounds, a list for sounds attached to scene objects,
 * and one wrapper for story sounds. Init must run first, because it creates the root object and
 * every pool. The public methods pick or create a wrapper, load the clip by name through the asset
 * manager, and record that name so Destroy can unload it later. Non-looping sounds end through a
 * fixed-step coroutine that calls Stop once the clip length plus paused time has passed. Music
 * changes cross-fade through a second coroutine driven by curFadeTime, and music and voice volumes
 * are read from and saved to PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/*
 * 声音管理
 * 
 */
public class AudioManager : Singleton<AudioManager>, Manager.IManager
{
    #region 声音数据类定义
    /// <summary>
    /// Wraps one AudioSource with the state the manager needs to reuse it: the clip and name it
    /// holds, whether it counts as busy (isPlaying), its pause state and its own playback clock.
    /// Stop does not destroy a wrapper; it clears that state so the wrapper goes back into its
    /// pool.
    /// </summary>
    private class AudioData
    {
        //3D声音播放需要的对象
        public GameObject target;
        //声音源
        public AudioSource source;
        //资源名字
        public string assetsName;
        //播放声音Clip
        private AudioClip clip;
        //是否在播放声音
        public bool isPlaying;
        //协程唯一数据
        private Coroutine coroutine;
        /// <summary>
        /// 当前帧是否暂停
        /// </summary>
        private bool isPause;
        /// <summary>
        /// 暂时记过 解决EndPlayTime和FPS不稳定的影响
        /// </summary>
        private float pauseTime;
        //播放时间 之所以重新搞他，是出去播放器暂停后总时间为0但clip.time还在计算
        public float time;


        /// <summary>
        /// 播放结束回调用于2D多声源（第一个暂停同时声音变小等操作）
        /// </summary>
        public System.Action onPlayEnd;

        /// <summary>
        /// A new wrapper starts idle with no clip, so pool searches treat it as free and
        /// Pause/UnPause ignore it until Play succeeds.
        /// </summary>
        public AudioData(AudioSource audioSource)
        {
            target = null;
            source = audioSource;
            isPlaying = false;
            clip = null;
            assetsName = string.Empty;
            coroutine = null;
            onPlayEnd = null;

            isPause = false;
            time = 0.0f;
            pauseTime = 0.0f;
        }

        /// <summary>
        /// Passes straight through to the AudioSource, so a value set here lasts only until the
        /// next Play, which assigns its own volume.
        /// </summary>
        public float volume
        {
            get { return source.volume; }
            set { source.volume = value; }
        }

        public bool mute
        {
            get { return source.mute; }
            set { source.mute = value; }
        }

        //通过资源名播放声音
        public void Play(string assetsName, bool loop, float volume, System.Action onPlayEnd)
        {
            // Loading is synchronous. If the asset manager returns null, the wrapper is marked
            // idle again and nothing plays, even if a caller set isPlaying beforehand.
            clip = Summoner.AssetManager.LoadAudioClipSync(assetsName);
            if (clip == null)
            {
                isPlaying = false;
                return;
            }
            this.assetsName = assetsName;
            this.Play(loop, volume, onPlayEnd);
        }

        //通过音频资源播放声音
        public void Play(AudioClip clip, bool loop, float volume, System.Action onPlayEnd)
        {
            this.clip = clip;
            if (this.clip == null)
            {
                isPlaying = false;
                return;
            }
            // The clip's own name becomes assetsName, which the name-based lookups and the music
            // same-track check compare against.
            assetsName = clip.name;
            this.Play(loop, volume, onPlayEnd);
        }

        //具体播放声音
        private void Play(bool loop, float volume, System.Action onPlayEnd)
        {
            // A wrapper reused while an earlier one-shot is still counting down drops that
            // countdown first, so the old countdown cannot call Stop partway through the new clip.
            // The previous onPlayEnd is replaced without being invoked.
            if (coroutine != null)
            {
                Singleton<Manager.CoroutineManager>.Instance.StopCoroutine(coroutine);
                coroutine = null;
            }
            this.onPlayEnd = onPlayEnd;
            isPlaying = true;

            isPause = false;
            time = 0;
            pauseTime = 0;
            // Stopping before the clip is swapped makes playback restart from the beginning, even
            // when the same clip is assigned again.
            source.Stop();
            source.clip = clip;
            source.loop = loop;      
            source.volume = volume;
            source.pitch = 1f;
            source.playOnAwake = true;
            source.Play();
            // Looping sounds get no countdown, so they keep the wrapper busy until Stop is called
            // from outside.
            if (!loop)
            {
                coroutine = Singleton<Manager.CoroutineManager>.Instance.StartCoroutine(PlayCoroutine());
            }
        }

        //非循环声音启动后倒数，直到>=单次播放时间时停止
        private IEnumerator PlayCoroutine()
        {
            // Runs once per physics step. time counts every step, paused or not, while pauseTime
            // counts only paused steps, so the end threshold moves out by the paused span.
            // Example: a 2.0 s clip paused for 0.5 s reaches time 2.5 with pauseTime 0.5 and stops
            // there, after 2.0 s of heard audio. Each step adds Time.fixedDeltaTime, so the end
            // can land up to one step late.
            while (true)
            {
                yield return new WaitForFixedUpdate();
                if (isPause)
                {
                    pauseTime += Time.fixedDeltaTime;
                }
                time += Time.fixedDeltaTime;
                if (time >= clip.length + pauseTime)
                {
                    Stop();
                    break;
                }
            }
        }
        //暂停声音
        public void Pause()
        {
            // An idle wrapper has no clip, so the bulk pause loops can call this on every entry
            // without touching unused sources.
            if (clip == null)
            {
                return;
            }
            if (source == null || source.Equals("null"))
            {
                return;
            }
            // The isPause flag keeps repeated Pause calls from acting twice, and it is what lets
            // PlayCoroutine push the end time out.
            if (!isPause)
            {
                source.Pause();
                isPause = true;
            }
        }

        //播放暂停的声音
        public void UnPause()
        {
            if (clip == null)
            {
                return;
            }
            if (source == null || source.Equals("null"))
            {
                return;
            }
            if (isPause)
            {
                source.UnPause();
                isPause = false;
            }
        }

        //停止声音
        public void Stop()
        {
            // Returning early for idle wrappers means onPlayEnd fires only for a sound that was
            // actually started, and the bulk stop loops pass over free entries with no effect.
            if (!isPlaying)
            {
                return;
            }
            if (source != null && !source.Equals("null"))
            {
                source.Stop();
                source.clip = null;
            }

            pauseTime = 0;
            isPause = false;
            time = 0;
            isPlaying = false;
            clip = null;
            assetsName = string.Empty;
            // Clearing target also makes a 3D entry look orphaned to Remove3DVoiceDestroyData,
            // which then drops stopped 3D entries from their list.
            target = null;
            // The callback is cleared after it runs, so it fires once per Play; for story sounds
            // this is what restores the music.
            if (onPlayEnd != null)
            {
                onPlayEnd();
                onPlayEnd = null;
            }
            if (coroutine != null)
            {
                Singleton<Manager.CoroutineManager>.Instance.StopCoroutine(coroutine);
                coroutine = null;
            }
        }
    }
    #endregion

    /// <summary>
    /// 声音需要使用的root名字
    /// </summary>
    private GameObject root;

    /// <summary>
    /// 背景声音保存的km
    /// </summary>
    private const string KEY_MUSIC_VOLUME = "MusicVolume";

    /// <summary>
    /// 语音保存的km
    /// </summary>
    private const string KEY_VOICE_VOLUME = "VoiceVolume";

    #region Music memeber 
    //游戏中只允许进行背景音乐的切换，所以保存当前声源和切换时的旧声源以保存淡入淡出
    private AudioData activeMusicData;
    /// <summary>
    /// oldActiveMusicData holds the track being faded out; it is stopped and cleared once the fade
    /// completes.
    /// </summary>
    private AudioData oldActiveMusicData;
    /// <summary>
    /// 背景音乐播放的集合
    /// 为了实现淡出淡入的效果，需保存两个资源
    /// </summary>
    private List<AudioData> musicList = new List<AudioData>();
    
    //控制淡入淡出的协程
    private Coroutine musicFadeCoroutine;
    //当前淡入淡出进行时间
    private float curFadeTime;
    #endregion

    #region Voice(2D/3D) member
    //2D声源列表
    private List<AudioData> voice2DList = new List<AudioData>();
    //3D声源列表
    private List<AudioData> voice3DList = new List<AudioData>();
    #endregion

    #region 剧情声音
    //剧情声音
    private AudioData storyAudioData;
    //是否降低背景音乐
    private bool isReduceMusic;
    //是否暂停背景音乐
    private bool isPauseMusic;

    #endregion

    //保存当前进行过的资源名，方便在游戏结束时直接unload 
    private List<string> clipNameList = new List<string>();

    //语音音量
    private float voiceVolume = 1.0f;
    //背景音乐的音量
    private float musicVolume = 1.0f;
    //降低背景音乐的百分比
    private float reduceMusicPercent = 0.45f;
    //3D相同声音最大数量
    private int maxSame3DVoiceNum = 3;
    //3D声音最大数量
    private int max3DVoiceNum = 35;

    public AudioManager() { }

    /// <summary>
    /// 必须手动添加AudioManager
    /// 在进入游戏后直接添加该脚本并初始化其对应的游戏对象
    /// </summary>
    public void Init()
    {
        // The null check makes repeated Init calls do nothing, so the pools are built once. All
        // pooled sources live on one root object that is kept across scene loads.
        if (root == null)
        {
            root = new GameObject("AudioManger");
            GameObject.DontDestroyOnLoad(root);
            //取出保存的音量
            voiceVolume = GetVoiceVolume();
            // Both saved volumes fall back to the current field values of 1.0 when nothing has
            // been stored yet.
            musicVolume = GetMusicVolume();
            //生成2个用于播放背景音乐的声音数据(为了淡入淡出的效果)
            for (int i = 0; i < 2; ++i)
            {
                AudioSource audioSource = root.AddComponent<AudioSource>();
                AudioData audioData = new AudioData(audioSource);
                musicList.Add(audioData);
            }
            //生成10个用于2D声音播放的声音数据
            for (int i = 0; i < 10; ++i)
            {
                AudioSource audioSource = root.AddComponent<AudioSource>();
                AudioData audioData = new AudioData(audioSource);
                voice2DList.Add(audioData);
            }
            //生成10个用于3D声音播放的声音数据
            for (int i = 0; i < 10; ++i)
            {
                AudioSource audioSource = root.AddComponent<AudioSource>();
                AudioData audioData = new AudioData(audioSource);
                voice3DList.Add(audioData);
            }

            // Story sounds get a dedicated wrapper outside the 2D pool, so their end callback and
            // pause state cannot be taken by ordinary 2D sounds.
            storyAudioData = new AudioData(root.AddComponent<AudioSource>());
        }
    }

    //销毁
    public void Destroy()
    {
        //停止所有声音
        for (int i = 0; i < musicList.Count; ++i)
        {
            var audioData = musicList[i];
            audioData.Stop();
        }
        for (int i = 0; i < voice2DList.Count; ++i)
        {
            voice2DList[i].Stop();
        }
        for (int i = 0; i < voice3DList.Count; ++i)
        {
            voice3DList[i].Stop();
        }
        // storyAudioData is created only in Init, so Destroy relies on Init having run.
        storyAudioData.Stop();
        //将用到的声音资源都进行unload
        for (int i = 0; i < clipNameList.Count; ++i)
        {
            string clipName = clipNameList[i];
            // Only names recorded through AddClipName are unloaded; clips handed in as AudioClip
            // objects are never recorded and are left alone.
            Summoner.AssetManager.UnloadAudioClip(clipName);
        }
        clipNameList.Clear();
    }

    //存储声音资源的名字
    private void AddClipName(string name)
    {
        // Each name is stored once, so a sound played many times is still unloaded only once.
        if (!clipNameList.Contains(name))
        {
            clipNameList.Add(name);
        }
    }

    //获取可播放背景音乐的资源
    private AudioData GetFreeMusicAudioSource()
    {
        // With no active track, the first music wrapper is used. Otherwise the other wrapper is
        // returned. With the two wrappers from Init, that is the one already faded out, or the one
        // still fading out if a cross-fade is under way, and its Play call restarts it on the new
        // clip.
        if (activeMusicData == null)
        {
            return musicList[0];
        }
        else
        {
            for (int i = 0; i < musicList.Count; ++i)
            {
                if (!musicList[i].Equals(activeMusicData))
                {
                    return musicList[i];
                }
            }
        }

        return null;
    }

    #region Music member function
    //播放背景音乐
    public void PlayMusic(string musicName, float fade_time = 1.0f)
    {
        // Asking for the track that is already active does nothing, so the music is neither
        // restarted nor faded again.
        if (activeMusicData != null && activeMusicData.assetsName == musicName)
        {
            return;
        }
        AudioData audioData = GetFreeMusicAudioSource();
        audioData.isPlaying = true;
        // Music starts looping at volume 0 and is raised by the fade coroutine.
        audioData.Play(musicName, true, 0, null);

        AddClipName(musicName);

        this.Play(audioData, fade_time);
    }

    /// <summary>
    /// 用于播放从资源包里获得的声音
    /// </summary>
    public void PlayMusic(AudioClip clip, float fade_time = 1.0f)
    {
        if (activeMusicData != null && activeMusicData.assetsName == clip.name)
        {
            return;
        }
        AudioData audioData = GetFreeMusicAudioSource();
        audioData.isPlaying = true;
        audioData.Play(clip, true, 0, null);

        this.Play(audioData, fade_time);
    }

    //播放背景音乐
    private void Play(AudioData data, float fade_time)
    {
        // The previous active track becomes the one to fade out. Any fade already running is
        // stopped and the timer is reset, so the new fade starts from zero whatever point the old
        // one had reached.
        oldActiveMusicData = activeMusicData;
        activeMusicData = data;
        //背景音乐的淡入淡出需要协程实现
        if (musicFadeCoroutine != null)
        {
            Singleton<Manager.CoroutineManager>.Instance.StopCoroutine(musicFadeCoroutine);
            musicFadeCoroutine = null;
        }
        curFadeTime = 0;
        musicFadeCoroutine = Singleton<Manager.CoroutineManager>.Instance.StartCoroutine(PlayMusicEnumerator(fade_time));
    }

    //优化的原理是将两个声音资源和需播放的资源分开
    private IEnumerator PlayMusicEnumerator(float max_fade_time)
    {
        while (true)
        {
            // Each frame advances curFadeTime by the frame time, clamps it to the fade length, and
            // lerps the new track up and the old track down. Example: a 1.0 s fade with
            // musicVolume 0.8 and isReduceMusic set has a target of 0.8 × 0.45 = 0.36; at 0.25 s
            // the new track is at 0.09 and the old at 0.27. A fade length of 0 or less goes
            // straight to the final branch, so the switch happens at once.
            if (curFadeTime < max_fade_time)
            {
                curFadeTime += Time.deltaTime;
                if (curFadeTime > max_fade_time)
                {
                    curFadeTime = max_fade_time;
                }
                float volume = musicVolume;
                if (isReduceMusic)
                {
                    volume = musicVolume * reduceMusicPercent;
                }
                float o = Mathf.Lerp(0.0f, volume, curFadeTime / max_fade_time);
                activeMusicData.volume = o;
                if (oldActiveMusicData != null)
                {
                    o = Mathf.Lerp(volume, 0.0f, curFadeTime / max_fade_time);
                    oldActiveMusicData.volume = o;
                }
            }
            else
            {
                // On the frame after the timer reaches its length, the new track is set to its
                // exact final volume and the old one is stopped so its wrapper becomes free. The
                // coroutine then clears its own handle before it ends.
                activeMusicData.volume = isReduceMusic ? musicVolume * reduceMusicPercent : musicVolume;
                if (oldActiveMusicData != null)
                {
                    oldActiveMusicData.Stop();
                    oldActiveMusicData = null;
                }
                Singleton<Manager.CoroutineManager>.Instance.StopCoroutine(musicFadeCoroutine);
                musicFadeCoroutine = null;
                break;
            }
            yield return null;
        }
    }

    //暂停当前背景音乐
    public void PauseMusic()
    {
        if (activeMusicData != null)
        {
            activeMusicData.Pause();
        }
    }

    //继续播放背景音乐
    public void UnPauseMusic()
    {
        if (activeMusicData != null)
        {
            activeMusicData.UnPause();
        }
    }

    //停止播放背景音乐
    public void StopMusic()
    {
        // activeMusicData keeps pointing at the now idle wrapper, whose name has been cleared.
        // GetCurMusicName therefore returns an empty string, and a later PlayMusic with the same
        // name is not skipped.
        if (activeMusicData != null)
        {
            activeMusicData.Stop();
        }
    }

    //获取背景音乐音量
    public float GetMusicVolume()
    {
        // The current field value is the fallback, so before anything has been saved this returns
        // the default of 1.0.
        float volume = PlayerPrefs.GetFloat(KEY_MUSIC_VOLUME, musicVolume);
        return volume;
    }

    public void SetAllMusicVolume(float volume)
    {
        // An unchanged value returns early and skips the PlayerPrefs write. Both music wrappers
        // are set directly, without the reduction factor; a fade in progress reads musicVolume
        // again on its next frame.
        if (musicVolume != volume)
        {
            musicVolume = volume;
            PlayerPrefs.SetFloat(KEY_MUSIC_VOLUME, musicVolume);
            PlayerPrefs.Save();
            for (int i = 0; i < musicList.Count; ++i)
            {
                musicList[i].volume = volume;
            }
        }
    }

    public string GetCurMusicName()
    {
        if (activeMusicData != null)
        {
            return activeMusicData.assetsName;
        }
        else
        {
            return string.Empty;
        }
    }
    #endregion

    #region 2D voice member function
    //获取未使用的2D声源
    private AudioData Get2DVoiceAudioSource()
    {
        // Returns the first idle wrapper. When all are busy, a new source is added to the root and
        // the pool grows; it has no upper limit and never shrinks.
        for (int i = 0; i < voice2DList.Count; ++i)
        {
            if (!voice2DList[i].isPlaying)
            {
                return voice2DList[i];
            }
        }
        //如果所有2D声源在播放状态就生成新的2D声源
        AudioSource audioSource = root.AddComponent<AudioSource>();
        AudioData audioData = new AudioData(audioSource);
        voice2DList.Add(audioData);
        return audioData;
    }

    //根据资源名称停止播放2D声音
    public void Stop2DVoice(string voiceName)
    {
        // Only the first busy wrapper with this name is affected, so with two copies of one sound
        // playing, one call stops just one of them; the pause and unpause lookups below work the
        // same way.
        for (int i = 0; i < voice2DList.Count; ++i)
        {
            if (voice2DList[i].isPlaying && voice2DList[i].assetsName == voiceName)
            {
                voice2DList[i].Stop();
                break;
            }
        }
    }

    //根据资源名称播放2D声音
    public void Play2DVoice(string voiceName)
    {
        AudioData audioData = Get2DVoiceAudioSource();
        audioData.isPlaying = true;
        audioData.Play(voiceName, false, voiceVolume, null);
        AddClipName(voiceName);
    }

    //根据资源名称暂停2D声音
    public void Pause2DVoice(string voiceName)
    {
        for (int i = 0; i < voice2DList.Count; ++i)
        {
            if (voice2DList[i].isPlaying && voice2DList[i].assetsName == voiceName)
            {
                voice2DList[i].Pause();
                break;
            }
        }
    }

    //恢复播放2D声音
    public void UnPause2DVoice(string voiceName)
    {
        for (int i = 0; i < voice2DList.Count; ++i)
        {
            if (voice2DList[i].isPlaying && voice2DList[i].assetsName == voiceName)
            {
                voice2DList[i].UnPause();
                break;
            }
        }
    }

    //设置所有2D声音是否静音
    public void SetAll2DMute(bool mute)
    {
        for (int i = 0; i < voice2DList.Count; ++i)
        {
            voice2DList[i].mute = mute;
        }
    }

    //暂停所有2D声音
    public void PauseAll2DVoice()
    {
        for (int i = 0; i < voice2DList.Count; ++i)
        {
            voice2DList[i].Pause();
        }
    }

    //恢复播放所有2D声音
    public void UnPauseAll2DVoice()
    {
        for (int i = 0; i < voice2DList.Count; ++i)
        {
            voice2DList[i].UnPause();
        }
    }

    //停止所有2D声音
    public void StopAll2DVoice()
    {
        for (int i = 0; i < voice2DList.Count; ++i)
        {
            voice2DList[i].Stop();
        }
    }
    #endregion

    #region 2D音效 For Story
    //剧情播放2D音效
    public void Play2DStory(string voiceName)
    {
        // The single story wrapper is reused, so a new story sound cuts off one still playing.
        // OnPlayEnd is passed so the music state is restored when the clip ends or is stopped.
        storyAudioData.isPlaying = true;
        storyAudioData.Play(voiceName, false, voiceVolume, OnPlayEnd);
        AddClipName(voiceName);
    }

    //播放2D音效
    public void Play2DStoryAndReduceMusic(string voiceName)
    {
        Play2DStory(voiceName);
    }

    //播放2D音效并暂停音乐播放
    public void Play2DStoryAndPauseMusic(string voiceName)
    {
        // isPauseMusic makes repeated calls pause the music only once; OnPlayEnd clears the flag
        // and resumes the music.
        if (!isPauseMusic)
        {
            isPauseMusic = true;
            if (activeMusicData != null)
            {
                activeMusicData.Pause();
            }
        }
        Play2DStory(voiceName);
    }

    //音效播放结束回调（用于对背景音乐的降低/暂停参数的还原）
    private void OnPlayEnd()
    {
        // Each flag is undone only if it is set: the active track gets musicVolume back and
        // resumes from where it was paused.
        if (isReduceMusic)
        {
            isReduceMusic = false;
            if (activeMusicData != null)
            {
                activeMusicData.volume = musicVolume;
            }
        }
        if (isPauseMusic)
        {
            isPauseMusic = false;
            if (activeMusicData != null)
            {
                activeMusicData.UnPause();
            }
        }
    }

    //暂停播放剧情中的2D声音
    public void Pause2DStory()
    {
        storyAudioData.Pause();
    }

    //恢复2D剧情中的音效
    public void UnPause2DStory()
    {
        storyAudioData.UnPause();
    }

    //停止剧情中的2D音效
    public void Stop2DStory()
    {
        storyAudioData.Stop();
    }

    //设置剧情中的2D是否静音
    public void Set2DStoryMute(bool mute)
    {
        storyAudioData.mute = mute;
    }

	#endregion

	#region 3D voice member function
	//获取特定名称的3D声音正在播放的数量
	private int GetVoiceNum(string voiceName)
    {
        // Counts busy 3D entries with this name across all targets; Play3DVoice uses this for its
        // per-name cap.
        int count = 0;
        for (int i = 0; i < voice3DList.Count; ++i)
        {
            var audioData = voice3DList[i];
            if (audioData.isPlaying && audioData.assetsName.Equals(voiceName))
            {
                count++;
            }
        }
        return count;
    }

    //获取正在播放3D声音的数量
    private int GetAllPlayingNum()
    {
        int count = 0;
        for (int i = 0; i < voice3DList.Count; ++i)
        {
            var audioData = voice3DList[i];
            if (audioData.isPlaying)
            {
                count++;
            }
        }
        return count;
    }

    //获取目标上的3D声源
    private AudioData Get3DVoiceAudioSource(GameObject target)
    {
        // Looks for an AudioSource already on the target that no busy entry is using, and adds a
        // new component when every one is taken. A new wrapper is added to the list on every call,
        // even when an existing source is reused; stopped wrappers are later dropped by
        // Remove3DVoiceDestroyData.
        AudioSource audioSource = null;
        AudioSource[] sources = target.GetComponents<AudioSource>();
        for (int i = 0; i < sources.Length && audioSource == null; ++i)
        {
            audioSource = sources[i];
            for (int j = 0; j < voice3DList.Count; ++j)
            {
                if (voice3DList[j].isPlaying && voice3DList[j].source == audioSource)
                {
                    audioSource = null;
                    break;
                }
            }
        }
        if (audioSource == null)
        {
            audioSource = target.AddComponent<AudioSource>();
        }
        AudioData audioData = new AudioData(audioSource);
        voice3DList.Add(audioData);
        return audioData;
    }

    //播放3D声音
    public void Play3DVoice(string voiceName, GameObject target)
    {
        // Two caps apply: no new sound starts when 35 3D entries are busy, or when 3 entries with
        // the same name are busy. Example: with three copies of one sound playing, a fourth call
        // returns silently, while a sound with a different name still plays.
        var playing = GetAllPlayingNum();
        if (playing >= max3DVoiceNum)
        {
            return;
        }
        playing = GetVoiceNum(voiceName);
        if (playing >= maxSame3DVoiceNum)
        {
            return;
        }
        AudioData audioData = Get3DVoiceAudioSource(target);
        audioData.isPlaying = true;
        // target is set so that the per-target Pause/UnPause/Stop lookups and the destroyed-target
        // cleanup can find this entry.
        audioData.target = target;
        audioData.Play(voiceName, false, voiceVolume, null);
        AddClipName(voiceName);
    }

    //暂停3D声音
    public void Pause3DVoice(GameObject target)
    {
        for (int i = 0; i < voice3DList.Count; ++i)
        {
            // Only the first busy entry on the target is affected, so a target with several sounds
            // needs repeated calls.
            if (voice3DList[i].isPlaying && voice3DList[i].target != null && voice3DList[i].target == target)
            {
                voice3DList[i].Pause();
                break;
            }
        }
    }

    //恢复播放3D声音
    public void UnPause3DVoice(GameObject target)
    {
        for (int i = 0; i < voice3DList.Count; ++i)
        {
            if (voice3DList[i].isPlaying && voice3DList[i].target != null && voice3DList[i].target == target)
            {
                voice3DList[i].UnPause();
                break;
            }
        }
    }

    //停止播放3D声音
    public void Stop3DVoice(GameObject target)
    {
        for (int i = 0; i < voice3DList.Count; ++i)
        {
            if (voice3DList[i].isPlaying && voice3DList[i].target != null && voice3DList[i].target == target)
            {
                voice3DList[i].Stop();
                break;
            }
        }
    }

    //设置所有3D声音是否静音
    public void SetAll3DMute(bool mute)
    {
        // Pruning first keeps the loop from touching wrappers whose target object has been
        // destroyed.
        Remove3DVoiceDestroyData();
        for (int i = 0; i < voice3DList.Count; ++i)
        {
            voice3DList[i].mute = mute;
        }
    }

    //暂停所有播放的3D声音
    public void PauseAll3DVoice()
    {
        Remove3DVoiceDestroyData();
        for (int i = 0; i < voice3DList.Count; ++i)
        {
            voice3DList[i].Pause();
        }
    }

    //恢复所有播放的3D声音
    public void UnPauseAll3DVoice()
    {
        Remove3DVoiceDestroyData();
        for (int i = 0; i < voice3DList.Count; ++i)
        {
            voice3DList[i].UnPause();
        }
    }

    //停止所有播放的3D声音
    public void StopAll3DVoice()
    {
        Remove3DVoiceDestroyData();
        for (int i = 0; i < voice3DList.Count; ++i)
        {
            voice3DList[i].Stop();
        }
    }

    //从3D声音播放队列删除绑定挂在目标已经摧毁的资源
    private void Remove3DVoiceDestroyData()
    {
        // Unity's overloaded == reports a destroyed GameObject as null, so this pass removes
        // entries with destroyed targets as well as entries whose target was cleared by Stop. The
        // ten wrappers created in Init have no target, so the first call drops them too. Removal
        // happens in a second pass so the list is not changed while it is being scanned.
        List<AudioData> removeData = new List<AudioData>(0);
        for (int i = 0; i < voice3DList.Count; ++i)
        {
            AudioData data = voice3DList[i];
            if ((data.target == null) || data.target.Equals("null"))
            {
                removeData.Add(data);
            }
        }
        for (int i = 0; i < removeData.Count; ++i)
        {
            voice3DList.Remove(removeData[i]);
        }
    }


    #endregion

    #region 全局声音操作
    //暂停所有声音
    public void PauseAllVoice()
    {
        //暂停2D声音
        this.PauseAll2DVoice();
        //暂停3D声音
        this.PauseAll3DVoice();
        //暂停剧情中的2D声音
        this.Pause2DStory();   
    }

    //恢复播放所有声音
    public void UnPauseAllVoice()
    {
        //恢复播放2D声音
        this.UnPauseAll2DVoice();
        //恢复播放3D声音
        this.UnPauseAll3DVoice();
        //恢复播放剧情中的2D声音
        this.UnPause2DStory();
    }

    //停止播放所有声音
    public void StopAllVoice()
    {
        //停止播放2D声音
        this.StopAll2DVoice();
        //停止播放3D声音
        this.StopAll3DVoice();
        //停止播放剧情中的2D声音
        this.Stop2DStory();
    }

    //设置所有声音是否静音
    public void SetAllVoiceMute(bool mute)
    {
        //设置所有2D声音是否静音
        this.SetAll2DMute(mute);
        //设置所有3D声音是否静音
        this.SetAll3DMute(mute);
        //设置剧情是否静音
        this.Set2DStoryMute(mute);
    }

    //获取音量大小
    public float GetVoiceVolume()
    {
        float volume = PlayerPrefs.GetFloat(KEY_VOICE_VOLUME, voiceVolume);
        return volume;
    }

    //设置所有声音音量大小
    public void SetAllVoiceVolume(float volume)
    {
        // An unchanged value skips the save. Every 2D, 3D and story wrapper gets the new volume,
        // busy or idle, and later plays also use voiceVolume.
        if (voiceVolume != volume)
        {
            voiceVolume = volume;
            PlayerPrefs.SetFloat(KEY_VOICE_VOLUME, voiceVolume);
            PlayerPrefs.Save();
            //设置所有2D声音音量
            for (int i = 0; i < voice2DList.Count; ++i)
            {
                voice2DList[i].volume = volume;
            }
            //设置所有3D声音音量
            for (int i = 0; i < voice3DList.Count; ++i)
            {
                voice3DList[i].volume = volume;
            }
            //设置剧情中的声音大小
            storyAudioData.volume = volume;
        }
    }

    //更新（暂时无用）
    public void Update() { }
    #endregion
}
