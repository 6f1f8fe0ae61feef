// Stand-in for the test executive's interop types and its log channel. Mono's WCF does not run
// named pipes, so the channel is a NetTcpBinding without security on a fixed localhost port.
using System.Runtime.Serialization;
using System.ServiceModel;
using NationalInstruments.TestStand.InterProcessCommunication.Common.LogMessages;

namespace NationalInstruments.TestStand.Interop.AdapterAPI
{
    public enum LabVIEWCallTypes
    {
        eCallTypeVI,
        eCallTypeLVClass
    }

    /// <summary>
    /// No value is read or set by the plug-in.
    /// </summary>
    public enum LabVIEWVITypes
    {
    }
}

namespace NationalInstruments.TestStand.InterProcessCommunication.Common.LogMessages
{
    public enum LogLevel
    {
        Information,
        Warning,
        Error
    }

    [DataContract]
    public class LdiLogDetails
    {
        [DataMember] public string Text { get; set; }

        public override string ToString() => Text;
    }
}

namespace NationalInstruments.TestStand.InterProcessCommunication.Common
{
    /// <summary>
    /// Request-reply operations, so that each message is handled before the call that sent it returns.
    /// </summary>
    [ServiceContract]
    public interface ILabviewLogMessageHandler
    {
        [OperationContract]
        void LogMessage(LogLevel level, int code, string message, LdiLogDetails details);

        [OperationContract]
        void OperationComplete();
    }

    public static class LabviewLogHandlerConstants
    {
        public const string ServicePipeAddress = "net.tcp://localhost:47613/LabviewLogMessageHandler";

        public static NetTcpBinding GetBinding() => new NetTcpBinding(SecurityMode.None);
    }
}
