// Stand-in for Android.App.Application (Mono.Android): the app's process-wide context.
using Android.Content;

namespace Android.App
{
    public class Application : ContextWrapper
    {
        // Application.Context: the running app's application context.
        public static Context Context
        {
            get { return AndroidHostRuntime.Application; }
        }

        public virtual void OnCreate()
        {
        }
    }
}
