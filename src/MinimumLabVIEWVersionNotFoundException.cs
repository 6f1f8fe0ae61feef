/*
 * Exception raised during LVDistributionInterface construction when the installed LabVIEW is older
 * than the required version. It keeps both versions, and its message names them. The two Version
 * values survive binary serialization under the keys "MinimumVersion" and "FoundVersion":
 * GetObjectData writes them and the private constructor reads them back.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using NationalInstruments.PackageBuilder.Engine;

namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
    [Serializable]
    public sealed class MinimumLabVIEWVersionNotFoundException : Exception
    {
        public Version MinimumVersion { get; }

        public Version FoundVersion { get; }

        public MinimumLabVIEWVersionNotFoundException(Version minimumVersion, Version foundVersion)
            : base("The minimum required version of LabVIEW is {0}. The version of LabVIEW found is {1}."
                .FormatUserText(minimumVersion, foundVersion))
        {
            MinimumVersion = minimumVersion;
            FoundVersion = foundVersion;
        }

        /// <summary>
        /// These constructors leave MinimumVersion and FoundVersion null.
        /// </summary>
        public MinimumLabVIEWVersionNotFoundException() { }
        public MinimumLabVIEWVersionNotFoundException(string message) : base(message) { }
        public MinimumLabVIEWVersionNotFoundException(string message, Exception innerException) : base(message, innerException) { }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        private MinimumLabVIEWVersionNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // These keys must match the ones written in GetObjectData.
            MinimumVersion = (Version)info.GetValue("MinimumVersion", typeof(Version));
            FoundVersion = (Version)info.GetValue("FoundVersion", typeof(Version));
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            // Null versions from the message-only constructors are stored as null.
            info.AddValue("MinimumVersion", MinimumVersion);
            info.AddValue("FoundVersion", FoundVersion);
            base.GetObjectData(info, context);
        }
    }
}
