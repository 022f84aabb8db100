// Stand-in for the Anti-Cheat Toolkit package (not served by any registry): obscured values that
// keep their value encrypted in memory with a random key. Written for this project.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    internal static class ObscuredKey
    {
        private static readonly Random Source = new Random();
        public static int Next() => Source.Next(1, int.MaxValue);
    }

    /// <summary>
    /// This stub only XORs the value with a random per-value key. The toolkit's obscured types can
    /// also report tampering through its cheating detector, which nothing here does.
    /// </summary>
    public struct ObscuredInt
    {
        private readonly int _key, _hidden;
        private ObscuredInt(int value) { _key = ObscuredKey.Next(); _hidden = value ^ _key; }
        public static implicit operator ObscuredInt(int value) => new ObscuredInt(value);
        public static implicit operator int(ObscuredInt o) => o._hidden ^ o._key;
        public override string ToString() => ((int)this).ToString();
    }

    public struct ObscuredBool
    {
        private readonly int _key, _hidden;
        private ObscuredBool(bool value) { _key = ObscuredKey.Next(); _hidden = (value ? 1 : 0) ^ _key; }
        public static implicit operator ObscuredBool(bool value) => new ObscuredBool(value);
        public static implicit operator bool(ObscuredBool o) => (o._hidden ^ o._key) == 1;
        public override string ToString() => ((bool)this).ToString();
    }

    public struct ObscuredFloat
    {
        private readonly int _key, _hidden;
        private ObscuredFloat(float value) { _key = ObscuredKey.Next(); _hidden = BitConverter.SingleToInt32Bits(value) ^ _key; }
        public static implicit operator ObscuredFloat(float value) => new ObscuredFloat(value);
        public static implicit operator float(ObscuredFloat o) => BitConverter.Int32BitsToSingle(o._hidden ^ o._key);
        public override string ToString() => ((float)this).ToString();
    }
}
