using System;
using System.IO;
using Tests;
using Xunit;

// The crash handler MainActivity registers: an exception that escapes the app's code on the UI thread is written to
// <external storage>/RALVAZA_LOG/ralvaza_crash-<ms>.log, and the process ends.
public class CrashHandlerTests
{
    [Fact]
    public void AnUncaughtExceptionOnTheUiThreadIsLogged()
    {
        // A 0-100 run log with no whole record: the chart opened again reloads its series empty.
        string data = Directory.CreateTempSubdirectory("app-data").FullName;
        Directory.CreateDirectory(Path.Combine(data, "sdcard", "RALVAZA_DB"));
        File.WriteAllBytes(Path.Combine(data, "sdcard", "RALVAZA_DB", "S0_100.bin"), new byte[0]);
        using (HostApp app = new HostApp(HostApp.DeviceIdentity + "lv 2 1450\n", data))
        {
            app.Connect();
            app.Send("tap Button0_100");
            app.Send("tap btnZero2_DisplayChart");
            app.WaitFor(20000, "btnZero2HundredSub_Back");
            app.Send("tap btnZero2HundredSub_Back");
            app.WaitFor(20000, "btnZero2_DisplayChart");
            app.Send("tap btnZero2_DisplayChart");
            app.WaitFor(20000, "btnZero2HundredSub_RunChart ToggleButton unchecked");

            // The chart player's first tick, 100 ms after the tap, reads point 0 of an empty series.
            try
            {
                app.Send("tap btnZero2HundredSub_RunChart");
            }
            catch (TimeoutException)
            {
            }
            Assert.True(app.HasExited(20000));

            string[] logs = Directory.GetFiles(Path.Combine(app.DataFolder, "sdcard", "RALVAZA_LOG"), "ralvaza_crash-*.log");
            Assert.Single(logs);
            Assert.Contains("Index was out of range", File.ReadAllText(logs[0]));
        }
    }
}
