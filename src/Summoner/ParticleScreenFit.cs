/*
 * Scales the transform of a particle system so UI particle effects follow screen shape changes
 * relative to the CanvasScaler's reference resolution. Start calls Init, which records the screen
 * size, finds a CanvasScaler in the scene if none is assigned, and wraps this object's
 * ParticleSystem transform with a base scale of one. Update reruns the calculation only when
 * Screen.width or Screen.height differs from the recorded values. The mode flags choose whether
 * the ratio is taken against width or height, and whether one axis or both are scaled.
 */
using UnityEngine;

namespace Summoner
{
    /// <summary>
    /// UI粒子特效适配缩放
    /// </summary>
    [AddComponentMenu("Apple/UI/Particle Fit Screen")]
    public class ParticleScreenFit : MonoBehaviour
    {
        /// <summary>
        /// Exposed through the Canvas property; Init fills it from the found scaler's GameObject
        /// only when the scaler itself had to be searched for.
        /// </summary>
        [SerializeField]
        private Canvas _canvas;                                                 
        [SerializeField]
        private UnityEngine.UI.CanvasScaler _scaler;                             
        /// <summary>
        /// Last seen screen size, compared in Update to detect a resize.
        /// </summary>
        [SerializeField]
        private int _curWidth;

        [SerializeField]
        private int _curHeight;

        /// <summary>
        /// When AutoFit is on, this is overwritten on every recalculation, so a value set here or
        /// through BaseOnHeight only lasts until then.
        /// </summary>
        [SerializeField]
        private bool _baseOnHeight = true;                                      
        [SerializeField]
        private bool _autoFit;                                                 

        /// <summary>
        /// True scales just one axis (x when fitting by height, y when fitting by width); false
        /// scales x and y together.
        /// </summary>
        [SerializeField]
        private bool _isCompress = true;       
        /// <summary>
        /// Not serialized, so it exists only after Init; recalculation always multiplies from
        /// oriScale, which means repeated resizes never compound.
        /// </summary>
        private ParticleScaleInfo _scaleInfo;

        public void Init()
        {
            _curWidth = Screen.width;
            _curHeight = Screen.height;
            if (_scaler == null)
            {
                _scaler = GameObject.FindObjectOfType<UnityEngine.UI.CanvasScaler>();
                if (_scaler != null)
                {
                    _canvas = _scaler.GetComponent<Canvas>();
                }
            }
			var paritcle = GetComponent<ParticleSystem>();
			this._scaleInfo = new ParticleScaleInfo {
				transform = paritcle.transform,
				oriScale = Vector3.one
			};
            RecaculateSize();
        }

        private void RecaculateSize()
        {
            if (this._scaleInfo.transform != null)
            {
                // physicalRatio is the width the reference aspect would have at the current
                // height, and ratioHeight the height it would have at the current width. With a
                // reference of 1920x1080 on a 2400x1080 screen, physicalRatio = 1920*1080/1080 =
                // 1920.
                var physicalRatio = this._scaler.referenceResolution.x * Screen.height / this._scaler.referenceResolution.y;
                var ratioHeight = this._scaler.referenceResolution.y * Screen.width / this._scaler.referenceResolution.x;
                if (_autoFit)
                {
                    var ratioWidth = (float)Screen.width / Screen.height;
                    // Wider-than-reference screens fit by width, narrower or equal ones by height;
                    // e.g. 2400/1080 ≈ 2.22 against 1920/1080 ≈ 1.78 turns BaseOnHeight off.
                    _baseOnHeight = ratioWidth <= this._scaler.referenceResolution.x / this._scaler.referenceResolution.y;
                }

                if (_baseOnHeight)
                {
                    if (_isCompress)
                    {
                        this._scaleInfo.transform.localScale = new Vector3(
                            this._scaleInfo.oriScale.x * (Screen.width / physicalRatio),
                            this._scaleInfo.oriScale.y,
                            this._scaleInfo.oriScale.z
                        );
                    }
                    else
                    {
                        // Uniform scale by the same ratio. In the example above, 2400 / 1920 = 1.25.
                        this._scaleInfo.transform.localScale = new Vector3(
                            this._scaleInfo.oriScale.x * (Screen.width / physicalRatio),
                            this._scaleInfo.oriScale.y * (Screen.width / physicalRatio),
                            this._scaleInfo.oriScale.z
                        );
                    }
                }
                else
                {
                    // With a reference of 1920x1080 on a 1920x1440 screen, ratioHeight =
                    // 1080*1920/1920 = 1080, so y is multiplied by 1440/1080 ≈ 1.33.
                    if (_isCompress)
                    {
                        this._scaleInfo.transform.localScale = new Vector3(
                            this._scaleInfo.oriScale.x,
                            this._scaleInfo.oriScale.y * (Screen.height / ratioHeight),
                            this._scaleInfo.oriScale.z
                        );
                    }
                    else
                    {
                        // Uniform scale by the screen height against the reference-aspect height.
                        this._scaleInfo.transform.localScale = new Vector3(
                            this._scaleInfo.oriScale.x * (Screen.height / ratioHeight),
                            this._scaleInfo.oriScale.y * (Screen.height / ratioHeight),
                            this._scaleInfo.oriScale.z
                        );
                    }
                }
            }
        }

        #region Public Properties
        /// <summary>
        /// 适配的Canvas
        /// </summary>
        public Canvas Canvas
        {
            get { return _canvas; }
            set { _canvas = value; }
        }

        /// <summary>
        /// CanvasScaler组件
        /// </summary>
        public UnityEngine.UI.CanvasScaler CanvasScaler
        {
            get { return _scaler; }
            set { _scaler = value; }
        }

        /// <summary>
        /// 当前屏幕宽
        /// </summary>
        public int CurWidth { get { return _curWidth; } }

        /// <summary>
        /// 当前屏幕高
        /// </summary>
        public int CurHeight { get { return _curHeight; } }

        /// <summary>
        /// 基于高度适配
        /// </summary>
        public bool BaseOnHeight
        {
            get { return _baseOnHeight; }
            // Changing this does not rescale immediately; the new value takes effect at the next
            // screen size change.
            set { _baseOnHeight = value; }
        }

        /// <summary>
        /// 自动适配
        /// </summary>
        public bool AutoFit
        {
            get { return _autoFit; }
            // While true, the fit direction is decided by aspect ratio and any BaseOnHeight value
            // is replaced.
            set { _autoFit = value; }
        }

        /// <summary>
        /// 拉伸压缩
        /// </summary>
        public bool IsCompress
        {
            get { return _isCompress; }
            set { _isCompress = value; }
        }
        #endregion
        void Start()
        {
            Init();
        }

        /// <summary>
        /// Polling the screen size each frame is what triggers a rescale after a resolution or
        /// orientation change.
        /// </summary>
        void Update()
        {
            if (_curWidth != Screen.width || _curHeight != Screen.height)
            {
                _curWidth = Screen.width;
                _curHeight = Screen.height;
                RecaculateSize();
            }
        }
    }

    /// <summary>
    /// Pairs the scaled transform with the scale that every recalculation multiplies from.
    /// </summary>
    [System.Serializable]
    public class ParticleScaleInfo
    {
        public Transform transform;
        public Vector3 oriScale;
    }
}
