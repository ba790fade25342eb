// Stand-in for Android.OS.Looper (Mono.Android): a thread's message queue. The main looper's queue is the UI thread's,
// drained by the host through AndroidHostRuntime (RunPending/Loop).
using System;
using System.Collections.Generic;
using System.Threading;

namespace Android.OS
{
    public sealed class Looper : Java.Lang.Object
    {
        [ThreadStatic]
        private static Looper current;

        private static Looper main;

        private readonly object gate = new object();
        private readonly Queue<Action> queue = new Queue<Action>();
        private bool quitting;

        private Looper(System.Threading.Thread thread)
        {
            OwnerThread = thread;
        }

        internal System.Threading.Thread OwnerThread { get; private set; }

        public static Looper MainLooper
        {
            get { return main; }
        }

        public static Looper MyLooper()
        {
            return current;
        }

        // prepare(): gives the calling thread its own looper.
        public static void Prepare()
        {
            if (current != null)
                throw new Java.Lang.RuntimeException("Only one Looper may be created per thread");
            current = new Looper(System.Threading.Thread.CurrentThread);
        }

        // loop(): runs the calling thread's queue until the looper quits.
        public static void Loop()
        {
            Looper me = current;
            if (me == null)
                throw new Java.Lang.RuntimeException("No Looper; Looper.prepare() wasn't called on this thread.");
            me.Run(Timeout.InfiniteTimeSpan);
        }

        // The calling thread becomes the main (UI) thread, with a new queue.
        internal static void PrepareMainLooper()
        {
            current = new Looper(System.Threading.Thread.CurrentThread);
            main = current;
        }

        internal bool IsCurrentThread
        {
            get { return System.Threading.Thread.CurrentThread == OwnerThread; }
        }

        internal void Post(Action action)
        {
            lock (gate)
            {
                queue.Enqueue(action);
                Monitor.PulseAll(gate);
            }
        }

        // Runs the actions queued when it is called (not those they queue); returns how many ran.
        internal int RunPending()
        {
            int count;
            lock (gate)
            {
                count = queue.Count;
            }
            for (int i = 0; i < count; i++)
            {
                Action next;
                lock (gate)
                {
                    if (quitting || queue.Count == 0)
                        return i;
                    next = queue.Dequeue();
                }
                next();
            }
            return count;
        }

        // Runs the queue one action at a time, waiting for work, until Quit or until the queue has stayed empty for
        // idleTimeout. An exception an action lets out goes to the default uncaught-exception handler, if one is set.
        internal void Run(TimeSpan idleTimeout)
        {
            while (true)
            {
                Action next;
                lock (gate)
                {
                    while (!quitting && queue.Count == 0)
                    {
                        if (!Monitor.Wait(gate, idleTimeout))
                            return;
                    }
                    if (quitting)
                        return;
                    next = queue.Dequeue();
                }
                try
                {
                    next();
                }
                catch (System.Exception e) when (Java.Lang.Thread.DefaultUncaughtExceptionHandler != null)
                {
                    Java.Lang.Thread.HandUncaught(e);
                }
            }
        }

        // quit(): the looper stops for good (Loop returns).
        public void Quit()
        {
            lock (gate)
            {
                quitting = true;
                Monitor.PulseAll(gate);
            }
        }
    }
}
