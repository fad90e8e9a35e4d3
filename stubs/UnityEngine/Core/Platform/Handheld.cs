// Stand-in for UnityEngine (Unity engine): Handheld — movies and vibration do nothing here.
namespace UnityEngine
{
    public enum FullScreenMovieControlMode
    {
        Full = 0,
        Minimal = 1,
        CancelOnInput = 2,
        Hidden = 3
    }

    public enum FullScreenMovieScalingMode
    {
        None = 0,
        AspectFit = 1,
        AspectFill = 2,
        Fill = 3
    }

    public static class Handheld
    {
        public static bool use32BitDisplayBuffer { get; set; } = true;

        /// <summary>
        /// Each overload returns false and plays nothing, where Unity plays the movie full screen
        /// on a handheld device.
        /// </summary>
        public static bool PlayFullScreenMovie(string path)
        {
            return false;
        }

        public static bool PlayFullScreenMovie(string path, Color bgColor)
        {
            return false;
        }

        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
        {
            return false;
        }

        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            return false;
        }

        /// <summary>
        /// Does nothing here; Unity vibrates a device that supports it.
        /// </summary>
        public static void Vibrate()
        {
        }

        public static void StartActivityIndicator()
        {
        }

        public static void StopActivityIndicator()
        {
        }
    }
}
