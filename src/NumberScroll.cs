/*
 * Counts a Text from its current number to a target while DOTween moves a slider to target divided
 * by maximum and fades an optional text. PlayNumberScroll sets the target and the per-second rate.
 * The coroutine started in Start wakes every m_Delay seconds and advances the count while
 * m_bStartPlay is set. A second call during a run snaps the text to the new target and stops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 数字跳动动画
/// </summary>
public class NumberScroll : MonoBehaviour
{
	float m_Delay = 0.1f;		//刷新速度
	float m_fTotalTime = 1f;	//刷新时间

	float m_fCurTime;
	float m_fCurNumber;
	float m_fEndNumber;
	bool m_bStartPlay;
	float m_fChangeValue;
    Slider slider;
    float fMaxValue;
    GameObject addObj;

	// Use this for initialization
	void Start () 
	{
		StartCoroutine (TextNumberScroll ());
	}

	IEnumerator TextNumberScroll() 
	{
		while (true) 
		{
            if (m_bStartPlay) 
			{
                if (m_fCurTime <= m_fTotalTime) 
				{
                    m_fCurTime += m_Delay;
                    m_fCurNumber += m_fChangeValue * m_Delay;
					int number = (int)m_fCurNumber;
					// When the target is below the start, the first tick already meets this and
					// the text jumps straight to the target.
					if (number >= m_fEndNumber) 
					{
						number = (int)m_fEndNumber;
                        m_bStartPlay = false;
                        m_fCurTime = 0;
                        if (addObj)
                        {
                            addObj.SetActive(false);
                        }
					} 


					transform.GetComponent<Text> ().text = number.ToString ();
				} 
				else 
				{
					// Past m_fTotalTime the text is set to the exact target and the run ends.
					int number = (int)m_fEndNumber;
					transform.GetComponent<Text> ().text = number.ToString ();
                    m_bStartPlay = false;
                    m_fCurTime = 0;
                    if (addObj)
                    {
                        addObj.SetActive(false);
                    }
                }

			}
			yield return new WaitForSeconds (m_Delay);
		}
    }

    /// <summary>
    /// 播放观众数量动画
    /// </summary>
    /// <param name="fEndNumber">最终观众数量</param>
    public void PlayNumberScroll(float fEndNumber, Slider slider, float fMaxValue, Text addText)
    {
        this.slider = slider;
        this.fMaxValue = fMaxValue;
		if (addText) 
		{
            addObj = addText.gameObject;
            Color color = addText.color;
            color.a = 1;
            addText.color = color;
            addText.DOFade(0, m_fTotalTime);
		}

		slider.DOValue(fEndNumber / fMaxValue, m_fTotalTime);

		if (m_bStartPlay) 
		{
			m_fEndNumber = fEndNumber; 
			transform.GetComponent<Text> ().text = ((int)fEndNumber).ToString();
			slider.value = m_fCurNumber / fMaxValue;
			m_bStartPlay = false;
		} 
		else 
		{
			m_bStartPlay = true;

			m_fEndNumber = fEndNumber;
			string startNumber = transform.GetComponent<Text>().text;
			// The Text must hold a plain integer, or int.Parse throws.
			int start = int.Parse (startNumber);
			m_fCurNumber = start;
			float changeNum = m_fEndNumber - m_fCurNumber;
			// Rate per second: from 20 to 70 over the default 1 second gives 50, so each 0.1 s
			// tick adds 5.
			m_fChangeValue = changeNum / m_fTotalTime;
		}
    }


}
