using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;

namespace Tests
{
    // Runs the program as a user starts it (the console host with a device state file and a data folder) in its own
    // process, types command lines and reads what it prints. Each command is done when the host prints its prompt.
    public sealed class HostApp : IDisposable
    {
        // A device's name and identity, for tests whose device the page shows only through its values.
        public const string DeviceIdentity =
            "name V.Dialogue_BLE_0001\n" +
            "address 00:11:22:33:44:01\n" +
            "serial VDB0001234\n" +
            "firmware B25\n" +
            "software 1.06,0012\n" +
            "vin JYARN23E0FA000123\n";

        private readonly Process process;
        private readonly StringBuilder output = new StringBuilder();
        public readonly string DataFolder;
        public readonly string StateFile;

        public HostApp(string deviceState, string dataFolder = null)
        {
            DataFolder = dataFolder ?? Directory.CreateTempSubdirectory("app-data").FullName;
            StateFile = Path.Combine(Directory.CreateTempSubdirectory("app-device").FullName, "device.txt");
            File.WriteAllText(StateFile, deviceState);
            ProcessStartInfo start = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
            };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "AndroidHost.dll"));
            start.ArgumentList.Add(StateFile);
            start.ArgumentList.Add(DataFolder);
            process = Process.Start(start);
            process.ErrorDataReceived += (s, e) => { };
            process.BeginErrorReadLine();
            new Thread(ReadOutput) { IsBackground = true }.Start();
            Reply(0, 30000);
        }

        private void ReadOutput()
        {
            int c;
            while ((c = process.StandardOutput.Read()) >= 0)
            {
                lock (output)
                {
                    output.Append((char)c);
                    Monitor.PulseAll(output);
                }
            }
        }

        // What the host printed from `from` up to its next prompt.
        private string Reply(int from, int timeoutMs)
        {
            DateTime end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            lock (output)
            {
                while (true)
                {
                    string text = output.ToString(from, output.Length - from);
                    int prompt = text.StartsWith("> ") ? 0 : text.IndexOf("\n> ");
                    if (prompt >= 0)
                    {
                        return text.Substring(0, prompt);
                    }
                    if (process.HasExited || DateTime.UtcNow > end)
                    {
                        throw new TimeoutException("No prompt from the host; it printed:\n" + text);
                    }
                    Monitor.Wait(output, 200);
                }
            }
        }

        public string Send(string line)
        {
            int from;
            lock (output)
            {
                from = output.Length;
            }
            process.StandardInput.WriteLine(line);
            process.StandardInput.Flush();
            return Reply(from, 90000);
        }

        // Asks for the screen until it shows every one of the texts; fails after timeoutMs.
        public string WaitFor(int timeoutMs, params string[] texts)
        {
            return WaitUntil(timeoutMs, screen => Array.TrueForAll(texts, t => screen.Contains(t)), "showed " + string.Join(", ", texts));
        }

        // Asks for the screen until done(screen) holds; fails after timeoutMs, saying what the screen never did.
        private string WaitUntil(int timeoutMs, Func<string, bool> done, string what)
        {
            DateTime end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            string screen;
            while (true)
            {
                screen = Send("screen");
                if (done(screen))
                {
                    return screen;
                }
                if (DateTime.UtcNow > end)
                {
                    Assert.Fail("The screen never " + what + ":\n" + screen);
                }
                Thread.Sleep(300);
            }
        }

        // Everything the host has printed so far (toasts among it).
        public string Printed
        {
            get { lock (output) { return output.ToString(); } }
        }

        // First run: the device list shows the device; pick it and wait for the vehicle on Home and for the
        // synchronizing dialog, which closes after the VIN shows, to close.
        public string Connect()
        {
            WaitFor(30000, "device(s) found");
            Send("item - 0");
            Send("button positive");
            WaitFor(30000, "home_tv_vin TextView text=\"" + DeviceVin() + "\"");
            return WaitUntil(30000, screen => !screen.Contains("ProgressDialog"), "closed the synchronizing dialog");
        }

        private string DeviceVin()
        {
            foreach (string line in File.ReadAllLines(StateFile))
            {
                if (line.StartsWith("vin "))
                {
                    return line.Substring(4).Trim();
                }
            }
            return "";
        }

        public bool HasExited(int waitMs)
        {
            return process.WaitForExit(waitMs);
        }

        public void Dispose()
        {
            if (!process.HasExited)
            {
                try
                {
                    process.StandardInput.WriteLine("quit");
                    process.StandardInput.Flush();
                }
                catch (IOException)
                {
                }
                if (!process.WaitForExit(5000))
                {
                    process.Kill(true);
                }
            }
            process.Dispose();
        }
    }
}
