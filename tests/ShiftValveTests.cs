/*
 * Runs the shift-light and exhaust-valve pages through HostApp, with the device's rpm in live
 * value 2 and the valve mode in live value 30. IndicatorImages samples the indicator's background
 * repeatedly, so a steady indicator yields one image name and a blinking one yields two.
 * SetThreshold enters the rpm limit through the page's dialog, and WaitPrinted polls the host's
 * printed output for a toast. The threshold test starts a second app on the first one's data
 * folder.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Tests
{
    // The shift-light page (rpm against the threshold set in its dialog) and the exhaust-valve page (mode to the device
    // and back), run through the host as a user does.
    public class ShiftValveTests
    {
        private static string DeviceState(int rpm, int valveMode)
        {
            return HostApp.DeviceIdentity +
                   "lv 2 " + rpm + "\n" +
                   "lv 30 " + valveMode + "\n";
        }

        // The indicator's image at several moments about a blink apart.
        private static HashSet<string> IndicatorImages(HostApp app)
        {
            HashSet<string> seen = new HashSet<string>();
            // Fifteen samples 70 ms apart, plus the time of the screen calls, span at least 1.05
            // s, enough to catch a blinking indicator in both images.
            for (int i = 0; i < 15; i++)
            {
                // The .* skips any attributes before background, and the image name is captured as
                // word characters.
                Match m = Regex.Match(app.Send("screen"), @"imgIndicator ImageView .*background=(\w+)");
                Assert.True(m.Success, "no indicator on the screen");
                seen.Add(m.Groups[1].Value);
                Thread.Sleep(70);
            }
            return seen;
        }

        private static void SetThreshold(HostApp app, string text)
        {
            app.Send("tap rlbtnSettingRPM");
            app.WaitFor(10000, "edtRangeHigh EditText");
            app.Send("type edtRangeHigh " + text);
            app.Send("tap btnOK");
            // The dialog's field must be gone from the very next screen, so OK has to close the
            // dialog.
            Assert.DoesNotContain("edtRangeHigh", app.Send("screen"));
        }

        private static void WaitPrinted(HostApp app, int timeoutMs, string text)
        {
            DateTime end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            // Printed is checked every 200 ms until the deadline, and a failure reports everything
            // printed so far.
            while (!app.Printed.Contains(text))
            {
                Assert.True(DateTime.UtcNow < end, "never printed " + text + ":\n" + app.Printed);
                Thread.Sleep(200);
            }
        }

        [Fact]
        public void ShiftIndicatorIsSteadyBelowAndBlinksFrom95PercentOfTheThreshold()
        {
            using (HostApp app = new HostApp(DeviceState(1850, 2)))
            {
                app.Connect();
                app.Send("tap ButtonShift");
                app.WaitFor(10000, "rlbtnSettingRPM");
                // With a threshold of 2000, 95 % is 1900, so rpm 1850 must stay steady and 1950
                // must blink.
                SetThreshold(app, "2000");

                // The pause lets the page take in the new threshold and rpm before the indicator
                // is sampled.
                Thread.Sleep(1500);
                Assert.Equal(new[] { "alert_dark" }, IndicatorImages(app));

                app.Send("device lv 2 1950");
                // Waiting for the light image first makes sampling start after the rpm change to
                // 1950 has reached the page.
                app.WaitFor(10000, "background=alert_light");
                HashSet<string> seen = IndicatorImages(app);
                Assert.Contains("alert_light", seen);
                Assert.Contains("alert_dark", seen);
            }
        }

        [Fact]
        public void ThresholdDialogKeepsAWholeNumber()
        {
            string dataFolder;
            using (HostApp app = new HostApp(DeviceState(1950, 2)))
            {
                // The folder is kept so the second app starts on the same saved data.
                dataFolder = app.DataFolder;
                app.Connect();
                app.Send("tap ButtonShift");
                app.WaitFor(10000, "rlbtnSettingRPM");
                SetThreshold(app, "2500");
                Thread.Sleep(1500);
                // With a threshold of 2500, 95 % is 2375, which is above rpm 1950, so the light
                // must stay dark.
                Assert.Equal(new[] { "alert_dark" }, IndicatorImages(app));
            }

            using (HostApp later = new HostApp(DeviceState(1950, 2), dataFolder))
            {
                // The second run gets no Connect call; the test waits until Home shows the
                // vehicle's VIN before using the menu.
                later.WaitFor(40000, "home_tv_vin TextView text=\"JYARN23E0FA000123\"");
                later.Send("tap ButtonShift");
                later.WaitFor(10000, "rlbtnSettingRPM");
                Thread.Sleep(1500);
                Assert.Equal(new[] { "alert_dark" }, IndicatorImages(later));
                later.Send("tap rlbtnSettingRPM");
                // The dialog must open with 2500, the value entered in the first run.
                later.WaitFor(10000, "edtRangeHigh EditText text=\"2500\"");
            }
        }

        [Fact]
        public void ValveModeGoesToTheDeviceAndComesBack()
        {
            using (HostApp app = new HostApp(DeviceState(1450, 1)))
            {
                app.Connect();
                app.Send("tap ButtonValue");
                // Live value 30 at 1 shows on the page as OFF.
                app.WaitFor(10000, "Valve_rbOFF RadioButton checked");

                app.Send("check Valve_rbMODE2");
                WaitPrinted(app, 10000, "[toast] ACT OK. Mode : AUTO2_MODE");
                // After three more seconds of device readings, MODE2 must still be the checked
                // button.
                Thread.Sleep(3000);
                app.WaitFor(10000, "Valve_rbMODE2 RadioButton checked", "Valve_rbOFF RadioButton unchecked");

                // The page follows the device only when its state changes: OFF comes back only if the device went to auto 2.
                app.Send("device lv 30 1");
                app.WaitFor(10000, "Valve_rbOFF RadioButton checked", "Valve_rbMODE2 RadioButton unchecked");
            }
        }
    }
}
