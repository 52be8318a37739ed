/*
 * Distinguishes user-information failures from other API errors by type. All status and error-body
 * handling is inherited from LiApiException through the pass-through constructors.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace TeltaTro.MiPro.MiLiApiClient
{
    [Serializable]
    public class LiApiUserInfoException : LiApiException
    {
        /// <summary>
        /// Takes its message from the inner exception; null stays null.
        /// </summary>
        public LiApiUserInfoException(Exception innerException)
            : this(innerException?.Message, innerException)
        {
        }

        public LiApiUserInfoException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        protected LiApiUserInfoException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
