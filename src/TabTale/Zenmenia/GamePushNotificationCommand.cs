/*
 * Signal and command pair whose Execute does nothing, so dispatching the signal has no effect.
 */
using UnityEngine;
using strange.extensions.command.impl;

namespace TabTale.Zenmenia
{
    public class RequestGeneralLocalNotificationCommand : Command
    {
        public override void Execute()
        {

        }
    }

    public class RequestGeneralLocalNotificationSignal : strange.extensions.signal.impl.Signal
    {
    
    }
}
