/*
 * A signal carrying one string; GameContext runs SaveImageCommand when it is dispatched.
 */
using UnityEngine;
using strange.extensions.signal.impl;

public class SaveImageSignal:Signal<string>
{
}
