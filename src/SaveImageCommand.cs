/*
 * Runs when SaveImageSignal is dispatched: the saved picture, given by the signal's file path, is
 * handed on to the device's photo album.
 */
using strange.extensions.command.impl;

public class SaveImageCommand : Command
{
	[Inject]
	public string imagePath { get; set; }

	public override void Execute()
	{
		PhotoAlbum.SaveImage(imagePath);
	}
}
