// Stand-in for Android.Widget.Toast (Mono.Android): Show prints the text to standard output; the toast's view is shown
// for the toast's duration (2 s short, 3.5 s long, as on Android).
using System;
using Android.Content;
using Android.Views;

namespace Android.Widget
{
    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }

    public class Toast : Java.Lang.Object
    {
        private readonly TextView view;
        private readonly ToastLength duration;
        private DateTime shownUntil = DateTime.MinValue;

        private Toast(Context context, string text, ToastLength duration)
        {
            this.duration = duration;
            view = new TextView(context);
            view.Text = text;
            view.WindowAttached = () => DateTime.UtcNow < shownUntil;
        }

        public static Toast MakeText(Context context, string text, ToastLength duration)
        {
            return new Toast(context, text, duration);
        }

        public View View
        {
            get { return view; }
        }

        public void SetText(string s)
        {
            view.Text = s;
        }

        public void Show()
        {
            shownUntil = DateTime.UtcNow.AddMilliseconds(duration == ToastLength.Long ? 3500 : 2000);
            Console.Out.WriteLine("[toast] " + view.Text);
        }
    }
}
