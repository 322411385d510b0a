// Stand-in for the Anti-Cheat Toolkit's obscured types and prefs: only what src/ calls, written
// from its callers.
using System;
using System.Globalization;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    // An int kept XOR'd with its own random key; default(ObscuredInt) reads as 0.
    public struct ObscuredInt
    {
        readonly int _key;
        readonly int _hidden;

        ObscuredInt(int value)
        {
            _key = System.Random.Shared.Next();
            _hidden = value ^ _key;
        }

        public static implicit operator ObscuredInt(int value) => new ObscuredInt(value);

        public static implicit operator int(ObscuredInt value) => value._hidden ^ value._key;
    }

    // A float whose bits are kept XOR'd with its own random key; default(ObscuredFloat) reads as 0.
    public struct ObscuredFloat
    {
        readonly int _key;
        readonly int _hidden;

        ObscuredFloat(float value)
        {
            _key = System.Random.Shared.Next();
            _hidden = BitConverter.SingleToInt32Bits(value) ^ _key;
        }

        public static implicit operator ObscuredFloat(float value) => new ObscuredFloat(value);

        public static implicit operator float(ObscuredFloat value) => BitConverter.Int32BitsToSingle(value._hidden ^ value._key);
    }

    // Values are stored through PlayerPrefs as invariant-culture strings under the same key.
    public static class ObscuredPrefs
    {
        public static bool HasKey(string key) => PlayerPrefs.HasKey(key);

        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return int.TryParse(GetString(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value) => SetString(key, value.ToString(CultureInfo.InvariantCulture));

        public static float GetFloat(string key, float defaultValue)
        {
            float value;
            return float.TryParse(GetString(key), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public static void SetFloat(string key, float value) => SetString(key, value.ToString(CultureInfo.InvariantCulture));

        public static string GetString(string key, string defaultValue = "")
        {
            return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key) : defaultValue;
        }

        public static void SetString(string key, string value) => PlayerPrefs.SetString(key, value);
    }
}
