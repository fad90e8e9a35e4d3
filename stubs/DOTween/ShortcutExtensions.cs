// Stand-in for DOTween (Demigiant tweening library): the DO... shortcut extension methods on Transform and Material.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        private static TweenerCore<Vector3, Vector3, VectorOptions> V3(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration, AxisConstraint axis = AxisConstraint.None, bool snapping = false)
        {
            TweenerCore<Vector3, Vector3, VectorOptions> t = DOTween.ApplyTo(getter, setter, endValue, duration, new Vector3Plugin());
            t.plugOptions.axisConstraint = axis;
            t.plugOptions.snapping = snapping;
            t.target = target;
            return t;
        }

        // Position.
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return V3(target, () => target.position, x => target.position = x, endValue, duration, AxisConstraint.None, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return V3(target, () => target.position, x => target.position = x, new Vector3(endValue, 0f, 0f), duration, AxisConstraint.X, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return V3(target, () => target.position, x => target.position = x, new Vector3(0f, endValue, 0f), duration, AxisConstraint.Y, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return V3(target, () => target.position, x => target.position = x, new Vector3(0f, 0f, endValue), duration, AxisConstraint.Z, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return V3(target, () => target.localPosition, x => target.localPosition = x, endValue, duration, AxisConstraint.None, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return V3(target, () => target.localPosition, x => target.localPosition = x, new Vector3(endValue, 0f, 0f), duration, AxisConstraint.X, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return V3(target, () => target.localPosition, x => target.localPosition = x, new Vector3(0f, endValue, 0f), duration, AxisConstraint.Y, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return V3(target, () => target.localPosition, x => target.localPosition = x, new Vector3(0f, 0f, endValue), duration, AxisConstraint.Z, snapping);
        }

        // Scale.
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return V3(target, () => target.localScale, x => target.localScale = x, endValue, duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
        {
            return V3(target, () => target.localScale, x => target.localScale = x, new Vector3(endValue, endValue, endValue), duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleX(this Transform target, float endValue, float duration)
        {
            return V3(target, () => target.localScale, x => target.localScale = x, new Vector3(endValue, 0f, 0f), duration, AxisConstraint.X);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleY(this Transform target, float endValue, float duration)
        {
            return V3(target, () => target.localScale, x => target.localScale = x, new Vector3(0f, endValue, 0f), duration, AxisConstraint.Y);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleZ(this Transform target, float endValue, float duration)
        {
            return V3(target, () => target.localScale, x => target.localScale = x, new Vector3(0f, 0f, endValue), duration, AxisConstraint.Z);
        }

        // Rotation.
        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            TweenerCore<Quaternion, Vector3, QuaternionOptions> t = DOTween.ApplyTo(() => target.rotation, x => target.rotation = x, endValue, duration, new QuaternionPlugin());
            t.plugOptions.rotateMode = mode;
            t.target = target;
            return t;
        }

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            TweenerCore<Quaternion, Vector3, QuaternionOptions> t = DOTween.ApplyTo(() => target.localRotation, x => target.localRotation = x, endValue, duration, new QuaternionPlugin());
            t.plugOptions.rotateMode = mode;
            t.target = target;
            return t;
        }

        // Path.
        public static TweenerCore<Vector3, Path, PathOptions> DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            // gizmoColor is ignored in this stub. In DOTween it colors the path drawn as a gizmo
            // in the editor while the tween runs.
            if (resolution < 1)
            {
                resolution = 1;
            }
            TweenerCore<Vector3, Path, PathOptions> t = DOTween.ApplyTo(() => target.position, x => target.position = x, new Path(pathType, path, resolution), duration, new PathPlugin());
            t.plugOptions.mode = pathMode;
            t.plugOptions.target = target;
            t.target = target;
            return t;
        }

        public static TweenerCore<Vector3, Path, PathOptions> DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            // gizmoColor is ignored here as well. DOTween uses it to color the path gizmo.
            if (resolution < 1)
            {
                resolution = 1;
            }
            TweenerCore<Vector3, Path, PathOptions> t = DOTween.ApplyTo(() => target.localPosition, x => target.localPosition = x, new Path(pathType, path, resolution), duration, new PathPlugin());
            t.plugOptions.mode = pathMode;
            t.plugOptions.useLocalPosition = true;
            t.target = target;
            return t;
        }

        // Shakes.
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            // The snapping argument is ignored in this stub. DOTween passes it on to the shake,
            // which rounds the shaken position to whole values.
            return Shake(target, () => target.localPosition, x => target.localPosition = x, duration, new Vector3(strength, strength, strength), false, vibrato, randomness, fadeOut);
        }

        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            // As in the overload above, snapping is not used here. DOTween applies it to the
            // shake.
            return Shake(target, () => target.localPosition, x => target.localPosition = x, duration, strength, true, vibrato, randomness, fadeOut);
        }

        public static Tweener DOShakeRotation(this Transform target, float duration, float strength = 90f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            return Shake(target, () => target.localEulerAngles, x => target.localRotation = Quaternion.Euler(x), duration, new Vector3(strength, strength, strength), false, vibrato, randomness, fadeOut);
        }

        public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            return Shake(target, () => target.localEulerAngles, x => target.localRotation = Quaternion.Euler(x), duration, strength, true, vibrato, randomness, fadeOut);
        }

        /// <summary>
        /// Shake directions and turns are drawn from this System.Random. So
        /// UnityEngine.Random.InitState does not make a shake repeat. DOTween draws its shake
        /// values from UnityEngine.Random.
        /// </summary>
        private static readonly System.Random shakeRandom = new System.Random();

        private static float Rand(float min, float max)
        {
            return min + (float)shakeRandom.NextDouble() * (max - min);
        }

        // Offsets that swing back and forth (the next roughly opposite the last, turned by up to randomness
        // degrees), shrinking to none when fadeOut, the last one always back at the start.
        private static Tweener Shake(Transform target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, float duration, Vector3 strength, bool perAxis, int vibrato, float randomness, bool fadeOut)
        {
            int count = Math.Max(2, (int)(vibrato * duration));
            Vector3[] offsets = new Vector3[count];
            float[] durations = new float[count];
            Vector3 dir;
            if (perAxis)
            {
                dir = new Vector3(shakeRandom.Next(2) == 0 ? 1f : -1f, shakeRandom.Next(2) == 0 ? 1f : -1f, shakeRandom.Next(2) == 0 ? 1f : -1f);
            }
            else
            {
                dir = new Vector3(Rand(-1f, 1f), Rand(-1f, 1f), Rand(-1f, 1f));
                if (dir.sqrMagnitude < 1e-6f)
                {
                    dir = Vector3.up;
                }
                dir = dir.normalized;
            }
            randomness = Math.Max(0f, Math.Min(180f, randomness));
            for (int i = 0; i < count; i++)
            {
                durations[i] = 1f;
                if (i == count - 1)
                {
                    offsets[i] = Vector3.zero;
                    break;
                }
                if (i > 0)
                {
                    dir = -dir;
                    if (randomness > 0f)
                    {
                        Vector3 axis = new Vector3(Rand(-1f, 1f), Rand(-1f, 1f), Rand(-1f, 1f));
                        if (axis.sqrMagnitude > 1e-6f)
                        {
                            dir = Quaternion.AngleAxis(Rand(-randomness, randomness), axis.normalized) * dir;
                        }
                    }
                }
                float decay = fadeOut ? 1f - (float)i / (count - 1) : 1f;
                offsets[i] = new Vector3(dir.x * strength.x, dir.y * strength.y, dir.z * strength.z) * decay;
            }
            TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> t = DOTween.ApplyTo(getter, setter, offsets, duration, new Vector3ArrayPlugin());
            t.plugOptions.durations = durations;
            t.isRelative = true;
            t.easeType = Ease.Linear;
            t.target = target;
            return t;
        }

        // Material.
        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Material target, Color endValue, float duration)
        {
            TweenerCore<Color, Color, ColorOptions> t = DOTween.ApplyTo(() => target.color, x => target.color = x, endValue, duration, new ColorPlugin());
            t.target = target;
            return t;
        }

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Material target, Color endValue, string property, float duration)
        {
            // This stub does not check the property name. DOTween first checks
            // Material.HasProperty, and for a missing property it logs a warning and returns null
            // instead of a tween.
            TweenerCore<Color, Color, ColorOptions> t = DOTween.ApplyTo(() => target.GetColor(property), x => target.SetColor(property, x), endValue, duration, new ColorPlugin());
            t.target = target;
            return t;
        }

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Material target, float endValue, float duration)
        {
            TweenerCore<Color, Color, ColorOptions> t = DOTween.ApplyTo(() => target.color, x => target.color = x, new Color(0f, 0f, 0f, endValue), duration, new ColorPlugin());
            t.plugOptions.alphaOnly = true;
            t.target = target;
            return t;
        }

        public static TweenerCore<float, float, FloatOptions> DOFloat(this Material target, float endValue, string property, float duration)
        {
            // As with the named DOColor, there is no HasProperty check. DOTween returns null and
            // logs a warning when the material lacks the property.
            TweenerCore<float, float, FloatOptions> t = DOTween.ApplyTo(() => target.GetFloat(property), x => target.SetFloat(property, x), endValue, duration, new FloatPlugin());
            t.target = target;
            return t;
        }

        // Control of the tweens that have this component as target.
        public static int DORestart(this Component target, bool includeDelay = true)
        {
            return DOTween.Restart(target, includeDelay);
        }
    }
}
