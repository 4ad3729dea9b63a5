using UnityEngine;

public class Smoother
{
	// A new array with factor points put between each pair of neighbours on a Catmull-Rom curve
	// through the points: point k lands at k*(factor+1), so the length is (n-1)*(factor+1)+1.
	// Past the ends the curve runs on in a straight line (mirrored neighbour), so evenly spaced
	// x values stay evenly spaced. The input array is not changed.
	public static Vector3[] SmoothArray (Vector3[] points, int factor)
	{
		if (factor <= 0 || points.Length < 2)
			return (Vector3[])points.Clone();
		int n = points.Length;
		int step = factor + 1;
		Vector3[] result = new Vector3[(n - 1) * step + 1];
		for (int i = 0; i < n - 1; i++) {
			Vector3 p0 = i > 0 ? points[i - 1] : 2 * points[0] - points[1];
			Vector3 p1 = points[i];
			Vector3 p2 = points[i + 1];
			Vector3 p3 = i + 2 < n ? points[i + 2] : 2 * points[n - 1] - points[n - 2];
			result[i * step] = p1;
			for (int j = 1; j < step; j++) {
				float t = (float)j / step;
				float t2 = t * t;
				float t3 = t2 * t;
				result[i * step + j] = 0.5f * (2 * p1 + (p2 - p0) * t + (2 * p0 - 5 * p1 + 4 * p2 - p3) * t2 + (3 * p1 - p0 - 3 * p2 + p3) * t3);
			}
		}
		result[n * step - step] = points[n - 1];
		return result;
	}
}
