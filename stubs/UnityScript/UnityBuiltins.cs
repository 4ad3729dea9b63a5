// Stands in for UnityScript.Lang.UnityBuiltins: parseInt and parseFloat, read from the leading number.
using System.Globalization;

namespace UnityScript.Lang
{
	public static class UnityBuiltins
	{
		// The leading integer ("12abc" and "12.7" give 12); no digits or overflow give 0.
		public static int parseInt (string value)
		{
			if (value == null) return 0;
			int start = SkipSpace(value, 0);
			int end = SkipSign(value, start);
			end = SkipDigits(value, end);
			int result;
			int.TryParse(value.Substring(start, end - start), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out result);
			return result;
		}

		// The leading decimal number, with an optional fraction and exponent; NaN when there is none.
		public static float parseFloat (string value)
		{
			if (value == null) return float.NaN;
			float result;
			if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
				return result;
			int start = SkipSpace(value, 0);
			int end = SkipSign(value, start);
			int mantissa = end;
			end = SkipDigits(value, end);
			int digits = end - mantissa;
			if (end < value.Length && value[end] == '.') {
				int fraction = end + 1;
				end = SkipDigits(value, fraction);
				digits += end - fraction;
			}
			if (digits == 0) return float.NaN;
			if (end < value.Length && (value[end] == 'e' || value[end] == 'E')) {
				int exponent = SkipSign(value, end + 1);
				int exponentEnd = SkipDigits(value, exponent);
				if (exponentEnd > exponent) end = exponentEnd;
			}
			float.TryParse(value.Substring(start, end - start), NumberStyles.Float, CultureInfo.InvariantCulture, out result);
			return result;
		}

		public static float parseFloat (int value)
		{
			return value;
		}

		private static int SkipSpace (string s, int i)
		{
			while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
			return i;
		}

		private static int SkipSign (string s, int i)
		{
			if (i < s.Length && (s[i] == '+' || s[i] == '-')) i++;
			return i;
		}

		private static int SkipDigits (string s, int i)
		{
			while (i < s.Length && s[i] >= '0' && s[i] <= '9') i++;
			return i;
		}
	}
}
