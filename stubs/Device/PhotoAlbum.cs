// Stand-in for the device photo album: saving a picture copies the file into the album's own folder
// (a temporary folder of this process, outside the app's data, kept across Host.Reset) and lists it.
using System;
using System.Collections.Generic;
using System.IO;

public static class PhotoAlbum
{
	/// <summary>The album's copies of the pictures handed to SaveImage, oldest first. Like a device album it outlives the app.</summary>
	public static readonly List<string> SavedPaths = new List<string>();

	static readonly string Folder = Path.Combine(Path.GetTempPath(), "device-album-" + Guid.NewGuid().ToString("N"));

	static PhotoAlbum()
	{
		AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { Directory.Delete(Folder, true); } catch (Exception) { } };
	}

	public static void SaveImage(string path)
	{
		Directory.CreateDirectory(Folder);
		string copy = Path.Combine(Folder, SavedPaths.Count + "_" + Path.GetFileName(path));
		File.Copy(path, copy);
		SavedPaths.Add(copy);
	}
}
