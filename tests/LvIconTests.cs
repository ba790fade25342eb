/*
 * Drives the LV icon page through HostApp against a device that supports five live-value ids. The
 * first test checks which toggles are enabled, then chooses three and expects a notice instead of
 * a gauge grid. The second test chooses four and reads each grid cell through AssertCell. It then
 * returns to the page, takes two icons out and expects a one-column grid. Every check reads the
 * screen text that WaitFor or Send returns.
 */
using System;
using System.Linq;
using Tests;
using Xunit;

// The LV icon dashboard (J42, J43): toggles for the icons whose DM_ICON ids the ECU supports, the notice for a count
// other than 2, 4 or 6, and the gauge grid with the device's values.
public class LvIconTests
{
    // Supported: rpm 2, coolant 5 (water temp), speed 13, throttle 17, battery 66; no other DM_ICON id.
    private const string Device =
        HostApp.DeviceIdentity +
        "lv 2 4000\n" +
        "lv 5 80\n" +
        "lv 13 150\n" +
        "lv 17 25.5\n" +
        "lv 66 12\n";

    [Fact]
    public void OnlySupportedIconsCanBeChosenAndThreeGetTheNotice()
    {
        using (HostApp app = new HostApp(Device))
        {
            app.Connect();
            app.Send("tap ButtonLVIcon");
            // Once the rpm toggle shows, the page is taken as loaded, and the same screen text is
            // checked for every toggle below.
            string page = app.WaitFor(30000, "lvDataIconf_rpmToggleButton");

            foreach (string on in new[] { "vehiclespeed", "rpm", "watertemp", "battery", "throttleposition" })
            {
                // The newline right after text="OFF" means no " disabled" follows, so these five
                // toggles are enabled but off.
                Assert.Contains("lvDataIconf_" + on + "ToggleButton ToggleButton unchecked text=\"OFF\"\n", page);
            }
            foreach (string off in new[] { "oilTemp", "boost", "fuelpress", "exhausttem", "afr", "oilpressure", "intakeairtem" })
            {
                // Icons whose ids the device does not support get disabled toggles.
                Assert.Contains("lvDataIconf_" + off + "ToggleButton ToggleButton unchecked text=\"OFF\" disabled", page);
            }

            app.Send("check lvDataIconf_rpmToggleButton");
            app.Send("check lvDataIconf_watertempToggleButton");
            app.Send("check lvDataIconf_batteryToggleButton");
            app.Send("tap btnOK");

            string notice = app.WaitFor(30000, "title=\"LV DATA ICON NOTICE\"");
            // With three icons chosen the notice appears and no grid is built, and dismissing it
            // still leaves no grid.
            Assert.DoesNotContain("gridView", notice);
            app.Send("button positive");
            Assert.DoesNotContain("gridView", app.Send("screen"));
        }
    }

    [Fact]
    public void FourChosenShowTheirValuesInTwoColumns()
    {
        using (HostApp app = new HostApp(Device))
        {
            app.Connect();
            app.Send("tap ButtonLVIcon");
            app.WaitFor(30000, "lvDataIconf_rpmToggleButton");
            app.Send("check lvDataIconf_rpmToggleButton");
            app.Send("check lvDataIconf_watertempToggleButton");
            app.Send("check lvDataIconf_vehiclespeedToggleButton");
            app.Send("check lvDataIconf_batteryToggleButton");
            app.Send("tap btnOK");

            string grid = app.WaitFor(60000, "GridView cells=4 columns=2", "text=\"4000\"", "text=\"80\"", "text=\"150\"", "text=\"12.00\"");
            Assert.DoesNotContain("ButtonHome", grid);
            // Each cell's text begins after "] - RelativeLayout"; Skip(1) drops what comes before
            // the first cell, leaving one chunk per cell in grid order.
            string[] cells = grid.Split("] - RelativeLayout").Skip(1).ToArray();
            Assert.Equal(4, cells.Length);
            // progress = (value - min) / (max - min) in % of the DM range: rpm 0-16000, ECT -40-215, VSS 0-300, BATT 0-20.
            AssertCell(cells[0], "rpm", "progress=25/100", "\"4000\"", "\"rpm\"", "\"RPM\"");
            // ECT trace: (80 - (-40)) / (215 - (-40)) = 120 / 255 ≈ 47.06, which shows as 47.
            AssertCell(cells[1], "watertemp", "progress=47/100", "\"80\"", "\"°C\"", "\"ECT\"");
            AssertCell(cells[2], "vehiclespeed", "progress=50/100", "\"150\"", "\"km/h\"", "\"VSS\"");
            // Battery shows with two decimals, so 12 becomes 12.00, while rpm shows 4000 without
            // decimals.
            AssertCell(cells[3], "battery", "progress=60/100", "\"12.00\"", "\"V\"", "\"BATT\"");

            app.Send("tap btnOK");
            // OK on the grid returns to the selection page, where ButtonHome shows again after
            // being absent from the grid screen.
            string back = app.WaitFor(30000, "ButtonHome", "lvDataIconf_rpmToggleButton");
            Assert.DoesNotContain("gridView", back);

            // The four earlier choices are still set, so these two checks take coolant and battery
            // out. Rpm and speed remain, and their two cells fit one column.
            app.Send("check lvDataIconf_watertempToggleButton");
            app.Send("check lvDataIconf_batteryToggleButton");
            app.Send("tap btnOK");
            app.WaitFor(60000, "GridView cells=2 columns=1", "text=\"4000\"", "text=\"150\"");
        }
    }

    private static void AssertCell(string cell, string icon, string progress, string value, string unit, string shortName)
    {
        // The newline after the icon name stops a longer background name that begins with the same
        // text from matching.
        Assert.Contains("imgv ImageView image=none background=" + icon + "\n", cell);
        Assert.Contains("pnggaugeProgress PngGauge " + progress, cell);
        Assert.Contains("tvCourse0 TextView text=" + value, cell);
        Assert.Contains("tvUnit TextView text=" + unit, cell);
        Assert.Contains("tvShortName TextView text=" + shortName, cell);
    }
}
