/*
 * Receives log calls from LabVIEW over the pipe, turns each into an LdiLogMessage and raises
 * MessageLogged with it. A ManualResetEventSlim marks the end of a run: Initialize resets it,
 * OperationComplete sets it, and WaitForAllMessagesLogged blocks until it is set.
 */
using System;
using System.ServiceModel;
using System.Threading;
using NationalInstruments.TestStand.InterProcessCommunication.Common;
using NationalInstruments.TestStand.InterProcessCommunication.Common.LogMessages;

namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
    /// <summary>
    /// One shared instance serves all clients and processes one call at a time, so this service
    /// does not invoke MessageLogged handlers concurrently.
    /// </summary>
    [ServiceBehavior(
        ConcurrencyMode = ConcurrencyMode.Single, InstanceContextMode = InstanceContextMode.Single)]
    public class LabVIEWLogHandlerServerImpl : ILabviewLogMessageHandler, IDisposable
    {
        public event EventHandler<MessageLoggedEventArgs> MessageLogged;
        private readonly ManualResetEventSlim _allMessagesLogged = new ManualResetEventSlim();

        // Used to detect redundant calls
        private bool _disposed;

        public void LogMessage(LogLevel level, int code, string message,
            LdiLogDetails details)
        {
            var logMessage = new LdiLogMessage(level, code, message, details);
            MessageLogged?.Invoke(this, new MessageLoggedEventArgs(logMessage));
        }

        public void OperationComplete()
        {
            _allMessagesLogged.Set();
        }

        public void Initialize()
        {
            _allMessagesLogged.Reset();
        }

        public void WaitForAllMessagesLogged()
        {
            // Has no timeout, so it returns only after OperationComplete has set the event since
            // the last Initialize.
            _allMessagesLogged.Wait();
        }


        /// <summary>
        /// Implementation of the IDisposable interface
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Standard dispose pattern
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                _allMessagesLogged?.Dispose();
            }

            _disposed = true;
        }
    }
}
