/*
 * Reports product-plan failures as their own LiApiException subtype. The constructors add nothing
 * beyond the base, which takes the status and parsed error body from an inner WebException's
 * response.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace TeltaTro.MiPro.MiLiApiClient
{
    [Serializable]
    public class LiApiProductPlanException : LiApiException
    {
        /// <summary>
        /// Reuses the inner exception's message; a null inner leaves the message null.
        /// </summary>
        public LiApiProductPlanException(Exception innerException)
            : this(innerException?.Message, innerException)
        {
        }

        public LiApiProductPlanException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        protected LiApiProductPlanException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
