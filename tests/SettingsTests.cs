/*
 * Starts the app on a device whose memory cells hold the three valve modes, the two brightness
 * levels and the valve switch, opens Settings and compares the page with those cells. The first
 * test only reads. The second moves both brightness bars, turns the switch on and edits mode 1,
 * then changes one cell on the device side. It then leaves and reopens Settings and expects both
 * its own writes and the changed cell.
 */
using Tests;
using Xunit;

// The Settings page (J31-J35): interface info, the values read from the device's memory cells, and the writes of
// brightness, valve normal mode and an automatic valve mode back into those cells.
public class SettingsTests
{
    /// <summary>
    /// Cells 1-3, 4-6 and 7-9 give rpm, throttle and delay for modes 1, 2 and 3. Cells 0xC8 and
    /// 0xC9 feed the sun and night bars. Each test appends cell 0xCA for the valve switch.
    /// </summary>
    private const string Device =
        HostApp.DeviceIdentity +
        "lv 2 1450\n" +
        "mem 1 3000\n" +
        "mem 2 20.5\n" +
        "mem 3 1000\n" +
        "mem 4 2500\n" +
        "mem 5 35\n" +
        "mem 6 3000\n" +
        "mem 7 3900\n" +
        "mem 8 62.5\n" +
        "mem 9 4000\n" +
        "mem 0xC8 70\n" +
        "mem 0xC9 25\n";

    [Fact]
    public void ShowsInterfaceInfoAndTheDeviceMemory()
    {
        // Cell 0xCA at 1 shows as a checked valve switch; the second test uses 0 for unchecked.
        using (HostApp app = new HostApp(Device + "mem 0xCA 1\n"))
        {
            app.Connect();
            app.Send("tap ButtonSettings");

            // Delays appear in thousandths, so cell 3's 1000 shows as 1 and cell 9's 4000 as 4.
            // Throttle 35 shows with one decimal, as 35.0.
            app.WaitFor(60000,
                "txtDeviceName_Value TextView text=\"V.Dialogue_BLE_0001\"",
                "txtFirmware TextView text=\"B25\"",
                "txtSoftware TextView text=\"1.06\"",
                "sunmodeBar SeekBar progress=70/100",
                "nightmodeBar SeekBar progress=25/100",
                "valveswitch Switch checked",
                "edt_mode1rpm EditText text=\"3000\"",
                "edt_mode1tps EditText text=\"20.5\"",
                "edt_mode1timedelay EditText text=\"1\"",
                "edt_mode2rpm EditText text=\"2500\"",
                "edt_mode2tps EditText text=\"35.0\"",
                "edt_mode2timedelay EditText text=\"3\"",
                "edt_mode3rpm EditText text=\"3900\"",
                "edt_mode3tps EditText text=\"62.5\"",
                "edt_mode3timedelay EditText text=\"4\"");
        }
    }

    // What is written is read back from the device on entering the page again (a cell changed on the device
    // meanwhile shows that the page was read anew).
    [Fact]
    public void WritesBrightnessValveModeAndAutoMode1ToTheDevice()
    {
        using (HostApp app = new HostApp(Device + "mem 0xCA 0\n"))
        {
            app.Connect();
            app.Send("tap ButtonSettings");
            // Waiting for the last mode-3 field as well as the switch makes sure the whole page
            // has been filled before anything is changed.
            app.WaitFor(60000, "valveswitch Switch unchecked", "edt_mode3timedelay EditText text=\"4\"");

            app.Send("seek sunmodeBar 40");
            app.Send("seek nightmodeBar 15");
            app.Send("check valveswitch");
            // Tapping mode1_lock makes the mode-1 fields editable. The second tap below closes
            // them again, and on re-entry they show as disabled.
            app.Send("tap mode1_lock");
            app.Send("type edt_mode1rpm 3500");
            app.Send("type edt_mode1rpm 4500");
            // Of all the typed values only 3500 and 45.5 stay, as the asserts below check; 4500,
            // 99999999999 and 100.5 leave the fields as they were.
            app.Send("type edt_mode1rpm 99999999999");
            app.Send("type edt_mode1tps 45.5");
            app.Send("type edt_mode1tps 100.5");
            app.Send("type edt_mode1timedelay 2");
            string typed = app.Send("screen");
            Assert.Contains("edt_mode1rpm EditText text=\"3500\"", typed);
            Assert.Contains("edt_mode1tps EditText text=\"45.5\"", typed);
            app.Send("tap mode1_lock");

            // Cell 9 is changed on the device side, so 7000 must come back as a mode-3 delay of 7.
            app.Send("device mem 9 7000");
            app.Send("tap ButtonHome");
            app.Send("tap ButtonSettings");

            app.WaitFor(60000,
                "edt_mode3timedelay EditText text=\"7\"",
                "sunmodeBar SeekBar progress=40/100",
                "nightmodeBar SeekBar progress=15/100",
                "valveswitch Switch checked",
                "edt_mode1rpm EditText text=\"3500\" disabled",
                "edt_mode1tps EditText text=\"45.5\" disabled",
                "edt_mode1timedelay EditText text=\"2\" disabled");
        }
    }
}
