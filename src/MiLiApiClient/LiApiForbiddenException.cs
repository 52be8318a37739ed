/*
 * Exception for forbidden responses. When the parsed errors contain the out-of-credits code, it
 * replaces the message with quota text; otherwise it keeps the base message. The quota text fills
 * in the days left until the next quota period, read from the shared user info's plan.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using TeltaTro.MiPro.micm;
using TeltaTro.MiPro.MiLiApiClient.Properties;

namespace TeltaTro.MiPro.MiLiApiClient
{
    [Serializable]
    public class LiApiForbiddenException : LiApiException
    {
        /// <summary>
        /// Only wraps another exception; the status and error body come from it when it is a
        /// WebException.
        /// </summary>
        public LiApiForbiddenException(Exception ex) : base(ex)
        {
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        protected LiApiForbiddenException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException(nameof(info));

            // Adds the computed OutOfCredits flag next to the base fields.
            info.AddValue(nameof(OutOfCredits), OutOfCredits);

            base.GetObjectData(info, context);
        }

        public override string Message => OutOfCredits ? _forbiddenMessage : base.Message;

        public bool OutOfCredits => ContainsErrorCode(LiApiErrorCodes.OutOfCreditsErrorCode);

        private static string _forbiddenMessage
        {
            get
            {
                var timeUntilNextRefresh = _timeUntilNextRefresh;

                // Only the whole-day part is shown, so 2 days and 20 hours prints as 2.
                return !timeUntilNextRefresh.HasValue
                    ? Resources.LiApi_Forbidden_Message_No_Info
                    : string.Format(Resources.LiApi_Forbidden_Message, timeUntilNextRefresh.Value.Days);
            }
        }

        /// <summary>
        /// A missing plan, or any exception while reading user or plan info, gives null, which
        /// picks the message without a day count.
        /// </summary>
        private static TimeSpan? _timeUntilNextRefresh
        {
            get
            {
                TimeSpan? timeUntilNextRefresh;
                try
                {
                    timeUntilNextRefresh = CommerceCloudUserInfo.Instance.LiApiPlan?.TimeUntilNextQuotaPeriod;
                }
                catch
                {
                    timeUntilNextRefresh = null;
                }

                return timeUntilNextRefresh;
            }
        }
    }
}
