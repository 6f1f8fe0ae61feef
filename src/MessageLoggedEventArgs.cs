/*
 * Carries one LdiLogMessage to MessageLogged handlers.
 */
using System;

namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
    public class MessageLoggedEventArgs : EventArgs
    {
        public MessageLoggedEventArgs(LdiLogMessage message)
        {
            Message = message;
        }

        public LdiLogMessage Message { get; }
    }
}
