// Stands in for the Unity engine's full-screen movie player on handheld devices: nothing is shown.
namespace UnityEngine {
    public enum FullScreenMovieControlMode {
        CancelOnInput,
    }

    public enum FullScreenMovieScalingMode {
        AspectFit,
    }

    public static class Handheld {
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode) {
            return true;
        }
    }
}
