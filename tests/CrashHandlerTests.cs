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
        using (HostApp app = new HostApp(HostApp.DeviceIdentity + "lv 2 1450\n"))
        {
            app.Connect();
            app.Send("tap ButtonSettings");
            app.WaitFor(60000, "edt_mode1rpm EditText");
            app.Send("tap mode1_lock");

            // The rpm field's TextChanged handler converts the text with Convert.ToInt32, which overflows here.
            Assert.Throws<TimeoutException>(() => app.Send("type edt_mode1rpm 99999999999"));
            Assert.True(app.HasExited(10000));

            string[] logs = Directory.GetFiles(Path.Combine(app.DataFolder, "sdcard", "RALVAZA_LOG"), "ralvaza_crash-*.log");
            Assert.Single(logs);
            Assert.Contains("too large or too small for an Int32", File.ReadAllText(logs[0]));
        }
    }
}
