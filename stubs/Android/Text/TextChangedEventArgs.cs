// Stand-in for Android.Text.TextChangedEventArgs (Mono.Android): what TextView.TextChanged reports (onTextChanged).
using System;

namespace Android.Text
{
    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(string text, int start)
        {
            Text = text;
            Start = start;
        }

        // The whole new text (Xamarin types it as a char sequence; ToString gives the text).
        public string Text { get; private set; }
        public int Start { get; private set; }
    }
}
