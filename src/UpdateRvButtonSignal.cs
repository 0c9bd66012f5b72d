/*
 * Parameterless StrangeIoC signal with no payload.
 */
using strange.extensions.signal.impl;

public class UpdateRvButtonSignal : Signal
{
}
