/*
 * A sealed, serializable exception whose four constructors each pass their arguments unchanged to
 * the matching base Exception constructor, adding no fields or behaviour.
 */
using System;
using System.Runtime.Serialization;

namespace Zalbebex.ImpExp.SDK
{
    [Serializable()]
    public sealed class concentrateurException : Exception
    {
        public concentrateurException()
        {
        }

        public concentrateurException(string message)
            : base(message)
        {
        }

        public concentrateurException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Rebuilds the exception from serialized data; the base constructor restores message and
        /// inner exception.
        /// </summary>
        public concentrateurException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
