/*
 * Formats numbers as whole values with digit grouping taken from the French culture format. Each
 * overload widens its value to double and goes through one shared formatter.
 */
using System.Globalization;

namespace TELVOVIO
{
	public static class NumberExtensions
	{
		public static string MakeThousandSeparations(this int _this)
		{
			return _MakeThousandSeparations (_this);
		}

		public static string MakeThousandSeparations(this long _this)
		{
			return _MakeThousandSeparations (_this);
		}

		public static string MakeThousandSeparations(this float _this)
		{
			return _MakeThousandSeparations (_this);
		}

		public static string MakeThousandSeparations(this double _this)
		{
			return _MakeThousandSeparations (_this);
		}

		private static string _MakeThousandSeparations (double pNumber)
		{
			// N0 gives no decimal digits. useUserOverride false ignores user changes to the
			// culture, and a new CultureInfo is built on every call.
			return pNumber.ToString ("N0", new CultureInfo ("fr-FR", false).NumberFormat);
		}
	}
}
