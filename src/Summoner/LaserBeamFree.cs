/*
 * Draws a beam between two transforms through a LineRendererUtil, splitting it into about one
 * vertex per world unit plus the two ends. RecaculateLaser rebuilds the straight control points
 * when Init runs, when the laser type changes, or when Update sees either end move. Update then
 * writes the interior vertices each frame. In Shakewave mode each interior vertex is pushed
 * randomly along and across the beam and re-randomised at a rate set by FrequenceCurve and
 * MaxShakeCount. In Straight mode the interior vertices sit on the line. With ExecuteInEditMode
 * this also runs in the editor.
 */
using System;
using UnityEngine;



namespace Summoner
{
    /// <summary>
    /// Laser beam free.
    /// </summary>
    [AddComponentMenu("Apple/Laser/Laser Beam Free")]
    [ExecuteInEditMode]
    [RequireComponent(typeof(LineRendererUtil))]
    public class LaserBeamFree : MonoBehaviour
     {
        #region Public Fields
        public Transform StartTrans;
        public Transform TargetTrans;
       
        /// <summary>
        /// Largest random shift of a shaking vertex along the beam, in world units; the sideways
        /// shift comes from NoiseCurve instead.
        /// </summary>
        public float Noise = 0.3f;
        /// <summary>
        /// Re-randomisations per second for a vertex when FrequenceCurve gives 1; for example, 10
        /// times a curve value of 0.5 gives about 5 per second.
        /// </summary>
        public int MaxShakeCount = 10;

        /// <summary>
        /// Both curves are sampled at i / vertex count, so with n vertices t runs from 1/n to
        /// (n-2)/n and never reaches the keys at 0 or 1.
        /// </summary>
        public AnimationCurve NoiseCurve;
        public AnimationCurve FrequenceCurve;

        #endregion

        #region Public Properties

        public LaserType LaserType
        {
            get { return _laserType; }
            set
            {
                // Rebuilds only on a real change; StartTrans and TargetTrans must already be set,
                // since the rebuild reads their positions.
                if(_laserType != value)
                {
                    _laserType = value;
                    RecaculateLaser();
                }
            }
        }
        public Material Material
        {
            get { return _material; }
            set 
            { 
                _material = value;
                LinieRenderer.Material = value;
            }
        }

        public Gradient Gradient
        {
            get
            {
                return LinieRenderer.Gradient;
            }
            set
            {
                LinieRenderer.Gradient = value;
            }
        }

        public AnimationCurve WidthCurve
        {
            get
            {
                return LinieRenderer.WidthCurve;
            }
            set
            {
                LinieRenderer.WidthCurve = value;
            }
        }

        /// <summary>
        /// Finds the LineRendererUtil on first use and adds one if none is found, so callers do not
        /// have to wire it up.
        /// </summary>
        public LineRendererUtil LinieRenderer
        {
            get 
            {
                if(_lineRenderer == null)
                {
                    _lineRenderer = GetComponent<LineRendererUtil>();
                }
                if(_lineRenderer == null)
                {
                    _lineRenderer = gameObject.AddComponent<LineRendererUtil>();
                }
                return _lineRenderer; 
            }
           
        }
        #endregion

        #region Private Fields
        [SerializeField]
        private LineRendererUtil _lineRenderer;
        [SerializeField]
        private LaserType _laserType;
        [SerializeField]
        private Material _material;

        /// <summary>
        /// Vertex count including both ends; set only by RecaculateLaser.
        /// </summary>
        private int _splitCount;

        private Vector3 _offset = Vector3.zero;
        /// <summary>
        /// When true, the next Shakewave pass gives every interior vertex a fresh offset at once
        /// instead of waiting for each timer.
        /// </summary>
        private bool _first = true;

       


        /// <summary>
        /// Last seen end positions; Update compares against them so it rebuilds only after an end
        /// has moved.
        /// </summary>
        private Vector3 _lastStartPos;
        private Vector3 _lastTargetPos;

        /// <summary>
        /// Undisplaced points on the straight line, with index 0 at the start and the last index at
        /// the target; each TimeTill counts toward that point's next re-randomisation.
        /// </summary>
        private ControlPoint[] _positions;
      

       
        #endregion
        #region Public Methods
		/// <summary>
		/// Init the specified startTrans and targetTrans.
		/// </summary>
		/// <param name="startTrans">Start trans.</param>
		/// <param name="targetTrans">Target trans.</param>
        public void Init(Transform startTrans, Transform targetTrans)
        {
            StartTrans = startTrans;
            TargetTrans = targetTrans;
            _lastStartPos = StartTrans.position;
            _lastTargetPos = TargetTrans.position;
            RecaculateLaser();
        }
		/// <summary>
		/// Recaculates the laser.
		/// </summary>
        public void RecaculateLaser()
        {
            // One vertex per rounded world unit, plus two. A distance of 3.2 rounds to 3, giving 5
            // vertices: the ends at indices 0 and 4, and interior points 1, 2 and 3 units from the
            // start.
            _splitCount = (int)Mathf.Round(Vector3.Distance(StartTrans.position, TargetTrans.position)) + 2;
            // A new array on each call, so every TimeTill starts over at 0.
            _positions = new ControlPoint[_splitCount];
            LinieRenderer.SetVertexCount(_splitCount);

            Vector3 direction = (TargetTrans.position - StartTrans.position).normalized;
            _positions[0].Position = StartTrans.position;
            _positions[_positions.Length - 1].Position = TargetTrans.position;
            for (int i = 1; i < _positions.Length - 1; i++)
            {
                _positions[i].Position = _positions[0].Position + direction * i;
                _positions[i].TimeTill = 0;
            }

            // Only the two ends are written here; Update sets the interior vertices.
            LinieRenderer.SetPosition(0, _positions[0].Position);
            LinieRenderer.SetPosition(_positions.Length - 1, _positions[_positions.Length - 1].Position);
        }
        #endregion

        #region Unity Methods

        private void Start()
        {
            // Falls back to this object's transform so the beam starts where the component sits.
            if (StartTrans == null)
            {
                StartTrans = transform;
            }
            //Noise
            if (NoiseCurve == null)
            {
                NoiseCurve = new AnimationCurve(new Keyframe(0, 0.5f), new Keyframe(1f, 0.5f));
            }

            if (FrequenceCurve == null)
            {
                FrequenceCurve = new AnimationCurve(new Keyframe(0, 0.5f), new Keyframe(1f, 0.5f));
            }
            // Pushes the serialized material to the renderer, because a value restored by
            // serialization never passes through the Material setter.
            if(Material != null)
            {
                LinieRenderer.Material = Material;
            }
            if (StartTrans != null && TargetTrans != null)
            {
                Init(StartTrans, TargetTrans);
            }
		
        }

        private void Update()
        {
            if(StartTrans == null || TargetTrans == null)
            {
                return;
            }
            // Each moved end triggers a rebuild and sets _first, so all new interior vertices get
            // offsets in the same frame. If both ends move in one frame, the beam is rebuilt
            // twice.
            if(_lastStartPos != StartTrans.position)
            {
                _lastStartPos = StartTrans.position;
				RecaculateLaser();
                if (!_first)
                {
                    _first = true;
                }
            }
            if(_lastTargetPos != TargetTrans.position)
            {
                _lastTargetPos = TargetTrans.position;
				RecaculateLaser();
                if (!_first)
                {
                    _first = true;
                }
            }
            if (LaserType == LaserType.Shakewave)
            {
				if (_first) {
						_first = false;
						// Interior vertices only; indices 0 and _splitCount - 1 stay pinned to the
						// ends.
						for (int i = 1; i < _splitCount - 1; i++) 
						{
								float rate = NoiseCurve.Evaluate (i / (float)_splitCount);
								_positions [i].TimeTill = 0;
						
								Vector3 direction = (TargetTrans.position - StartTrans.position).normalized; 
								// Sideways direction is the beam direction turned 90 degrees about
								// world Y, so for a beam pointing straight up it equals the
								// direction itself.
								Vector3 offsetDir = Quaternion.Euler (0, 90, 0) * direction;
								LinieRenderer.SetPosition (i, _positions [i].Position + direction * UnityEngine.Random.Range (-Noise, Noise) + 
								                         offsetDir * UnityEngine.Random.Range (-rate, rate));
						}
				}
				for (int i = 1; i < _splitCount - 1; i++) {
						float t = i / (float)_splitCount;
						float noise = NoiseCurve.Evaluate (t);
						float frequence = FrequenceCurve.Evaluate (t);
						// Skips any index the current array does not hold.
						if (_positions != null && _positions.Length > i) {
								if (frequence > 0) {
										// The timer grows by MaxShakeCount × frequence per second.
										// On reaching 1 it resets to 0 and the vertex takes a new
										// offset, so the offset holds between jumps and changes at
										// most once per frame.
										_positions [i].TimeTill += Time.deltaTime * MaxShakeCount * frequence;
										if (_positions [i].TimeTill >= 1) {
												_positions [i].TimeTill = 0;
							
												Vector3 direction = (TargetTrans.position - StartTrans.position).normalized; 
												Vector3 offsetDir = Quaternion.Euler (0, 90, 0) * direction;
												LinieRenderer.SetPosition (i, _positions [i].Position + direction * UnityEngine.Random.Range (-Noise, Noise) + 
										                         offsetDir * UnityEngine.Random.Range (-noise, noise));
										}
								} else {
										// A zero or negative frequency keeps the vertex on the
										// straight line every frame.
										LinieRenderer.SetPosition (i, _positions [i].Position);
								}
						}
				}
            }
            else if(LaserType == LaserType.Straight)
            {
              
                // Straight mode rewrites every interior point each frame, which clears any offsets
                // left over from Shakewave.
                for (int i = 1; i < _splitCount - 1; i++)
                {
                    LinieRenderer.SetPosition(i, _positions[i].Position );
                }
            }
        }
        #endregion

    }
}
