using Game;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// UGUI바 상단에 붙이는 컴포넌트
/// </summary>
public class UIEffect : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Fades alpha to zero over 4 seconds and restarts from the start alpha forever; a
        // CanvasGroup is required.
        var canvasGroup = GetComponent<CanvasGroup>();

        var lSequence = canvasGroup.DOFade(0f, 4f);

        lSequence.SetLoops(-1, LoopType.Restart);
    }

}
