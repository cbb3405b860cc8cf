/*
 * Small helpers: splitting the game's compound strings, number display for the UI, and the
 * localisation language code for the device language. GetStringSplit splits on both '_' and '|', the
 * one rule that serves item ids ("W_M_01_1005"), the skill-level string "1|1|2|1|1|1" and the server
 * strings, written with either separator (bonus "R_5_G_3", gift "G_500", coupon reply "101_CODE").
 */
using System.Globalization;
using UnityEngine;

public static class Utils
{
    static readonly char[] SPLIT_CHARS = new char[] { '_', '|' };
    static readonly string[] CURRENCY_UNITS = new string[] { "", "K", "M", "B", "T", "P", "E" };

    public static string[] GetStringSplit(string s)
    {
        return s.Split(SPLIT_CHARS);
    }

    // 1234567 -> "1,234,567"
    public static string GetDisplayNumberComma(long v)
    {
        return v.ToString("#,##0", CultureInfo.InvariantCulture);
    }

    // 999 -> "999", 1234 -> "1.2K", 5600000 -> "5.6M" (소수 첫째 자리까지, 버림)
    public static string GetDisplayCurrency(long v)
    {
        if (v > -1000 && v < 1000) return v.ToString(CultureInfo.InvariantCulture);

        string sign = v < 0 ? "-" : "";
        ulong abs = v < 0 ? (ulong)(-(v + 1)) + 1 : (ulong)v;

        int unit = 0;
        ulong div = 1;
        while (abs / div >= 1000 && unit < CURRENCY_UNITS.Length - 1)
        {
            div *= 1000;
            unit++;
        }

        ulong tenths = abs / (div / 10);
        ulong whole = tenths / 10;
        ulong frac = tenths % 10;
        string num = frac > 0 ? whole + "." + frac : whole.ToString();
        return sign + num + CURRENCY_UNITS[unit];
    }

    // I2 Localization 언어 코드
    public static string ToCountryCode(SystemLanguage lang)
    {
        switch (lang)
        {
            case SystemLanguage.Korean: return "ko";
            case SystemLanguage.Japanese: return "ja";
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseSimplified: return "zh-CN";
            case SystemLanguage.ChineseTraditional: return "zh-TW";
            default: return "en";
        }
    }
}
