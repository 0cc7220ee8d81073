// Stand-in for the anti-cheat plug-in's obscured types (CodeStage.AntiCheat.ObscuredTypes): each
// holds its value as it is, without hiding it in memory, and converts to and from its plain type.
namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredInt
    {
        readonly int value;

        ObscuredInt(int value) {
            this.value = value;
        }

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        public static implicit operator int(ObscuredInt value) { return value.value; }
        public static ObscuredInt operator ++(ObscuredInt i) { return new ObscuredInt(i.value + 1); }
        public static ObscuredInt operator --(ObscuredInt i) { return new ObscuredInt(i.value - 1); }

        public override string ToString() { return value.ToString(); }
    }

    public struct ObscuredFloat
    {
        readonly float value;

        ObscuredFloat(float value) {
            this.value = value;
        }

        public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
        public static implicit operator float(ObscuredFloat value) { return value.value; }

        public override string ToString() { return value.ToString(); }
    }

    public struct ObscuredBool
    {
        readonly bool value;

        ObscuredBool(bool value) {
            this.value = value;
        }

        public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
        public static implicit operator bool(ObscuredBool value) { return value.value; }

        public override string ToString() { return value.ToString(); }
    }

    public struct ObscuredString
    {
        readonly string value;

        ObscuredString(string value) {
            this.value = value;
        }

        public static implicit operator ObscuredString(string value) { return new ObscuredString(value); }
        public static implicit operator string(ObscuredString value) { return value.value; }
        public static bool operator ==(ObscuredString a, ObscuredString b) { return a.value == b.value; }
        public static bool operator !=(ObscuredString a, ObscuredString b) { return a.value != b.value; }
        public static bool operator ==(ObscuredString a, string b) { return a.value == b; }
        public static bool operator !=(ObscuredString a, string b) { return a.value != b; }

        public override bool Equals(object other) { return other is ObscuredString s && s.value == value; }
        public override int GetHashCode() { return value == null ? 0 : value.GetHashCode(); }
        public override string ToString() { return value; }
    }
}
