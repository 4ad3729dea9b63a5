// Stand-in for UnityEngine's rendering data: Renderer, MeshRenderer, Material, Texture, Texture2D, RenderTexture, RenderSettings, GL and Cursor.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum FilterMode { Point = 0, Bilinear = 1 }

	public class Renderer : Component
	{
		bool isEnabled = true;
		Material[] shared = new Material[0];
		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
		public bool castShadows = true;
		public bool receiveShadows = true;

		// A renderer without a material gets a blank one (missing art is a blank placeholder).
		public Material sharedMaterial
		{
			get
			{
				// In Unity, a renderer with no material gives null here; this stub instead creates
				// and stores a blank Material.
				if (shared.Length == 0) shared = new Material[1];
				if (shared[0] == null) shared[0] = new Material();
				return shared[0];
			}
			set
			{
				if (shared.Length == 0) shared = new Material[1];
				shared[0] = value;
			}
		}

		// As in the engine, reading material or materials gives this renderer its own copies from then on.
		public Material material
		{
			get
			{
				Material m = sharedMaterial;
				if (m.user != this) shared[0] = m = Own(m);
				return m;
			}
			set { sharedMaterial = value; }
		}

		public Material[] materials
		{
			get
			{
				for (int i = 0; i < shared.Length; i++)
					if (shared[i] == null || shared[i].user != this) shared[i] = Own(shared[i]);
				return (Material[])shared.Clone();
			}
			set { shared = (Material[])value.Clone(); }
		}

		Material Own (Material m)
		{
			Material copy = m != null ? new Material(m) : new Material();
			copy.user = this;
			return copy;
		}
	}

	public class MeshRenderer : Renderer {}

	public class Material : Object
	{
		internal Renderer user;
		List<string> keys = new List<string>();
		List<object> values = new List<object>();

		public Material () {}
		public Material (Material source)
		{
			name = source.name;
			keys.AddRange(source.keys);
			values.AddRange(source.values);
		}

		public Color color { get { return (Color)Get("_Color", Color.white); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return (Vector2)Get("_MainTex/scale", new Vector2(1f, 1f)); } set { SetTextureScale("_MainTex", value); } }

		public void SetColor (string propertyName, Color value) { Set(propertyName, value); }
		public void SetFloat (string propertyName, float value) { Set(propertyName, value); }
		public void SetTexture (string propertyName, Texture value) { Set(propertyName, value); }
		public Texture GetTexture (string propertyName) { return (Texture)Get(propertyName, null); }
		public void SetTextureOffset (string propertyName, Vector2 offset) { Set(propertyName + "/offset", offset); }
		public void SetTextureScale (string propertyName, Vector2 scale) { Set(propertyName + "/scale", scale); }

		object Get (string key, object fallback)
		{
			int i = keys.IndexOf(key);
			return i < 0 ? fallback : values[i];
		}

		void Set (string key, object value)
		{
			int i = keys.IndexOf(key);
			if (i >= 0) values[i] = value;
			else { keys.Add(key); values.Add(value); }
		}
	}

	public class Texture : Object
	{
		internal int w, h;
		public int width { get { return w; } }
		public int height { get { return h; } }
	}

	// Pixels are kept row by row from the bottom; coordinates outside the texture repeat, as with the engine's default wrap mode.
	public class Texture2D : Texture
	{
		Color[] pixels = new Color[0];

		Texture2D () {}
		public Texture2D (int width, int height) { Resize(width, height); }

		public Color GetPixel (int x, int y) { return pixels.Length == 0 ? Color.clear : pixels[Index(x, y)]; }
		public void SetPixel (int x, int y, Color color) { if (pixels.Length > 0) pixels[Index(x, y)] = color; }
		public Color[] GetPixels () { return (Color[])pixels.Clone(); }
		/// <summary>
		/// In Unity, an array whose length differs from the pixel count raises an error; here only
		/// the shorter of the two lengths is copied, and no error is raised.
		/// </summary>
		public void SetPixels (Color[] colors) { System.Array.Copy(colors, pixels, System.Math.Min(colors.Length, pixels.Length)); }
		public void Apply () {}

		// New size, cleared pixels.
		public bool Resize (int width, int height)
		{
			w = System.Math.Max(width, 0);
			h = System.Math.Max(height, 0);
			pixels = new Color[w * h];
			return true;
		}

		int Index (int x, int y)
		{
			x %= w; if (x < 0) x += w;
			y %= h; if (y < 0) y += h;
			return y * w + x;
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;

		RenderTexture () {}
		/// <summary>
		/// The depth argument is not stored, unlike in Unity's RenderTexture, which keeps it as its
		/// depth.
		/// </summary>
		public RenderTexture (int width, int height, int depth) { w = width; h = height; }
	}

	public static class RenderSettings
	{
		public static Material skybox;
	}

	public static class GL
	{
		/// <summary>
		/// This stub's body is empty, so the call does nothing; Unity clears the active render
		/// target.
		/// </summary>
		public static void Clear (bool clearDepth, bool clearColor, Color backgroundColor) {}
	}

	public static class Cursor
	{
		public static bool visible = true;
	}
}
