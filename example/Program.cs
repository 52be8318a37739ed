/*
 * Runs the whole client flow from the command line against the shared CommerceCloudUserInfo
 * singleton: restore a sign-in, read the plan, credits and features, geocode addresses, then sign
 * out. Main stores the refresh token from the first argument before calling Login, and the user's
 * properties, plan and features are read only after Login has filled them. Each address goes
 * through Geocode, which sends one request through the default CredentialManager and turns the
 * first answer into text. UpdateSubscription then refetches the plan, so the second credits line
 * counts the calls just made. ClearUserInformation also runs after a LiApiException, so such a
 * failure still ends signed out.
 */
using System;
using System.Linq;
using System.Net;
using TeltaTro.MiPro.micm;
using TeltaTro.MiPro.MiLiApiClient;
using TeltaTro.MiPro.MiLiApiClient.Okta;

namespace TeltaTro.MiPro.Example
{
    /// <summary>
    /// Uses the library as a host program does: restores a stored sign-in, reads the user's plan,
    /// credits and features, geocodes addresses and signs out.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // A refresh token is required but addresses are not, so with the token alone the
            // program signs in, prints the plan and signs out. Exit code 2 marks a usage error,
            // and 0 is returned by every run that reaches sign-out, even one that printed an
            // error.
            if (args.Length < 1)
            {
                Console.Error.WriteLine("Usage: Example.exe REFRESH_TOKEN [--premium] ADDRESS...");
                return 2;
            }
            // The flag may appear anywhere after the token. For example, "TOKEN a --premium b"
            // picks Premium and geocodes a and b.
            var level = args.Contains("--premium") ? LiApiGeocodeRequestFactory.ServiceLevel.Premium : LiApiGeocodeRequestFactory.ServiceLevel.Basic;
            var addresses = args.Skip(1).Where(a => a != "--premium").ToArray();
            var user = CommerceCloudUserInfo.Instance;
            // This is set before Login, which the tests show records the email and tokens in
            // UserPreferences.
            user.UserPreferences = new MemoryUserPreferences();

            try
            {
                Console.WriteLine("1. Restoring the stored sign-in");
                // The access token is null because only the refresh token is known at this point.
                OktaTokenAuthenticationHandler.SetCachedCredentials(new Oauth2NetworkCredential(null, args[0]));

                Console.WriteLine("2. Signing in");
                // The tests show that an unknown token makes Login throw LiApiException, which
                // jumps to the error line and then to sign-out.
                CommerceCloudUserInfo.Login(IntPtr.Zero);
                Console.WriteLine($"   Name: {user.FirstName} {user.LastName}");
                Console.WriteLine($"   Email: {user.Email}");
                Console.WriteLine($"   Signed in: {user.IsLoggedIn}");
                var plan = user.LiApiPlan;
                if (plan != null)
                {
                    Console.WriteLine($"   Plan: {plan.LiApiPlanType} ({plan.Description}), {(plan.IsFreePlan ? "free" : "paid")}");
                    PrintCredits(plan);
                    Console.WriteLine($"   Next quota period: {plan.NextQuotaPeriodStartDate}");
                    Console.WriteLine($"   End date: {plan.SubscriptionEndDate}");
                }
                // FeaturesPlan is null for users without a feature plan, and then an empty
                // Features line is printed.
                Console.WriteLine($"   Features: {string.Join(", ", user.FeaturesPlan?.Features ?? Enumerable.Empty<string>())}");

                Console.WriteLine($"3. Geocoding ({level})");
                foreach (var address in addresses)
                {
                    Console.WriteLine($"   {address}: {Geocode(address, level)}");
                }
                // The plan read at sign-in is refetched so that spent credits show up. The tests
                // show Basic costing 1 credit and Premium 5, and a call with no match is also
                // charged.
                CommerceCloudUserInfo.UpdateSubscription(IntPtr.Zero);
                if (user.LiApiPlan != null)
                {
                    PrintCredits(user.LiApiPlan);
                }
            }
            catch (LiApiException e)
            {
                Console.WriteLine($"   Error: {e.Message}");
            }

            Console.WriteLine("4. Signing out");
            CommerceCloudUserInfo.ClearUserInformation();
            Console.WriteLine($"   Signed in: {user.IsLoggedIn}");
            return 0;
        }

        private static void PrintCredits(LiApiSubscriptionPlan plan)
        {
            // The tests show that CreditsRemaining equals CreditQuota minus CreditsUsed.
            Console.WriteLine($"   Credits: {plan.CreditsUsed} of {plan.CreditQuota} used, {plan.CreditsRemaining} remaining");
        }

        private static string Geocode(string address, LiApiGeocodeRequestFactory.ServiceLevel level)
        {
            var request = new GeocodeRequest { Addresses = new[] { new GeocodeAddress { MainAddressLine = address } } };
            try
            {
                // The response is disposed once its JSON has been read.
                using (var response = CredentialManager.DefaultCredentialManager.MakeRequest(IntPtr.Zero, new LiApiGeocodeRequestFactory(request, level), true))
                {
                    // Only one address was sent, so only Responses[0] is read.
                    var answer = response.GetJsonResponse<GeocodeResponse>().Responses[0];
                    if (answer.TotalMatches == 0)
                    {
                        return "no match";
                    }
                    var candidate = answer.Candidates[0];
                    // Coordinates hold longitude first, so they are swapped to print latitude
                    // first. For example, the tests' -73.7042, 42.6836 prints as 42.6836,
                    // -73.7042.
                    return $"{candidate.FormattedAddress} at {candidate.Geometry.Coordinates[1]}, {candidate.Geometry.Coordinates[0]}";
                }
            }
            catch (WebException e)
            {
                // A 403 becomes LiApiForbiddenException, whose message gives the days until the
                // next quota period. Any other web failure takes the general LiApiException text.
                // Only a WebException is turned into text here.
                return (e.Response as HttpWebResponse)?.StatusCode == HttpStatusCode.Forbidden
                    ? new LiApiForbiddenException(e).Message
                    : new LiApiException(e).Message;
            }
        }
    }
}
