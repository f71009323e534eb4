/*
 * Holds Android resource references and fixed strings for the app's icons, label, splash theme and
 * authentication callback path as compile-time constants.
 */
namespace CybeTra.Platforms.Android.Common
{
    public static class Constants
    {
        public const string AppIcon = "@mipmap/ic_launcher";
        public const string AppRoundIcon = "@mipmap/ic_launcher_round";
        public const string AppLabel = "AlneNix";
        public const string AuthIntentDataPathPrefix = "/android/com.alnenix.ralveviov2/callback";
        public const string SplashTheme = "@style/Maui.SplashTheme";
    }
}
