// Stand-in for Android.OS.Handler (Mono.Android): bound to a looper; posts actions to it; subclasses receive messages
// in HandleMessage.
using System;
using System.Threading;

namespace Android.OS
{
    public class Handler : Java.Lang.Object
    {
        private readonly Looper looper;

        // Handler(): bound to the calling thread's looper (the main looper for a thread that has none).
        public Handler() : this(Looper.MyLooper() ?? Looper.MainLooper)
        {
        }

        public Handler(Looper looper)
        {
            this.looper = looper;
        }

        public virtual void HandleMessage(Message msg)
        {
        }

        // Queues the action on this handler's looper.
        public bool Post(Action action)
        {
            looper.Post(action);
            return true;
        }

        // Queues the action on this handler's looper once the delay has passed.
        public bool PostDelayed(Action action, long delayMillis)
        {
            if (delayMillis <= 0)
                return Post(action);
            Timer timer = null;
            timer = new Timer(_ =>
            {
                timer.Dispose();
                looper.Post(action);
            }, null, delayMillis, Timeout.Infinite);
            return true;
        }
    }
}
