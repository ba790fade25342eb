// Stand-in for Android.App.Dialog, AlertDialog (+Builder), ProgressDialog and Android.Content.DialogClickEventArgs /
// DialogButtonType (Mono.Android): a dialog records its title, message, icon, list items, buttons and content view,
// and is on screen while IsShowing. A button press runs its handler, then dismisses the dialog.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.Content
{
    public enum DialogButtonType
    {
        Positive = -1,
        Negative = -2,
        Neutral = -3
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; private set; }
    }
}

namespace Android.App
{
    public class Dialog : Java.Lang.Object
    {
        private static readonly List<Dialog> showing = new List<Dialog>();
        private View contentView;

        public Dialog(Context context) : this(context, 0)
        {
        }

        /// <summary>
        /// The theme resource id is dropped in this stub, whereas Android's Dialog wraps its
        /// context in that theme.
        /// </summary>
        public Dialog(Context context, int themeResId)
        {
            Context = context;
        }

        public Context Context { get; private set; }

        public bool IsShowing { get; private set; }

        internal string Title { get; set; }

        internal bool Cancelable { get; set; } = true;

        // Dialogs on screen, oldest first (the last one is on top).
        internal static IReadOnlyList<Dialog> Showing
        {
            get
            {
                lock (showing)
                {
                    return showing.ToList();
                }
            }
        }

        public void SetTitle(int titleId)
        {
            Title = Context.Resources.GetString(titleId);
        }

        public virtual void SetTitle(string title)
        {
            Title = title;
        }

        public void SetContentView(View view)
        {
            contentView = view;
            if (view != null)
            {
                view.WindowAttached = () => IsShowing;
            }
        }

        public void SetCancelable(bool flag)
        {
            Cancelable = flag;
        }

        /// <summary>
        /// Does nothing in this stub, whereas on Android the flag decides whether a touch outside
        /// the dialog's window cancels it.
        /// </summary>
        public void SetCanceledOnTouchOutside(bool cancel)
        {
        }

        /// <summary>
        /// Always returns true and applies nothing in this stub, whereas Android turns the feature
        /// on for the window and returns whether it is supported.
        /// </summary>
        public bool RequestWindowFeature(int featureId)
        {
            return true;
        }

        // Built the first time the dialog is shown (AlertDialog makes its buttons here).
        internal virtual void OnCreateInternal()
        {
        }

        private bool createdInternal;

        public virtual void Show()
        {
            if (IsShowing)
            {
                return;
            }
            if (!createdInternal)
            {
                createdInternal = true;
                OnCreateInternal();
            }
            lock (showing)
            {
                IsShowing = true;
                showing.Remove(this);
                showing.Add(this);
            }
        }

        // Off the UI thread the dismissal is posted to it, as Android's dialog does.
        public virtual void Dismiss()
        {
            if (Looper.MainLooper != null && !Looper.MainLooper.IsCurrentThread)
            {
                Looper.MainLooper.Post(DismissNow);
                return;
            }
            DismissNow();
        }

        private void DismissNow()
        {
            lock (showing)
            {
                if (!IsShowing)
                {
                    return;
                }
                IsShowing = false;
                showing.Remove(this);
            }
        }

        internal void Hide()
        {
            DismissNow();
        }

        // The view a host looks into: the content view, or an AlertDialog's panel.
        internal virtual View WindowContent
        {
            get { return contentView; }
        }

        // Lines describing the dialog for the host's screen dump (besides its views).
        internal virtual IEnumerable<string> Describe()
        {
            yield return "dialog " + GetType().Name + (Title != null ? " title=\"" + Title + "\"" : "");
        }
    }

    public class AlertDialog : Dialog
    {
        private sealed class ButtonSpec
        {
            public string Text;
            public EventHandler<DialogClickEventArgs> Handler;
        }

        private readonly SortedDictionary<int, ButtonSpec> buttons = new SortedDictionary<int, ButtonSpec>();
        private readonly Dictionary<int, Button> buttonViews = new Dictionary<int, Button>();
        private View customView;

        protected internal AlertDialog(Context context) : this(context, 0)
        {
        }

        protected internal AlertDialog(Context context, int themeResId) : base(context, themeResId)
        {
        }

        internal string Message { get; private set; }

        internal int IconId { get; private set; }

        public virtual void SetMessage(string message)
        {
            Message = message;
        }

        public void SetIcon(int resId)
        {
            IconId = resId;
        }

        public void SetView(View view)
        {
            customView = view;
            if (view != null)
            {
                view.WindowAttached = () => IsShowing;
            }
        }

        // BUTTON_POSITIVE.
        public void SetButton(string text, EventHandler<DialogClickEventArgs> handler)
        {
            SetButtonSpec((int)DialogButtonType.Positive, text, handler);
        }

        // BUTTON_NEGATIVE.
        public void SetButton2(string text, EventHandler<DialogClickEventArgs> handler)
        {
            SetButtonSpec((int)DialogButtonType.Negative, text, handler);
        }

        internal void SetButtonSpec(int which, string text, EventHandler<DialogClickEventArgs> handler)
        {
            buttons[which] = new ButtonSpec { Text = text, Handler = handler };
            if (buttonViews.TryGetValue(which, out Button view))
            {
                view.Text = text;
            }
        }

        // The dialog's button; null until the dialog has been shown.
        public Button GetButton(int whichButton)
        {
            return buttonViews.TryGetValue(whichButton, out Button button) ? button : null;
        }

        internal override void OnCreateInternal()
        {
            foreach (KeyValuePair<int, ButtonSpec> pair in buttons)
            {
                int which = pair.Key;
                Button button = new Button(Context) { Text = pair.Value.Text };
                button.Click += (sender, e) =>
                {
                    buttons[which].Handler?.Invoke(this, new DialogClickEventArgs(which));
                    Dismiss();
                };
                buttonViews[which] = button;
            }
        }

        internal override View WindowContent
        {
            get { return customView ?? base.WindowContent; }
        }

        internal override IEnumerable<string> Describe()
        {
            foreach (string line in base.Describe())
            {
                yield return line;
            }
            if (Message != null)
            {
                yield return "  message=\"" + Message.Replace("\r", "").Replace("\n", "\\n") + "\"";
            }
            foreach (KeyValuePair<int, Button> pair in buttonViews)
            {
                string name = pair.Key == (int)DialogButtonType.Positive ? "positive" : pair.Key == (int)DialogButtonType.Negative ? "negative" : "neutral";
                yield return "  button " + name + " \"" + pair.Value.Text + "\"" + (pair.Value.Enabled ? "" : " disabled");
            }
        }

        public class Builder : Java.Lang.Object
        {
            private readonly Context context;
            private readonly int theme;
            private string title;
            private string message;
            private int icon;
            private View view;
            private bool cancelable = true;
            private readonly List<Tuple<int, string, EventHandler<DialogClickEventArgs>>> buttons = new List<Tuple<int, string, EventHandler<DialogClickEventArgs>>>();

            public Builder(Context context) : this(context, 0)
            {
            }

            public Builder(Context context, int themeResId)
            {
                this.context = context;
                theme = themeResId;
            }

            public Builder SetTitle(string title)
            {
                this.title = title;
                return this;
            }

            public Builder SetMessage(string message)
            {
                this.message = message;
                return this;
            }

            public Builder SetIcon(int iconId)
            {
                icon = iconId;
                return this;
            }

            public Builder SetView(View view)
            {
                this.view = view;
                return this;
            }

            public Builder SetCancelable(bool cancelable)
            {
                this.cancelable = cancelable;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                buttons.Add(Tuple.Create((int)DialogButtonType.Positive, text, handler));
                return this;
            }

            public AlertDialog Create()
            {
                AlertDialog dialog = new AlertDialog(context, theme);
                dialog.SetTitle(title);
                dialog.SetMessage(message);
                dialog.SetIcon(icon);
                dialog.SetView(view);
                dialog.SetCancelable(cancelable);
                foreach (Tuple<int, string, EventHandler<DialogClickEventArgs>> b in buttons)
                {
                    dialog.SetButtonSpec(b.Item1, b.Item2, b.Item3);
                }
                return dialog;
            }

            public AlertDialog Show()
            {
                AlertDialog dialog = Create();
                dialog.Show();
                return dialog;
            }
        }
    }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context)
        {
        }

        /// <summary>
        /// Only adds a line to Describe in this stub, whereas Android's ProgressDialog switches its
        /// progress bar to an indeterminate animation.
        /// </summary>
        public bool Indeterminate { get; set; }

        internal override IEnumerable<string> Describe()
        {
            foreach (string line in base.Describe())
            {
                yield return line;
            }
            if (Indeterminate)
            {
                yield return "  indeterminate progress";
            }
        }
    }
}
