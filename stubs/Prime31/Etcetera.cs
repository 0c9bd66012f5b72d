// Stand-in for the Prime31 Etcetera Android plugin: the album chooser and web view calls; on this desktop
// platform no chooser opens and no result event is ever raised.
using System;

public static class EtceteraAndroid
{
	public static void promptForPictureFromAlbum(string name)
	{
	}

	public static void showWebView(string url)
	{
	}
}

public static class EtceteraAndroidManager
{
#pragma warning disable 67 // raised only by the device plugin
	public static event Action<string> albumChooserSucceededEvent;
	public static event Action albumChooserCancelledEvent;
#pragma warning restore 67
}
