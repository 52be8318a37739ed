/*
 * Tests sign-in and sign-out on the shared user. Restoring from a stored refresh token fills the
 * name, email, preferences, plan and features. A user without the product, or one whose
 * subscription's application has no credentials, still signs in. An unknown token fails and leaves
 * no gateway token cached. The tests also post the login form to get a one-time code and exchange
 * it for tokens, and they check that ClearUserInformation empties the cached credentials of all
 * four handlers.
 */
using System;
using System.Net;
using System.Text;
using System.Web;
using TeltaTro.MiPro.micm;
using TeltaTro.MiPro.MiLiApiClient.Apigee;
using TeltaTro.MiPro.MiLiApiClient.LiApi;
using TeltaTro.MiPro.MiLiApiClient.Okta;
using TeltaTro.MiPro.MiLiApiClient.Properties;
using Xunit;

namespace TeltaTro.MiPro.MiLiApiClient.Tests
{
    public class SignInTests : SignedOutTest
    {
        [Fact]
        public void LoginFromStoredRefreshTokenReadsUserPlanCreditsAndFeatures()
        {
            SignIn(AdaRefreshToken);

            Assert.True(User.IsLoggedIn);
            Assert.Equal("Ada", User.FirstName);
            Assert.Equal("Lovelace", User.LastName);
            Assert.Equal("ada@example.com", User.Email);
            Assert.Equal("ada@example.com", User.UserPreferences.Email);
            Assert.Equal(AdaRefreshToken, User.UserPreferences.OktaTokens.RefreshToken);
            var plan = User.LiApiPlan;
            Assert.Equal("sub-mipro-1815", plan.SubscriptionId);
            Assert.Equal("plan-li-api-standard", plan.LiApiPlanType);
            Assert.Equal("Location Intelligence API, standard", plan.Description);
            Assert.False(plan.IsFreePlan);
            Assert.Equal(12, plan.CreditQuota);
            // The remaining credits are always the quota minus the used credits.
            Assert.Equal(plan.CreditQuota - plan.CreditsUsed, plan.CreditsRemaining);
            // A plan with no end date gives a resource text instead of a date.
            Assert.Equal(Resources.LiApi_Dialog_NoEndDate_Text, plan.SubscriptionEndDate);
            // The next quota period starts within a month of now.
            Assert.InRange(plan.TimeUntilNextQuotaPeriod, TimeSpan.Zero, TimeSpan.FromDays(31));
            Assert.Equal("plan-mipro-premium-features", User.FeaturesPlan.FeaturePlanType);
            Assert.Equal(new[] { "GEOCODE", "ROUTING", "BASEMAPS" }, User.FeaturesPlan.Features);
        }

        [Fact]
        public void UserWithoutTheProductTakesThePlanOfTheSubscriptionWithALiveId()
        {
            SignIn(GraceRefreshToken);

            Assert.Equal("grace@example.com", User.Email);
            // This user has no product subscription, so the plan comes from the other subscription
            // and FeaturesPlan stays null.
            Assert.Equal("sub-liapi-1906", User.LiApiPlan.SubscriptionId);
            Assert.Equal("plan-li-api-free", User.LiApiPlan.LiApiPlanType);
            Assert.True(User.LiApiPlan.IsFreePlan);
            // The end date is formatted with the "D" long-date pattern of the current culture.
            Assert.Equal(new DateTime(2030, 1, 1).ToString("D"), User.LiApiPlan.SubscriptionEndDate);
            Assert.Null(User.FeaturesPlan);
        }

        [Fact]
        public void SubscriptionWhoseApplicationHasNoCredentialsStillSignsIn()
        {
            SignIn("rt-katherine-stored-sign-in");

            Assert.True(User.IsLoggedIn);
            Assert.Equal("sub-mipro-1918", User.LiApiPlan.SubscriptionId);
            // Signing in succeeds even though no Credential is set.
            Assert.Null(User.Credential);
        }

        [Fact]
        public void UnknownRefreshTokenFailsLoginAndLeavesTheUserSignedOut()
        {
            var e = Assert.Throws<LiApiException>(() => SignIn("rt-unknown"));

            // The message is the resource text, then a new line, then the server's error code and
            // text.
            Assert.Equal(Resources.LiApi_Unknown_User_Info_Error + Environment.NewLine + "[SAAS-ERR-401] The assertion is not a live sign-in token.", e.Message);
            Assert.Equal(HttpStatusCode.Unauthorized, e.StatusCode);
            Assert.False(User.IsLoggedIn);
            Assert.Null(ApigeeTokenAuthenticationHandler.GetCachedCredentials());
        }

        [Fact]
        public void CodeFromTheLoginFormIsExchangedOnceForTokensOfThatUser()
        {
            // The code is read from the query of the redirect's Location header.
            var code = HttpUtility.ParseQueryString(PostLoginForm("grace", "compiler-a0").Headers[HttpResponseHeader.Location].Split('?')[1])["code"];

            var tokens = OktaRequestFactory.GetOktaAccessToken(code, false);
            OktaTokenAuthenticationHandler.SetCachedCredentials(new Oauth2NetworkCredential(tokens.AccessToken, tokens.RefreshToken));

            Assert.Equal("00u-grace-1906", OktaTokenAuthenticationHandler.GetUserId());
            Assert.Equal("Bearer", tokens.TokenType);
            Assert.NotNull(tokens.RefreshToken);
            // Exchanging the same code a second time gets a 400.
            var reused = Assert.Throws<LiApiException>(() => OktaRequestFactory.GetOktaAccessToken(code, false));
            Assert.Equal(HttpStatusCode.BadRequest, reused.StatusCode);
        }

        [Fact]
        public void ClearUserInformationSignsOutAndClearsEveryCachedCredentialInCascade()
        {
            SignIn(AdaRefreshToken);
            Assert.NotEmpty(LiApiTokenAuthenticationHandler.GetAccessToken());
            // The access token is cached here by hand, because GetAccessToken leaves it uncached.
            LiApiTokenAuthenticationHandler.SetCachedCredentials(new LiApiTokenNetworkCredential("token"));
            Assert.NotNull(OktaTokenAuthenticationHandler.GetCachedCredentials());
            Assert.NotNull(ApigeeTokenAuthenticationHandler.GetCachedCredentials());
            Assert.NotNull(LiApiAuthenticationHandler.GetCachedCredentials());
            Assert.NotNull(LiApiTokenAuthenticationHandler.GetCachedCredentials());

            // This one call clears the cached credentials of all four handlers.
            CommerceCloudUserInfo.ClearUserInformation();

            Assert.False(User.IsLoggedIn);
            Assert.Null(User.Email);
            Assert.Null(User.LiApiPlan);
            Assert.Null(User.FeaturesPlan);
            Assert.Null(User.UserPreferences.OktaTokens);
            Assert.Null(OktaTokenAuthenticationHandler.GetCachedCredentials());
            Assert.Null(ApigeeTokenAuthenticationHandler.GetCachedCredentials());
            Assert.Null(LiApiAuthenticationHandler.GetCachedCredentials());
            Assert.Null(LiApiTokenAuthenticationHandler.GetCachedCredentials());
        }

        private static HttpWebResponse PostLoginForm(string userName, string password)
        {
            var request = WebRequest.CreateHttp(CommerceCloudApiUris.LoginUri);
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            // Without this setting the request would follow the redirect, and the Location header
            // that carries the code would be lost.
            request.AllowAutoRedirect = false;
            // The values are sent without URL encoding, so they must not contain "&", "=" or
            // spaces.
            var body = Encoding.UTF8.GetBytes($"username={userName}&password={password}");
            using (var stream = request.GetRequestStream())
            {
                stream.Write(body, 0, body.Length);
            }
            return (HttpWebResponse)request.GetResponse();
        }
    }
}
