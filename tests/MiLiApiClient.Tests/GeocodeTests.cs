/*
 * Tests the geocoding API end to end: the exchange of the plan's key for an access token, Basic
 * and Premium calls and what they cost, the forbidden answer once credits run out, how that answer
 * serializes, and the rule that tokens go only to the configured server. Each test starts signed
 * out through SignedOutTest and signs in with a stored refresh token. The private Geocode helper
 * sends one address through the default CredentialManager, and RunOutOfCredits calls it until the
 * 403 comes.
 */
using System;
using System.IO;
using System.Net;
using System.Runtime.Serialization.Formatters.Binary;
using TeltaTro.MiPro.Example;
using TeltaTro.MiPro.micm;
using TeltaTro.MiPro.MiLiApiClient.Apigee;
using TeltaTro.MiPro.MiLiApiClient.LiApi;
using TeltaTro.MiPro.MiLiApiClient.Properties;
using Xunit;
using Level = TeltaTro.MiPro.MiLiApiClient.LiApiGeocodeRequestFactory.ServiceLevel;

namespace TeltaTro.MiPro.MiLiApiClient.Tests
{
    public class GeocodeTests : SignedOutTest
    {
        [Fact]
        public void GetAccessTokenExchangesThePlansKeyAndCachesOnlyTheKey()
        {
            SignIn(AdaRefreshToken);

            // The access token is obtained by exchanging the plan's key and secret. Only the key
            // and secret are cached, not the token, so a second call returns a different token.
            var token = LiApiTokenAuthenticationHandler.GetAccessToken();

            Assert.False(string.IsNullOrWhiteSpace(token));
            Assert.Null(LiApiTokenAuthenticationHandler.GetCachedCredentials());
            Assert.Equal("key-ada-app", LiApiAuthenticationHandler.GetCachedCredentials().ApiKey);
            Assert.Equal("secret-ada-app", LiApiAuthenticationHandler.GetCachedCredentials().Secret);
            Assert.NotEqual(token, LiApiTokenAuthenticationHandler.GetAccessToken());
        }

        [Fact]
        public void GeocodeBasicAndPremiumAnswerAndSpendTheirCredits()
        {
            SignIn(AdaRefreshToken);
            // This is read before any call, so the difference measured below counts only this
            // test's spending.
            var usedBefore = User.LiApiPlan.CreditsUsed;

            var basic = Geocode("350 Jordan Rd", Level.Basic);
            var premium = Geocode("10 Downing St, London", Level.Premium);
            // An address with no match still gets an answer, with TotalMatches set to 0.
            var none = Geocode("1 Nowhere Lane", Level.Basic);

            Assert.Equal("350 Jordan Rd, Troy, NY 12180", basic.Candidates[0].FormattedAddress);
            Assert.Equal(new[] { -73.7042, 42.6836 }, basic.Candidates[0].Geometry.Coordinates);
            Assert.Equal("10 Downing St, London SW1A 2AA", premium.Candidates[0].FormattedAddress);
            Assert.Equal(0, none.TotalMatches);
            CommerceCloudUserInfo.UpdateSubscription(IntPtr.Zero);
            // Basic costs 1, Premium 5 and the unmatched Basic call 1 more, for 7 credits in all.
            // UpdateSubscription is needed first to refetch the plan read at sign-in.
            Assert.Equal(usedBefore + 1 + 5 + 1, User.LiApiPlan.CreditsUsed);
        }

        [Fact]
        public void RunningOutOfCreditsIsForbiddenWithTheTimeToTheNextQuotaPeriod()
        {
            var e = new LiApiForbiddenException(RunOutOfCredits());

            Assert.Equal(HttpStatusCode.Forbidden, e.StatusCode);
            Assert.True(e.OutOfCredits);
            Assert.True(e.ContainsErrorCode(LiApiErrorCodes.OutOfCreditsErrorCode));
            // The days come from the signed-in plan. After sign-out, the same exception object
            // returns the no-info text, so Message is computed each time it is read rather than
            // stored.
            Assert.Equal(string.Format(Resources.LiApi_Forbidden_Message, User.LiApiPlan.TimeUntilNextQuotaPeriod.Days), e.Message);
            CommerceCloudUserInfo.ClearUserInformation();
            Assert.Equal(Resources.LiApi_Forbidden_Message_No_Info, e.Message);
        }

        [Fact]
        public void OutOfCreditsSurvivesSerialization()
        {
            var formatter = new BinaryFormatter();
            using (var stream = new MemoryStream())
            {
                // A BinaryFormatter round trip must keep StatusCode, OutOfCredits and the
                // WebException set as the inner exception.
                formatter.Serialize(stream, new LiApiForbiddenException(RunOutOfCredits()));
                stream.Position = 0;
                var copy = (LiApiForbiddenException)formatter.Deserialize(stream);

                Assert.Equal(HttpStatusCode.Forbidden, copy.StatusCode);
                Assert.True(copy.OutOfCredits);
                Assert.IsType<WebException>(copy.InnerException);
            }
        }

        [Fact]
        public void TokensAreNotSentToAnotherServer()
        {
            var apigee = new ApigeeTokenAuthenticationHandler();
            var liApi = new LiApiTokenAuthenticationHandler();
            // These three requests differ from the geocode URI in host, scheme and port, in that
            // order.
            var elsewhere = WebRequest.CreateHttp("https://elsewhere.example/saase2e/v3/x");
            var plainHttp = WebRequest.CreateHttp(new UriBuilder(CommerceCloudApiUris.GeocodeBasicUri) { Scheme = "http", Port = 80 }.Uri);
            var otherPort = WebRequest.CreateHttp(new UriBuilder(CommerceCloudApiUris.GeocodeBasicUri) { Port = 8443 }.Uri);

            // With no cached token, the gateway handler leaves a foreign host unsigned. Once a
            // token is cached, it throws for the same request.
            apigee.SetAuthentication(elsewhere);
            Assert.Null(elsewhere.Headers[HttpRequestHeader.Authorization]);
            foreach (var request in new[] { elsewhere, plainHttp, otherPort })
            {
                // The LiApi handler refuses every one of the three requests with the wrong-server
                // text.
                var e = Assert.Throws<LiApiException>(() => liApi.SetAuthentication(request));
                Assert.Equal(Resources.LiApiException_Wrong_Server, e.Message);
            }
            ApigeeTokenAuthenticationHandler.SetCachedCredentials(new LiApiTokenNetworkCredential("gateway"));
            Assert.Throws<LiApiException>(() => apigee.SetAuthentication(elsewhere));
        }

        /// <summary>
        /// Signs in as the user whose quota is 20 and geocodes at 5 credits a call until refused.
        /// </summary>
        private static WebException RunOutOfCredits()
        {
            SignIn(GraceRefreshToken);
            WebException forbidden = null;
            // A quota of 20 at 5 credits a call allows four calls, so the fifth call (i = 4) is
            // refused. The loop stops at the first WebException, and it returns null if none
            // comes, since other exceptions become null through the cast.
            for (var i = 0; i <= 20 / 5 && forbidden == null; i++)
            {
                forbidden = Record.Exception(() => Geocode("221B Baker St", Level.Premium)) as WebException;
            }
            return forbidden;
        }

        private static GeocodeAnswer Geocode(string address, Level level)
        {
            var request = new GeocodeRequest { Addresses = new[] { new GeocodeAddress { MainAddressLine = address } } };
            using (var response = CredentialManager.DefaultCredentialManager.MakeRequest(IntPtr.Zero, new LiApiGeocodeRequestFactory(request, level), true))
            {
                return response.GetJsonResponse<GeocodeResponse>().Responses[0];
            }
        }
    }
}
