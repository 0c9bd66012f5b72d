/*
 * Darkens an Image to show that it cannot be used: the brightness is given from 0 to 255, where
 * 255 shows the image as it is. Its alpha is kept.
 */
using UnityEngine;
using UnityEngine.UI;

public static class CCDark
{
	public static void SetImage(Image image, int value)
	{
		float v = Mathf.Clamp(value, 0, 255) / 255f;
		image.color = new Color(v, v, v, image.color.a);
	}
}
