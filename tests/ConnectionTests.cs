/*
 * Drives the host app through its Bluetooth connection flows, each test starting a fresh process
 * from a device state built by DeviceState. A later HostApp given an earlier run's DataFolder sees
 * that run's stored data, which is how the remembered device and forgetting it are checked. Dialog
 * answers are sent as "button positive" or "button negative". When an answer should end the
 * process, SendAndExpectExit tolerates the missing prompt and then requires the exit.
 */
using System;
using System.IO;
using Tests;
using Xunit;

// The app's connection handling around the first connection (issue 6), as a user meets it on the host: the phone's
// Bluetooth switched off at start, later runs with the remembered device, the device lost while connected, a
// connection that never completes, and forgetting the device on Settings.
public class ConnectionTests
{
    private const string Vin = "JYARN23E0FA000123";
    /// <summary>
    /// The VIN must match the one in HostApp.DeviceIdentity, since Home shows the connected
    /// device's VIN.
    /// </summary>
    private const string HomeVin = "home_tv_vin TextView text=\"" + Vin + "\"";

    private static string DeviceState(string extra)
    {
        // The extra lines, such as "bluetooth off" or "connect never", are appended after the
        // identity and the live values.
        return Tests.HostApp.DeviceIdentity +
               "lv 2 1450\n" +
               "lv 30 2\n" +
               "lv 5 88\n" +
               "lv 17 3.5\n" +
               "gesture 0x10\n" +
               extra;
    }

    // The line's action ends the app's process (it never prints its prompt again).
    private static void SendAndExpectExit(HostApp app, string line)
    {
        // When the process exits, HostApp's Reply throws TimeoutException because no prompt
        // arrives, so the exception is swallowed and the exit is checked below.
        try
        {
            app.Send(line);
        }
        catch (TimeoutException)
        {
        }
        Assert.True(app.HasExited(20000), "The app did not close after `" + line + "`");
    }

    private static string StoredPreferences(HostApp app)
    {
        // Directory.GetFiles throws if shared_prefs does not exist, so this is only called after a
        // run that has written preferences.
        string folder = Path.Combine(app.DataFolder, "shared_prefs");
        string all = "";
        foreach (string file in Directory.GetFiles(folder))
        {
            all += File.ReadAllText(file);
        }
        return all;
    }

    [Fact]
    public void BluetoothOffAtStartAsksToSwitchItOn()
    {
        using (HostApp app = new HostApp(DeviceState("bluetooth off\n")))
        {
            app.WaitFor(40000, "Bluetooth is off");
            app.Send("button positive");
            // Accepting the prompt lets the normal first connection go through.
            app.Connect();
        }

        using (HostApp app = new HostApp(DeviceState("bluetooth off\n")))
        {
            app.WaitFor(40000, "Bluetooth is off");
            SendAndExpectExit(app, "button negative");
        }
    }

    [Fact]
    public void LaterRunConnectsToTheRememberedDevice()
    {
        string dataFolder;
        using (HostApp first = new HostApp(DeviceState("")))
        {
            first.Connect();
            dataFolder = first.DataFolder;
        }

        using (HostApp later = new HostApp(DeviceState(""), dataFolder))
        {
            later.WaitFor(60000, HomeVin);
            // Printed holds all output since start, so neither scanning text may have appeared at
            // any point in the later run.
            Assert.DoesNotContain("Scanning for devices", later.Printed);
            Assert.DoesNotContain("device(s) found", later.Printed);
        }
    }

    [Fact]
    public void LostConnectionOffersRescan()
    {
        using (HostApp app = new HostApp(DeviceState("")))
        {
            app.Connect();
            app.Send("tap ButtonLiveData");
            app.WaitFor(30000, "tvLeftTopValue TextView text=\"1450\"");

            app.Send("device power off");
            app.WaitFor(30000, "Connection lost");
            app.Send("device power on");
            // The rpm is changed before reconnecting, so seeing 2000 proves that data flows after
            // the rescan and not from before the loss.
            app.Send("device lv 2 2000");
            app.Send("button positive");
            string screen = app.WaitFor(60000, "tvLeftTopValue TextView text=\"2000\"");
            Assert.DoesNotContain("Connection lost", screen);

            app.Send("device power off");
            app.WaitFor(30000, "Connection lost");
            SendAndExpectExit(app, "button negative");
            // After declining the rescan, the device name must not remain in any preferences file.
            Assert.DoesNotContain("V.Dialogue_BLE_0001", StoredPreferences(app));
        }
    }

    // The wrapper gives a connection 60 s before it calls it over time.
    [Fact]
    public void ConnectionThatNeverCompletesEndsInOverTime()
    {
        using (HostApp app = new HostApp(DeviceState("connect never\n")))
        {
            app.WaitFor(40000, "device(s) found");
            app.Send("item - 0");
            app.Send("button positive");
            // The wait is 120 s, longer than the 60 s the wrapper allows, so the over-time message
            // has time to appear.
            app.WaitFor(120000, "Bluetooth Connect Over Time");
            Assert.DoesNotContain(HomeVin, app.Send("screen"));
            SendAndExpectExit(app, "button positive");
        }
    }

    [Fact]
    public void ForgettingTheDeviceOnSettings()
    {
        string dataFolder;
        using (HostApp app = new HostApp(DeviceState("")))
        {
            app.Connect();
            dataFolder = app.DataFolder;
            app.Send("tap ButtonSettings");
            app.WaitFor(30000, "lldevice_name");

            app.Send("longtap lldevice_name");
            app.WaitFor(30000, "Forget device");
            app.Send("button negative");
            // Declining closes the dialog and leaves the app running; HasExited(0) checks this
            // without waiting.
            Assert.DoesNotContain("Forget device", app.Send("screen"));
            Assert.False(app.HasExited(0));

            app.Send("longtap lldevice_name");
            app.WaitFor(30000, "Forget device");
            SendAndExpectExit(app, "button positive");
        }

        using (HostApp next = new HostApp(DeviceState(""), dataFolder))
        {
            // The next run with the same data shows the device list again, so the remembered
            // device is gone.
            next.WaitFor(40000, "device(s) found");
        }
    }
}
