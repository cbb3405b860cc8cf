// Stand-in for the Anti-Cheat Toolkit asset: the Obscured* types hold plain values, and
// ObscuredPrefs stores through PlayerPrefs (long, ulong and bool as text).
using System;
using System.Globalization;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        public static void SetInt(string key, int value) => PlayerPrefs.SetInt(key, value);
        public static int GetInt(string key, int defaultValue) => PlayerPrefs.GetInt(key, defaultValue);
        public static void SetString(string key, string value) => PlayerPrefs.SetString(key, value);
        public static string GetString(string key, string defaultValue) => PlayerPrefs.GetString(key, defaultValue);
        public static void SetLong(string key, long value) => PlayerPrefs.SetString(key, value.ToString(CultureInfo.InvariantCulture));
        public static long GetLong(string key, long defaultValue)
            => long.TryParse(PlayerPrefs.GetString(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : defaultValue;
        public static void SetULong(string key, ulong value) => PlayerPrefs.SetString(key, value.ToString(CultureInfo.InvariantCulture));
        public static ulong GetULong(string key, ulong defaultValue)
            => ulong.TryParse(PlayerPrefs.GetString(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : defaultValue;
        public static void SetBool(string key, bool value) => PlayerPrefs.SetString(key, value ? "True" : "False");
        public static bool GetBool(string key, bool defaultValue)
            => bool.TryParse(PlayerPrefs.GetString(key, null), out var v) ? v : defaultValue;
        public static void Save() => PlayerPrefs.Save();
    }

    [Serializable]
    public struct ObscuredInt
    {
        public int _Value;
        public static implicit operator ObscuredInt(int v) => new ObscuredInt { _Value = v };
        public static implicit operator int(ObscuredInt v) => v._Value;
        public static ObscuredInt operator ++(ObscuredInt v) => v._Value + 1;
        public override string ToString() => _Value.ToString();
    }

    [Serializable]
    public struct ObscuredLong
    {
        public long _Value;
        public static implicit operator ObscuredLong(long v) => new ObscuredLong { _Value = v };
        public static implicit operator long(ObscuredLong v) => v._Value;
        public override string ToString() => _Value.ToString();
    }

    [Serializable]
    public struct ObscuredULong
    {
        public ulong _Value;
        public static implicit operator ObscuredULong(ulong v) => new ObscuredULong { _Value = v };
        public static implicit operator ulong(ObscuredULong v) => v._Value;
        public override string ToString() => _Value.ToString();
    }

    [Serializable]
    public sealed class ObscuredString
    {
        readonly string _Value;
        ObscuredString(string v) { _Value = v; }
        public static implicit operator ObscuredString(string v) => v == null ? null : new ObscuredString(v);
        public static implicit operator string(ObscuredString v) => v?._Value;
        public static bool operator ==(ObscuredString a, ObscuredString b) => (string)a == (string)b;
        public static bool operator !=(ObscuredString a, ObscuredString b) => !(a == b);
        public override bool Equals(object o) => o is ObscuredString s && s == this;
        public override int GetHashCode() => _Value?.GetHashCode() ?? 0;
        public override string ToString() => _Value;
    }
}
