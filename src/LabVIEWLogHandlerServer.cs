/*
 * Hosts a WCF service on a fixed pipe address so that LabVIEW can send log messages back while a
 * VI runs. A single LabVIEWLogHandlerServerImpl instance handles every call, and this class's
 * MessageLogged event attaches handlers directly to it. The host opens in the constructor and
 * closes in Dispose. PrepareCall and WaitForAllMessagesLogged bracket one VI call, which is how
 * LabVIEWLoggingSynchronizer uses them.
 */
using System;
using System.ServiceModel;
using NationalInstruments.TestStand.InterProcessCommunication.Common;

namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
    public sealed class LabVIEWLogHandlerServer : IDisposable
    {
        public event EventHandler<MessageLoggedEventArgs> MessageLogged
        {
            add => Singleton.MessageLogged += value;
            remove => Singleton.MessageLogged -= value;
        }

        private ServiceHost ServiceHost { get; }

        private LabVIEWLogHandlerServerImpl Singleton { get; }

        public LabVIEWLogHandlerServer()
        {
            Singleton = new LabVIEWLogHandlerServerImpl();
            // Passing an instance makes WCF serve that exact object, which works together with the
            // InstanceContextMode.Single setting on the implementation.
            ServiceHost = new ServiceHost(Singleton);
            var binding = LabviewLogHandlerConstants.GetBinding();

            ServiceHost.AddServiceEndpoint(
                typeof(ILabviewLogMessageHandler),
                binding,
                LabviewLogHandlerConstants.ServicePipeAddress
            );

            ServiceHost.Open();
        }

        public void PrepareCall()
        {
            Singleton.Initialize();
        }

        public void WaitForAllMessagesLogged()
        {
            Singleton.WaitForAllMessagesLogged();
        }

        public void Dispose()
        {
            ServiceHost?.Close();
            ((IDisposable)ServiceHost)?.Dispose();
        }
    }
}
