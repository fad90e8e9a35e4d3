// Stand-in for DOTween (Demigiant tweening library): the DO... shortcuts for Unity UI (CanvasGroup, Graphic, Text,
// Slider, LayoutElement).
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions46
    {
        public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration)
        {
            TweenerCore<float, float, FloatOptions> t = DOTween.ApplyTo(() => target.alpha, x => target.alpha = x, endValue, duration, new FloatPlugin());
            t.target = target;
            return t;
        }

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Graphic target, Color endValue, float duration)
        {
            TweenerCore<Color, Color, ColorOptions> t = DOTween.ApplyTo(() => target.color, x => target.color = x, endValue, duration, new ColorPlugin());
            t.target = target;
            return t;
        }

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Graphic target, float endValue, float duration)
        {
            TweenerCore<Color, Color, ColorOptions> t = DOTween.ApplyTo(() => target.color, x => target.color = x, new Color(0f, 0f, 0f, endValue), duration, new ColorPlugin());
            t.plugOptions.alphaOnly = true;
            t.target = target;
            return t;
        }

        public static TweenerCore<string, string, StringOptions> DOText(this Text target, string endValue, float duration, bool richTextEnabled = true, ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
        {
            // scrambleChars is ignored in this stub. DOTween uses it as the set of characters to
            // scramble with when scrambleMode is Custom.
            TweenerCore<string, string, StringOptions> t = DOTween.ApplyTo(() => target.text, x => target.text = x, endValue, duration, new StringPlugin());
            t.plugOptions.richTextEnabled = richTextEnabled;
            t.plugOptions.scrambleMode = scrambleMode;
            t.target = target;
            return t;
        }

        public static TweenerCore<float, float, FloatOptions> DOValue(this Slider target, float endValue, float duration, bool snapping = false)
        {
            TweenerCore<float, float, FloatOptions> t = DOTween.ApplyTo(() => target.value, x => target.value = x, endValue, duration, new FloatPlugin());
            t.plugOptions.snapping = snapping;
            t.target = target;
            return t;
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOPreferredSize(this LayoutElement target, Vector2 endValue, float duration, bool snapping = false)
        {
            TweenerCore<Vector2, Vector2, VectorOptions> t = DOTween.ApplyTo(() => new Vector2(target.preferredWidth, target.preferredHeight), x =>
            {
                target.preferredWidth = x.x;
                target.preferredHeight = x.y;
            }, endValue, duration, new Vector2Plugin());
            t.plugOptions.snapping = snapping;
            t.target = target;
            return t;
        }
    }
}
