// Stand-in for Anti-Cheat Toolkit (CodeStage.AntiCheat.ObscuredTypes): ObscuredInt/ObscuredFloat hold the plain value
// (no in-memory encryption); ObscuredPrefs keeps every value in UnityEngine.PlayerPrefs under the same key, unencrypted.
using System;
using System.Globalization;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredInt : IEquatable<ObscuredInt>, IComparable<ObscuredInt>, IFormattable
    {
        /// <summary>
        /// In this stub the serialized field holds the plain number, and the same goes for
        /// ObscuredFloat. In Anti-Cheat Toolkit the serialized fields hold an encrypted value
        /// together with its crypto key.
        /// </summary>
        [SerializeField] int hiddenValue;
        ObscuredInt(int value) { hiddenValue = value; }
        public static implicit operator ObscuredInt(int value) => new ObscuredInt(value);
        public static implicit operator int(ObscuredInt value) => value.hiddenValue;
        public static ObscuredInt operator ++(ObscuredInt input) => new ObscuredInt(input.hiddenValue + 1);
        public bool Equals(ObscuredInt other) => hiddenValue == other.hiddenValue;
        public override bool Equals(object obj) => obj is ObscuredInt o ? Equals(o) : obj is int i && i == hiddenValue;
        public override int GetHashCode() => hiddenValue.GetHashCode();
        public int CompareTo(ObscuredInt other) => hiddenValue.CompareTo(other.hiddenValue);
        public override string ToString() => hiddenValue.ToString();
        public string ToString(string format, IFormatProvider provider) => hiddenValue.ToString(format, provider);
    }

    [Serializable]
    public struct ObscuredFloat : IEquatable<ObscuredFloat>, IComparable<ObscuredFloat>, IFormattable
    {
        [SerializeField] float hiddenValue;
        ObscuredFloat(float value) { hiddenValue = value; }
        public static implicit operator ObscuredFloat(float value) => new ObscuredFloat(value);
        public static implicit operator float(ObscuredFloat value) => value.hiddenValue;
        public bool Equals(ObscuredFloat other) => hiddenValue.Equals(other.hiddenValue);
        public override bool Equals(object obj) => obj is ObscuredFloat o ? Equals(o) : obj is float f && f.Equals(hiddenValue);
        public override int GetHashCode() => hiddenValue.GetHashCode();
        public int CompareTo(ObscuredFloat other) => hiddenValue.CompareTo(other.hiddenValue);
        public override string ToString() => hiddenValue.ToString();
        public string ToString(string format, IFormatProvider provider) => hiddenValue.ToString(format, provider);
    }

    /// <summary>Plain storage in PlayerPrefs: int/float/string as themselves, double as round-trip text.</summary>
    public static class ObscuredPrefs
    {
        public static void SetInt(string key, int value) => PlayerPrefs.SetInt(key, value);
        public static int GetInt(string key, int defaultValue = 0) => PlayerPrefs.GetInt(key, defaultValue);
        public static void SetFloat(string key, float value) => PlayerPrefs.SetFloat(key, value);
        public static float GetFloat(string key, float defaultValue = 0f) => PlayerPrefs.GetFloat(key, defaultValue);
        public static void SetString(string key, string value) => PlayerPrefs.SetString(key, value);
        public static string GetString(string key, string defaultValue = "") => PlayerPrefs.GetString(key, defaultValue);
        public static void SetDouble(string key, double value) => PlayerPrefs.SetString(key, value.ToString("R", CultureInfo.InvariantCulture));
        public static double GetDouble(string key, double defaultValue = 0d)
            => double.TryParse(PlayerPrefs.GetString(key, null), NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : defaultValue;
        public static bool HasKey(string key) => PlayerPrefs.HasKey(key);
        public static void DeleteKey(string key) => PlayerPrefs.DeleteKey(key);
        public static void DeleteAll() => PlayerPrefs.DeleteAll();
        public static void Save() => PlayerPrefs.Save();
    }
}
