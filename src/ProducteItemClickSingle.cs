/*
 * String signal that StoreItemButton dispatches and the store popups forward to analytics.
 */
using UnityEngine;
using strange.extensions.signal.impl;

public class ProducteItemClickSingle : Signal<string> 
{

}
