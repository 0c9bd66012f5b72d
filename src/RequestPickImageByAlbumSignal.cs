/*
 * A signal with no payload that asks for an album picture; dispatching it carries no data.
 */
using strange.extensions.signal.impl;

public class RequestPickImageByAlbumSignal : Signal 
{
}
