// The host's core, usable in-process by tests: starts the app on the Android stand-in with the device stand-in,
// runs the UI thread, and carries out the user's touches given as command lines. Every command runs on the UI
// thread after the work queued before it, as a touch event would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.Views;
using Android.Widget;
using VdiDevice;

namespace AndroidHost
{
    public sealed class Session : IDisposable
    {
        public const string Help =
            "tap ID [N]            tap the view (the N-th shown one with that id, from 0)\n" +
            "longtap ID [N]        long-press the view\n" +
            "type ID TEXT          enter TEXT into the text field (replacing its text)\n" +
            "check ID [on|off]     tap a check box, switch, toggle or radio button (only if not already on/off)\n" +
            "seek ID N             drag the seek bar to N\n" +
            "item ID N [CHILD]     tap row N of the list/grid ID (ID '-' = the first list on the top window), or its view CHILD\n" +
            "button positive|negative|neutral   press the open dialog's button\n" +
            "pickfile [PATH]       answer the pending file chooser with PATH (none: cancel)\n" +
            "answer ok|cancel      answer the pending system request (e.g. enabling Bluetooth)\n" +
            "device KEY VALUE      change the device stand-in's state (state file syntax)\n" +
            "screen                print the top activity's and the open dialogs' visible views\n" +
            "wait MS               let the app run for MS milliseconds\n" +
            "quit";

        private Thread uiThread;
        private volatile bool quitting;

        public Device Device { get; private set; }

        public bool Quitting
        {
            get { return quitting; }
        }

        public void Start(string deviceStateFile, string dataFolder)
        {
            Start(deviceStateFile, dataFolder, null);
        }

        // appAssembly: the app (default: the TheUI assembly). Its [Activity(MainLauncher = true)] activity is started;
        // its Resource class and the app folder (AndroidHostResources.AppFolder) give the resources.
        public void Start(string deviceStateFile, string dataFolder, Assembly appAssembly)
        {
            Device = Device.Load(deviceStateFile);
            Assembly app = appAssembly ?? Assembly.Load("TheUI");
            Type main = AndroidHostRuntime.FindMainLauncher(app);
            if (main == null)
            {
                throw new InvalidOperationException("No [Activity(MainLauncher = true)] activity in " + app.GetName().Name);
            }
            Type resource = app.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.GetNestedType("Id") != null);
            if (resource != null)
            {
                AndroidHostResources.ResourceClass = resource;
            }
            if (AndroidHostResources.AppFolder == null)
            {
                throw new InvalidOperationException("App folder (with Resources/ and Assets/) not found; set AndroidHostResources.AppFolder");
            }
            string package = ReadPackageName() ?? app.GetName().Name;
            Exception startError = null;
            using (ManualResetEventSlim ready = new ManualResetEventSlim())
            {
                uiThread = new Thread(() =>
                {
                    try
                    {
                        AndroidHostRuntime.Init(dataFolder, package);
                        lock (BlePeripherals.All)
                        {
                            BlePeripherals.All.Clear();
                            BlePeripherals.All.Add(Device);
                        }
                        AndroidHostRuntime.BluetoothEnabled = Device.BluetoothOn;
                        AndroidHostRuntime.StartActivity(new Intent(Application.Context, main));
                    }
                    catch (Exception e)
                    {
                        startError = e;
                    }
                    ready.Set();
                    if (startError == null)
                    {
                        RunLoop();
                    }
                });
                uiThread.IsBackground = true;
                uiThread.Name = "main";
                uiThread.Start();
                ready.Wait();
            }
            if (startError != null)
            {
                throw new InvalidOperationException("The app did not start", startError);
            }
        }

        private static string ReadPackageName()
        {
            string manifest = Path.Combine(AndroidHostResources.AppFolder, "Properties", "AndroidManifest.xml");
            return File.Exists(manifest) ? (string)XDocument.Load(manifest).Root.Attribute("package") : null;
        }

        // An exception escaping a UI action with no uncaught-exception handler set is reported and the loop goes on.
        private void RunLoop()
        {
            while (!quitting)
            {
                try
                {
                    AndroidHostRuntime.Loop(Timeout.InfiniteTimeSpan);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("[crash] " + e);
                }
            }
        }

        public void Quit()
        {
            if (quitting || uiThread == null)
            {
                return;
            }
            quitting = true;
            AndroidHostRuntime.Quit();
            uiThread.Join(TimeSpan.FromSeconds(5));
        }

        public void Dispose()
        {
            Quit();
        }

        // Runs func on the UI thread after the work queued so far; its exception is rethrown here (the app's only
        // while no uncaught-exception handler is set).
        public T OnUi<T>(Func<T> func)
        {
            if (AndroidHostRuntime.IsUiThread)
            {
                return func();
            }
            T result = default(T);
            Exception error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                AndroidHostRuntime.Post(() =>
                {
                    try
                    {
                        result = func();
                    }
                    catch (Exception e) when (e is CommandException || Java.Lang.Thread.DefaultUncaughtExceptionHandler == null)
                    {
                        error = e;
                    }
                    done.Set();
                });
                if (!done.Wait(TimeSpan.FromSeconds(60)))
                {
                    throw new TimeoutException("The UI thread did not run the command within 60 s");
                }
            }
            if (error != null)
            {
                ExceptionDispatchInfo.Capture(error).Throw();
            }
            return result;
        }

        // One command line; returns what it prints ("" when a touch simply happened, "error: ..." when it could not).
        public string Send(string line)
        {
            string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                return "";
            }
            try
            {
                switch (words[0])
                {
                    case "quit":
                        Quit();
                        return "";
                    case "help":
                        return Help;
                    case "wait":
                        Thread.Sleep(int.Parse(Arg(words, 1)));
                        return "";
                    case "device":
                        return SetDevice(words.Length > 1 ? words[1] : "", RestOfLine(line, 1));
                }
                return OnUi(() => Execute(words, line));
            }
            catch (CommandException e)
            {
                return "error: " + e.Message;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("[crash] " + e);
                return "crash: " + e.GetType().Name + ": " + e.Message;
            }
        }

        private sealed class CommandException : Exception
        {
            public CommandException(string message) : base(message)
            {
            }
        }

        private static string Arg(string[] words, int index)
        {
            if (index >= words.Length)
            {
                throw new CommandException("missing argument; try help");
            }
            return words[index];
        }

        private static int IntArg(string[] words, int index)
        {
            if (!int.TryParse(Arg(words, index), out int value))
            {
                throw new CommandException("not a number: " + words[index]);
            }
            return value;
        }

        // The text after the first `skip` words.
        private static string RestOfLine(string line, int skip)
        {
            string rest = line.TrimStart();
            for (int i = 0; i < skip; i++)
            {
                int space = rest.IndexOfAny(new[] { ' ', '\t' });
                rest = space < 0 ? "" : rest.Substring(space + 1);
                if (i < skip - 1)
                {
                    rest = rest.TrimStart();
                }
            }
            return rest;
        }

        // Only `device bluetooth on|off` moves the phone's Bluetooth switch.
        private string SetDevice(string key, string keyValue)
        {
            Device.Apply(keyValue);
            if (key.ToLowerInvariant() == "bluetooth" && AndroidHostRuntime.BluetoothEnabled != Device.BluetoothOn)
            {
                OnUi(() => AndroidHostRuntime.BluetoothEnabled = Device.BluetoothOn);
            }
            return "";
        }

        private string Execute(string[] w, string line)
        {
            switch (w[0])
            {
                case "tap":
                    return Touch(FindOnTop(Arg(w, 1), w.Length > 2 ? IntArg(w, 2) : 0), false);
                case "longtap":
                    return Touch(FindOnTop(Arg(w, 1), w.Length > 2 ? IntArg(w, 2) : 0), true);
                case "type":
                    return TypeText(FindOnTop(Arg(w, 1), 0), RestOfLine(line, 2));
                case "check":
                    return Check(FindOnTop(Arg(w, 1), 0), w.Length > 2 ? w[2] : null);
                case "seek":
                    return Seek(FindOnTop(Arg(w, 1), 0), IntArg(w, 2));
                case "item":
                    return Item(w);
                case "button":
                    return PressButton(Arg(w, 1));
                case "pickfile":
                    return PickFile(RestOfLine(line, 1).Trim());
                case "answer":
                    return Answer(Arg(w, 1));
                case "screen":
                    return Screen();
                default:
                    throw new CommandException("unknown command " + w[0] + "; try help");
            }
        }

        #region Windows and views

        private static Dialog TopDialog()
        {
            Activity activity = AndroidHostRuntime.CurrentActivity;
            return Dialog.Showing.LastOrDefault(d => !(d.Context is Activity) || d.Context == activity);
        }

        // The window the user touches: the top dialog, else the top activity's content.
        private static View TopWindow(out string name)
        {
            Dialog dialog = TopDialog();
            if (dialog != null)
            {
                name = "dialog " + (dialog.Title ?? dialog.GetType().Name);
                return dialog.WindowContent;
            }
            Activity activity = AndroidHostRuntime.CurrentActivity;
            name = activity == null ? "no activity" : activity.GetType().Name;
            return activity?.ContentFrame;
        }

        private static int ResolveId(string idName)
        {
            int? id = AndroidHostResources.ValueOf("Id", idName);
            if (id.HasValue)
            {
                return id.Value;
            }
            if (int.TryParse(idName, out int number))
            {
                return number;
            }
            throw new CommandException("unknown id " + idName);
        }

        // Views under root with the id that are visible up to root, in tree order.
        private static IEnumerable<View> Shown(View root, Func<View, bool> match)
        {
            if (root == null || root.Visibility != ViewStates.Visible)
            {
                yield break;
            }
            if (match(root))
            {
                yield return root;
            }
            if (root is ViewGroup group)
            {
                for (int i = 0; i < group.ChildCount; i++)
                {
                    foreach (View v in Shown(group.GetChildAt(i), match))
                    {
                        yield return v;
                    }
                }
            }
        }

        private static View FindOnTop(string idName, int index)
        {
            int id = ResolveId(idName);
            View root = TopWindow(out string window);
            View view = Shown(root, v => v.Id == id).ElementAtOrDefault(index);
            if (view == null)
            {
                throw new CommandException(idName + (index > 0 ? " #" + index : "") + " is not shown on the top window (" + window + ")");
            }
            return view;
        }

        // The shown view with that id: on the top dialog, else on the activity (even under a dialog); null if none.
        public View FindView(string idName)
        {
            return OnUi(() =>
            {
                int id = ResolveId(idName);
                Dialog dialog = TopDialog();
                View found = dialog == null ? null : Shown(dialog.WindowContent, v => v.Id == id).FirstOrDefault();
                return found ?? Shown(AndroidHostRuntime.CurrentActivity?.ContentFrame, v => v.Id == id).FirstOrDefault();
            });
        }

        // The screen line of the shown view with that id ("Class state", e.g. "ImageView image=drCLGreen"); null if none.
        public string Describe(string idName)
        {
            return OnUi(() =>
            {
                View view = FindView(idName);
                if (view == null)
                {
                    return null;
                }
                string state = (StateOf(view) + (view.Enabled ? "" : " disabled")).Trim();
                return state.Length == 0 ? view.GetType().Name : view.GetType().Name + " " + state;
            });
        }

        // The view's state for the screen; the app's own views that keep a value without drawing it show that value.
        private static string StateOf(View view)
        {
            string state = view.DescribeState();
            if (view is TheUI.RPMGaugeView gauge)
            {
                state = ("value=" + gauge.TargetValue.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + state).Trim();
            }
            if (view.Tag is Com.Google.Android.Youtube.Player.YouTubePlayerFragment player)
            {
                state = ("video=" + (player.CuedVideoId ?? "none") + " " + state).Trim();
            }
            return state;
        }

        private static string Name(View v)
        {
            return v.Id == 0 ? "-" : AndroidHostResources.NameOf("Id", v.Id) ?? v.Id.ToString();
        }

        #endregion

        #region Touches

        // A tap lands on the view, or on its nearest clickable ancestor; a tap in a list row that nothing in the row
        // takes is the list's item click.
        private static string Touch(View view, bool longPress)
        {
            for (View target = view; target != null; target = target.Parent)
            {
                if (target.Parent is AdapterView list && !(longPress ? target.LongClickable : target.Clickable))
                {
                    // The child index is passed as the adapter position; on Android these match
                    // only while the list's first shown row is row 0, since a scrolled list adds
                    // its first visible position.
                    int position = IndexOf(list, target);
                    list.PerformItemClick(target, position, list.Adapter.GetItemId(position));
                    return "";
                }
                if (longPress ? target.LongClickable : target.Clickable)
                {
                    if (!target.Enabled)
                    {
                        // On Android a disabled view that is clickable silently consumes the tap
                        // and no click happens; here the tap is reported as an error instead.
                        throw new CommandException(Name(target) + " is disabled");
                    }
                    if (longPress)
                    {
                        target.PerformLongClick();
                    }
                    else
                    {
                        // The click is triggered directly, so no touch events are delivered, while
                        // on Android a finger first goes through the view's touch listener and
                        // OnTouchEvent.
                        target.PerformClick();
                    }
                    return "";
                }
            }
            throw new CommandException(Name(view) + " takes no " + (longPress ? "long " : "") + "tap");
        }

        private static int IndexOf(ViewGroup group, View child)
        {
            for (int i = 0; i < group.ChildCount; i++)
            {
                if (group.GetChildAt(i) == child)
                {
                    return i;
                }
            }
            return -1;
        }

        private static string TypeText(View view, string text)
        {
            if (!(view is EditText field))
            {
                throw new CommandException(Name(view) + " is no text field");
            }
            if (!field.Enabled)
            {
                throw new CommandException(Name(view) + " is disabled");
            }
            field.Text = text;
            return "";
        }

        private static string Check(View view, string wanted)
        {
            if (!(view is CompoundButton button))
            {
                throw new CommandException(Name(view) + " is no check box, switch, toggle or radio button");
            }
            if ((wanted == "on" && button.Checked) || (wanted == "off" && !button.Checked))
            {
                return "";
            }
            return Touch(button, false);
        }

        private static string Seek(View view, int value)
        {
            if (!(view is SeekBar bar))
            {
                throw new CommandException(Name(view) + " is no seek bar");
            }
            if (!bar.Enabled)
            {
                throw new CommandException(Name(view) + " is disabled");
            }
            bar.DragTo(value);
            return "";
        }

        private static string Item(string[] w)
        {
            AdapterView list;
            if (Arg(w, 1) == "-")
            {
                list = Shown(TopWindow(out string window), v => v is AdapterView).FirstOrDefault() as AdapterView;
                if (list == null)
                {
                    throw new CommandException("no list on the top window (" + window + ")");
                }
            }
            else
            {
                list = FindOnTop(w[1], 0) as AdapterView;
                if (list == null)
                {
                    throw new CommandException(w[1] + " is no list or grid");
                }
            }
            int position = IntArg(w, 2);
            if (position < 0 || position >= list.ChildCount)
            {
                throw new CommandException("row " + position + " is not shown (" + list.ChildCount + " rows)");
            }
            View row = list.GetChildAt(position);
            if (w.Length > 3)
            {
                int childId = ResolveId(w[3]);
                View child = Shown(row, v => v.Id == childId).FirstOrDefault();
                if (child == null)
                {
                    throw new CommandException(w[3] + " is not shown in row " + position);
                }
                return Touch(child, false);
            }
            list.PerformItemClick(row, position, list.Adapter.GetItemId(position));
            return "";
        }

        private static string PressButton(string which)
        {
            int code;
            switch (which)
            {
                case "positive":
                    code = (int)DialogButtonType.Positive;
                    break;
                case "negative":
                    code = (int)DialogButtonType.Negative;
                    break;
                case "neutral":
                    code = (int)DialogButtonType.Neutral;
                    break;
                default:
                    throw new CommandException("button positive|negative|neutral");
            }
            AlertDialog dialog = TopDialog() as AlertDialog;
            Button button = dialog?.GetButton(code);
            if (button == null)
            {
                throw new CommandException(dialog == null ? "no alert dialog is open" : "the open dialog has no " + which + " button");
            }
            if (!button.Enabled)
            {
                throw new CommandException("the " + which + " button is disabled");
            }
            button.PerformClick();
            return "";
        }

        private static AndroidHostRuntime.ResultRequest Pending()
        {
            AndroidHostRuntime.ResultRequest request = AndroidHostRuntime.PendingResults.LastOrDefault();
            if (request == null)
            {
                throw new CommandException("no system screen is waiting for an answer");
            }
            return request;
        }

        private static string PickFile(string path)
        {
            AndroidHostRuntime.ResultRequest request = Pending();
            if (path.Length == 0)
            {
                AndroidHostRuntime.AnswerResult(request, Result.Canceled, null);
                return "";
            }
            string full = Path.GetFullPath(path);
            if (!File.Exists(full))
            {
                throw new CommandException("no file " + full);
            }
            Intent data = new Intent();
            // The chooser is answered with a file URI, while Android's document picker usually
            // answers with a content URI.
            data.SetData(Android.Net.Uri.Parse("file://" + full));
            AndroidHostRuntime.AnswerResult(request, Result.Ok, data);
            return "";
        }

        private static string Answer(string how)
        {
            if (how != "ok" && how != "cancel")
            {
                throw new CommandException("answer ok|cancel");
            }
            AndroidHostRuntime.AnswerResult(Pending(), how == "ok" ? Result.Ok : Result.Canceled, null);
            return "";
        }

        #endregion

        #region Screen

        // The top activity's visible views, then each open dialog (the last is on top): one line per view with an
        // id and per leaf widget: id name (or -), class, state.
        public string Screen()
        {
            return OnUi(() =>
            {
                StringBuilder sb = new StringBuilder();
                Activity activity = AndroidHostRuntime.CurrentActivity;
                sb.Append("activity ").Append(activity == null ? "none" : activity.GetType().Name).Append('\n');
                if (activity?.ContentFrame != null)
                {
                    Dump(activity.ContentFrame, 1, sb);
                }
                foreach (Dialog dialog in Dialog.Showing.Where(d => !(d.Context is Activity) || d.Context == activity))
                {
                    foreach (string line in dialog.Describe())
                    {
                        sb.Append(line).Append('\n');
                    }
                    if (dialog.WindowContent != null)
                    {
                        Dump(dialog.WindowContent, 1, sb);
                    }
                }
                return sb.ToString().TrimEnd('\n');
            });
        }

        private static void Dump(View view, int depth, StringBuilder sb)
        {
            if (view.Visibility != ViewStates.Visible)
            {
                return;
            }
            ViewGroup group = view as ViewGroup;
            bool print = view.Id != 0 || group == null || view.Parent is AdapterView || view.GetType().Assembly != typeof(View).Assembly;
            if (print)
            {
                string row = view.Parent is AdapterView list ? "[" + IndexOf(list, view) + "] " : "";
                string state = StateOf(view);
                if (!view.Enabled)
                {
                    state = (state + " disabled").Trim();
                }
                sb.Append(new string(' ', depth * 2)).Append(row).Append(Name(view)).Append(' ').Append(view.GetType().Name);
                if (state.Length > 0)
                {
                    sb.Append(' ').Append(state);
                }
                sb.Append('\n');
            }
            if (group != null)
            {
                for (int i = 0; i < group.ChildCount; i++)
                {
                    Dump(group.GetChildAt(i), print ? depth + 1 : depth, sb);
                }
            }
        }

        #endregion
    }
}
