/*
 * Brackets one LabVIEW VI call. The constructor resets the server's completion signal. Dispose
 * sends OperationComplete to the server's own pipe endpoint as a client and blocks until the
 * server has received it, so it must be disposed while the server is still open.
 */
using System;
using System.ServiceModel;
using NationalInstruments.TestStand.InterProcessCommunication.Common;

namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
    public sealed class LabVIEWLoggingSynchronizer : IDisposable
    {
        private LabVIEWLogHandlerServer Server { get; }

        public LabVIEWLoggingSynchronizer(LabVIEWLogHandlerServer server)
        {
            Server = server;
            Server.PrepareCall();
        }

        private void SendOperationCompleteAndWait()
        {
            // Any failure in creating the channel, calling it or waiting is discarded, so Dispose
            // returns normally; if the call fails, no wait happens.
            try
            {
                var binding = LabviewLogHandlerConstants.GetBinding();
                var ep = new EndpointAddress(LabviewLogHandlerConstants.ServicePipeAddress);
                var proxy = ChannelFactory<ILabviewLogMessageHandler>.CreateChannel(binding, ep);
                proxy.OperationComplete();
                ((IClientChannel)proxy).Close();
                Server.WaitForAllMessagesLogged();
            }
            catch (Exception)
            {
            }
        }

        private void Dispose(bool disposing)
        {
            // The finalizer thread must not call over the channel or wait for the signal.
            if (disposing)
            {
                SendOperationCompleteAndWait();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~LabVIEWLoggingSynchronizer()
        {
            Dispose(false);
        }
    }
}
