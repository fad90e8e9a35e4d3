/*
 * Moves this object along a BezierCurve every frame and turns it to face its direction of travel.
 * A normalized progress value changes by elapsed time divided by duration, upward or downward
 * depending on the current direction. loopStyle decides what happens at the ends: Loop jumps back
 * to the opposite end, and PingPong flips direction. The curve's world point and tangent at that
 * progress then set the position and forward vector.
 */
using UnityEngine;
namespace Summoner
{
    public enum PlayDirection
    {
        None,
        Forward,
        Reverse,
    }

    public enum LoopStyle
    {
        None,
        Once,
        Loop,
        PingPong,
    }

    public class MoveAlongCurve : MonoBehaviour
    {

        public float duration = 1f;

        public BezierCurve curve;

        public LoopStyle loopStyle;

        /// <summary>
        /// Progress along the curve, 0 at its start and 1 at its end; starts at 0.
        /// </summary>
        private float _factor;

        /// <summary>
        /// Starts Forward; PingPong flips it at each end, and None leaves progress frozen.
        /// </summary>
        private PlayDirection _dir = PlayDirection.Forward;

        private bool _isRun;

        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
            if (_dir == PlayDirection.Forward)
            {
                // With duration 2 and a 0.5 s frame, progress gains 0.25.
                _factor += Time.deltaTime / duration;
            }
            else if (_dir == PlayDirection.Reverse)
            {
                _factor -= Time.deltaTime / duration;
            }
            switch (loopStyle)
            {
                case LoopStyle.None:
                    break;
                case LoopStyle.Once:
                    if (_dir == PlayDirection.Forward)
                    {
                        if (_factor >= 1)
                        {
                            _isRun = false;
                        }
                    }
                    else
                    {
                        if (_factor <= 0)
                        {
                            _isRun = false;
                        }
                    }
                    break;
                case LoopStyle.Loop:
                    if (_dir == PlayDirection.Forward)
                    {
                        if (_factor >= 1)
                        {
                            // Resets exactly to 0, so any overshoot past 1 in this frame is
                            // dropped.
                            _factor = 0;
                        }
                    }
                    else
                    {
                        if (_factor <= 0)
                        {
                            _factor = 1;
                        }
                    }
                    break;
                case LoopStyle.PingPong:
                    if (_dir == PlayDirection.Forward)
                    {
                        if (_factor >= 1)
                        {
                            // Progress may sit slightly above 1 for this frame; the next frame
                            // starts decreasing it.
                            _dir = PlayDirection.Reverse;
                        }
                    }
                    else
                    {
                        if (_factor <= 0)
                        {
                            _dir = PlayDirection.Forward;
                        }
                    }
                    break;
            }

            var targetPoint = curve.GetPoint(_factor);
            Vector3 targetForward = Vector3.forward;


            if (_dir == PlayDirection.Forward)
            {
                targetForward = curve.GetTangent(_factor);
            }
            else
            {
                // Negated so the object faces the way it is moving while travelling back towards t
                // = 0.
                targetForward = curve.GetTangent(_factor) * -1;
            }
            transform.position = targetPoint;
            transform.forward = targetForward;
        }
    }
}
