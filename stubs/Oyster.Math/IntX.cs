// Stand-in for Oyster.Math.IntX (the Oyster big-integer library, not served here): the members the
// EDB reader calls (Parse with a radix, ordering, equality as a dictionary key), handed on to
// System.Numerics.BigInteger. ToString gives hex, so that IntX.Parse(key.ToString(), 16), as the
// leaf-page index writes it, gives the key back.
using System;
using System.Globalization;
using System.Numerics;

namespace Oyster.Math
{
    [Serializable]
    public sealed class IntX : IComparable, IComparable<IntX>, IEquatable<IntX>
    {
        private readonly BigInteger m_value;

        private IntX(BigInteger value)
        {
            m_value = value;
        }

        /// <summary>Parses a number written in the given radix (2 to 16).</summary>
        public static IntX Parse(string value, int numberBase)
        {
            if (value == null) throw new ArgumentNullException(nameof(value));
            string s = value.Trim();
            bool negative = s.StartsWith("-");
            if (negative || s.StartsWith("+")) s = s.Substring(1);
            if (s.Length == 0) throw new FormatException("Empty number");
            BigInteger result = BigInteger.Zero;
            foreach (char c in s)
            {
                int digit = c >= '0' && c <= '9' ? c - '0' : c >= 'a' && c <= 'z' ? c - 'a' + 10 : c >= 'A' && c <= 'Z' ? c - 'A' + 10 : -1;
                if (digit < 0 || digit >= numberBase) throw new FormatException("Invalid digit '" + c + "' for base " + numberBase);
                result = result * numberBase + digit;
            }
            return new IntX(negative ? -result : result);
        }

        public int CompareTo(IntX other) => other is null ? 1 : m_value.CompareTo(other.m_value);
        public int CompareTo(object obj) => obj == null ? 1 : obj is IntX x ? CompareTo(x) : throw new ArgumentException("Object is not an IntX");
        public bool Equals(IntX other) => !(other is null) && m_value.Equals(other.m_value);
        public override bool Equals(object obj) => obj is IntX x && Equals(x);
        public override int GetHashCode() => m_value.GetHashCode();
        public override string ToString()
        {
            string hex = BigInteger.Abs(m_value).ToString("X", CultureInfo.InvariantCulture).TrimStart('0');
            return (m_value.Sign < 0 ? "-" : "") + (hex.Length == 0 ? "0" : hex);
        }

        public static bool operator ==(IntX a, IntX b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(IntX a, IntX b) => !(a == b);
        public static bool operator <(IntX a, IntX b) => Compare(a, b) < 0;
        public static bool operator >(IntX a, IntX b) => Compare(a, b) > 0;
        public static bool operator <=(IntX a, IntX b) => Compare(a, b) <= 0;
        public static bool operator >=(IntX a, IntX b) => Compare(a, b) >= 0;
        private static int Compare(IntX a, IntX b) => a is null ? (b is null ? 0 : -1) : a.CompareTo(b);
    }
}
