// The console host: `dotnet run --project stubs/AndroidHost -- DEVICE_STATE_FILE DATA_FOLDER`, then one command per
// line on standard input (see Session.Help).
using System;

namespace AndroidHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: AndroidHost DEVICE_STATE_FILE DATA_FOLDER");
                return 2;
            }
            using (Session session = new Session())
            {
                session.Start(args[0], args[1]);
                string line;
                // The prompt tells a person, or a test driving this process, that the last command is done.
                Console.Out.Write("> ");
                Console.Out.Flush();
                while (!session.Quitting && (line = Console.In.ReadLine()) != null)
                {
                    string output = session.Send(line);
                    if (output.Length > 0)
                    {
                        Console.Out.WriteLine(output);
                    }
                    Console.Out.Write("> ");
                    Console.Out.Flush();
                }
            }
            // The app's own threads (its state machine) would keep the process alive.
            Environment.Exit(0);
            return 0;
        }
    }
}
