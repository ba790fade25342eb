using System;
using System.IO;
using Android.App;
using SyviTec.Utils.AndroidOS;
using Xunit;

// 002_SyviTec's shared-preferences extractors: what the app keeps is read back by a new extractor on the same context,
// so it comes from the preferences file in the app's data folder.
[Collection("AndroidHostRuntime")]
public class SharedPreferencesTests : IDisposable
{
    private readonly string dataFolder = Path.Combine(Path.GetTempPath(), "prefs-test-" + Guid.NewGuid().ToString("N"));
    private readonly Activity activity;

    public SharedPreferencesTests()
    {
        AndroidHostRuntime.Init(dataFolder, "TheUI.TheUI");
        activity = new Activity();
    }

    public void Dispose()
    {
        Directory.Delete(dataFolder, true);
    }

    [Fact]
    public void DeviceNameIsKept()
    {
        new SharedPreferencesExtractor(activity).SetBleDeviceName("V.Dialogue_BLE_0042");

        Assert.Equal("V.Dialogue_BLE_0042", new SharedPreferencesExtractor(activity).GetBleDeviceName());
    }

    [Fact]
    public void BestRecordsAreKeptApart()
    {
        RALVAZASharedPreferencesExtractor spf = new RALVAZASharedPreferencesExtractor(activity);
        spf.Set0_100BestRecord(3.82f);
        spf.Set0_400BestRecord(11.47f);

        RALVAZASharedPreferencesExtractor next = new RALVAZASharedPreferencesExtractor(activity);
        Assert.Equal(3.82f, next.Get0_100BestRecord());
        Assert.Equal(11.47f, next.Get0_400BestRecord());
    }

    [Fact]
    public void ShiftRpmIsKept()
    {
        new RALVAZASharedPreferencesExtractor(activity).SetShiftRpmInfo(9500);

        Assert.Equal(9500, new RALVAZASharedPreferencesExtractor(activity).GetShiftRpmInfo());
    }

    [Fact]
    public void FuelCompensationStartsAt100AndIsKept()
    {
        Assert.Equal(100.0f, new RALVAZASharedPreferencesExtractor(activity).GetFuelConsumptionCompensationPercent());

        new RALVAZASharedPreferencesExtractor(activity).SetFuelConsumptionCompensationPercent(96.5f);

        Assert.Equal(96.5f, new RALVAZASharedPreferencesExtractor(activity).GetFuelConsumptionCompensationPercent());
    }
}
