/*
 * Gathers small global-namespace helpers: a valve setting triple, an ASCII string converter, a
 * per-icon-name ID registry, speed and temperature conversions, and a list chunking extension.
 * They share no state; only LiveDataIconIDsManager keeps data, one list of uint IDs per
 * LiveDataIconItemNames value created in its constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

public class ValveSettingValue
{
    public int RPM;
    public float TPS;
    public int DelayTime;

    public void Clear()
    {
        this.RPM = 0;
        this.TPS = 0.0f;
        this.DelayTime = 0;
    }
}
#region StrConverter
public static class StrConverter
{
    /// <summary>
    /// Characters outside ASCII become '?' in GetBytes; the UTF-16 step turns each byte into a
    /// two-byte little-endian unit, and decoding those bytes as ASCII yields each character
    /// followed by a NUL character, so "AB" becomes A, NUL, B, NUL. Interning makes equal results
    /// share one instance.
    /// </summary>
    public static string ASCII2UnicodeString(string asciiStr)
    {
        byte[] asciiBytes = Encoding.ASCII.GetBytes(asciiStr);
        byte[] unicodeBytes = Encoding.Convert(Encoding.ASCII, Encoding.Unicode, asciiBytes);

        return String.Intern(new string(Encoding.ASCII.GetString(unicodeBytes).ToCharArray()));
    }
}
#endregion

#region LiveDataIconIDsManager

public class LiveDataIconIDsManager
{
    Dictionary<LiveDataIconItemNames, List<uint>> LvIconsMapping = new Dictionary<LiveDataIconItemNames, List<uint>>();

    public LiveDataIconIDsManager()
    {
        Init();
    }

    private void Init()
    {
        // Every enum value gets an empty list here, so ContainsKey fails only for values cast from
        // outside the enum.
        foreach (LiveDataIconItemNames LvIconName in Enum.GetValues(typeof(LiveDataIconItemNames)))
        {
            LvIconsMapping[LvIconName] = new List<uint>();
        }
    }

    /// <summary>
    /// Returns true whenever the name is known, even when a duplicate ID was skipped; duplicates
    /// are found by a linear Contains.
    /// </summary>
    public bool AddIDs(LiveDataIconItemNames idName, uint id, bool enableRemoveDuplicate = true)
    {
        bool result = false;
        if (LvIconsMapping.ContainsKey(idName))
        {
            List<uint> tmpIds = LvIconsMapping[idName];
            if (enableRemoveDuplicate)
            {
                if (!tmpIds.Contains(id))
                {
                    tmpIds.Add(id);
                }
            }
            else
            {
                tmpIds.Add(id);
            }

            result = true;
        }

        return result;
    }

    public bool AddIDs(LiveDataIconItemNames idName, List<uint> idList, bool enableRemoveDuplicate = true)
    {
        // A null or empty list returns false without touching the mapping.
        if (idList == null || idList?.Count <= 0)
        {
            return false;
        }

        bool result = false;
        if (LvIconsMapping.ContainsKey(idName))
        {
            List<uint> tmpIds = LvIconsMapping[idName];
            foreach (uint id in idList)
            {
                // Deduplication checks the growing list, so repeats inside idList are also
                // dropped.
                if (enableRemoveDuplicate)
                {
                    if (!tmpIds.Contains(id))
                    {
                        tmpIds.Add(id);
                    }
                }
                else
                {
                    tmpIds.Add(id);
                }
            }

            result = true;
        }

        return result;
    }

    public List<uint> GetIDs(LiveDataIconItemNames idName)
    {
        List<uint> result = null;

        if (LvIconsMapping.ContainsKey(idName))
        {
            // Returns the stored list itself, so changes made by the caller change the mapping; an
            // unknown name gives null.
            result = LvIconsMapping[idName];
        }

        return result;
    }

    public bool Clear(LiveDataIconItemNames idName)
    {
        bool result = false;

        if (LvIconsMapping.ContainsKey(idName))
        {
            LvIconsMapping[idName].Clear();
            result = true;
        }

        return result;
    }

    /// <summary>
    /// Empties every list but keeps all keys, so later AddIDs calls still succeed; always returns
    /// true.
    /// </summary>
    public bool Clear()
    {
        foreach (LiveDataIconItemNames id in LvIconsMapping.Keys.ToList())
        {
            LvIconsMapping[id].Clear();
        }

        return true;
    }

    public bool ContainsIconName(LiveDataIconItemNames idName)
    {
        return LvIconsMapping.ContainsKey(idName);
    }
}
#endregion

#region UnitConverter

public static class UnitConverter
{
    /// <summary>
    /// 干米/小時 轉換 里/小時 公式
    /// </summary>
    /// <param name="kmValue">干米/小時</param>
    /// <returns type="float">里/小時</returns>
    public static float UnitKm2Mile(float kmValue)
    {
        // Example: 100 km/h gives about 62.137 mph.
        return kmValue * 0.6213712f;
    }

    /// <summary>
    /// 里/小時 轉換 干米/小時 公式
    /// </summary>
    /// <param name="mileValue">里/小時</param>
    /// <returns type="float">干米/小時</returns>
    public static float UnitMile2Km(float mileValue)
    {
        return mileValue * 1.609344f;
    }

    /// <summary>
    /// 攝氏 轉換 華氏 公式
    /// </summary>
    /// <param name="celsiusDegreeValue">攝氏</param>
    /// <returns type="float">華氏</returns>
    public static float UnitCelsius2Fahrenheit(float celsiusDegreeValue)
    {
        // Example: 100 °C gives about 212 °F; float rounding can keep a round trip through the
        // inverse from being exact.
        return celsiusDegreeValue * 1.8f + 32f;
    }

    /// <summary>
    /// 华氏 轉換 攝氏 公式
    /// </summary>
    /// <param name="fahrenheitDegreeValue">華氏</param>
    /// <returns type="float">攝氏</returns>
    public static float UnitFahrenheit2Celsius(float fahrenheitDegreeValue)
    {
        return (fahrenheitDegreeValue - 32f) / 1.8f;
    }
}
#endregion

public static class ListExtensions
{
    /// <summary>
    /// Groups items by index / chunkSize, keeping order: five items with chunkSize 2 give [a,b],
    /// [c,d], [e]. An empty source gives an empty list, and chunkSize 0 throws
    /// DivideByZeroException when the grouping runs.
    /// </summary>
    public static List<List<T>> ChunkBy<T>(this List<T> source, int chunkSize)
    {
        return source
            .Select((x, i) => new { Index = i, Value = x })
            .GroupBy(x => x.Index / chunkSize)
            .Select(x => x.Select(v => v.Value).ToList())
            .ToList();
    }
}
