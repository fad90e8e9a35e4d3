/*
 * Sets the sibling Text from the translation entry with id text_id whenever the object is enabled,
 * so a changed text_id shows on the next enable; a missing entry leaves the text as it is.
 */
using Game;
using Game.Config;
using UnityEngine;
using UnityEngine.UI;


public class TextController : MonoBehaviour {

    [SerializeField]
    public int text_id = 1;

    /// <summary>
    /// 게임 오브젝트 활성화시 텍스트 설정
    /// </summary>
    void OnEnable()
    {
        var lText = GetComponent<Text>();

        var translation = DataCenter.Instance.GetConfigData<TranslationConfig>(text_id);

        if (translation != null)
        {

            translation.SetText(lText);

            var tAnimator = GetComponent<DG.Tweening.DOTweenAnimation>();
            if(tAnimator != null)
            {
				// A DOTween text animation would otherwise tween to its stored string, so both its
				// strings get the translation.
				tAnimator.endValueString = translation.text;
				tAnimator.optionalString = translation.text;
            }

        }
    }
}
