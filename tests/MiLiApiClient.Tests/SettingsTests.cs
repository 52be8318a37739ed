/*
 * Tests the URIs and client values read from the app configuration: an allowed server is used as
 * configured, the login URI carries the client id, and the logout URI redirects to the full login
 * URI. A server outside the allowed list is checked in a second AppDomain that reads a rewritten
 * configuration file.
 */
using System;
using System.IO;
using System.Web;
using Xunit;

namespace TeltaTro.MiPro.MiLiApiClient.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void AppConfigSectionPicksTheWhitelistedServerAndTheClient()
        {
            var settings = CommerceCloudApiUris.CloudSettings;

            Assert.Equal("https://api-qa.geo-services.example/", settings.ApiBaseUrl);
            Assert.Equal("https://api-qa.geo-services.example/", CommerceCloudApiUris.BaseUri.AbsoluteUri);
            Assert.Equal("https://api-qa.geo-services.example/oauth/token", CommerceCloudApiUris.TokenUri.AbsoluteUri);
            Assert.Equal("0oa-stub-desktop-client", CommerceCloudApiUris.MiProClientId);
            Assert.Equal("stub-client-secret", CommerceCloudApiUris.MiProSecret);
            Assert.Equal("https://idp.vendor.example/oauth2/aus-stub-server/v1/token", CommerceCloudApiUris.NewTokenUri.AbsoluteUri);
            Assert.Equal("https://signup.vendor.example/signup/product", CommerceCloudApiUris.AccountSignUpUrl);
            Assert.Equal("login.vendor.example", CommerceCloudApiUris.LoginUri.Host);
            // The client id sits URL-encoded inside a query parameter, so its "=" shows as %3D.
            Assert.Contains("client_id%3D0oa-stub-desktop-client", CommerceCloudApiUris.LoginUri.OriginalString);
        }

        [Fact]
        public void LogoutRedirectCarriesTheWholeLoginUrl()
        {
            // ParseQueryString decodes the redirect value, so it can be compared as a URI with the
            // login URI.
            var redirect = HttpUtility.ParseQueryString(CommerceCloudApiUris.LogoutUri.Query)["redirect"];

            Assert.Equal(CommerceCloudApiUris.LoginUri.AbsoluteUri, new Uri(redirect).AbsoluteUri);
        }

        [Fact]
        public void ServerOutsideTheWhitelistFallsBackToProduction()
        {
            // The URIs are fixed when the type is first used, so another configuration needs another domain.
            var config = Path.GetTempFileName();
            // Only the configured server is replaced, with one not on the list, and the rest of
            // the configuration is kept.
            File.WriteAllText(config, File.ReadAllText(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile)
                .Replace("https://api-qa.geo-services.example/", "https://api.elsewhere.example"));
            var setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config };
            var domain = AppDomain.CreateDomain("other settings", null, setup);
            try
            {
                // The callback runs inside the other domain and hands its result back as a string
                // through SetData and GetData.
                domain.DoCallBack(ReadBaseUri);
                Assert.Equal("https://api.geo-services.example/", domain.GetData("BaseUri"));
            }
            finally
            {
                // The finally block unloads the domain and deletes the temporary file even when
                // the assertion fails.
                AppDomain.Unload(domain);
                File.Delete(config);
            }
        }

        private static void ReadBaseUri()
        {
            AppDomain.CurrentDomain.SetData("BaseUri", CommerceCloudApiUris.BaseUri.AbsoluteUri);
        }
    }
}
