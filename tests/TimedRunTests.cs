/*
 * Builds a device state for each test, with the run times and a log given as hex lines, and drives
 * the 0-100 and 0-400 pages through HostApp. A finished run is expected to save the log under
 * sdcard/RALVAZA_DB in the app's data folder, show its time on the page and show the best time on
 * the log page. WaitForFile and WaitForDownloadDone poll until the file and the page settle. The
 * chart test writes both log files itself before starting the app and checks the plotted points.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Xunit;

namespace Tests
{
    // The 0-100 km/h and 0-400 m timed runs, the run log download and the log charts, used as a person does through
    // the console host; the device stand-in times the run and serves the log.
    public class TimedRunTests
    {
        private static string DeviceState(string run0100, string run0400, byte[] log)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(HostApp.DeviceIdentity);
            sb.Append("lv 2 1450\nfuel 12500\ngesture 0x10\n");
            sb.Append("run0100 ").Append(run0100).Append("\nrun0400 ").Append(run0400).Append('\n');
            // Each 14-byte record becomes one uppercase hex log line. Math.Min keeps a shorter
            // last chunk inside the array, though Log only ever yields whole records.
            for (int at = 0; at < log.Length; at += 14)
            {
                sb.Append("log ").Append(Convert.ToHexString(log, at, Math.Min(14, log.Length - at))).Append('\n');
            }
            return sb.ToString();
        }

        // Records as the chart reads them: u16 time counter, then RPM, km/h and throttle % as floats, little-endian.
        private static byte[] Log(params (ushort time, float rpm, float vss, float tps)[] records)
        {
            MemoryStream stream = new MemoryStream();
            // Two bytes for the time and four for each float make 14 bytes per record, the size
            // DeviceState cuts its hex lines at.
            BinaryWriter writer = new BinaryWriter(stream);
            foreach (var r in records)
            {
                writer.Write(r.time);
                writer.Write(r.rpm);
                writer.Write(r.vss);
                writer.Write(r.tps);
            }
            return stream.ToArray();
        }

        private static byte[] LongLog(int count)
        {
            // Record i has time 1000 + 100i, rpm 1000 + 250i, speed 3.5i and throttle (i mod 7) ×
            // 10, so i = 8 gives 1800, 3000, 28 and 10. With 365 records the last time is 37400,
            // still inside a ushort.
            return Log(Enumerable.Range(0, count).Select(i => ((ushort)(1000 + i * 100), 1000f + i * 250, i * 3.5f, i % 7 * 10f)).ToArray());
        }

        private static string LogFile(HostApp app, string name)
        {
            return Path.Combine(app.DataFolder, "sdcard", "RALVAZA_DB", name);
        }

        private static byte[] WaitForFile(string path, int timeoutMs)
        {
            DateTime end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            // A file that exists but is still empty counts as not written. The pause afterwards
            // gives a file that is still being written time to finish before it is read.
            while (!File.Exists(path) || new FileInfo(path).Length == 0)
            {
                Assert.True(DateTime.UtcNow < end, path + " was never written");
                Thread.Sleep(300);
            }
            Thread.Sleep(300);
            return File.ReadAllBytes(path);
        }

        // The log download's progress dialog closes itself after the last block; until then it takes the taps.
        private static string WaitForDownloadDone(HostApp app, string chartButton)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(40);
            string screen = app.Send("screen");
            // Either an open progress dialog or a disabled chart button with empty text means the
            // download is still running.
            while (screen.Contains("loading_progress") || screen.Contains(chartButton + " Button text=\"\" disabled"))
            {
                Assert.True(DateTime.UtcNow < end, "The progress dialog stayed open or the chart button off:\n" + screen);
                Thread.Sleep(300);
                screen = app.Send("screen");
            }
            return screen;
        }

        private static void Run0100(HostApp app, string time)
        {
            app.Send("tap Button0_100");
            app.WaitFor(20000, "btnZero2HundredStart ToggleButton unchecked text=\"START\"");
            app.Send("tap btnZero2HundredStart");
            // The page shows the time with two integer digits and two decimals, so 3.5 becomes
            // 03.50.
            app.WaitFor(30000, "tvZero2HundredTime AutoResizeTextView text=\"" + time + "\"",
                "btnZero2HundredStart ToggleButton unchecked text=\"START\"");
            // Waiting for the download keeps the next tap from landing on the progress dialog.
            WaitForDownloadDone(app, "btnZero2_DisplayChart");
        }

        private static void ExpectBest0100(HostApp app, string best)
        {
            // A reply containing "error:" means the tap failed.
            Assert.DoesNotContain("error:", app.Send("tap ButtonLog"));
            app.WaitFor(20000, "tv0_100 TextView text=\"" + best + "\"");
        }

        [Fact]
        public void ZeroTo100RunKeepsTheBestTime()
        {
            using (HostApp app = new HostApp(DeviceState("3.5", "9", LongLog(3))))
            {
                app.Connect();

                Run0100(app, "03.50");
                ExpectBest0100(app, "3.50");

                app.Send("device run0100 4.5");
                Run0100(app, "04.50");
                // A run of 4.5 is slower, so the best stays 3.50; the run of 2.5 below replaces
                // it.
                ExpectBest0100(app, "3.50");

                app.Send("device run0100 2.5");
                Run0100(app, "02.50");
                ExpectBest0100(app, "2.50");

                // A manual STOP before the target ends the run without a record.
                app.Send("device run0100 25");
                app.Send("tap Button0_100");
                app.Send("tap btnZero2HundredStart");
                app.WaitFor(20000, "btnZero2HundredStart ToggleButton checked text=\"STOP\"");
                app.Send("tap btnZero2HundredStart");
                app.WaitFor(20000, "btnZero2HundredStart ToggleButton unchecked text=\"START\"");
                // The pause gives any record from the stopped run time to show, so an unchanged
                // 2.50 means none was made.
                Thread.Sleep(2500);
                ExpectBest0100(app, "2.50");
            }
        }

        [Fact]
        public void ZeroTo400RunKeepsItsOwnRecordAndLog()
        {
            byte[] log = LongLog(4);
            using (HostApp app = new HostApp(DeviceState("2", "3.3", log)))
            {
                app.Connect();

                app.Send("tap Button0_400");
                app.WaitFor(20000, "btnZero24HundredStart ToggleButton unchecked text=\"START\"");
                app.Send("tap btnZero24HundredStart");
                app.WaitFor(20000, "btnZero24HundredStart ToggleButton checked text=\"STOP\"");
                app.WaitFor(30000, "tvZero24HundredTime AutoResizeTextView text=\"03.30\"",
                    "btnZero24HundredStart ToggleButton unchecked text=\"START\"");

                // The whole device log must land in S0_400.bin, and a 0-400 run must not create
                // the 0-100 file.
                Assert.Equal(log, WaitForFile(LogFile(app, "S0_400.bin"), 30000));
                Assert.False(File.Exists(LogFile(app, "S0_100.bin")));

                WaitForDownloadDone(app, "btnZero24Hundred_DisplayChart");
                Assert.DoesNotContain("error:", app.Send("tap ButtonLog"));
                // No 0-100 run happened, so the 0-100 best shows 0.00.
                app.WaitFor(20000, "tv0_400 TextView text=\"3.30\"", "tv0_100 TextView text=\"0.00\"");
            }
        }

        // 30 records, 420 bytes: 21 blocks, block 0 asked with the same bytes as the count; 365 records, 5110 bytes:
        // 256 blocks, the count and block 255 past what one byte holds.
        [Theory]
        [InlineData(30)]
        [InlineData(365)]
        public void RunLogIsDownloadedWhole(int records)
        {
            byte[] log = LongLog(records);
            using (HostApp app = new HostApp(DeviceState("1.5", "9", log)))
            {
                app.Connect();
                app.Send("tap Button0_100");
                // Before any run there is no log, so the chart button shows disabled.
                app.WaitFor(20000, "btnZero2_DisplayChart Button text=\"\" disabled");

                app.Send("tap btnZero2HundredStart");
                // The file must equal the log byte for byte, so no block may be lost, repeated or
                // cut. With the 20-byte blocks the counts above imply, 5110 bytes end in a 10-byte
                // block 255.
                Assert.Equal(log, WaitForFile(LogFile(app, "S0_100.bin"), 40000));

                WaitForDownloadDone(app, "btnZero2_DisplayChart");
            }
        }

        [Fact]
        public void ChartsShowAndPlayTheLogFiles()
        {
            string data = Directory.CreateTempSubdirectory("app-data").FullName;
            string folder = Path.Combine(data, "sdcard", "RALVAZA_DB");
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, "S0_100.bin"),
                Log((100, 1000f, 0f, 10f), (350, 3000f, 40f, 10f), (600, 5000f, 100f, 60f)));
            // The time counter wraps past 65535.
            File.WriteAllBytes(Path.Combine(folder, "S0_400.bin"),
                Log((65400, 2000f, 10f, 0f), (65500, 4000f, 60f, 50f), (100, 6000f, 110f, 100f)));

            // Passing the folder starts the app on the two log files written above.
            using (HostApp app = new HostApp(DeviceState("5", "9", LongLog(1)), data))
            {
                app.Connect();

                app.Send("tap Button0_100");
                app.Send("tap btnZero2_DisplayChart");
                // The x value is the time since the first record: 350 - 100 = 250 and 600 - 100 =
                // 500. Each series is scaled to its own range as a percentage, so rpm 3000 in
                // 1000-5000 gives 50, and throttle 10, 10, 60 gives 0, 0, 100.
                app.WaitFor(20000, "header=\"0 - 100 LOG\" RPM=[0:0 250:50 500:100] VSS=[0:0 250:40 500:100] TPS=[0:0 250:0 500:100]",
                    "btnZero2HundredSub_RunChart ToggleButton unchecked text=\"RUN\"");

                // RUN plays the log forward, point after point, in each series.
                app.Send("tap btnZero2HundredSub_RunChart");
                // The wait needs the three points of each series to appear again after the first
                // three, one full pass of the playback.
                app.WaitFor(20000, "btnZero2HundredSub_RunChart ToggleButton checked text=\"STOP\"",
                    "RPM=[0:0 250:50 500:100 0:0 250:50 500:100", "VSS=[0:0 250:40 500:100 0:0 250:40 500:100",
                    "TPS=[0:0 250:0 500:100 0:0 250:0 500:100");

                app.Send("tap btnZero2HundredSub_Back");
                app.WaitFor(20000, "tvZero2HundredTime", "btnZero2HundredStart ToggleButton");

                app.Send("tap Button0_400");
                app.Send("tap btnZero24Hundred_DisplayChart");
                // Across the wrap, 65500 - 65400 = 100, and 100 comes after 65535, so 100 + 65536
                // - 65400 = 236. Rpm 2000-6000, speed 10-110 and throttle 0-100 each scale to 0,
                // 50 and 100.
                app.WaitFor(20000, "header=\"0 - 400 LOG\" RPM=[0:0 100:50 236:100] VSS=[0:0 100:50 236:100] TPS=[0:0 100:50 236:100]",
                    "btnZero24HundredSub_RunChart ToggleButton unchecked text=\"RUN\"");
                app.Send("tap btnZero24HundredSub_Back");
                app.WaitFor(20000, "tvZero24HundredTime", "btnZero24HundredStart ToggleButton");
            }
        }
    }
}
