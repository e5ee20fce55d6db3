// Stands in for the Unity engine's full-screen movie player on handheld devices: it keeps the path of
// the movie it was asked to play; nothing is shown.
namespace UnityEngine {
    public enum FullScreenMovieControlMode {
        CancelOnInput,
    }

    public enum FullScreenMovieScalingMode {
        AspectFit,
    }

    public static class Handheld {
        /// <summary>The path of the last movie asked for, or null.</summary>
        public static string lastMoviePath;

        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode) {
            lastMoviePath = path;
            return true;
        }
    }
}
