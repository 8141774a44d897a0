/*
 * Tests whether two rectangles overlap: on both axes the centers must be closer than half the
 * summed sizes, so rectangles that only touch do not intersect.
 */
using UnityEngine;

namespace TELVOVIO
{
	public static class RectExtensions
	{
		public static bool Intersect(this Rect a_rectThis, Rect a_rect)
		{
			if (Mathf.Abs(a_rectThis.center.x - a_rect.center.x) < Mathf.Abs(a_rectThis.width + a_rect.width) / 2 &&
			    Mathf.Abs(a_rectThis.center.y - a_rect.center.y) < Mathf.Abs(a_rectThis.height + a_rect.height) / 2)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

	}
}
