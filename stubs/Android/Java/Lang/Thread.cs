// Stand-in for Java.Lang.Thread (Mono.Android): a thread of the app's process.
using System;
using System.Collections.Generic;

namespace Java.Lang
{
    public class Thread : Object
    {
        private static IUncaughtExceptionHandler defaultHandler;

        private readonly System.Threading.Thread thread;
        private readonly System.Diagnostics.ProcessThread osThread;

        public interface IUncaughtExceptionHandler
        {
            void UncaughtException(Thread thread, Throwable ex);
        }

        // Java's Thread.State values.
        public sealed class State : Object
        {
            public static readonly State New = new State("NEW");
            public static readonly State Runnable = new State("RUNNABLE");
            public static readonly State Waiting = new State("WAITING");
            public static readonly State Terminated = new State("TERMINATED");

            private readonly string name;

            private State(string name)
            {
                this.name = name;
            }

            public override string ToString()
            {
                return name;
            }
        }

        // A new thread that runs the action. An exception it lets out goes to the default uncaught-exception handler.
        public Thread(Action runHandler)
        {
            thread = new System.Threading.Thread(() =>
            {
                try
                {
                    runHandler();
                }
                catch (System.Exception e)
                {
                    IUncaughtExceptionHandler handler = defaultHandler;
                    if (handler == null)
                        throw;
                    handler.UncaughtException(this, e as Throwable ?? new Throwable(e.Message, e));
                }
            });
            // A background thread does not keep the process alive, unlike a Java thread, which is
            // non-daemon by default.
            thread.IsBackground = true;
        }

        private Thread(System.Threading.Thread thread)
        {
            this.thread = thread;
        }

        // Hands an exception that escaped the calling thread's code to the default handler (set).
        internal static void HandUncaught(System.Exception e)
        {
            defaultHandler.UncaughtException(new Thread(System.Threading.Thread.CurrentThread), e as Throwable ?? new Throwable(e.Message, e));
        }

        private Thread(System.Diagnostics.ProcessThread osThread)
        {
            this.osThread = osThread;
        }

        public static IUncaughtExceptionHandler DefaultUncaughtExceptionHandler
        {
            get { return defaultHandler; }
            set { defaultHandler = value; }
        }

        // The process's live threads (the OS's view of them); their stacks are not available here, so they are empty.
        public static IDictionary<Thread, StackTraceElement[]> AllStackTraces
        {
            get
            {
                Dictionary<Thread, StackTraceElement[]> all = new Dictionary<Thread, StackTraceElement[]>();
                foreach (System.Diagnostics.ProcessThread t in System.Diagnostics.Process.GetCurrentProcess().Threads)
                    all[new Thread(t)] = new StackTraceElement[0];
                return all;
            }
        }

        public long Id
        {
            get { return osThread != null ? osThread.Id : thread.ManagedThreadId; }
        }

        public string Name
        {
            get { return osThread != null ? "Thread-" + osThread.Id : thread.Name ?? "Thread-" + thread.ManagedThreadId; }
        }

        public State GetState()
        {
            if (osThread != null)
            {
                switch (osThread.ThreadState)
                {
                    case System.Diagnostics.ThreadState.Initialized:
                        return State.New;
                    case System.Diagnostics.ThreadState.Terminated:
                        return State.Terminated;
                    case System.Diagnostics.ThreadState.Wait:
                        return State.Waiting;
                    default:
                        return State.Runnable;
                }
            }
            System.Threading.ThreadState s = thread.ThreadState;
            if ((s & System.Threading.ThreadState.Unstarted) != 0)
                return State.New;
            if ((s & System.Threading.ThreadState.Stopped) != 0)
                return State.Terminated;
            // WaitSleepJoin also covers sleeps and timed waits, which Java reports as
            // TIMED_WAITING, and lock waits, which it reports as BLOCKED.
            if ((s & System.Threading.ThreadState.WaitSleepJoin) != 0)
                return State.Waiting;
            return State.Runnable;
        }

        public void Start()
        {
            thread.Start();
        }

        public static void Sleep(long millis)
        {
            try
            {
                // Sleep(-1) blocks forever here, because -1 ms means infinite to .NET, while
                // Java's sleep throws IllegalArgumentException for a negative value.
                System.Threading.Thread.Sleep(TimeSpan.FromMilliseconds(millis));
            }
            catch (System.Threading.ThreadInterruptedException e)
            {
                throw new InterruptedException(e.Message);
            }
        }
    }

    public sealed class StackTraceElement : Object
    {
    }
}
