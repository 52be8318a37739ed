/*
 * Marks failures while fetching subscription information as a separate LiApiException subtype. The
 * status code and error list come from the base, through an inner WebException's response.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace TeltaTro.MiPro.MiLiApiClient
{
    [Serializable]
    public class LiApiSubscriptionInfoException : LiApiException
    {
        /// <summary>
        /// Copies the inner exception's message; passing null gives a null message.
        /// </summary>
        public LiApiSubscriptionInfoException(Exception innerException)
            : this(innerException?.Message, innerException)
        {
        }

        public LiApiSubscriptionInfoException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        protected LiApiSubscriptionInfoException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
