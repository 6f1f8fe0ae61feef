/*
 * Immutable record of one LabVIEW log entry; the log server builds one from each LogMessage call
 * and carries it in MessageLoggedEventArgs.
 */
using NationalInstruments.TestStand.InterProcessCommunication.Common;
using NationalInstruments.TestStand.InterProcessCommunication.Common.LogMessages;

namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
    public class LdiLogMessage
    {
        public LogLevel Level { get; }

        public int Code { get; }

        public string Message { get; }

        public LdiLogDetails Details { get; }

        public LdiLogMessage(
            LogLevel level,
            int code,
            string message)
        {
            Level = level;
            Code = code;
            Message = message;
            Details = null;
        }

        public LdiLogMessage(
            LogLevel level,
            int code,
            string message,
            LdiLogDetails details)
        {
            Level = level;
            Code = code;
            Message = message;
            Details = details;
        }

        /// <summary>
        /// Puts level, code and message on one line, e.g. code 42 with message "Done" gives
        /// "&lt;level&gt; 42 Done". When Details is set, its text follows on a second line.
        /// </summary>
        public override string ToString()
        {
            return Details == null
                ? $"{Level} {Code} {Message}"
                : $"{Level} {Code} {Message}\n{Details}";
        }
    }
}
