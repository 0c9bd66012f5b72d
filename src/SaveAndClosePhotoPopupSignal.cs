/*
 * Parameterless StrangeIoC signal, dispatched when the photo popup closes after a save.
 */
using strange.extensions.signal.impl;

public class SaveAndClosePhotoPopupSignal : Signal
{
}
