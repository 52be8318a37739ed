using System.Collections.Generic;

namespace TeltaTro.MiPro.MiLiApiClient.Models
{
    public class MiProFeaturePlan
    {
        /// <summary>
        /// Both lookups run in the constructor and may block for a long time. With no plan type the
        /// feature list is empty, never null, so callers can enumerate it without a check.
        /// </summary>
        internal MiProFeaturePlan(string subscriptionId, System.IntPtr parentWindowHandle)
        {
            SubscriptionId = subscriptionId;
            FeaturePlanType = MiProPlanSubscriptionInfo.GetFeaturePlanType(subscriptionId, parentWindowHandle);
            Features = FeaturePlanType != null ? MiProPlanSubscriptionInfo.GetFeaturesUserCanUse(FeaturePlanType, parentWindowHandle) : new List<string>();
        }

        /// <summary>
        /// The Id of Subscription (from LiApi/Identity team)
        /// </summary>
        public string SubscriptionId { get; }

        /// <summary>
        /// Available types determined by SaaSApi teams - can take over 15 seconds to receive from Saas Api.
        /// </summary>
        public string FeaturePlanType { get; }

        /// <summary>
        /// All features using the FeaturePlan. This may change depending on implementation.
        /// </summary>
        public List<string> Features { get; }
    }
}
