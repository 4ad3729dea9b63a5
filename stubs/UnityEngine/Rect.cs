// Stand-in for UnityEngine's Rect.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Rect
	{
		public Rect (float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public float x { get; set; }
		public float y { get; set; }
		public float width { get; set; }
		public float height { get; set; }

		public float xMin { get { return x; } set { float oldMax = xMax; x = value; width = oldMax - x; } }
		public float yMin { get { return y; } set { float oldMax = yMax; y = value; height = oldMax - y; } }
		public float xMax { get { return x + width; } set { width = value - x; } }
		public float yMax { get { return y + height; } set { height = value - y; } }

		public Vector2 center { get { return new Vector2(x + width / 2f, y + height / 2f); } }

		public static Rect MinMaxRect (float xmin, float ymin, float xmax, float ymax)
		{
			return new Rect(xmin, ymin, xmax - xmin, ymax - ymin);
		}

		// Inside from the min edge up to, not including, the max edge; a negative size counts too.
		public bool Contains (Vector2 point)
		{
			// Unity counts a negative width or height this way only in the overload that takes
			// allowInverse set to true; with a negative size, Unity's plain Contains is false for
			// every point.
			return point.x >= Math.Min(xMin, xMax) && point.x < Math.Max(xMin, xMax)
				&& point.y >= Math.Min(yMin, yMax) && point.y < Math.Max(yMin, yMax);
		}

		public bool Contains (Vector3 point) { return Contains(new Vector2(point.x, point.y)); }

		public override string ToString ()
		{
			CultureInfo c = CultureInfo.InvariantCulture;
			return "(x:" + x.ToString("F2", c) + ", y:" + y.ToString("F2", c) + ", width:" + width.ToString("F2", c) + ", height:" + height.ToString("F2", c) + ")";
		}
	}
}
