// Stands in for the fractal noise helper script the terrains use: a hybrid multifractal over Perlin noise, written anew.
using UnityEngine;

public class FractalNoise
{
	Perlin noise;
	float lacunarity;
	float octaves;
	// Amplitude of each octave: lacunarity^(-i*H), so a higher H gives smoother ground.
	float[] exponents;

	public FractalNoise (float H, float lacunarity, float octaves, Perlin noise)
	{
		this.noise = noise;
		this.lacunarity = lacunarity;
		this.octaves = octaves;
		exponents = new float[(int)octaves + 1];
		for (int i = 0; i < exponents.Length; i++)
			exponents[i] = Mathf.Pow(lacunarity, -i * H);
	}

	// Octaves of (noise + offset), each weighted by what the octaves before it gave: low places stay
	// smooth and high ones get rough. The fraction of octaves adds a last part-octave.
	public float HybridMultifractal (float x, float y, float offset)
	{
		float result = (noise.Noise(x, y) + offset) * exponents[0];
		float weight = result;
		x *= lacunarity;
		y *= lacunarity;
		int i = 1;
		for (; weight > 0.001f && i < (int)octaves; i++) {
			if (weight > 1)
				weight = 1;
			float signal = (noise.Noise(x, y) + offset) * exponents[i];
			result += weight * signal;
			weight *= signal;
			x *= lacunarity;
			y *= lacunarity;
		}
		float remainder = octaves - (int)octaves;
		if (remainder > 0)
			result += remainder * noise.Noise(x, y) * exponents[i];
		return result;
	}
}
