/*
 * Portrait, single-task Android launcher activity that stays alive across the listed configuration
 * changes instead of being recreated, and flushes both Akavache caches before it is destroyed.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Microsoft.Maui;
using System.Reactive.Linq;
using Akavache;

namespace CybeTra;

[Activity(Theme = "@style/Maui.SplashTheme", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize | ConfigChanges.Density, ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = LaunchMode.SingleTask)]
public class MainActivity : MauiAppCompatActivity
{
    protected override void OnCreate(Bundle? savedInstanceState)
    {
        base.OnCreate(savedInstanceState);
    }

    protected override void OnDestroy() {
        // Each flush is waited on so queued cache writes are persisted before base teardown runs.
        BlobCache.UserAccount.Flush().Wait();
        BlobCache.LocalMachine.Flush().Wait();
        base.OnDestroy();
    }
}
