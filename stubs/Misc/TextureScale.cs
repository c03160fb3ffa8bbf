// Stand-in for the TextureScale community script: nothing is rendered, so there are no pixels to resample.
using UnityEngine;

public static class TextureScale
{
	public static void Bilinear(Texture2D tex, int newWidth, int newHeight) {}
}
