/*
 * Animates an experience gain on a ship's level bar. PlayNumberScroll must be called first: it
 * stores the slider, texts and ship, reads the current level's experience bounds from UserManager,
 * and starts or retargets the count. Update then adds to the count each frame, turns it into
 * progress within the current level, and steps up one level whenever progress reaches 1, replaying
 * the level-up object. It finishes when the count reaches its target or the time runs out, hides
 * the "+N" text and invokes onCompleteAni.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.Config;

public class ShipAddExpAni : MonoBehaviour
{
	/// <summary>
	/// Multiplies the per-second rate into a fixed per-frame step, so the count advances by frames
	/// rather than by elapsed time.
	/// </summary>
	private float m_Delay = 0.1f;

	private float m_fCurTime;
	private float m_fTotalTime = 1f;

	private float m_fCurNumber;
	private float m_fEndNumber;
	
	private bool m_bStartPlay;

	/// <summary>
	/// Set to addNum / m_fTotalTime when playback starts from idle.
	/// </summary>
	private float m_fChangeValue;
	private float m_fTotalValue;
	private Text m_curAddText;
	private Slider m_curSlider;
	private float m_fNextTotalValue;

	private float m_fStartNumber;

	
	//增加等级的时候计算用
	//当前等级的升级总进度
	private float m_fLastLevelMaxValue;
	//当前等级的升级最大值
	private float m_fCurLevelMaxValue;
	//升级动画
	private GameObject aniLevelUpObj;

	//当前阶级的等级
	private Text m_curLevelValue;


	public delegate void OnCompleteAni();
	/// <summary>
	/// Invoked when the scroll finishes, whether the target was reached or the time ran out.
	/// </summary>
	public OnCompleteAni onCompleteAni;

	private ulong shipInsID;
	private int curLevel;

	void Awake ()
	{
		
	}
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(m_bStartPlay)
		{
			//表示动画还需要播放
			//动画加上进度
			if(m_fCurTime <= m_fTotalTime)
			{
				m_fCurTime += Time.deltaTime;

				// With addNum 50 and m_fTotalTime 1, each frame adds 50 * 0.1 = 5, so the target
				// is reached after 10 frames.
				m_fCurNumber += m_fChangeValue *m_Delay;

				int addv = (int)m_fCurNumber;

				if (addv >= m_fEndNumber)
				{
					addv = (int)m_fEndNumber;
					//动画播放完毕
					m_bStartPlay = false;
					m_fCurTime = 0;
					m_curAddText.gameObject.SetActive(false);


					if(onCompleteAni != null)
						onCompleteAni();
				}

				if (m_curSlider)
				{
					//计算进度
					float curPassValue = m_fStartNumber + addv - m_fLastLevelMaxValue;
					// Example: start 120, added 30, level floor 100 and span 100 give (120 + 30 -
					// 100) / 100 = 0.5.
					float m_fAddValue = (curPassValue) / m_fTotalValue;
					//进度增加
					m_curSlider.value = m_fAddValue;

					// Only one level can be gained per frame; a large gain crosses further levels
					// on later frames.
					if (m_fAddValue >= 1)
					{

						if(curLevel < _maxLevel)
						{
							curLevel++;

							// The old upper bound becomes the new floor, and the next level's
							// maximum becomes the new ceiling.
							m_fLastLevelMaxValue = m_fCurLevelMaxValue;
							
							WarShipProfile warShipProfile = Singleton<UserManager>.Instance.GetShipData(shipInsID);
							m_fCurLevelMaxValue = warShipProfile.GetThisLevelMaxExp((uint)curLevel);

							//本级使用
							m_fTotalValue = m_fCurLevelMaxValue- m_fLastLevelMaxValue;
							// Deactivating and then reactivating the object restarts it, so its
							// level-up effect replays on every level gained.
							aniLevelUpObj.SetActive(false);
							aniLevelUpObj.SetActive(true);
							
							m_curLevelValue.text = string.Format(levelStr, curLevel.ToString(),_maxLevel);

							//最大进度
							m_curSlider.value = ((m_fStartNumber  + addv-m_fLastLevelMaxValue) / m_fTotalValue);


						}


					}


				}
			}
			else
			{
				// Time ran out before the count reached its target, so the bar jumps straight to
				// the final value and applies at most one more level-up.
				int addv = (int)m_fEndNumber;
				if (m_curSlider)
				{
					//计算进度
					float curPassValue = m_fStartNumber + addv- m_fLastLevelMaxValue;
					float m_fAddValue = (curPassValue) / m_fTotalValue;

					//进度增加
					m_curSlider.value = m_fAddValue;

					if (m_fAddValue >= 1)
					{
						curLevel++;

						m_fLastLevelMaxValue = m_fCurLevelMaxValue;
						WarShipProfile warShipProfile = Singleton<UserManager>.Instance.GetShipData(shipInsID);
						m_fCurLevelMaxValue = warShipProfile.GetThisLevelMaxExp((uint)curLevel);

						//本级使用
						m_fTotalValue = m_fCurLevelMaxValue- m_fLastLevelMaxValue;

						aniLevelUpObj.SetActive(false);
						aniLevelUpObj.SetActive(true);


						// At the maximum level the bar is pinned full instead of showing progress
						// into a level that cannot be reached.
						if(curLevel >= _maxLevel)
						{
							m_curSlider.value = 1;
						}
						else
						{
							//最大进度
							m_curSlider.value = ((m_fStartNumber + addv-m_fLastLevelMaxValue) / m_fTotalValue);
							m_curLevelValue.text = string.Format(levelStr, curLevel.ToString(),_maxLevel);

						}
					}
				}
					
				m_bStartPlay = false;
				m_curAddText.gameObject.SetActive(false);
				if(onCompleteAni != null)
					onCompleteAni();
				m_fCurTime = 0;

			}
		}

	}

	public void PlayNumberScroll(Slider slider , float fStartNumber, float addNum, float fTotalNum, ulong shipInsIDStr, int culLevel, Text addText,Text levelText,GameObject aniLevelUpObj)
	{
		levelStr = Singleton<DataCenter>.Instance.GetConfigData<TextConfig>(1050).text;

		detalTime = 0f;
		
		shipInsID = shipInsIDStr;

		this.curLevel = culLevel;

		m_curLevelValue = levelText;

		this.aniLevelUpObj = aniLevelUpObj;
		

		_maxLevel = Singleton<UserManager>.Instance.GetShipData(shipInsIDStr).MaxLevel;

		//当前进度
		m_curSlider = slider;
		//增加的文本
		m_curAddText = addText;
		//开始的进度

		m_fStartNumber = fStartNumber;

		WarShipProfile wsp = Singleton<UserManager>.Instance.GetShipData(shipInsID);
		m_fCurLevelMaxValue = wsp.GetThisLevelMaxExp((uint)curLevel);
		// At level 1 the floor is 0. Otherwise it is the previous level's maximum experience.
		m_fLastLevelMaxValue = curLevel > 1 ? wsp.GetThisLevelMaxExp((uint)(curLevel - 1)) : 0f;

		//本级使用
		m_fTotalValue = fTotalNum - m_fLastLevelMaxValue;

		//下一级开始游戏
		m_fCurLevelMaxValue = fTotalNum;
		slider.value = (fStartNumber - m_fCurLevelMaxValue) / (m_fTotalValue);


		m_curAddText.text = "+" + addNum;
		m_curAddText.gameObject.SetActive(true);

		// If a scroll is already running, only the target changes; the count and rate already
		// reached are kept.
		if(m_bStartPlay)
		{
			//修改的值
			m_fEndNumber = addNum;

		}
		else
		{
			m_bStartPlay = true;

			m_fEndNumber = addNum;
			m_fCurNumber = 0;

			// Per-second rate; Update scales it by m_Delay each frame.
			m_fChangeValue = addNum * 1f / m_fTotalTime;
		}
	}

	private string levelStr;
	private float detalTime;
	private int _maxLevel;
}
