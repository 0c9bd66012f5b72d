/*
 * Parameterless signal that StoreItemButton listens to in order to redraw its price and owned
 * state.
 */
using UnityEngine;
using strange.extensions.signal.impl;

public class StoreUpdatePriceSignal : Signal
{
}
