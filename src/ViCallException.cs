/*
 * Exception type for failed VI calls, with the standard message, inner-exception and serialization
 * constructors; it adds no data of its own.
 */
using System;
using System.Runtime.Serialization;

namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
    [Serializable]
    public class ViCallException : Exception
    {
        public ViCallException(string message) : base(message)
        {
        }

        public ViCallException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Protected rather than private because the class is not sealed, so derived exceptions can
        /// deserialize through it.
        /// </summary>
        protected ViCallException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public ViCallException()
        {
        }
    }
}
