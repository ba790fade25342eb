/*
 * Checks the Log page through HostApp. Best 0-100 and 0-400 times are prewritten into the
 * preferences file before start. The average fuel comes from the device state's fuel line, and the
 * clear buttons are checked both right away and after leaving to Home and returning.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using CommonLib.CaldaRel.Enum;
using Xunit;

// The Log page (issue 8): the vehicle as Home shows it, the best 0-100 / 0-400 times kept from earlier runs, the
// average fuel read from the device, and the buttons clearing each.
public class LogPageTests
{
    private static string Device(string fuelMl)
    {
        // The fuel value shows on the page divided by 1000 with one decimal: "7300" gives "7.3"
        // and "9600" gives "9.6".
        return Tests.HostApp.DeviceIdentity +
            "lv 2 1450\n" +
            "fuel " + fuelMl + "\n";
    }

    // Best records from earlier runs, as the app keeps them in its preferences file.
    private static string DataWithRecords(string best0100, string best0400)
    {
        // The file is written before the app starts, so the run reads these records as if earlier
        // runs had stored them.
        string folder = Directory.CreateTempSubdirectory("app-data").FullName;
        Directory.CreateDirectory(Path.Combine(folder, "shared_prefs"));
        File.WriteAllText(Path.Combine(folder, "shared_prefs", "TheUI.TheUI_preferences.xml"),
            "<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"yes\"?>\n<map>\n" +
            "  <float name=\"" + SharedPreferenceNames.ZERO_TO_100_BEST_RECORD + "\" value=\"" + best0100 + "\" />\n" +
            "  <float name=\"" + SharedPreferenceNames.ZERO_TO_400_BEST_RECORD + "\" value=\"" + best0400 + "\" />\n" +
            "</map>\n");
        return folder;
    }

    private static string Text(string screen, string id)
    {
        // Groups[1].Value is "" when the id is not on screen, which would then make the matching
        // check in the caller look for an empty text.
        return Regex.Match(screen, id + " TextView text=\"([^\"]*)\"").Groups[1].Value;
    }

    [Fact]
    public void PageShowsVehicleRecordsAndDeviceFuel()
    {
        using (Tests.HostApp app = new Tests.HostApp(Device("7300"), DataWithRecords("4.37", "12.81")))
        {
            string home = app.Connect();
            app.Send("tap ButtonLog");
            // Brand and area are taken from Home's own screen, so the Log page must show the same
            // values without the test fixing them.
            app.WaitFor(30000,
                "tvBrand TextView text=\"" + Text(home, "home_tv_brand") + "\"",
                "tvArea TextView text=\"" + Text(home, "home_tv_area") + "\"",
                "tvVIN TextView text=\"JYARN23E0FA000123\"",
                "tv0_100 TextView text=\"4.37\"",
                "tv0_400 TextView text=\"12.81\"",
                "tvAVG TextView text=\"7.3\"");
        }
    }

    [Fact]
    public void ClearButtonsZeroEachBestRecord()
    {
        using (Tests.HostApp app = new Tests.HostApp(Device("7300"), DataWithRecords("5.02", "13.4")))
        {
            app.Connect();
            app.Send("tap ButtonLog");
            // The stored "13.4" is shown with two decimals as "13.40".
            app.WaitFor(30000, "tv0_100 TextView text=\"5.02\"", "tv0_400 TextView text=\"13.40\"");

            app.Send("tap btnClear_0_100");
            // Clearing 0-100 must leave the 0-400 record untouched.
            app.WaitFor(10000, "tv0_100 TextView text=\"0.00\"", "tv0_400 TextView text=\"13.40\"");
            app.Send("tap btnClear_0_400");
            app.Send("tap ButtonHome");
            app.Send("tap ButtonLog");
            app.Send("wait 1500");
            // Both records stay at 0.00 after leaving to Home and returning, so each clear is kept
            // and not only shown.
            app.WaitFor(10000, "tv0_100 TextView text=\"0.00\"", "tv0_400 TextView text=\"0.00\"");
        }
    }

    [Fact]
    public void ClearFuelZeroesItOnTheDevice()
    {
        using (Tests.HostApp app = new Tests.HostApp(Device("9600")))
        {
            app.Connect();
            app.Send("tap ButtonLog");
            app.WaitFor(30000, "tvAVG TextView text=\"9.6\"");

            app.Send("tap btnClear_tvAVG");
            // After the clear, the page reads the value back from the device as 0.
            app.WaitFor(10000, "tvAVG TextView text=\"0.0\"");
            app.Send("wait 1500");
            app.Send("tap ButtonHome");
            app.Send("tap ButtonLog");
            app.Send("wait 3000");
            // The pause and the return trip let the page read the device again, and the fuel must
            // still be 0.0.
            app.WaitFor(10000, "tvAVG TextView text=\"0.0\"");
        }
    }
}
