// Stand-in for the device photo album: saving a picture only keeps its file path in a list.
using System.Collections.Generic;

public static class PhotoAlbum
{
	/// <summary>The paths handed to SaveImage, oldest first. Like a device album it outlives the app.</summary>
	public static readonly List<string> SavedPaths = new List<string>();

	public static void SaveImage(string path)
	{
		SavedPaths.Add(path);
	}
}
