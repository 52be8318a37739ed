/*
 * Lets callers catch subscription-upgrade failures on their own. Like its base, it pulls the HTTP
 * status and parsed errors from an inner WebException's response when one is given.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace TeltaTro.MiPro.MiLiApiClient
{
    [Serializable]
    public class LiApiSubscriptionUpgradeException : LiApiException
    {
        /// <summary>
        /// The message is taken from the inner exception, or is null when none is passed.
        /// </summary>
        public LiApiSubscriptionUpgradeException(Exception innerException)
            : this(innerException?.Message, innerException)
        {
        }

        public LiApiSubscriptionUpgradeException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        protected LiApiSubscriptionUpgradeException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
