// Stands in for the Perlin noise helper script the terrains, rocks and the Tesla coil use: gradient noise, written anew.
using UnityEngine;

public class Perlin
{
	// Each instance shuffles its own lattice (from UnityEngine.Random), so two terrains differ.
	int[] perm = new int[512];

	// The 3D edge gradients peak a little above 1; this brings the result back within [-1, 1].
	const float SCALE3 = 0.9f;

	public Perlin ()
	{
		for (int i = 0; i < 256; i++)
			perm[i] = i;
		for (int i = 255; i > 0; i--) {
			int j = Random.Range(0, i + 1);
			int t = perm[i]; perm[i] = perm[j]; perm[j] = t;
		}
		for (int i = 0; i < 256; i++)
			perm[i + 256] = perm[i];
	}

	// Gradient noise: 0 on every whole-number point, smooth in between, within [-1, 1].
	public float Noise (float x)
	{
		int xi = Cell(x);
		float fx = x - Mathf.Floor(x);
		float s = Fade(fx);
		float a = Grad1(perm[xi]) * fx;
		float b = Grad1(perm[xi + 1]) * (fx - 1);
		return 2 * (a + (b - a) * s);
	}

	public float Noise (float x, float y)
	{
		int xi = Cell(x), yi = Cell(y);
		float fx = x - Mathf.Floor(x), fy = y - Mathf.Floor(y);
		float sx = Fade(fx), sy = Fade(fy);
		int a = perm[xi] + yi, b = perm[xi + 1] + yi;
		float n00 = Grad2(perm[a], fx, fy);
		float n10 = Grad2(perm[b], fx - 1, fy);
		float n01 = Grad2(perm[a + 1], fx, fy - 1);
		float n11 = Grad2(perm[b + 1], fx - 1, fy - 1);
		float n0 = n00 + (n10 - n00) * sx;
		float n1 = n01 + (n11 - n01) * sx;
		return n0 + (n1 - n0) * sy;
	}

	public float Noise (float x, float y, float z)
	{
		int xi = Cell(x), yi = Cell(y), zi = Cell(z);
		float fx = x - Mathf.Floor(x), fy = y - Mathf.Floor(y), fz = z - Mathf.Floor(z);
		float sx = Fade(fx), sy = Fade(fy), sz = Fade(fz);
		int a = perm[xi] + yi, b = perm[xi + 1] + yi;
		int aa = perm[a] + zi, ab = perm[a + 1] + zi, ba = perm[b] + zi, bb = perm[b + 1] + zi;
		float n000 = Grad3(perm[aa], fx, fy, fz);
		float n100 = Grad3(perm[ba], fx - 1, fy, fz);
		float n010 = Grad3(perm[ab], fx, fy - 1, fz);
		float n110 = Grad3(perm[bb], fx - 1, fy - 1, fz);
		float n001 = Grad3(perm[aa + 1], fx, fy, fz - 1);
		float n101 = Grad3(perm[ba + 1], fx - 1, fy, fz - 1);
		float n011 = Grad3(perm[ab + 1], fx, fy - 1, fz - 1);
		float n111 = Grad3(perm[bb + 1], fx - 1, fy - 1, fz - 1);
		float n00 = n000 + (n100 - n000) * sx;
		float n10 = n010 + (n110 - n010) * sx;
		float n01 = n001 + (n101 - n001) * sx;
		float n11 = n011 + (n111 - n011) * sx;
		float n0 = n00 + (n10 - n00) * sy;
		float n1 = n01 + (n11 - n01) * sy;
		return SCALE3 * (n0 + (n1 - n0) * sz);
	}

	static int Cell (float v)
	{
		return (int)Mathf.Floor(v) & 255;
	}

	// 6t^5 - 15t^4 + 10t^3: flat at both ends, so the noise is smooth across cells.
	static float Fade (float t)
	{
		return t * t * t * (t * (t * 6 - 15) + 10);
	}

	// One of 16 slopes between -1 and 1.
	static float Grad1 (int hash)
	{
		return ((hash & 15) - 7.5f) / 7.5f;
	}

	// One of the eight directions to a square's corners and edges.
	static float Grad2 (int hash, float x, float y)
	{
		switch (hash & 7) {
			case 0: return x + y;
			case 1: return -x + y;
			case 2: return x - y;
			case 3: return -x - y;
			case 4: return x;
			case 5: return -x;
			case 6: return y;
			default: return -y;
		}
	}

	// One of the twelve directions to a cube's edge middles (four repeated to fill 16).
	static float Grad3 (int hash, float x, float y, float z)
	{
		int h = hash & 15;
		float u = h < 8 ? x : y;
		float v = h < 4 ? y : (h == 12 || h == 14 ? x : z);
		return ((h & 1) == 0 ? u : -u) + ((h & 2) == 0 ? v : -v);
	}
}
