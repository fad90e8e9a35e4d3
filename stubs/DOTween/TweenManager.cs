// Stand-in for DOTween (Demigiant tweening library): the tween manager. Tweens are advanced once a frame by a hidden
// MonoBehaviour on a DontDestroyOnLoad GameObject made on first use, with Time.deltaTime (or unscaledDeltaTime for
// independent-update tweens).
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    public class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            TweenManager.Update(UpdateType.Normal, Time.deltaTime, Time.unscaledDeltaTime);
        }

        private void LateUpdate()
        {
            TweenManager.Update(UpdateType.Late, Time.deltaTime, Time.unscaledDeltaTime);
        }

        private void FixedUpdate()
        {
            TweenManager.Update(UpdateType.Fixed, Time.fixedDeltaTime, Time.fixedDeltaTime);
        }
    }

    internal static class TweenManager
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static DOTweenComponent component;

        internal static void Add(Tween t)
        {
            tweens.Add(t);
            EnsureRunning();
        }

        internal static void EnsureRunning()
        {
            if (component == null)
            {
                GameObject go = new GameObject("[DOTween]");
                component = go.AddComponent<DOTweenComponent>();
                Object.DontDestroyOnLoad(go);
            }
        }

        /// <summary>Top-level tweens still alive, oldest first.</summary>
        internal static List<Tween> Alive()
        {
            List<Tween> list = new List<Tween>();
            foreach (Tween t in tweens)
            {
                if (t.active && !t.isSequenced)
                {
                    list.Add(t);
                }
            }
            return list;
        }

        internal static void Update(UpdateType type, float deltaTime, float unscaledDeltaTime)
        {
            Tween[] snapshot = tweens.ToArray();
            foreach (Tween t in snapshot)
            {
                if (!t.active || t.isSequenced || !t.isPlaying || t.updateType != type)
                {
                    continue;
                }
                // The step is scaled only by the global DOTween.timeScale, unlike DOTween, which
                // also multiplies by each tween's own timeScale.
                float dt = (t.isIndependentUpdate ? unscaledDeltaTime : deltaTime) * DOTween.timeScale;
                t.Advance(dt);
            }
            tweens.RemoveAll(x => !x.active || x.isSequenced);
        }

        internal static int Count
        {
            get { return Alive().Count; }
        }
    }
}
