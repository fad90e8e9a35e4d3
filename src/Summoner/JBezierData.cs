using System;
using System.Collections.Generic;

namespace Summoner
{
    /// <summary>
    /// A path of cubic Bezier segments, one between each pair of neighbouring key points, as
    /// stored in a missile's curve JSON. It needs at least two key points.
    /// </summary>
    [Serializable]
    public class JBezierData : IDisposable
    {
        public List<JBezierPoint> KeyPoints = new List<JBezierPoint>();

        /// <summary>
        /// How many line pieces the whole path is split into when its length is measured or it
        /// is drawn.
        /// </summary>
        public int Sampling = 25;

        /// <summary>
        /// Drops the key points; the data is empty afterwards.
        /// </summary>
        public void Dispose()
        {
            if (KeyPoints != null)
            {
                KeyPoints.Clear();
            }
        }
    }
}
