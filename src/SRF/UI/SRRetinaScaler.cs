/*
 * Increases the CanvasScaler's pixel scale on high-density screens, checking only once, at Start.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SRF.UI
{
    using SRF;

    /// <summary>
    /// ues to fit fitlen canvasscaler in retains screen
    /// </summary>
    [AddComponentMenu("SRF/UI/Retina Scaler")]
    [RequireComponent(typeof(CanvasScaler))]
    public class SRRetinaScaler : SRMonoBehaviour
    {
        /// <summary>
        /// When set, pixel-perfect rendering is also turned off on the Canvas while retina scaling
        /// applies.
        /// </summary>
        [SerializeField]
        private bool _disablePixelPerfect;

        [SerializeField]
        private float _retinaScale = 2f;

        [SerializeField]
        private int _thresholdDpi = 250;


        public int ThresholdDpi
        {
            get { return _thresholdDpi; }
        }


        public float RetinaScale
        {
            get { return _retinaScale; }
        }


        private void Start()
        {
            System.Single num = Screen.dpi;
            // A dpi of zero or less means the density is unknown, so the scaler is left untouched.
            if (num <= 0f)
            {
                return;
            }
            // The comparison is strict, so a screen at exactly 250 dpi is left alone, while 326
            // dpi switches to constant pixel size with scale factor 2.
            if (num > ThresholdDpi)
            {
                CanvasScaler component = base.GetComponent<CanvasScaler>();
                component.uiScaleMode = CanvasScaler.ScaleMode.ConstantPixelSize;
                component.scaleFactor = RetinaScale;
                if (_disablePixelPerfect)
                {
                    base.GetComponent<Canvas>().pixelPerfect = false;
                }
            }
        }
    }
}
