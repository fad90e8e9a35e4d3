/*
 * Draws a beam between two transforms with Unity's LineRenderer, storing start and end colours and
 * widths and pushing them to the renderer. In Straight mode RecaculateLaser draws a single
 * two-vertex segment. Other modes lay out about one vertex per world unit, and Update shakes the
 * interior vertices when the mode is Shakewave. Update rebuilds whenever either end has moved
 * since the positions were last recorded. Start calls Init when both transforms are set. With
 * ExecuteInEditMode this also runs in the editor.
 */
using System;
using UnityEngine;


namespace Summoner
{
    /// <summary>
    /// Laser beam.
    /// </summary>
    [AddComponentMenu("Apple/Laser/Laser Beam")]
    [ExecuteInEditMode]
    [RequireComponent(typeof(LineRenderer))]
    public class LaserBeamUtil : MonoBehaviour
     {
        #region Public Fields
        public Transform StartTrans;
        public Transform TargetTrans;
       
        /// <summary>
        /// Largest random shift of a shaking vertex along the beam, in world units; NoiseCurve sets
        /// the sideways range.
        /// </summary>
        public float Noise = 0.3f;
        /// <summary>
        /// Re-randomisations per second for a vertex when FrequenceCurve gives 1.
        /// </summary>
        public int MaxShakeCount = 10;

        public AnimationCurve NoiseCurve;
        public AnimationCurve FrequenceCurve;

        #endregion

        #region Public Properties

        /// <summary>
        /// Changing the mode rebuilds at once, switching between the two-vertex line and the split
        /// line; both transforms must be set.
        /// </summary>
        public LaserType LaserType
        {
            get { return _laserType; }
            set
            {
                if(_laserType != value)
                {
                    _laserType = value;
                    RecaculateLaser();
                }
            }
        }
        /// <summary>
        /// Each colour and width setter pushes only on a real change and sends the pair, using the
        /// stored value for the other end.
        /// </summary>
        public Color StartColor
        {
            get { return _startColor; }
            set 
            {
                if(_startColor != value)
                {
                    _startColor = value;
                    LinieRenderer.SetColors(value, EndColor);
                }
            }
        }

        public Color EndColor
        {
            get { return _endColor; }
            set
            {
                if(_endColor != value)
                {
                    _endColor = value;
                    LinieRenderer.SetColors(StartColor,value);
                }          
            }
        }

        public float StartWidth
        {
            get { return _startWidth; }
            set
            {
                if (_startWidth != value)
                {
                    _startWidth = value;
                    LinieRenderer.SetWidth(value, EndWidth);
                }
            }
        }

        public float EndWidth
        {
            get { return _endWidth; }
            set
            {
                if (_endWidth != value)
                {
                    _endWidth = value;
                    LinieRenderer.SetWidth(StartWidth, value);
                }
            }
        }

        /// <summary>
        /// Looks up or adds the LineRenderer on first use. Only a renderer added here gets a new
        /// material built from the named shader; a found one keeps its own material.
        /// </summary>
        public LineRenderer LinieRenderer
        {
            get {
                if(_lineRenderer == null)
                {
                    _lineRenderer = GetComponent<LineRenderer>();
                }
                if(_lineRenderer == null)
                {
                    _lineRenderer = gameObject.AddComponent<LineRenderer>();
                    _lineRenderer.material = new Material(Shader.Find("Mobile/Particle/Additive"));
                }
                return _lineRenderer; 
            }
           
        }
        #endregion

        #region Private Fields
        [SerializeField]
        private LineRenderer _lineRenderer = null;
        [SerializeField]
        private LaserType _laserType;

        /// <summary>
        /// Vertex count of the split line; Straight mode leaves it untouched while the renderer
        /// holds 2 vertices.
        /// </summary>
        private int _splitCount;

        private Vector3 _offset = Vector3.zero;
        /// <summary>
        /// When true, the next Shakewave pass re-randomises every interior vertex at once.
        /// </summary>
        private bool _first = true;

        /// <summary>
        /// Serialized defaults; Init pushes them explicitly because the setters ignore unchanged
        /// values.
        /// </summary>
        [SerializeField]
        private Color _startColor = Color.blue;
        [SerializeField]
        private Color _endColor = Color.red;
        [SerializeField]
        private float _startWidth = 1;
        [SerializeField]
        private float _endWidth = 1;


        /// <summary>
        /// Last seen end positions, used by Update to detect movement.
        /// </summary>
        private Vector3 _lastStartPos;
        private Vector3 _lastTargetPos;

        /// <summary>
        /// Undisplaced points on the straight line, with a per-point TimeTill counting toward the
        /// next jump.
        /// </summary>
        private ControlPoint[] _positions;
      

       
        #endregion
        #region Public Methods

        /// <summary>
        /// Records both ends for change tracking and sends colours and widths before the first
        /// rebuild.
        /// </summary>
        public void Init(Transform startTrans, Transform targetTrans)
        {
            StartTrans = startTrans;
            TargetTrans = targetTrans;
            _lastStartPos = StartTrans.position;
            _lastTargetPos = TargetTrans.position;
            LinieRenderer.SetColors(StartColor, EndColor);
            LinieRenderer.SetWidth(StartWidth, EndWidth);
            RecaculateLaser();
        }

        public void RecaculateLaser()
        {
            // Straight draws only the two endpoints and leaves _positions and _splitCount as the
            // last split build set them.
            if(LaserType == LaserType.Straight)
            {
                LinieRenderer.SetVertexCount(2);
                LinieRenderer.SetPosition(0, StartTrans.position);
                LinieRenderer.SetPosition(1, TargetTrans.position);
            }
            else
            {
                // A distance of 7.4 rounds to 7, giving 9 vertices: the two ends plus interior
                // points 1 to 7 units from the start.
                _splitCount = (int)Mathf.Round(Vector3.Distance(StartTrans.position, TargetTrans.position)) + 2;
                // A new array on each call, so every TimeTill restarts at 0.
                _positions = new ControlPoint[_splitCount];
                LinieRenderer.SetVertexCount(_splitCount);

                Vector3 direction = (TargetTrans.position - StartTrans.position).normalized;
                _positions[0].Position = StartTrans.position;
                _positions[_positions.Length - 1].Position = TargetTrans.position;
                for (int i = 1; i < _positions.Length - 1; i++)
                {
                    // Interior points step one unit at a time from the start, while the last
                    // vertex is the exact target.
                    _positions[i].Position = _positions[0].Position + direction * i;
                    _positions[i].TimeTill = 0;
                }

                // Only the ends are written here; Update fills in interior vertices in Shakewave
                // mode.
                LinieRenderer.SetPosition(0, _positions[0].Position);
                LinieRenderer.SetPosition(_positions.Length - 1, _positions[_positions.Length - 1].Position);
            }
        }
        #endregion

        #region Unity Methods

        private void Start()
        {
            if (StartTrans == null)
            {
                // Falls back to this object's transform as the beam start.
                StartTrans = transform;
            }
            //Noise
            if(NoiseCurve == null)
            {
                // Only NoiseCurve gets a default here; FrequenceCurve must be assigned in the
                // inspector or by a caller before Shakewave runs.
                NoiseCurve = new AnimationCurve(new Keyframe(0, 0.5f), new Keyframe(1f, 0.5f));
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
            // A moved end rebuilds the line and sets _first, so the fresh interior vertices are
            // all offset in this same frame.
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
            // Only Shakewave is animated; a Straight beam is redrawn only through RecaculateLaser.
            if (LaserType == LaserType.Shakewave)
            {
				if (_first) {
						_first = false;
						for (int i = 1; i < _splitCount - 1; i++) {
								// The initial sideways range comes from NoiseCurve at t = i / n,
								// and the along-beam shift from Noise.
								float rate = NoiseCurve.Evaluate (i / (float)_splitCount);
								_positions [i].TimeTill = 0;
						
								Vector3 direction = (TargetTrans.position - StartTrans.position).normalized; 
								// Turning the direction 90 degrees about world Y gives the
								// sideways axis; for a vertical beam this equals the direction
								// itself.
								Vector3 offsetDir = Quaternion.Euler (0, 90, 0) * direction;
								LinieRenderer.SetPosition (i, _positions [i].Position + direction * UnityEngine.Random.Range (-Noise, Noise) + 
								                         offsetDir * UnityEngine.Random.Range (-rate, rate));
						}
				}
				for (int i = 1; i < _splitCount - 1; i++) 
				{
						float t = i / (float)_splitCount;
						float noise = NoiseCurve.Evaluate (t);
						float frequence = FrequenceCurve.Evaluate (t);
						if (_positions != null && _positions.Length > i) 
						{
								if (frequence > 0) 
								{
										// TimeManager.DeltaTime drives the timer. With
										// MaxShakeCount 10 and frequence 0.5 it gains 5 per
										// second, so the vertex jumps about every 0.2 seconds.
										_positions [i].TimeTill += TimeManager.DeltaTime * MaxShakeCount * frequence;
										// Resetting to 0 drops any overshoot, so a vertex changes
										// at most once per frame.
										if (_positions [i].TimeTill >=1) 
										{
												_positions [i].TimeTill = 0;
							
												Vector3 direction = (TargetTrans.position - StartTrans.position).normalized; 
												Vector3 offsetDir = Quaternion.Euler (0, 90, 0) * direction;
												LinieRenderer.SetPosition (i, _positions [i].Position + direction * UnityEngine.Random.Range (-Noise, Noise) + 
										                         offsetDir * UnityEngine.Random.Range (-noise, noise));
										}
								} else 
								{
										// A zero or negative frequency holds the vertex on the
										// straight line.
										LinieRenderer.SetPosition (i, _positions [i].Position);
								}
						}
				}
            }
        }
        #endregion

    }

}
