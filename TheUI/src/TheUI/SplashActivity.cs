/*
 * Launcher activity that plays a bundled raw video and, eight seconds after each resume, closes
 * itself and starts MainActivity; NoHistory also keeps it off the back stack.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using System;
using System.Threading.Tasks;
using Android.Content.PM;
using Android.Content;
using Android.Net;
using Android.Views;

namespace TheUI
{
    [Activity(MainLauncher = true, Theme = "@style/Theme.Splash", NoHistory = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.Locale)]
    public class SplashActivity : Activity
    {
        VideoView videoView;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            RequestWindowFeature(WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.SplashLayout);


            videoView = FindViewById<VideoView>(Resource.Id.videoView);
            // The android.resource scheme with the package name and a resource id addresses a raw
            // file packaged in this app.
            Android.Net.Uri uri = Android.Net.Uri.Parse("android.resource://" + PackageName + "/" + Resource.Raw.LORBEFEN_VIDEO);
            videoView.SetVideoURI(uri);
            videoView.Start();
        }

        protected override void OnResume()
        {
            base.OnResume();

            // The task body returns at the first await in SimulateStartup, and the eight-second
            // wait continues without blocking the UI thread.
            Task startupWork = new Task(() =>
            {
                SimulateStartup();
            });

            startupWork.Start();
        }

        async void SimulateStartup()
        {
            await Task.Delay(8000);
            Finish();
            StartActivity(new Intent(Application.Context, typeof(MainActivity)));
        }
    }
}
