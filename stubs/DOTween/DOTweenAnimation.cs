// Stand-in for DOTween Pro (Demigiant tweening library): the DOTweenAnimation component, which builds one tween from
// its fields (set in the Unity inspector; here in a view file) in Awake and plays, rewinds or restarts it on request.
// Its events (onStart, onStepComplete, onComplete, ...) are wired only when the matching hasOn.. field is true, and
// are null otherwise, as in DOTween Pro. Built types: Move, LocalMove, Rotate, LocalRotate, Scale, ShakePosition,
// ShakeRotation, Color, Fade, Text, FillAmount, UIWidthHeight.
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DG.Tweening.Core
{
    public enum DOTweenAnimationType
    {
        None,
        Move,
        LocalMove,
        Rotate,
        LocalRotate,
        Scale,
        Color,
        Fade,
        Text,
        PunchPosition,
        PunchRotation,
        PunchScale,
        ShakePosition,
        ShakeRotation,
        ShakeScale,
        CameraAspect,
        CameraBackgroundColor,
        CameraFieldOfView,
        CameraOrthoSize,
        CameraPixelRect,
        CameraRect,
        UIWidthHeight,
        FillAmount
    }
}

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public float delay;
        public float duration = 1f;
        public Ease easeType = Ease.OutQuad;
        public LoopType loopType = LoopType.Restart;
        public int loops = 1;
        public string id = "";
        public bool isRelative;
        public bool isFrom;
        public bool isIndependentUpdate;
        public bool autoKill = true;
        public bool autoPlay = true;
        public bool isActive = true;
        public bool isValid = true;
        public Component target;
        public DOTweenAnimationType animationType;
        public bool useTargetAsV3;
        public float endValueFloat;
        public Vector3 endValueV3;
        public Vector2 endValueV2;
        public Color endValueColor = new Color(1f, 1f, 1f, 1f);
        public string endValueString = "";
        public Transform endValueTransform;
        public bool optionalBool0;
        public float optionalFloat0;
        public int optionalInt0;
        public RotateMode optionalRotationMode = RotateMode.Fast;
        public ScrambleMode optionalScrambleMode = ScrambleMode.None;
        public string optionalString;

        public bool hasOnStart;
        public bool hasOnPlay;
        public bool hasOnUpdate;
        public bool hasOnStepComplete;
        public bool hasOnComplete;
        public bool hasOnTweenCreated;
        public bool hasOnRewind;
        public UnityEvent onStart = new UnityEvent();
        public UnityEvent onPlay = new UnityEvent();
        public UnityEvent onUpdate = new UnityEvent();
        public UnityEvent onStepComplete = new UnityEvent();
        public UnityEvent onComplete = new UnityEvent();
        public UnityEvent onTweenCreated = new UnityEvent();
        public UnityEvent onRewind = new UnityEvent();

        /// <summary>The tween this component built (null until built or after DOKill).</summary>
        public Tween tween;

        private bool tweenCreated;

        // As DOTween Pro: the tween is made in Awake, or in Start for a Move to a target transform (placed by then).
        private void Awake()
        {
            if (!isActive || !isValid)
            {
                return;
            }
            if (animationType != DOTweenAnimationType.Move || !useTargetAsV3)
            {
                CreateTween();
                tweenCreated = true;
            }
        }

        private void Start()
        {
            if (tweenCreated || !isActive || !isValid)
            {
                return;
            }
            CreateTween();
            tweenCreated = true;
        }

        private void OnDestroy()
        {
            if (tween != null && tween.active)
            {
                tween.Kill();
            }
            tween = null;
        }

        /// <summary>Builds the tween from the fields (killing one built before).</summary>
        public void CreateTween()
        {
            if (tween != null && tween.active)
            {
                tween.Kill();
            }
            tween = null;
            Tween t = Build();
            if (t == null)
            {
                Debug.LogWarning("DOTweenAnimation on " + name + ": no tween for " + animationType + " here");
                return;
            }
            t.SetTarget(gameObject).SetDelay(delay).SetLoops(loops, loopType).SetAutoKill(autoKill)
                .OnKill(() => { if (ReferenceEquals(tween, t)) tween = null; });
            t.SetEase(easeType);
            if (!string.IsNullOrEmpty(id))
            {
                t.SetId(id);
            }
            t.SetUpdate(isIndependentUpdate);
            if (isFrom && t is Tweener)
            {
                ((Tweener)t).From(isRelative);
            }
            else
            {
                t.SetRelative(isRelative);
            }
            // As DOTween Pro: an event is wired only when its hasOn.. box is ticked; an unticked one is dropped (null).
            if (hasOnStart) { if (onStart != null) t.OnStart(onStart.Invoke); } else onStart = null;
            if (hasOnPlay) { if (onPlay != null) t.OnPlay(onPlay.Invoke); } else onPlay = null;
            if (hasOnUpdate) { if (onUpdate != null) t.OnUpdate(onUpdate.Invoke); } else onUpdate = null;
            if (hasOnStepComplete) { if (onStepComplete != null) t.OnStepComplete(onStepComplete.Invoke); } else onStepComplete = null;
            if (hasOnComplete) { if (onComplete != null) t.OnComplete(onComplete.Invoke); } else onComplete = null;
            if (hasOnRewind) { if (onRewind != null) t.OnRewind(onRewind.Invoke); } else onRewind = null;
            if (!autoPlay)
            {
                t.Pause();
            }
            tween = t;
            if (hasOnTweenCreated && onTweenCreated != null)
            {
                onTweenCreated.Invoke();
            }
        }

        private Tween Build()
        {
            Transform tr = target != null ? target.transform : transform;
            switch (animationType)
            {
                case DOTweenAnimationType.Move:
                    return tr.DOMove(useTargetAsV3 && endValueTransform != null ? endValueTransform.position : endValueV3, duration, optionalBool0);
                case DOTweenAnimationType.LocalMove:
                    return tr.DOLocalMove(endValueV3, duration, optionalBool0);
                case DOTweenAnimationType.Rotate:
                    return tr.DORotate(endValueV3, duration, optionalRotationMode);
                case DOTweenAnimationType.LocalRotate:
                    return tr.DOLocalRotate(endValueV3, duration, optionalRotationMode);
                case DOTweenAnimationType.Scale:
                    return optionalBool0 ? tr.DOScale(endValueFloat, duration) : tr.DOScale(endValueV3, duration);
                case DOTweenAnimationType.ShakePosition:
                    return tr.DOShakePosition(duration, endValueV3, optionalInt0 > 0 ? optionalInt0 : 10, optionalFloat0, optionalBool0);
                case DOTweenAnimationType.ShakeRotation:
                    return tr.DOShakeRotation(duration, endValueV3, optionalInt0 > 0 ? optionalInt0 : 10, optionalFloat0);
                case DOTweenAnimationType.Color:
                    {
                        Graphic g = GetTarget<Graphic>();
                        if (g != null)
                        {
                            return g.DOColor(endValueColor, duration);
                        }
                        Renderer r = GetTarget<Renderer>();
                        return r != null && r.material != null ? r.material.DOColor(endValueColor, duration) : null;
                    }
                case DOTweenAnimationType.Fade:
                    {
                        CanvasGroup cg = GetTarget<CanvasGroup>();
                        if (cg != null)
                        {
                            return cg.DOFade(endValueFloat, duration);
                        }
                        Graphic g = GetTarget<Graphic>();
                        if (g != null)
                        {
                            return g.DOFade(endValueFloat, duration);
                        }
                        Renderer r = GetTarget<Renderer>();
                        return r != null && r.material != null ? r.material.DOFade(endValueFloat, duration) : null;
                    }
                case DOTweenAnimationType.Text:
                    {
                        Text text = GetTarget<Text>();
                        return text != null ? text.DOText(endValueString, duration, optionalBool0, optionalScrambleMode, optionalString) : null;
                    }
                case DOTweenAnimationType.FillAmount:
                    {
                        Image image = GetTarget<Image>();
                        if (image == null)
                        {
                            return null;
                        }
                        Tweener t = DOTween.To(() => image.fillAmount, x => image.fillAmount = x, endValueFloat, duration);
                        t.target = image;
                        return t;
                    }
                case DOTweenAnimationType.UIWidthHeight:
                    {
                        RectTransform rt = tr as RectTransform;
                        if (rt == null)
                        {
                            return null;
                        }
                        Tweener t = DOTween.To(() => rt.sizeDelta, x => rt.sizeDelta = x, optionalBool0 ? new Vector2(endValueFloat, endValueFloat) : endValueV2, duration);
                        t.target = rt;
                        return t;
                    }
                // Every other type, including the Punch types, ShakeScale and the Camera types,
                // gets no tween here, and CreateTween then only logs a warning; DOTween Pro builds
                // tweens for these types.
                default:
                    return null;
            }
        }

        private T GetTarget<T>() where T : Component
        {
            T found = target as T;
            if (found != null)
            {
                return found;
            }
            return GetComponent<T>();
        }

        public void DOPlay()
        {
            DOTween.Play(gameObject);
        }

        public void DOPlayBackwards()
        {
            DOTween.PlayBackwards(gameObject);
        }

        public void DOPlayForward()
        {
            DOTween.PlayForward(gameObject);
        }

        public void DOPause()
        {
            DOTween.Pause(gameObject);
        }

        public void DOTogglePause()
        {
            DOTween.TogglePause(gameObject);
        }

        public void DORewind()
        {
            foreach (DOTweenAnimation anim in gameObject.GetComponents<DOTweenAnimation>())
            {
                if (anim.tween != null && anim.tween.IsInitialized())
                {
                    anim.tween.Rewind();
                }
            }
        }

        public void DORestart()
        {
            DORestart(false);
        }

        /// <summary>
        /// fromHere is ignored and the tween always restarts as usual; in DOTween Pro, fromHere set
        /// to true makes a relative tween restart from the target's current value.
        /// </summary>
        public void DORestart(bool fromHere)
        {
            if (tween == null)
            {
                return;
            }
            DOTween.Restart(gameObject);
        }

        public void DOComplete()
        {
            DOTween.Complete(gameObject);
        }

        public void DOKill()
        {
            DOTween.Kill(gameObject);
            tween = null;
        }
    }
}
