using UnityEngine;

public partial class EMPManager
{
	// Perlin noise over the whole texture, as Unity's PerlinNoise example fills its pixels.
	private void CalcNoise()
	{
		for (int y = 0; y < pixHeight; y++)
			for (int x = 0; x < pixWidth; x++)
			{
				float sample = Mathf.PerlinNoise(10f * x / pixWidth, 10f * y / pixHeight);
				pix[y * pixWidth + x] = new Color(sample, sample, sample);
			}
		noiseTex.SetPixels(pix);
		noiseTex.Apply();
	}
}
