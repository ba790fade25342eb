using System;
using Xunit;

namespace Tests
{
    // The live data page as a user sees it: four tiles with the values the device streams (name, value, unit from
    // DM.dat), the rpm gauge, the fuel-system and O2 indicators; and choosing a tile's parameter in its dialog.
    public class LiveDataTests
    {
        // Listed in this order to the app, so the tiles start with rows 0-3: rpm, valve (pattern text), battery
        // (two decimals), coolant.
        private const string DeviceState =
            HostApp.DeviceIdentity +
            "lv 2 1450\n" +
            "lv 30 2\n" +
            "lv 66 13.8\n" +
            "lv 5 88\n" +
            "lv 13 42\n" +
            "lv 115 2\n" +
            "lv 116 4\n" +
            "lv 198 0.98\n" +
            "lv 206 1.02\n";

        private static HostApp OpenLiveData()
        {
            HostApp app = new HostApp(DeviceState);
            app.Connect();
            Assert.Equal("", app.Send("tap ButtonLiveData"));
            return app;
        }

        [Fact]
        public void TilesGaugeAndIndicatorsFollowTheDevice()
        {
            using (HostApp app = OpenLiveData())
            {
                app.WaitFor(60000,
                    "tvLeftTopTitle TextView text=\"RPM\"", "tvLeftTopValue TextView text=\"1450\"", "tvLeftTopValueUnit TextView text=\"rpm",
                    "tvRightTopTitle TextView text=\"VALVE\"", "tvRightTopValue TextView text=\"ON\"",
                    "tvLeftBottomTitle TextView text=\"BATT\"", "tvLeftBottomValue TextView text=\"13.80\"", "tvLeftBottomValueUnit TextView text=\"V",
                    "tvRightBottomTitle TextView text=\"ECT\"", "tvRightBottomValue TextView text=\"88\"",
                    "liveData_rpmGaugeView LiveDataRPMGaugeView value=1450",
                    "liveData_imgFuelStatus1 ImageView image=drCLGreen", "liveData_imgFuelStatus2 ImageView image=dropendrive",
                    "liveData_imgShortTermFuelTrimBank1 ImageView image=drTrim_RichRed",
                    "liveData_imgShortTermFuelTrimBank2 ImageView image=drTrim_LeanBlue");

                app.Send("device lv 2 3000");
                app.Send("device lv 115 8");
                app.Send("device lv 198 1.05");
                app.WaitFor(30000,
                    "tvLeftTopValue TextView text=\"3000\"", "liveData_rpmGaugeView LiveDataRPMGaugeView value=3000",
                    "liveData_imgFuelStatus1 ImageView image=drOLFaultRed",
                    "liveData_imgShortTermFuelTrimBank1 ImageView image=drTrim_LeanBlue");
            }
        }

        [Fact]
        public void ATileShowsTheChosenParameter()
        {
            using (HostApp app = OpenLiveData())
            {
                app.WaitFor(60000, "tvLeftTopValue TextView text=\"1450\"");

                Assert.Equal("", app.Send("tap rlLeftTop"));
                app.WaitFor(30000, "text=\"Vehicle speed\"");
                // The other tiles' parameters are not offered, the tile's own is checked and cannot be chosen again.
                Assert.Contains("not shown", app.Send("item ld_dialog_lv 1 cbChoice"));
                Assert.Contains("disabled", app.Send("item ld_dialog_lv 0 cbChoice"));
                Assert.Equal("", app.Send("item ld_dialog_lv 4 cbChoice"));
                Assert.Equal("", app.Send("tap dialog_btn_ok"));
                app.WaitFor(30000, "tvLeftTopValue TextView text=\"42\"", "tvRightTopValue TextView text=\"ON\"");

                app.Send("device lv 13 57");
                app.WaitFor(30000, "tvLeftTopValue TextView text=\"57\"");

                // The next tile's dialog offers the parameter the first tile gave up and hides the one it took.
                Assert.Equal("", app.Send("tap rlRightTop"));
                string dialog = app.WaitFor(30000, "text=\"Engine speed\"");
                Assert.DoesNotContain("text=\"Vehicle speed\"", dialog);
                Assert.Equal("", app.Send("item ld_dialog_lv 0 cbChoice"));
                Assert.Equal("", app.Send("tap dialog_btn_ok"));
                app.WaitFor(30000, "tvRightTopValue TextView text=\"1450\"", "tvLeftTopValue TextView text=\"57\"");
            }
        }
    }
}
