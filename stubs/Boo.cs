// Stand-in for the UnityScript runtime (Boo.Lang, Boo.Lang.Runtime, UnityScript.Lang), written for this project,
// holding only the members the game calls; plus the UnityEngine.SocialPlatforms namespace the game imports.
using System;

namespace Boo.Lang
{
	internal static class BooLangNamespace { }
}

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		// Boo equality: same reference; null against x.Equals(null) (true for a destroyed UnityEngine.Object); numbers
		// after promotion; arrays element-wise; else lhs.Equals(rhs).
		public static bool EqualityOperator(object lhs, object rhs)
		{
			if (ReferenceEquals(lhs, rhs)) return true;
			if (lhs == null) return rhs.Equals(null);
			if (rhs == null) return lhs.Equals(null);
			if (IsNumber(lhs) && IsNumber(rhs))
			{
				if (IsInteger(lhs) && IsInteger(rhs)) return Convert.ToDecimal(lhs) == Convert.ToDecimal(rhs);
				return Convert.ToDouble(lhs) == Convert.ToDouble(rhs);
			}
			if (lhs is Array a && rhs is Array b)
			{
				if (a.Length != b.Length) return false;
				for (int i = 0; i < a.Length; i++)
					if (!EqualityOperator(a.GetValue(i), b.GetValue(i))) return false;
				return true;
			}
			return lhs.Equals(rhs);
		}

		static bool IsInteger(object o) => o is byte || o is sbyte || o is short || o is ushort || o is int || o is uint || o is long || o is ulong || o is char;
		static bool IsNumber(object o) => IsInteger(o) || o is float || o is double || o is decimal;

		public static string op_Addition(string lhs, string rhs) => string.Concat(lhs, rhs);
		public static string op_Addition(string lhs, object rhs) => string.Concat(lhs, rhs);
		public static string op_Addition(object lhs, string rhs) => string.Concat(lhs, rhs);
	}
}

namespace UnityScript.Lang
{
	internal static class UnityScriptLangNamespace { }
}

namespace UnityEngine.SocialPlatforms
{
	internal static class SocialPlatformsNamespace { }
}
