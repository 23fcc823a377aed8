/*
 * A second sealed, serializable exception built the same way, with no members beyond constructors
 * that forward to Exception.
 */
using System;
using System.Runtime.Serialization;

namespace Zalbebex.ImpExp.SDK
{
    [Serializable()]
    public sealed class pluginException : Exception
    {
        public pluginException()
        {
        }

        public pluginException(string message)
            : base(message)
        {
        }

        public pluginException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Deserialization constructor; all state lives in the base Exception, so nothing else is
        /// read from info.
        /// </summary>
        public pluginException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
