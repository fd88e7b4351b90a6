/*
 * Small helpers: time and remaining time, score format, network reachability, quality and battery
 * settings, the EU region check, particle resource names and the Easter period.
 */
using System;
using System.Globalization;
using UnityEngine;

// What is left of a waiting time.
public struct sTimeInfo
{
    public TimeSpan remaining;

    public bool timeIsElapsed()
    {
        return remaining <= TimeSpan.Zero;
    }

    // "mm:ss"
    public string TimeInStrInMsc()
    {
        TimeSpan r = remaining < TimeSpan.Zero ? TimeSpan.Zero : remaining;
        return ((int)r.TotalMinutes).ToString("00") + ":" + r.Seconds.ToString("00");
    }
}

public static class Util
{
    private static readonly string[] EU_REGIONS =
    {
        "AT", "BE", "BG", "HR", "CY", "CZ", "DK", "EE", "FI", "FR", "DE", "GR", "HU", "IE",
        "IT", "LV", "LT", "LU", "MT", "NL", "PL", "PT", "RO", "SK", "SI", "ES", "SE",
    };

    private static readonly NumberFormatInfo pointFormat = new NumberFormatInfo { NumberGroupSeparator = "." };

    public static DateTime GetNow()
    {
        return DateTime.Now;
    }

    public static bool isTimeElapsed(long ticks, double seconds)
    {
        return (GetNow().Ticks - ticks) >= (long)(seconds * TimeSpan.TicksPerSecond);
    }

    // The time left until amount units have passed since ticks.
    public static sTimeInfo getRemainigTime(long ticks, eTimeOffSet unit, int amount)
    {
        TimeSpan wait = unit == eTimeOffSet.Hour ? TimeSpan.FromHours(amount)
            : unit == eTimeOffSet.Minute ? TimeSpan.FromMinutes(amount) : TimeSpan.FromSeconds(amount);

        sTimeInfo info;
        info.remaining = new DateTime(ticks) + wait - GetNow();
        return info;
    }

    // 1234567 -> "1.234.567"
    public static string scoreFormatByPoint(int n)
    {
        return n.ToString("#,0", pointFormat);
    }

    public static bool isActivateNetworkConnection()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    public static void setGraphicsQuality(Constants.eGraphicsQuality q)
    {
        QualitySettings.SetQualityLevel((int)q);
    }

    public static void setBatterySaveMode(bool on)
    {
        Application.targetFrameRate = on ? 30 : 60;
    }

    // The device region is checked once and stored in the profile.
    public static bool isFromEURegion()
    {
        if (!User.Instance.isEUStatusChecked())
        {
            bool eu = Array.IndexOf(EU_REGIONS, RegionInfo.CurrentRegion.TwoLetterISORegionName) >= 0;
            User.Instance.UserEURegionStatus = (int)(eu ? Constants.eLocality.EU : Constants.eLocality.NOT_EU);
            User.Instance.saveData();
        }
        return User.Instance.isFromEU();
    }

    public static string getParticleResName(Constants.eParticelType type)
    {
        return "Particles/" + type.ToString();
    }

    // From a week before Easter Sunday to Easter Monday (or always when forced).
    public static bool isEasterPeriod(bool force)
    {
        DateTime today = GetNow().Date;
        int y = today.Year;
        int a = y % 19, b = y / 100, c = y % 100, d = b / 4, e = b % 4;
        int f = (b + 8) / 25, g = (b - f + 1) / 3, h = (19 * a + b - d - g + 15) % 30;
        int i = c / 4, k = c % 4, l = (32 + 2 * e + 2 * i - h - k) % 7, m = (a + 11 * h + 22 * l) / 451;
        int month = (h + l - 7 * m + 114) / 31, day = (h + l - 7 * m + 114) % 31 + 1;
        DateTime easter = new DateTime(y, month, day);

        return force || (today >= easter.AddDays(-7) && today <= easter.AddDays(1));
    }
}
