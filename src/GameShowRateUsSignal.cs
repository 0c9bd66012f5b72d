/*
 * A signal that carries no payload when dispatched.
 */
using strange.extensions.signal.impl;

public class GameShowRateUsSignal : Signal {
}
