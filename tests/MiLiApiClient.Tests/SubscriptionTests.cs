/*
 * Tests the results and errors of MiProPlanSubscriptionInfo lookups. Each failure of a
 * subscription-plan lookup maps to its own exception type, and a lookup made while signed out
 * counts as bad credentials. Features come back only after sign-in, and product-plan lookups throw
 * argument exceptions unwrapped.
 */
using System;
using TeltaTro.MiPro.MiLiApiClient.Properties;
using Xunit;

namespace TeltaTro.MiPro.MiLiApiClient.Tests
{
    public class SubscriptionTests : SignedOutTest
    {
        [Fact]
        public void SubscriptionPlanErrorsAreTypedByStatus()
        {
            SignIn(AdaRefreshToken);

            // An unknown id gives the mismatch message, another user's subscription gives bad
            // credentials, and a blank id gives a LiApiException that wraps an ArgumentException.
            var unknown = Assert.Throws<LiApiSubscriptionInfoException>(() => MiProPlanSubscriptionInfo.GetLiApiSubscriptionPlan(IntPtr.Zero, "sub-unknown"));
            Assert.Equal(Resources.LiApi_Credentials_And_Email_Dont_Match, unknown.Message);
            var another = Assert.Throws<LiApiBadCredentialsException>(() => MiProPlanSubscriptionInfo.GetLiApiSubscriptionPlan(IntPtr.Zero, "sub-liapi-1906"));
            Assert.Equal(Resources.LiApi_Bad_Credentials, another.Message);
            var blank = Assert.Throws<LiApiException>(() => MiProPlanSubscriptionInfo.GetLiApiSubscriptionPlan(IntPtr.Zero, ""));
            Assert.IsType<ArgumentException>(blank.InnerException);
        }

        [Fact]
        public void SubscriptionPlanWithoutGatewayTokenIsBadCredentials()
        {
            // While signed out, no gateway token is cached, so even a subscription this user owns
            // is refused.
            Assert.Throws<LiApiBadCredentialsException>(() => MiProPlanSubscriptionInfo.GetLiApiSubscriptionPlan(IntPtr.Zero, "sub-mipro-1815"));
        }

        [Fact]
        public void PlanFeaturesAreReadForASignedInUserOnly()
        {
            // Before sign-in the feature list comes back empty instead of throwing.
            Assert.Empty(MiProPlanSubscriptionInfo.GetFeaturesUserCanUse("plan-mipro-premium-features", IntPtr.Zero));

            SignIn(AdaRefreshToken);

            Assert.Equal(new[] { "GEOCODE", "ROUTING", "BASEMAPS" }, MiProPlanSubscriptionInfo.GetFeaturesUserCanUse("plan-mipro-premium-features", IntPtr.Zero));
            // An unknown subscription yields null rather than an exception.
            Assert.Null(MiProPlanSubscriptionInfo.GetFeaturePlanType("sub-unknown", IntPtr.Zero));
        }

        [Fact]
        public void ProductPlanErrors()
        {
            // Null and whitespace are rejected as plain argument exceptions. A valid plan is still
            // refused while signed out.
            Assert.Throws<ArgumentNullException>(() => MiProPlanSubscriptionInfo.GetProductPlanInfo(null, IntPtr.Zero));
            Assert.Throws<ArgumentException>(() => MiProPlanSubscriptionInfo.GetProductPlanInfo(" ", IntPtr.Zero));
            Assert.Throws<LiApiBadCredentialsException>(() => MiProPlanSubscriptionInfo.GetProductPlanInfo("plan-li-api-free", IntPtr.Zero));

            SignIn(AdaRefreshToken);

            var e = Assert.Throws<LiApiProductPlanException>(() => MiProPlanSubscriptionInfo.GetProductPlanInfo("plan-unknown", IntPtr.Zero));
            // StartsWith is used because more text follows the resource message.
            Assert.StartsWith(Resources.LiApi_Unknown_PlanFeatures_Info_Error, e.Message);
        }
    }
}
