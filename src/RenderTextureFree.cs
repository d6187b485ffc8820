/*
 * Copies pixels from the active render target into a new RGB24 texture with no mipmaps. The
 * texture is the zone size plus the destination offset, so the offset pixels fit. The
 * parameterless overload captures the whole screen.
 */
using UnityEngine;

public class RenderTextureFree  {

	public static Texture Capture()
	{
		return Capture(new Rect(0, 0, Screen.width, Screen.height),0,0);
	}

	public static Texture Capture(Rect captureZone, int destX, int destY)
	{
		Texture2D texture = new Texture2D(Mathf.RoundToInt(captureZone.width) + destX, Mathf.RoundToInt(captureZone.height) + destY, TextureFormat.RGB24, false);
		texture.ReadPixels(captureZone, destX, destY, false);
		texture.Apply();
		return texture;
	}

}
