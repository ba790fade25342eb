/*
 * Drives the DTC page through HostApp. A device state of trouble codes and readiness values is
 * started, connected and opened with OpenDtc. The tests check the page against that state, against
 * changes sent with "device lv" lines, and against a clear followed by leaving and reopening the
 * page. Readiness builds the 15 readiness lines with at most two ids set to 1.
 */
using System;
using System.Threading;
using Xunit;

namespace Tests
{
    // The DTC page as a user sees it: the device's trouble codes listed by their display code and name from DTC.dat,
    // the readiness monitors' images following the device's values, and clearing the codes.
    public class DtcTests
    {
        private const string BaseState =
            HostApp.DeviceIdentity +
            "lv 2 1450\n";

        private static string Readiness(int failedA, int failedB)
        {
            string text = "";
            // Each of the 15 ids gets a line with value 1 if it is failedA or failedB and 0
            // otherwise; Readiness(106, 10001) sets only 106 and 10001 to 1.
            foreach (int id in new int[] { 103, 104, 105, 106, 107, 108, 109, 110, 111, 112, 113, 10000, 10001, 10002, 10003 })
            {
                text += "lv " + id + " " + (id == failedA || id == failedB ? 1 : 0) + "\n";
            }
            return text;
        }

        private static HostApp OpenDtc(string state)
        {
            HostApp app = new HostApp(BaseState + state);
            app.Connect();
            // A successful tap prints nothing before the next prompt, so any reply text means the
            // tap failed.
            Assert.Equal("", app.Send("tap ButtonDTC"));
            return app;
        }

        [Fact]
        public void ListShowsTheDeviceCodesFoundInDtcDat()
        {
            // 1999 (a maker's own code, outside P0000-P0999) is not in DTC.dat: it is left out of the list.
            using (HostApp app = OpenDtc("dtc 0420\ndtc 1999\ndtc 0123\n"))
            {
                // Three codes are sent but rows=2 is expected, because one of them is not listed.
                string screen = app.WaitFor(60000, "dtc_lv ListView rows=2",
                    "tvDtcCode TextView text=\"P0420\"", "tvDtcDesc TextView text=\"Catalyst System Efficiency Below Threshold (Bank 1)\"",
                    "tvDtcCode TextView text=\"P0123\"", "tvDtcDesc TextView text=\"Throttle/Pedal Position Sensor/Switch \"A\" Circuit High\"");
                Assert.DoesNotContain("1999", screen);
                Assert.DoesNotContain("No DTC", screen);
            }
        }

        [Fact]
        public void ReadinessImagesFollowTheDeviceValues()
        {
            using (HostApp app = OpenDtc(Readiness(106, 10001)))
            {
                // In this state, 106 shows as the CAT monitor failed and 10001 as the NOX monitor
                // failed; all others show ok.
                app.WaitFor(60000,
                    "imgMIS ImageView image=readiness_mis_ok", "imgFUE ImageView image=readiness_fue_ok",
                    "imgCAT ImageView image=readiness_cat_failed", "imgO2S ImageView image=readiness_o2s_ok",
                    "imgHCC ImageView image=readiness_hcc_ok", "imgNOX ImageView image=readiness_nox_failed",
                    "imgDPF ImageView image=readiness_dpf_ok");

                app.Send("device lv 106 0");
                app.Send("device lv 111 1");
                // Clearing 106 and setting 111 turns CAT ok and O2S failed, while NOX keeps its
                // failed image.
                app.WaitFor(30000, "imgCAT ImageView image=readiness_cat_ok", "imgO2S ImageView image=readiness_o2s_failed",
                    "imgNOX ImageView image=readiness_nox_failed");
            }
        }

        [Fact]
        public void ReadinessImagesShowAfterAnotherPageStreamed()
        {
            // Leaving a page stops its live data, so the readiness ids are not added to the last page's ids.
            using (HostApp app = new HostApp(BaseState + "lv 5 88\nlv 13 42\nlv 17 12.5\nlv 66 13.8\n" + Readiness(106, 10001)))
            {
                app.Connect();
                Assert.Equal("", app.Send("tap ButtonLiveData"));
                app.WaitFor(30000, "liveData_rpmGaugeView LiveDataRPMGaugeView value=1450");
                Assert.Equal("", app.Send("tap ButtonDTC"));
                // The readiness images must appear even though the live data page streamed other
                // ids just before.
                app.WaitFor(60000, "imgMIS ImageView image=readiness_mis_ok", "imgCAT ImageView image=readiness_cat_failed",
                    "imgNOX ImageView image=readiness_nox_failed", "imgDPF ImageView image=readiness_dpf_ok");
            }
        }

        [Fact]
        public void ClearedCodesStayClearedOnReentry()
        {
            using (HostApp app = OpenDtc("dtc 0301\ndtc 0562\n"))
            {
                app.WaitFor(60000, "tvDtcCode TextView text=\"P0301\"", "tvDtcCode TextView text=\"P0562\"");

                Assert.Equal("", app.Send("tap dtc_btn_clearDTC"));
                // The re-read after the clear must not bring the old codes back.
                DateTime end = DateTime.UtcNow.AddSeconds(8);
                while (DateTime.UtcNow < end)
                {
                    string screen = app.Send("screen");
                    Assert.Contains("tvDtcCode TextView text=\"No DTC\"", screen);
                    Assert.DoesNotContain("P0301", screen);
                    Thread.Sleep(300);
                }

                Assert.Equal("", app.Send("tap ButtonHome"));
                app.WaitFor(30000, "home_tv_vin");
                Assert.Equal("", app.Send("tap ButtonDTC"));
                // The pause gives the reopened page time to read the device before the list is
                // checked.
                Thread.Sleep(5000);
                string again = app.WaitFor(30000, "dtc_lv ListView rows=1", "tvDtcCode TextView text=\"No DTC\"",
                    "tvDtcDesc TextView text=\"No Trouble Code.\"");
                // No P0 code at all may appear after reentry.
                Assert.DoesNotContain("P0", again);
            }
        }
    }
}
