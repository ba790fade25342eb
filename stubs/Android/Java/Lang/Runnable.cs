// Stand-in for Java.Lang.Runnable (Mono.Android's IRunnable wrapper of a .NET action).
using System;

namespace Java.Lang
{
    public interface IRunnable
    {
        void Run();
    }

    public sealed class Runnable : Object, IRunnable
    {
        private readonly Action handler;

        public Runnable(Action handler)
        {
            this.handler = handler;
        }

        public void Run()
        {
            handler();
        }
    }
}
