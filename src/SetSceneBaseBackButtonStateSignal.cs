/*
 * Bool signal telling the home-play scene whether to handle the back button; HomeGameUIControl
 * dispatches it.
 */
using UnityEngine;
using TabTale;
using TabTale.Zenmenia;

public class SetSceneBaseBackButtonStateSignal : strange.extensions.signal.impl.Signal<bool>
{

}
