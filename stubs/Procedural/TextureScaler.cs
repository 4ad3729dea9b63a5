// Stands in for the texture scaler helper script the terrains use on their blend maps, written anew.
using UnityEngine;

public class TextureScaler
{
	// Resizes the texture in place to width by height, keeping its picture: each new pixel is read at
	// its centre from the old ones, blending the four nearest (Bilinear) or taking the nearest (Point).
	public static void scale (Texture2D tex, int width, int height, FilterMode mode)
	{
		int oldWidth = tex.width, oldHeight = tex.height;
		Color[] old = tex.GetPixels();
		Color[] result = new Color[width * height];
		if (old.Length > 0) {
			for (int y = 0; y < height; y++) {
				float v = Mathf.Clamp((y + 0.5f) * oldHeight / height - 0.5f, 0, oldHeight - 1);
				for (int x = 0; x < width; x++) {
					float u = Mathf.Clamp((x + 0.5f) * oldWidth / width - 0.5f, 0, oldWidth - 1);
					if (mode == FilterMode.Point) {
						result[y * width + x] = old[Mathf.RoundToInt(v) * oldWidth + Mathf.RoundToInt(u)];
						continue;
					}
					int x0 = (int)u, y0 = (int)v;
					int x1 = Mathf.Min(x0 + 1, oldWidth - 1), y1 = Mathf.Min(y0 + 1, oldHeight - 1);
					Color bottom = Color.Lerp(old[y0 * oldWidth + x0], old[y0 * oldWidth + x1], u - x0);
					Color top = Color.Lerp(old[y1 * oldWidth + x0], old[y1 * oldWidth + x1], u - x0);
					result[y * width + x] = Color.Lerp(bottom, top, v - y0);
				}
			}
		}
		tex.Resize(width, height);
		tex.SetPixels(result);
		tex.Apply();
	}
}
