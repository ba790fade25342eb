/*
 * Starts the app in a Session with a device state file written to a new temporary folder. The test
 * waits through the start to the device list, picks the first device and confirms it, then checks
 * Home and opens each menu page in turn. Await polls the screen until a condition holds or 45
 * seconds pass and returns the last screen, leaving the verdict to the caller's asserts. xUnit
 * does not run tests of the AndroidHostRuntime collection in parallel with each other.
 */
using System;
using System.IO;
using System.Threading;
using AndroidHost;
using Xunit;

// The start, in-process on the stand-in host: splash, main screen, device list, connect, and Home shows the vehicle.
[Collection("AndroidHostRuntime")]
public class StartTests
{
    private static string Await(Session session, params string[] texts)
    {
        // This holds only when every one of the given texts is on the screen.
        return Await(session, screen => Array.TrueForAll(texts, t => screen.Contains(t)));
    }

    private static string Await(Session session, Func<string, bool> shows)
    {
        DateTime end = DateTime.UtcNow.AddSeconds(45);
        string screen = session.Send("screen");
        // A timeout ends the loop without failing; the caller's assert on the returned screen
        // reports it.
        while (!shows(screen) && DateTime.UtcNow < end)
        {
            Thread.Sleep(300);
            screen = session.Send("screen");
        }
        return screen;
    }

    [Fact]
    public void FirstConnectionShowsTheVehicleOnHome()
    {
        string dir = Directory.CreateTempSubdirectory("start").FullName;
        string state = Path.Combine(dir, "device.txt");
        File.WriteAllLines(state, new[]
        {
            "name V.Dialogue_BLE_0007", "address 00:11:22:33:44:07", "vin 1HD1KB4197Y123456",
            "serial 7", "firmware B25", "software 1.0,2", "lv 2 1800", "lv 5 85", "fuel 1500",
        });
        using (Session session = new Session())
        {
            session.Start(state, Path.Combine(dir, "data"));
            try
            {
                // "device(s) found" marks the device list. An empty reply to each command below is
                // taken as no error.
                Assert.Contains("ButtonHome", Await(session, "ButtonHome", "device(s) found"));
                Assert.Equal("", session.Send("item - 0"));
                Assert.Equal("", session.Send("button positive"));

                string home = Await(session, "text=\"1HD1KB4197Y123456\"");
                Assert.Contains("home_tv_vin TextView text=\"1HD1KB4197Y123456\"", home);
                Assert.Contains("home_tv_brand TextView text=\"Harley-Davidson\"", home);
                Assert.Contains("home_tv_area TextView text=\"United States\"", home);
                // The menu is used only once any progress dialog from connecting has closed.
                Assert.DoesNotContain("ProgressDialog", Await(session, screen => !screen.Contains("ProgressDialog")));

                // Each menu button opens its page: the page's own views show.
                string[,] pages =
                {
                    { "ButtonLog", "tv0_100" }, { "Button0_100", "btnZero2HundredStart" }, { "Button0_400", "btnZero24HundredStart" },
                    { "ButtonLiveData", "rlLeftTop" }, { "ButtonDTC", "dtc_btn_clearDTC" }, { "ButtonShift", "rlbtnSettingRPM" },
                    { "ButtonValue", "Valve_rbON" }, { "ButtonLVIcon", "lvDataIconf_rpmToggleButton" }, { "ButtonSettings", "sunmodeBar" },
                    { "ButtonHome", "home_tv_vin" },
                };
                // Each tap must get an empty reply, and the page's own view must then appear
                // within Await's 45 seconds.
                for (int i = 0; i < pages.GetLength(0); i++)
                {
                    Assert.Equal("", session.Send("tap " + pages[i, 0]));
                    Assert.Contains(pages[i, 1], Await(session, pages[i, 1]));
                }
            }
            finally
            {
                // This runs even when an assertion fails, before the Session is disposed.
                session.Send("device power off");
            }
        }
    }
}
