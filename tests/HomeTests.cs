/*
 * Checks Home's video player and its user-chosen logo through HostApp. The logo test picks a
 * generated PNG and then cancels a second pick, which must keep the logo. It then starts a new run
 * on the same data folder to see that the logo is still shown.
 */
using System;
using System.IO;
using Xunit;

// Home's extras (issue 7): the promo video cued in the player, and a logo chosen by the user that stays across runs.
public class HomeTests
{
    private const string Device =
        Tests.HostApp.DeviceIdentity +
        "lv 2 1450\n" +
        "fuel 5000\n";

    [Fact]
    public void PlayerCuesThePromoVideo()
    {
        using (Tests.HostApp app = new Tests.HostApp(Device))
        {
            app.WaitFor(60000, "home_youtub_fragment FrameLayout video=mqVCbdZ5Amg");
        }
    }

    [Fact]
    public void ChosenLogoIsShownAndRemembered()
    {
        string logo = Path.Combine(Directory.CreateTempSubdirectory("logo").FullName, "shop.png");
        File.WriteAllBytes(logo, Png(4, 3));
        string dataFolder;
        using (Tests.HostApp app = new Tests.HostApp(Device))
        {
            dataFolder = app.DataFolder;
            string home = app.Connect();
            // Before any pick, Home shows no logo image.
            Assert.Contains("home_iv ImageView image=none", home);

            app.Send("tap home_iv");
            app.Send("pickfile " + logo);
            app.WaitFor(30000, "home_iv ImageView image=" + logo);

            app.Send("tap home_iv");
            // A pick with no file acts as a cancelled pick, so the earlier logo must stay.
            app.Send("pickfile");
            app.Send("wait 500");
            Assert.Contains("home_iv ImageView image=" + logo, app.Send("screen"));
        }
        // Reusing dataFolder makes the new run start with the first run's stored choice.
        using (Tests.HostApp again = new Tests.HostApp(Device, dataFolder))
        {
            again.WaitFor(60000, "home_iv ImageView image=" + logo);
        }
    }

    // A PNG signature and IHDR chunk: what a picture decoder reads first.
    private static byte[] Png(int width, int height)
    {
        byte[] png = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52,
            0, 0, 0, 0, 0, 0, 0, 0, 8, 2, 0, 0, 0, 0, 0, 0, 0 };
        // Only the low byte of each big-endian 4-byte field is set, so a width or height above 255
        // would wrap.
        png[19] = (byte)width;
        png[23] = (byte)height;
        return png;
    }
}
