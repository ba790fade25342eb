// Stand-in for Java.Lang.JavaSystem (Mono.Android's name for java.lang.System).
namespace Java.Lang
{
    public static class JavaSystem
    {
        // exit(status): ends the process with that status.
        public static void Exit(int status)
        {
            System.Console.Out.Flush();
            System.Environment.Exit(status);
        }
    }
}
