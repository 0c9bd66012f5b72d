/*
 * Strange IoC signal type that carries a single bool to its listeners.
 */
using UnityEngine;
using TabTale;
using TabTale.Zenmenia;


public class PlayMediaSignal : strange.extensions.signal.impl.Signal<bool>
{

}
