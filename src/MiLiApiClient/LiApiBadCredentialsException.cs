/*
 * Signals bad credentials as a distinct LiApiException subtype. The constructors only pass through
 * to the base, which reads the status and error body from an inner WebException's response when
 * there is one.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace TeltaTro.MiPro.MiLiApiClient
{
    [Serializable]
    public class LiApiBadCredentialsException : LiApiException
    {
        /// <summary>
        /// Uses the inner exception's message; a null inner gives a null message.
        /// </summary>
        public LiApiBadCredentialsException(Exception innerException)
            : this(innerException?.Message, innerException)
        {
        }

        public LiApiBadCredentialsException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        protected LiApiBadCredentialsException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
