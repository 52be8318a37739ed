using TeltaTro.MiPro.micm;
using TeltaTro.MiPro.MiLiApiClient.DataContracts;
using TeltaTro.MiPro.MiLiApiClient.Properties;
using System;
using System.Net;
using System.Text;

namespace TeltaTro.MiPro.MiLiApiClient.LiApi
{
    /// <summary>
    /// The authentication handler for LiApi V2 api key and secret.
    /// </summary>
    public class LiApiAuthenticationHandler : IAuthenticationHandler
    {
        public string AuthType => _authType;

        /// <summary>
        /// Key for every cache read, write and clear of the API key and secret.
        /// </summary>
        private static string _authType = AuthTypeConstants.LiApiCredentials;

        /// <summary>
        /// Get the ApiKey and Secret
        /// </summary>
        /// <param name="parentWindow">Should be 0 as it should use the cached token and not request a new token.</param>
        /// <param name="credentials">The out value of credentials to return to the ui.</param>
        /// <returns></returns>
        public AuthenticationReturnCode GetCredentials(IntPtr parentWindow, ref System.Net.NetworkCredential credentials)
        {
            AuthenticationReturnCode ret;
            try
            {
                var liApiPlan = CommerceCloudUserInfo.Instance.LiApiPlan;
                // An empty subscription or credential list, or a blank id or secret, triggers a
                // refresh. Only the first subscription and the first credential are ever used.
                if (liApiPlan is null || liApiPlan.Details?.Subscriptions?.Length == 0 || liApiPlan.Details?.Subscriptions?[0].DefaultApplication?.Credentials?.Count == 0 ||
                            string.IsNullOrWhiteSpace(liApiPlan.Details?.Subscriptions?[0].DefaultApplication?.Credentials?[0].Secret) ||
                            string.IsNullOrWhiteSpace(liApiPlan.Details?.Subscriptions?[0].DefaultApplication?.Credentials?[0].ClientId))
                {
                    //update this as it does not look like we have available credentials for use.
                    CommerceCloudUserInfo.UpdateUserInfo();
                    CommerceCloudUserInfo.UpdateSubscription(parentWindow);
                }

                // Reads the plan again, so the credential comes from the refreshed data. Only
                // cancellation is caught; any other failure propagates to the caller.
                credentials = new LiApiNetworkCredential(apikey: CommerceCloudUserInfo.Instance.LiApiPlan.Details.Subscriptions[0].DefaultApplication?.Credentials[0].ClientId,
                                                        secret: CommerceCloudUserInfo.Instance.LiApiPlan.Details.Subscriptions[0].DefaultApplication?.Credentials[0].Secret);
                ret = AuthenticationReturnCode.Success;
            }
            catch (System.OperationCanceledException)
            {
                ret = AuthenticationReturnCode.Cancel;
            }

            return ret;
        }

        /// <summary>
        /// Sets the request header with the authentication credentials.
        /// </summary>
        /// <param name="request">The web request to modify.</param>
        public void SetAuthentication(HttpWebRequest request)
        {
            var credentials = CommerceCloudCredentialUtilities.GetCachedCredentials(_authType) as LiApiNetworkCredential;
            if (credentials != null)
            {
                // Basic auth over "ApiKey:Secret" in UTF-8, plus a new GUID per request. With
                // nothing cached, no header is added.
                request.Headers.Add(HttpRequestHeader.Authorization, "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(credentials.ApiKey + ":" + credentials.Secret)));
                request.Headers.Add("X-PB-TransactionID", Guid.NewGuid().ToString());
            }
        }

        /// <summary>
        /// Gets the cached credentials for this authentication handler.
        /// </summary>
        /// <returns>Cached credential; casted to LiApiNetworkCredential.</returns>
        public static LiApiNetworkCredential GetCachedCredentials()
        {
            return CommerceCloudCredentialUtilities.GetCachedCredentials(_authType) as LiApiNetworkCredential;
        }

        /// <summary>
        /// Sets cached credentials.
        /// </summary>
        /// <param name="credentials">credentials.</param>
        public static void SetCachedCredentials(NetworkCredential credentials)
        {
            // Clearing first also drops the token derived from the old key, so a new key is never
            // paired with a stale token.
            ClearCachedCredentials();
            CommerceCloudCredentialUtilities.SetCachedCredentials(credentials, _authType);
        }

        /// <summary>
        /// Clears cached credentials.
        /// </summary>
        public static void ClearCachedCredentials()
        {
            // Cascades only to the LiApi token; the gateway token is left in place.
            CommerceCloudCredentialUtilities.ClearCachedCredentials(_authType);
            LiApiTokenAuthenticationHandler.ClearCachedCredentials();
        }

        /// <summary>
        /// Gets the cached credentials for this authentication handler.
        /// </summary>
        /// <returns>Cached credential.</returns>
        public NetworkCredential GetCachedCredentialsForHandler()
        {
            return GetCachedCredentials();
        }

        /// <summary>
        /// Sets cached credentials.
        /// </summary>
        /// <param name="credentials">credentials.</param>
        public void SetCachedCredentialsForHandler(NetworkCredential credentials)
        {
            SetCachedCredentials(credentials);
        }

        /// <summary>
        /// Clears cached credentials.
        /// </summary>
        public void ClearCachedCredentialsForHandler()
        {
            ClearCachedCredentials();
        }
    }
}
