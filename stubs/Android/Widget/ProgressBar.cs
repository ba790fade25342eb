// Stand-in for Android.Widget.ProgressBar and SeekBar (Mono.Android): progress kept within 0..Max; a SeekBar
// reports changes to its listener and events (from the user when the host drags it).
using System;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public class ProgressBar : View
    {
        private int max = 100;
        private int progress;
        private int secondaryProgress;

        public ProgressBar(Context context) : base(context)
        {
        }

        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        internal bool Indeterminate { get; set; }

        public int Max
        {
            get { return max; }
            set
            {
                max = Math.Max(0, value);
                if (progress > max)
                {
                    SetProgressInternal(max, false);
                }
                if (secondaryProgress > max)
                {
                    secondaryProgress = max;
                }
            }
        }

        public int Progress
        {
            get { return Indeterminate ? 0 : progress; }
            set { SetProgressInternal(value, false); }
        }

        public int SecondaryProgress
        {
            get { return secondaryProgress; }
            set { secondaryProgress = Math.Max(0, Math.Min(max, value)); }
        }

        internal void SetProgressInternal(int value, bool fromUser)
        {
            if (Indeterminate)
            {
                return;
            }
            value = Math.Max(0, Math.Min(max, value));
            if (value == progress)
            {
                return;
            }
            progress = value;
            OnProgressRefresh(progress, fromUser);
        }

        internal virtual void OnProgressRefresh(int value, bool fromUser)
        {
        }

        internal override void ApplyAttributes(XmlAttributeSet attrs)
        {
            base.ApplyAttributes(attrs);
            // Max and progress from the layout are stored directly, whereas Android passes them
            // through setMax and setProgress: here a negative value is kept and no change is
            // reported.
            max = attrs.GetAttributeIntValue(XmlAttributeSet.AndroidNs, "max", max);
            progress = Math.Min(max, attrs.GetAttributeIntValue(XmlAttributeSet.AndroidNs, "progress", progress));
            Indeterminate = attrs.Attr("indeterminate") == "true";
        }

        internal override string DescribeState()
        {
            string state = "progress=" + Progress + "/" + Max;
            string rest = base.DescribeState();
            return rest.Length == 0 ? state : state + " " + rest;
        }
    }

    public class SeekBar : ProgressBar
    {
        private IOnSeekBarChangeListener listener;

        public interface IOnSeekBarChangeListener
        {
            void OnProgressChanged(SeekBar seekBar, int progress, bool fromUser);
            void OnStartTrackingTouch(SeekBar seekBar);
            void OnStopTrackingTouch(SeekBar seekBar);
        }

        public class ProgressChangedEventArgs : EventArgs
        {
            public ProgressChangedEventArgs(int progress, bool fromUser)
            {
                Progress = progress;
                FromUser = fromUser;
            }

            public int Progress { get; private set; }
            public bool FromUser { get; private set; }
        }

        public class StopTrackingTouchEventArgs : EventArgs
        {
        }

        public SeekBar(Context context) : base(context)
        {
        }

        public SeekBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;
        public event EventHandler<StopTrackingTouchEventArgs> StopTrackingTouch;

        public void SetOnSeekBarChangeListener(IOnSeekBarChangeListener l)
        {
            listener = l;
        }

        internal override void OnProgressRefresh(int value, bool fromUser)
        {
            // Both the listener and the events are called, whereas in Mono.Android subscribing to
            // an event replaces a listener set with SetOnSeekBarChangeListener.
            listener?.OnProgressChanged(this, value, fromUser);
            ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(value, fromUser));
        }

        // The user drags the thumb to a value: start tracking, progress from the user, stop tracking.
        internal void DragTo(int value)
        {
            // The start of tracking reaches only the listener; Mono.Android's SeekBar also has a
            // StartTrackingTouch event.
            listener?.OnStartTrackingTouch(this);
            SetProgressInternal(value, true);
            listener?.OnStopTrackingTouch(this);
            StopTrackingTouch?.Invoke(this, new StopTrackingTouchEventArgs());
        }
    }
}
