/*
 * A signal that carries TallenorAssetData; the album command dispatches it with the picked path filled
 * in.
 */
using strange.extensions.signal.impl;
using TabTale.Zenmenia;

public class ResultPickImageByAlbumSignal : Signal<TallenorAssetData>
{

}
