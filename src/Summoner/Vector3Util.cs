using UnityEngine;

namespace Summoner
{
    public class Vector3Util
    {
        /// <summary>
        /// 变换点，以局部空间为基础，转换成世界空间的点
        /// </summary>
        /// <param name="position"></param>
        /// <param name="vector"></param>
        /// <param name="point"></param>
        /// <param name="lossyScale"></param>
        /// <returns></returns>
        public static Vector3 TransformPoint(Vector3 position, Vector3 vector, Vector3 point, Vector3 lossyScale)
        {
            // The point is scaled first, then rotated by Euler angles in degrees, then translated,
            // matching the order a single Transform uses.
            var tp = position + Quaternion.Euler(vector)*Vector3.Scale(lossyScale, point);
            return tp;
        }

        /// <summary>
        /// 倒置变换点，从世界空间点到局部空间点的变换
        /// </summary>
        /// <param name="position"></param>
        /// <param name="vector"></param>
        /// <param name="point"></param>
        /// <param name="lossyScale"></param>
        /// <returns></returns>
        public static Vector3 InverseTransformPoint(Vector3 position, Vector3 vector, Vector3 point, Vector3 lossyScale)
        {
            // The steps are undone in reverse: untranslate, unrotate, then unscale. A zero
            // lossyScale component divides by zero and yields infinity.
            var tp =
                Vector3.Scale(
                    new Vector3(1f/lossyScale.x, 1f/lossyScale.y, 1f/lossyScale.z), Quaternion.Inverse(Quaternion.Euler(vector)) * (point - position));
            return tp;
        }

        /// <summary>
        /// 变换点，以局部空间绝对位置为基础，无缩放影响的变换世界空间的点
        /// </summary>
        /// <param name="position"></param>
        /// <param name="vector"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public static Vector3 TransformPointUnscaled(Vector3 position, Vector3 vector, Vector3 offset)
        {
            // Scale is fixed to one, so offset is read in world units regardless of any object
            // scale.
            return Matrix4x4.TRS(position, Quaternion.Euler(vector), Vector3.one).MultiplyPoint3x4(offset);
        }

        /// <summary>
        /// 倒置变换点，以局部空间绝对位置为基础，无缩放影响的，从世界空间到局部空间的变换
        /// </summary>
        /// <param name="position"></param>
        /// <param name="vector"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public static Vector3 InverseTransformPointUnscaled(Vector3 position, Vector3 vector, Vector3 offset)
        {
            var matrix = Matrix4x4.TRS(position, Quaternion.Euler(vector), Vector3.one).inverse;
            return matrix.MultiplyPoint3x4(offset);
        }

        /// <summary>
        /// 获取点到向量的距离
        /// </summary>
        /// <param name="position"></param>
        /// <param name="vector"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public static float GetDistanceFromPointToVector(Vector3 position, Vector3 vector, Vector3 point)
        {
            // The vector is treated as a finite segment from position to position + vector, not as
            // an endless ray.
            return GetDistanceFrompointToLine(position, position + vector, point);
        }

        /// <summary>
        /// 获取点到有限直线段的距离
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public static float GetDistanceFrompointToLine(Vector3 start, Vector3 end, Vector3 point)
        {
            return (NearestPointOnFiniteLine(start, end, point) - point).magnitude;
        }

        /// <summary>
        /// 获取点到有限直线上最近的点
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public static Vector3 NearestPointOnFiniteLine(Vector3 start, Vector3 end, Vector3 point)
        {
            // The projection length is clamped to [0, segment length], so the result always lies
            // on the segment. Example: start (0,0,0), end (10,0,0) and point (12,3,0) project to
            // 12, clamp to 10, and give (10,0,0) at a distance of about 3.61.
            Vector3 vector = point - start;
            // When start equals end, normalized returns zero and the result is start.
            Vector3 normal = (end - start).normalized;
            float dis = Vector3.Distance(start, end);
            float angle = Mathf.Clamp(Vector3.Dot(normal, vector), 0f, dis);
            Vector3 projection = normal * angle;
            Vector3 nPoint = start + projection;
            return nPoint;
        }
    }
}
