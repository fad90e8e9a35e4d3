using UnityEngine;

namespace Summoner.Live2D
{
    /// <summary>
    /// Debug drawing for Live2D hit areas.
    /// </summary>
    public static class HitAreaUtil
    {
        /// <summary>
        /// Draws the outline of the rectangle left..right by top..bottom, given in the local
        /// plane z = 0 of matrix, as four world-space lines visible in the scene view.
        /// </summary>
        public static void DrawRect(Matrix4x4 matrix, float left, float right, float top, float bottom)
        {
            Vector3 leftTop = matrix.MultiplyPoint3x4(new Vector3(left, top, 0f));
            Vector3 rightTop = matrix.MultiplyPoint3x4(new Vector3(right, top, 0f));
            Vector3 rightBottom = matrix.MultiplyPoint3x4(new Vector3(right, bottom, 0f));
            Vector3 leftBottom = matrix.MultiplyPoint3x4(new Vector3(left, bottom, 0f));

            Debug.DrawLine(leftTop, rightTop, Color.red);
            Debug.DrawLine(rightTop, rightBottom, Color.red);
            Debug.DrawLine(rightBottom, leftBottom, Color.red);
            Debug.DrawLine(leftBottom, leftTop, Color.red);
        }
    }
}
