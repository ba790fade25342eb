// Stand-in seam, NOT an Android API: what the Android system does for a running app (process start, the main thread's
// queue, the activity stack, system services, answers from system screens, the Bluetooth switch). The console host
// (stubs/AndroidHost) drives the app through it; the Android stand-in classes use it for their system side.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Android.Bluetooth;
using Android.Content;
using Android.Content.PM;
using Android.Locations;
using Android.OS;

namespace Android.App
{
    public static class AndroidHostRuntime
    {
        private static readonly object LOCK = new object();
        private static readonly List<Activity> activities = new List<Activity>();
        private static readonly List<ResultRequest> pendingResults = new List<ResultRequest>();
        private static readonly List<Intent> systemIntents = new List<Intent>();
        private static BluetoothManager bluetoothManager;
        private static LocationManager locationManager;

        static AndroidHostRuntime()
        {
            // Android's runtime has Big5 and the other code pages built in.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        // The app's data folder: preferences (shared_prefs/NAME.xml) and the external storage (sdcard/).
        public static string DataFolder { get; private set; }

        public static string ExternalStorageFolder
        {
            get { return Path.Combine(DataFolder, "sdcard"); }
        }

        public static string PackageName { get; private set; }

        public static Application Application { get; private set; }

        public static readonly PackageManager PackageManager = new PackageManager();

        // Starts the app's process: the calling thread becomes the UI (main) thread, the data folder is made,
        // the Application is created (the given one or a plain one) and gets OnCreate.
        public static void Init(string dataFolder, string packageName, Application application = null)
        {
            DataFolder = Path.GetFullPath(dataFolder);
            PackageName = packageName;
            Directory.CreateDirectory(DataFolder);
            Directory.CreateDirectory(ExternalStorageFolder);
            Looper.PrepareMainLooper();
            lock (LOCK)
            {
                activities.Clear();
                pendingResults.Clear();
                systemIntents.Clear();
                bluetoothManager = new BluetoothManager();
                locationManager = new LocationManager();
            }
            Application = application ?? new Application();
            Application.OnCreate();
        }

        internal static Java.Lang.Object GetSystemService(string name)
        {
            lock (LOCK)
            {
                switch (name)
                {
                    case Context.BluetoothService:
                        return bluetoothManager;
                    case Context.LocationService:
                        return locationManager;
                    default:
                        return null;
                }
            }
        }

        // The location service, for the host to switch providers ("gps") on or off.
        public static LocationManager LocationManager
        {
            get { return (LocationManager)GetSystemService(Context.LocationService); }
        }

        // The phone's Bluetooth switch. Switching it off drops every open GATT link.
        public static bool BluetoothEnabled
        {
            get { return BluetoothAdapter.DefaultAdapter.IsEnabled; }
            set
            {
                if (value)
                    BluetoothAdapter.DefaultAdapter.Enable();
                else
                    BluetoothAdapter.DefaultAdapter.Disable();
            }
        }

        #region UI thread

        public static bool IsUiThread
        {
            get { return Looper.MainLooper != null && Looper.MainLooper.IsCurrentThread; }
        }

        // Queues an action on the UI thread (from any thread).
        public static void Post(Action action)
        {
            Looper.MainLooper.Post(action);
        }

        internal static void RunOnUiThread(Action action)
        {
            if (IsUiThread)
                action();
            else
                Post(action);
        }

        // On the UI thread: runs the actions queued so far (not those they queue); returns how many ran.
        public static int RunPending()
        {
            return Looper.MainLooper.RunPending();
        }

        // On the UI thread: runs the queue, waiting for work, until Quit, or until the queue has stayed empty for idleTimeout.
        public static void Loop(TimeSpan idleTimeout)
        {
            Looper.MainLooper.Run(idleTimeout);
        }

        // Ends Loop (from any thread).
        public static void Quit()
        {
            Looper.MainLooper.Quit();
        }

        #endregion

        #region Activities

        // Started activities not yet destroyed, bottom to top.
        public static IReadOnlyList<Activity> Activities
        {
            get
            {
                lock (LOCK)
                {
                    return activities.ToList();
                }
            }
        }

        // The top activity (the one the user sees), or null.
        public static Activity CurrentActivity
        {
            get
            {
                lock (LOCK)
                {
                    return activities.LastOrDefault();
                }
            }
        }

        // Implicit intents the app started (system screens such as settings), oldest first.
        public static IReadOnlyList<Intent> SystemIntents
        {
            get
            {
                lock (LOCK)
                {
                    return systemIntents.ToList();
                }
            }
        }

        // The activity class marked [Activity(MainLauncher = true)] in the app's assembly.
        public static Type FindMainLauncher(Assembly assembly)
        {
            return assembly.GetTypes().FirstOrDefault(t =>
            {
                ActivityAttribute a = t.GetCustomAttribute<ActivityAttribute>();
                return a != null && a.MainLauncher && typeof(Activity).IsAssignableFrom(t);
            });
        }

        // Context.StartActivity: an explicit intent creates its activity class on the UI thread (OnCreate, OnStart,
        // OnResume; the covered activity gets OnPause, then OnStop). An implicit intent opens a system screen,
        // which is recorded in SystemIntents and printed.
        public static void StartActivity(Intent intent)
        {
            if (intent.ComponentType == null)
            {
                lock (LOCK)
                {
                    systemIntents.Add(intent);
                }
                Console.Out.WriteLine("[system] start " + intent.Action);
                return;
            }
            Post(() => Launch(intent));
        }

        private static void Launch(Intent intent)
        {
            Activity previous = CurrentActivity;
            if (previous != null && previous.resumed)
            {
                previous.resumed = false;
                previous.OnPause();
            }
            Activity activity = (Activity)Activator.CreateInstance(intent.ComponentType, true);
            activity.Intent = intent;
            lock (LOCK)
            {
                activities.Add(activity);
            }
            activity.created = true;
            activity.OnCreate(null);
            activity.started = true;
            activity.OnStart();
            activity.resumed = true;
            activity.OnResume();
            if (previous != null && previous.started)
            {
                previous.started = false;
                previous.OnStop();
                ActivityAttribute a = previous.GetType().GetCustomAttribute<ActivityAttribute>();
                if (a != null && a.NoHistory && !previous.destroyed)
                {
                    previous.IsFinishing = true;
                    Destroy(previous);
                }
            }
        }

        // Activity.Finish: on the UI thread the activity gets OnPause, OnStop, OnDestroy and leaves the stack;
        // the activity below it, if any, comes back (OnStart, OnResume).
        internal static void FinishActivity(Activity activity)
        {
            Post(() =>
            {
                if (activity.destroyed)
                    return;
                bool wasTop = CurrentActivity == activity;
                Destroy(activity);
                Activity below = CurrentActivity;
                if (wasTop && below != null && !below.resumed)
                {
                    if (!below.started)
                    {
                        below.started = true;
                        below.OnStart();
                    }
                    below.resumed = true;
                    below.OnResume();
                }
            });
        }

        private static void Destroy(Activity activity)
        {
            if (activity.resumed)
            {
                activity.resumed = false;
                activity.OnPause();
            }
            if (activity.started)
            {
                activity.started = false;
                activity.OnStop();
            }
            activity.destroyed = true;
            activity.OnDestroy();
            lock (LOCK)
            {
                activities.Remove(activity);
            }
        }

        #endregion

        #region Activity results

        // A StartActivityForResult waiting for the system screen it opened to return.
        public sealed class ResultRequest
        {
            internal Action<int, Result, Intent> deliver;

            public Activity Activity { get; internal set; }
            public int RequestCode { get; internal set; }
            public Intent Intent { get; internal set; }
        }

        // Raised (on the requesting thread) when a request is recorded.
        public static event Action<ResultRequest> ResultRequested;

        public static IReadOnlyList<ResultRequest> PendingResults
        {
            get
            {
                lock (LOCK)
                {
                    return pendingResults.ToList();
                }
            }
        }

        // Records a request; deliver receives the answer on the UI thread (Activity.StartActivityForResult passes
        // the activity's OnActivityResult).
        public static ResultRequest RequestResult(Activity activity, Intent intent, int requestCode, Action<int, Result, Intent> deliver)
        {
            ResultRequest request = new ResultRequest { Activity = activity, Intent = intent, RequestCode = requestCode, deliver = deliver };
            lock (LOCK)
            {
                pendingResults.Add(request);
            }
            Console.Out.WriteLine("[system] start for result " + intent.Action);
            Action<ResultRequest> handler = ResultRequested;
            if (handler != null)
                handler(request);
            return request;
        }

        // The host answers a pending request as the system screen would: the request leaves the list and its
        // result reaches the requester on the UI thread. Accepting the Bluetooth request switches Bluetooth on,
        // as the system's dialog does.
        public static void AnswerResult(ResultRequest request, Result resultCode, Intent data)
        {
            lock (LOCK)
            {
                if (!pendingResults.Remove(request))
                    return;
            }
            if (request.Intent.Action == BluetoothAdapter.ActionRequestEnable && resultCode == Result.Ok)
                BluetoothEnabled = true;
            Post(() => request.deliver(request.RequestCode, resultCode, data));
        }

        #endregion
    }
}
