/*
 * Drives the on-screen tutorial layer: a dimming mask, a talk box with a character, a pointing
 * hint, click and drag hand tips, a fade-to-black screen and a delayed skip button. Callers pick a
 * target under one of UIManager's layer roots by path. The highlight methods lift that target
 * above the mask by giving it its own Canvas with a high sorting order. The shared buttonHint is
 * reparented onto the target while highlighted and moved back under the guide's own transform
 * afterwards. Most entry points load the view on demand and move it to the end of its siblings
 * first, and OnDisVisible returns the hint home.
 */
using System;
using System.Collections;
using Game.Config;
using Game.UI;
using Manager;
using Tool;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GuideUI : UIBase<GuideUI>
{
	GameObject desRoot;
	Transform qroleTrans;
	Transform talkTrans;
	GameObject collider;
	GameObject clickTip;
	Transform buttonHint;
	/// <summary>
	/// Hidden clone made once in OnLoad. When buttonHint has been destroyed, for example together
	/// with a target it was parented to, SetObjectHighlight rebuilds it from this copy.
	/// </summary>
	Transform buttonHintCopy;
	Text desText;
	RawImage blackScreen;
	GameObject dragTip;
	GameObject guideButton;
	GameObject moveWarshipButton;
	GameObject skipButon;

	/// <summary>
	/// maskShow is the cut-out frame placed over a target. maskui is its child that covers the
	/// whole guide area and carries the dim colour.
	/// </summary>
	MaskImage maskShow;
	RectTransform maskShowRect;

	MaskImage maskui;
	Image maskuiImag;
	RectTransform maskuiRect;

	public Transform ThisTransform { get { return thisTransform; } }

	public override string ComponentName
	{
		get
		{
			return "GuideUI";
		}
	}

	protected override string ComponentPath
	{
		get
		{
			return "GuideUI";
		}
	}

	public override EnumUIType ComponentType
	{
		get
		{
			return EnumUIType.Guide;
		}
	}

	protected override void OnLoad()
	{
		desRoot = GetUIObject("DesRoot");
		qroleTrans = GetUIObject(desRoot.transform, "QRole").transform;
		talkTrans = GetUIObject(desRoot.transform, "TalkFrame").transform;
		clickTip = GetUIObject("HandTip");
		dragTip = GetUIObject("HandDragTip");

		maskShow = GetUIObject("MaskShow").GetComponent<MaskImage>();
		maskShowRect = maskShow.GetComponent<RectTransform>();

		maskui = GetUIObject("MaskShow/MaskUI").GetComponent<MaskImage>();
		maskuiImag = GetUIObject("MaskShow/Image").GetComponent<Image>();
		maskuiRect = maskui.GetComponent<RectTransform>();

		// Size the dim layer to the full guide rect so it covers the screen wherever its parent
		// frame is moved.
		maskuiRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (thisTransform as RectTransform).rect.width);
		maskuiRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, (thisTransform as RectTransform).rect.height);

		collider = GetUIObject("Collider");

		buttonHint = GetUIObject("ButtonHint").transform;

		guideButton = GetUIObject("GuideButton");
		moveWarshipButton = GetUIObject("MoveWarshipButton");

		// The backup is created only the first time. It stays inactive and takes buttonHint's
		// parent and scale, so a rebuilt hint matches the original.
		if (buttonHintCopy == null)
		{
			buttonHintCopy = UnityEngine.Object.Instantiate(buttonHint.gameObject).transform;
			buttonHintCopy.name = "buttonHintCopy";
			buttonHintCopy.gameObject.SetActive(false);

			buttonHintCopy.transform.parent = buttonHint.parent;
			buttonHintCopy.transform.localScale = buttonHint.transform.localScale;
		}

		desText = GetUIObject("DesRoot/TalkFrame/Text").GetComponent<Text>();
		blackScreen = GetUIObject("BlackImage").GetComponent<RawImage>();

		skipButon = GetUIObject("skipButton");
		// Clicking skip opens the confirmation dialog in OnClickLingQu rather than skipping at
		// once.
		PointerEventTrigger.Get(skipButon).onClick = OnClickLingQu;
	}
	#region dx
	// 跳过引导
	IEnumerator WaitForSkipGuide(float waittime)
	{
		// Accumulates frame time and shows the skip button once the total reaches waittime. With
		// waittime 3 at 60 fps the button appears after about 180 frames, and the loop then ends
		// because time has passed waittime.
		float time = 0;
		while (time <= waittime)
		{
			time += Time.deltaTime;
			if (time >= waittime)
			{
				skipButon.SetActive(true);
			}
			yield return 0;
		}
	}

	/// <summary>
	/// 开始跳过的等待
	/// </summary>
	/// <param name="time"></param>
	public void StartWaitSkip(float time, Action skillHandler)
	{
		// The handler is kept until a skip is confirmed. The coroutine handle is stored so
		// CloseSkip can stop the wait.
		_skillHandler = skillHandler;
		waitFotSkip = Singleton<CoroutineManager>.Instance.StartCoroutine(WaitForSkipGuide(time));
	}

	private void OnClickLingQu(UnityEngine.EventSystems.PointerEventData data)
	{
		string desc = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(46001).text;
		string cancel = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11011227).text;
		string ok = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(50042).text;

		// Two-button confirmation. The first callback hides the skip button, runs the stored
		// handler and clears it, so a repeated confirmation cannot run it twice. The second
		// callback does nothing.
		UIBase<ToolTipBoxUI>.Instance.Show(EnumContentTipsType.SmallChara, EnumBtnTipsType.TwoBtn, desc, string.Empty, cancel, ok, () =>
		{
			skipButon.SetActive(false);
			_skillHandler?.Invoke();
			_skillHandler = null;
		}, () =>
		{

		}, false, false, string.Empty);
	}

	/// <summary>
	/// 关闭跳过
	/// </summary>
	public void CloseSkip()
	{
		// Hides the button and stops a pending wait so the button cannot reappear later. It also
		// works when no wait is running, because the handle is null-checked.
		skipButon.SetActive(false);
		if (waitFotSkip != null)
		{
			Singleton<CoroutineManager>.Instance.StopCoroutine(waitFotSkip);
		}
		waitFotSkip = null;
	}
	#endregion
	protected override void OnVisible()
	{
		base.OnVisible();
		// Re-enables the character portrait that OnDisVisible turned off.
		if (qroleTrans != null && !qroleTrans.gameObject.activeSelf)
		{
			qroleTrans.gameObject.SetActive(true);
		}
	}

	public void SetDesrootShow(bool bo)
	{
		Debug.Log("打开或者关闭左边:::" + bo);
		desRoot.SetActive(bo);
	}

	protected override void OnDisVisible()
	{
		if (qroleTrans != null && qroleTrans.gameObject.activeSelf)
		{
			qroleTrans.gameObject.SetActive(false);
		}

		if (buttonHint == null)
			return;

		// Bring the shared hint back under the guide, so hiding the guide does not leave it
		// attached to another view's object.
		buttonHint.SetParent(thisTransform);
	}

	/// <summary>
	/// 显示文本
	/// </summary>
	/// <param name="isVisible">If set to <c>true</c> is visible.</param>
	public void SetDescriptionVisible(bool isVisible, int desID = -1)
	{
		// Loading happens on demand only when showing. A hide request on an unloaded view does
		// nothing.
		if (!isLoaded)
		{
			if (isVisible)
			{
				Load();
			}
			else
			{
				return;
			}
		}
		MoveToLast();
		desRoot.SetActive(isVisible);
		// desID -1 keeps the current text. An unknown ID logs an error and leaves the text
		// unchanged.
		if (isVisible && desID != -1)
		{
			TranslationConfig t = DataCenter.Instance.GetConfigData<TranslationConfig>(desID);
			if (t != null)
			{
				t.SetText(desText);
			}
			else
			{
				Debug.LogError("TranslationConfig ID = " + desID + " is null");
			}
		}
	}

	public void OpenBlackScreen(float duration)
	{
		blackScreen.gameObject.SetActive(true);
		// Tweens the overlay from its current colour to black over duration, then snaps it back to
		// clear and hides it. The null check covers the overlay being destroyed before the tween
		// finishes.
		blackScreen.DOColor(Color.black, duration).OnComplete(()=>
		{
			if (blackScreen != null)
			{
				blackScreen.color = Color.clear;
				blackScreen.gameObject.SetActive(false);
			}
		});
	}

	public void SetDescriptionPostion(Vector2 pos, Quaternion quate, Vector2 talkPos)
	{
		// Only talkPos and quate are applied: the talk box is moved, and both it and its text take
		// the rotation.
		RectTransform desRootTransform = desRoot.transform as RectTransform;
		desRootTransform.anchoredPosition = talkPos;
		desText.transform.localRotation = quate;
		desRootTransform.rotation = quate;
	}

	/// <summary>
	/// 设置目标高亮
	/// </summary>
	/// <param name="objName">Object name.</param>
	/// <param name="isHighlight">If set to <c>true</c> is highlight.</param>
	/// <param name="layer">Layer. 0:BaseCanvas 1:WindowCanvas 2:FloorCanvas</param>
	public GameObject SetObjectHighlight(string objName, bool isHighlight, int layer = 0)
	{
		// 引导和装备解锁动画冲突
		if (Allfun.isUnlockAni)
		{
			// While Allfun.isUnlockAni is set, highlight requests are refused with null, but
			// removing a highlight still proceeds.
			if (isHighlight)
			{
				return null;
			}
		}

		Debug.Log("引导路径：：：" + objName);
		UDebug.Log("引导路径2222：：：" + objName);
		// objName is a Transform.Find path relative to the chosen layer root. A path that does not
		// resolve returns null.
		Transform t = UIManager.Instance.GetUIRoot(layer).Find(objName);
		if (t == null)
		{
			Debug.Log("NO");
			return null;
		}
		Debug.Log("YES");
		return SetObjectHighlight(t.gameObject, isHighlight, layer);
	}

	/// <summary>
	/// 设置目标高亮
	/// </summary>
	/// <param name="obj">Object.</param>
	/// <param name="isHighlight">If set to <c>true</c> is highlight.</param>
	/// <param name="layer">Layer. 0:BaseCanvas 1:WindowCanvas 2:FloorCanvas</param>
	public GameObject SetObjectHighlight(GameObject obj, bool isHighlight, int layer = 0)
	{
		if (obj == null)
		{
			return null;
		}

		// Uses the same on-demand loading rule as the other entry points, keyed on isVisible and
		// loading into the given layer.
		if (!isLoaded)
		{
			if (isVisible)
			{
				Load(layer);
			}
			else
			{
				return null;
			}
		}

		try
		{
			if (isVisible)
			{
				MoveToLast();
			}
			// This path uses the full-screen dim without a cut-out. Because maskShow is turned off
			// first, maskuiImag's alpha always becomes 0 here, while maskui gets the dim alpha
			// when highlighting and 0 otherwise.
			maskShow.enabled = false;
			maskui.color = new Color(maskui.color.r, maskui.color.g, maskui.color.b, isHighlight ? 0.7058824f : 0);
			maskuiImag.color = new Color(maskuiImag.color.r, maskuiImag.color.g, maskuiImag.color.b, maskShow.enabled ? 0.7058824f : 0);
			collider.SetActive(isHighlight);

			// buttonHint can be destroyed along with a target it was parented to. In that case a
			// new one is cloned from buttonHintCopy with the same parent and scale.
			if (buttonHint == null)
			{
				Debug.Log("buttonHint空了");
				Debug.Log(isHighlight);
				buttonHint = UnityEngine.Object.Instantiate(buttonHintCopy.gameObject).transform;
				buttonHint.name = "buttonHint";
				buttonHint.gameObject.SetActive(false);

				buttonHint.transform.parent = buttonHintCopy.parent;
				buttonHint.transform.localScale = buttonHintCopy.transform.localScale;
			}

			buttonHint.gameObject.SetActive(isHighlight);

			Transform oldParent = obj.transform;
			Transform parent = oldParent.parent;
			GraphicRaycaster pGra = obj.GetComponent<GraphicRaycaster>();
			Canvas pCanvas = obj.GetComponent<Canvas>();
			// Canvas and GraphicRaycaster are added only when highlighting. An override-sorted
			// nested canvas needs its own raycaster for its elements to keep receiving clicks.
			// Added components stay in place when the highlight is removed.
			if (pCanvas == null)
			{
				if (isHighlight)
				{
					pCanvas = obj.AddComponent<Canvas>();
				}
			}

			if (pGra == null)
			{
				if (isHighlight)
				{
					pGra = obj.AddComponent<GraphicRaycaster>();
				}
			}


			if (isHighlight)
			{
				// Sorting order 200 on the UI layer lifts the target above the dim mask, and the
				// hint is then attached to the target.
				pCanvas.overrideSorting = true;
				pCanvas.sortingLayerName = "UI";
				pCanvas.sortingOrder = 200;
				SetParent(obj.transform, buttonHint);
				Debug.Log("obj.transform:::" + obj.transform.name);
			}
			else
			{
				// Un-highlight sequence: remember whether the layer root was active and the
				// target's sibling index, then force the layer canvas on and move the target
				// briefly under the layer root. Next, return the hint to the guide and reset the
				// canvas to order 1 without override. Finally, put the target back under its
				// original parent at its old index and restore the canvas's previous active state.
				bool isActy = UIManager.Instance.GetUIRoot(layer).gameObject.activeSelf;
				int siblingIndex = obj.transform.GetSiblingIndex();
				UIManager.Instance.SetCanvasActive(true, layer);
				obj.transform.SetParent(UIManager.Instance.GetUIRoot(layer));
				SetParent(thisTransform, buttonHint);


				if (pCanvas != null)
				{
					pCanvas.overrideSorting = false;
					pCanvas.sortingLayerName = "UI";
					pCanvas.sortingOrder = 1;
				}

				obj.transform.SetParent(parent);
				obj.transform.SetSiblingIndex(siblingIndex);
				UIManager.Instance.SetCanvasActive(isActy, layer);
			}

		}
		catch (Exception e)
		{
			// Any failure is logged and the method still returns obj, so the result alone does not
			// show whether the highlight was applied.
			UDebug.LogError(e.ToString());
		}

		return obj;
	}

	public GameObject SetGuideButtonNode(string objName, bool open, bool hightLight, int layer = 0)
	{
		// 引导和装备解锁动画冲突
		if (Allfun.isUnlockAni)
		{
			if (hightLight)
			{
				return null;
			}
		}
		// Unlike the highlight methods, this does not load the view or move it to the front; it
		// expects OnLoad to have run already.
		Transform t = UIManager.Instance.GetUIRoot(layer).Find(objName);
		if (t == null)
		{
			return null;
		}
		guideButton.gameObject.SetActive(open);
		collider.SetActive(hightLight);
		Canvas pCanvas = t.gameObject.GetComponent<Canvas>();

		// Here the cut-out is used: maskShow is placed and sized over the target, so maskuiImag
		// gets the dim alpha.
		maskShow.enabled = true;
		maskShowRect.position = t.position;

		maskShowRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (t as RectTransform).rect.width);
		maskShowRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, (t as RectTransform).rect.height);

		// maskui is a child of maskShow, so negating the frame's anchored position cancels its
		// offset and keeps the dim fixed while the cut-out moves. For example, a frame at (120,
		// -40) puts the dim at (-120, 40).
		maskuiRect.anchoredPosition = maskShowRect.anchoredPosition * -1;

		maskui.color = new Color(maskui.color.r, maskui.color.g, maskui.color.b, hightLight ? 0.7058824F : 0);
		maskuiImag.color = new Color(maskuiImag.color.r, maskuiImag.color.g, maskuiImag.color.b, maskShow.enabled ? 0.7058824F : 0);
		if (hightLight)
		{
			if (pCanvas == null)
			{
				pCanvas = t.gameObject.AddComponent<Canvas>();
			}
			pCanvas.overrideSorting = true;
			pCanvas.sortingLayerName = "UI";
			pCanvas.sortingOrder = 200;
		}
		else
		{
			// Removing the highlight destroys the target's Canvas outright instead of resetting
			// its sorting.
			UnityEngine.Object.Destroy(pCanvas);
		}

		// Calls alternate. When no follow coroutine is running, one starts for this target. When
		// one is running, it is stopped and none is started, so a highlight call and the next call
		// pair up.
		if (updateMaskShowRectPos == null)
		{
			updateMaskShowRectPos = Singleton<CoroutineManager>.Instance.StartCoroutine(UpdateMaskShowRectPos(t));
		}
		else
		{
			Singleton<CoroutineManager>.Instance.StopCoroutine(updateMaskShowRectPos);
			updateMaskShowRectPos = null;
		}
		return this.guideButton;
	}

	/// <summary>
	/// Handle of the coroutine that keeps the cut-out over a moving target; null when none is
	/// running.
	/// </summary>
	Coroutine updateMaskShowRectPos;
	IEnumerator UpdateMaskShowRectPos(Transform trans)
	{
		while (true)
		{
			// Each frame, the frame is re-centred on the target only if the target has moved, and
			// the dim offset is re-applied so the dim stays fixed on screen.
			if (maskShowRect.position != trans.position)
			{
				maskShowRect.position = trans.position;
				maskuiRect.anchoredPosition = maskShowRect.anchoredPosition * -1;
			}
			yield return 0;
		}
	}

	/// <summary>
	/// Works like SetGuideButtonNode for the move-warship button, but uses the dim only, with no
	/// cut-out and no position-following coroutine.
	/// </summary>
	public GameObject SetMoveWarshipNode(string objName, bool open, bool hightLight = false, int layer = 0)
	{
		// 引导和装备解锁动画冲突
		if (Allfun.isUnlockAni)
		{
			if (hightLight)
			{
				return null;
			}
		}
		Transform t = UIManager.Instance.GetUIRoot(layer).Find(objName);
		if (t == null)
		{
			return null;
		}
		moveWarshipButton.gameObject.SetActive(open);
		collider.SetActive(hightLight);
		Canvas pCanvas = t.gameObject.GetComponent<Canvas>();

		maskShow.enabled = false;
		maskui.color = new Color(maskui.color.r, maskui.color.g, maskui.color.b, hightLight ? 0.7058824F : 0);
		maskuiImag.color = new Color(maskuiImag.color.r, maskuiImag.color.g, maskuiImag.color.b, maskShow.enabled ? 0.7058824F : 0);
		if (hightLight)
		{
			if (pCanvas == null)
			{
				pCanvas = t.gameObject.AddComponent<Canvas>();
			}
			pCanvas.overrideSorting = true;
			pCanvas.sortingLayerName = "UI";
			pCanvas.sortingOrder = 200;
		}
		else
		{
			UnityEngine.Object.Destroy(pCanvas);
		}

		return this.moveWarshipButton;
	}

	/// <summary>
	/// 显示某节点作为指导节点
	/// </summary>
	/// <param name="isHint">If set to <c>true</c> is visible.</param>
	/// <param name="objName">Object name.</param>
	/// <param name="layer">Layer. 0:BaseCanvas 1:WindowCanvas 2:FloorCanvas</param>
	public GameObject SetObjectHint(bool isHint, string objName = null, int layer = 0)
	{
		if (!isLoaded)
		{
			if (isVisible)
			{
				Load(layer);
			}
			else
			{
				return null;
			}
		}
		// The hint is toggled before the target is looked up, so it changes even when the path is
		// not found.
		MoveToLast();
		buttonHint.gameObject.SetActive(isHint);

		// With no hint and no path, only cleanup runs: the hint goes home and the talk box is
		// hidden.
		if (!isHint && objName == null)
		{
			SetParent(thisTransform, buttonHint);
			SetDescriptionVisible(false);
			return null;
		}

		Transform t = UIManager.Instance.GetUIRoot(layer).Find(objName);
		if (t == null)
		{
			return null;
		}

		GameObject target = t.gameObject;
		if (isHint)
		{
			SetParent(target.transform, buttonHint);
		}
		else
		{
			SetParent(thisTransform, buttonHint);
			SetDescriptionVisible(false);
		}
		return target;
	}
	
	/// <summary>
	/// 设置点击指引可见性，可以指定跟随物体
	/// </summary>
	/// <param name="isVisible">If set to <c>true</c> is visible.</param>
	/// <param name="followObj">Follow object.</param>
	public void SetHandTipVisible(bool isVisible, Transform followObj = null)
	{
		clickTip.SetActive(isVisible);
		if (followObj != null)
		{
			// Follow3DObject is added once and reused. Without followObj, the component is not
			// touched.
			Follow3DObject fo = clickTip.GetComponent<Follow3DObject>();
			if (fo == null)
			{
				fo = clickTip.AddComponent<Follow3DObject>();
			}
			fo.SetTarget(followObj, false, true);
		}
	}

	public void SetDragTipVisible(bool isVisible ,GameObject obj,Vector3 pos = new Vector3())
	{
		// pos is applied only when showing, and its default is the world origin. obj must not be
		// null, because its components are read unconditionally.
		dragTip.SetActive(isVisible);
		if (isVisible)
		{
			dragTip.transform.position = pos;
		}

		maskShow.enabled = false;
		maskui.color = new Color(maskui.color.r, maskui.color.g, maskui.color.b, isVisible ? 0.7058824F : 0);
		maskuiImag.color = new Color(maskuiImag.color.r, maskuiImag.color.g, maskuiImag.color.b, maskShow.enabled ? 0.7058824F : 0);
		collider.SetActive(isVisible);

		// Uses the same canvas lifting as SetObjectHighlight but without the hint. On show, the
		// object gets its own sorted Canvas and raycaster; on hide, its Canvas goes back to order
		// 1 without override.
		GraphicRaycaster pGra = obj.GetComponent<GraphicRaycaster>();
		Canvas pCanvas = obj.GetComponent<Canvas>();
		if (pCanvas == null)
		{
			if (isVisible)
			{
				pCanvas = obj.AddComponent<Canvas>();
			}
		}

		if (pGra == null)
		{
			if (isVisible)
			{
				pGra = obj.AddComponent<GraphicRaycaster>();
			}
		}
		if (isVisible)
		{
			pCanvas.overrideSorting = true;
			pCanvas.sortingLayerName = "UI";
			pCanvas.sortingOrder = 200;
		}
		else if (pCanvas != null)
		{
			pCanvas.overrideSorting = false;
			pCanvas.sortingLayerName = "UI";
			pCanvas.sortingOrder = 1;
		}
	}

	/// <summary>
	/// 设置引导UIGameObject状态
	/// </summary>
	/// <param name="isVisible">If set to <c>true</c> is visible.</param>
	public void SetUIState(bool isVisible)
	{
		thisGameObject.SetActive(isVisible);
	}

	/// <summary>
	/// 把ui移到当前canvas显示的最上层
	/// </summary>
	public void MoveToLast()
	{
		// The last sibling draws on top of the other children of the same parent.
		if (thisTransform != null)
		{
			thisTransform.SetAsLastSibling();
		}
	}


	/// <summary>
	/// Callback run when a skip is confirmed; it is cleared after it runs.
	/// </summary>
	private Action _skillHandler;
	
	private GameObject tempObj = null;
	private bool tempisHighlight = false;
	private int tempLayer = 0;
	/// <summary>
	/// Handle of the skip-delay coroutine started on CoroutineManager, used by CloseSkip.
	/// </summary>
	private Coroutine waitFotSkip;

	private void SetParent(Transform obj, Transform buttonHint)
	{
		// Passing true keeps the hint's world position during reparenting. The anchor offset is
		// then zeroed to centre it on the new parent, rotation is reset, and scale is fixed at 5
		// whatever the parent's scale.
		buttonHint.transform.SetParent(obj.transform, true);
		(buttonHint as RectTransform).anchoredPosition = Vector2.zero;
		buttonHint.localRotation = Quaternion.identity;
		buttonHint.localScale = new Vector3(5, 5, 5);
	}
}
