// Stand-in for ScottGarland's BigInteger: a wrapper that hands the number on to System.Numerics.BigInteger.
using System.Globalization;

namespace ScottGarland
{
    public class BigInteger
    {
        readonly System.Numerics.BigInteger value;

        /// <summary>Decimal text; null or "" (what a missing prefs key reads as) is zero.</summary>
        public BigInteger(string digits)
        {
            value = string.IsNullOrEmpty(digits) ? System.Numerics.BigInteger.Zero
                : System.Numerics.BigInteger.Parse(digits.Trim(), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture);
        }

        public override string ToString() => value.ToString(CultureInfo.InvariantCulture);
        public override bool Equals(object obj) => obj is BigInteger b && b.value == value;
        public override int GetHashCode() => value.GetHashCode();
    }
}
