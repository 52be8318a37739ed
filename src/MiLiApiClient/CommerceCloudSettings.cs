/*
 * Exposes a configuration section that supplies service endpoints and client identity values. Each
 * property reads its attribute by key through the section indexer, and when the configuration file
 * omits that attribute it falls back to the declared default. All values are read as plain strings
 * with no validation.
 */
using System.Configuration;

namespace TeltaTro.MiPro.MiLiApiClient
{
    public class CommerceCloudSettings : ConfigurationSection
    {
        /// <summary>
        /// The attribute name and the indexer key must be spelled the same, so the getter reads the
        /// property declared here; keep every pair in step when renaming.
        /// </summary>
        [ConfigurationProperty("BASE_URL", DefaultValue = "https://api.vendor.example")]
        public string ApiBaseUrl
        {
            get { return (string)this["BASE_URL"]; }
        }

        [ConfigurationProperty("OKTA_URL", DefaultValue = "https://idp.vendor.example")]
        public string OktaUrl
        {
            get { return (string)this["OKTA_URL"]; }
        }

        [ConfigurationProperty("LOGIN_URL", DefaultValue = "https://login.vendor.example")]
        public string LoginUrl
        {
            get { return (string)this["LOGIN_URL"]; }
        }

        /// <summary>
        /// Read the same way as the URLs, so its value comes straight from the configuration file
        /// when set there.
        /// </summary>
        [ConfigurationProperty("SECRET", DefaultValue = "<client-secret>")]
        public string Secret
        {
            get { return (string)this["SECRET"]; }
        }

        [ConfigurationProperty("CLIENT_ID", DefaultValue = "<client-id>")]
        public string ClientId
        {
            get { return (string)this["CLIENT_ID"]; }
        }

        [ConfigurationProperty("AUTHORIZATION_SERVER_ID", DefaultValue = "<authorization-server-id>")]
        public string AuthorizationServerId
        {
            get { return (string)this["AUTHORIZATION_SERVER_ID"]; }
        }

        [ConfigurationProperty("SIGNUP_URL", DefaultValue = "https://signup.vendor.example/signup/product")]
        public string SignUpUrl
        {
            get { return (string)this["SIGNUP_URL"]; }
        }
    }
}
