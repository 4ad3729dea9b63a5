// Stands in for Boo.Lang.Runtime.RuntimeServices: the operators of dynamically typed Boo/UnityScript code.
using System;
using System.Collections;
using System.Globalization;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		// Numbers compare by value whatever their type; arrays compare element by element.
		public static bool EqualityOperator (object lhs, object rhs)
		{
			if (lhs == rhs) return true;
			if (lhs == null || rhs == null) return false;
			if (IsNumber(lhs) && IsNumber(rhs))
				return Convert.ToDouble(lhs, CultureInfo.InvariantCulture) == Convert.ToDouble(rhs, CultureInfo.InvariantCulture);
			System.Array a = lhs as System.Array;
			System.Array b = rhs as System.Array;
			if (a != null && b != null) {
				if (a.Length != b.Length) return false;
				for (int i = 0; i < a.Length; i++)
					if (!EqualityOperator(a.GetValue(i), b.GetValue(i))) return false;
				return true;
			}
			return lhs.Equals(rhs);
		}

		// Boo's `item in collection`: a substring of a string, or an element of anything enumerable.
		public static bool op_Member (object lhs, object rhs)
		{
			if (rhs == null) return false;
			string text = rhs as string;
			if (text != null) return lhs != null && text.Contains(Text(lhs));
			foreach (object item in (IEnumerable)rhs)
				if (EqualityOperator(lhs, item)) return true;
			return false;
		}

		private static string Text (object value)
		{
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		private static bool IsNumber (object value)
		{
			switch (Type.GetTypeCode(value.GetType())) {
				case TypeCode.SByte: case TypeCode.Byte: case TypeCode.Int16: case TypeCode.UInt16:
				case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Int64: case TypeCode.UInt64:
				case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal:
					return true;
			}
			return false;
		}
	}
}
