using UnityEngine;

namespace TELVOVIO
{
	public static class ColorExtensions
	{
		/// <summary>
		/// ToHex conversion of a color (useful for GUI.Label tags).
		/// </summary>
		/// <param name="pColor">The color to convert in Hexadecimal.</param>
		public static string ToHex(this Color pColor)
		{
			return string.Format("{0:X2}{1:X2}{2:X2}", (int) (pColor.r*255), (int) (pColor.g*255), (int) (pColor.b*255));
		}
	}
}
