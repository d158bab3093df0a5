// Small working replacement for CodeStage.AntiCheat.ObscuredTypes (the Anti-Cheat Toolkit): each
// value is kept XORed with a random key, so it never stands plain in memory. Written from the game's
// calls, not the toolkit's code.
using System;
using System.Linq;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    static class ObscuredKey
    {
        static readonly Random generator = new Random();

        public static int Next() { lock (generator) return generator.Next(1, int.MaxValue); }
    }

    /// <summary>
    /// Unlike the toolkit's ObscuredInt, which can report memory tampering to its cheating
    /// detector, this stub only hides the value and detects nothing.
    /// </summary>
    public struct ObscuredInt
    {
        readonly int key, hidden;

        ObscuredInt(int value)
        {
            key = ObscuredKey.Next();
            hidden = value ^ key;
        }

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        public static implicit operator int(ObscuredInt value) { return value.hidden ^ value.key; }
        public override string ToString() { return ((int)this).ToString(); }
    }

    public struct ObscuredBool
    {
        readonly int key, hidden;

        ObscuredBool(bool value)
        {
            key = ObscuredKey.Next();
            hidden = (value ? 1 : 0) ^ key;
        }

        public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
        public static implicit operator bool(ObscuredBool value) { return (value.hidden ^ value.key) == 1; }
        public override string ToString() { return ((bool)this).ToString(); }
    }

    public struct ObscuredString
    {
        readonly char key;
        readonly char[] hidden;

        ObscuredString(string value)
        {
            key = (char)(ObscuredKey.Next() & 0xFFFF);
            char k = key;
            hidden = value?.Select(c => (char)(c ^ k)).ToArray();
        }

        public static implicit operator ObscuredString(string value) { return new ObscuredString(value); }

        public static implicit operator string(ObscuredString value)
        {
            char k = value.key;
            return value.hidden == null ? null : new string(value.hidden.Select(c => (char)(c ^ k)).ToArray());
        }

        public override string ToString() { return this; }
    }
}
