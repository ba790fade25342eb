// Stand-in for Android.App.Activity (Mono.Android), core part: lifecycle, UI thread, starting and finishing activities.
// Views, layouts, fragments and resources are in the other part of this partial class. The host drives the lifecycle
// through AndroidHostRuntime.
using System;
using Android.Content;
using Android.OS;

namespace Android.App
{
    public partial class Activity : ContextWrapper
    {
        // Lifecycle state, kept by AndroidHostRuntime.
        internal bool created, started, resumed, destroyed;

        public Intent Intent { get; set; }

        public Application Application
        {
            get { return AndroidHostRuntime.Application; }
        }

        public bool IsFinishing { get; internal set; }

        protected internal virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected internal virtual void OnStart()
        {
        }

        protected internal virtual void OnResume()
        {
        }

        protected internal virtual void OnPause()
        {
        }

        protected internal virtual void OnStop()
        {
        }

        protected internal virtual void OnDestroy()
        {
        }

        protected internal virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        // Runs the action now on the UI thread, otherwise queues it there.
        public void RunOnUiThread(Action action)
        {
            AndroidHostRuntime.RunOnUiThread(action);
        }

        // The result comes back through OnActivityResult when the host answers the request.
        public virtual void StartActivityForResult(Intent intent, int requestCode)
        {
            AndroidHostRuntime.RequestResult(this, intent, requestCode, OnActivityResult);
        }

        public virtual void Finish()
        {
            IsFinishing = true;
            AndroidHostRuntime.FinishActivity(this);
        }
    }
}
