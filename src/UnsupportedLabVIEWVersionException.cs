/*
 * Exception carrying a LabVIEW version year that is not supported, with a message naming that
 * year. The year survives binary serialization under the key "LabVIEWVersionYear": GetObjectData
 * writes it and the private constructor reads it back.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using NationalInstruments.PackageBuilder.Engine;

namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
    [Serializable]
    public sealed class UnsupportedLabVIEWVersionException : Exception
    {
        public int LabVIEWVersionYear { get; }

        public UnsupportedLabVIEWVersionException(int labviewVersionYear)
            : base("Unsupported LabVIEW version {0}.".FormatUserText(labviewVersionYear))
        {
            LabVIEWVersionYear = labviewVersionYear;
        }


        /// <summary>
        /// These constructors leave LabVIEWVersionYear at 0.
        /// </summary>
        public UnsupportedLabVIEWVersionException() { }
        public UnsupportedLabVIEWVersionException(string message) : base(message) { }
        public UnsupportedLabVIEWVersionException(string message, Exception innerException) : base(message, innerException) { }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        private UnsupportedLabVIEWVersionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // GetInt32 throws if the key was not written, so the key must match GetObjectData.
            LabVIEWVersionYear = info.GetInt32("LabVIEWVersionYear");
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");
            info.AddValue("LabVIEWVersionYear", LabVIEWVersionYear);
            base.GetObjectData(info, context);
        }
    }
}
