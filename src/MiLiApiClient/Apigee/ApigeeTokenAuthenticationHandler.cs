using TeltaTro.MiPro.micm;
using System;
using System.Net;
using TeltaTro.MiPro.TokenModels;
using TeltaTro.MiPro.MiLiApiClient.LiApi;
using TeltaTro.MiPro.MiLiApiClient.Okta;

namespace TeltaTro.MiPro.MiLiApiClient.Apigee
{
    /// <summary>
    /// The authentication handler for Apigee V2
    /// </summary>
    public class ApigeeTokenAuthenticationHandler : IAuthenticationHandler
    {
        public string AuthType => _authType;

        /// <summary>
        /// Key for every cache read, write and clear of the gateway token.
        /// </summary>
        private static string _authType = AuthTypeConstants.SaasApiToken;

        /// <summary>
        /// Get the apigee authentication token.
        /// </summary>
        /// <param name="parentWindow">The pointer for the parent window.</param>
        /// <param name="credentials">The out value of credentials to return to the ui.</param>
        /// <returns></returns>
        public AuthenticationReturnCode GetCredentials(System.IntPtr parentWindow, ref System.Net.NetworkCredential credentials)
        {
            AuthenticationReturnCode ret;
            try
            {
                // Exchanges the cached Okta token for a gateway token. GetApigeeAccessToken throws
                // instead of returning null, so apigeeToken is never null here.
                ApigeeTokenModel apigeeToken = ApigeeTokenRequestFactory.GetApigeeAccessToken(); // use default HttpManager with authhandler
                // Stored in the same credential type as the LiApi token, under a different cache
                // key.
                credentials = new LiApiTokenNetworkCredential(apigeeToken.AccessToken);
                ret = AuthenticationReturnCode.Success;
            }
            catch (OperationCanceledException)
            {
                ret = AuthenticationReturnCode.Cancel;
            }

            return ret;
        }

        /// <summary>
        /// Sets the request header with the auth2 token.
        /// </summary>
        /// <param name="request">The web request to modify.</param>
        public void SetAuthentication(HttpWebRequest request)
        {
            // The host check runs only when a token is cached. Without a token, the request is
            // left untouched for any host.
            var credentials = CommerceCloudCredentialUtilities.GetCachedCredentials(_authType) as LiApiTokenNetworkCredential;
            if (credentials != null)
            {
                // Keeps the bearer token off any scheme or authority other than those of BaseUri.
                if (string.Compare(CommerceCloudApiUris.BaseUri.Authority, request.Address.Authority, StringComparison.InvariantCultureIgnoreCase) != 0 ||
                    string.Compare(CommerceCloudApiUris.BaseUri.Scheme, request.Address.Scheme, StringComparison.InvariantCultureIgnoreCase) != 0)
                {
                    throw new LiApiException(Properties.Resources.LiApiException_Wrong_Server);
                }

                request.Headers.Add(HttpRequestHeader.Authorization, "Bearer " + credentials.AccessToken);
            }
        }

        /// <summary>
        /// Gets the cached credentials for this authentication handler.
        /// </summary>
        /// <returns>Cached credential; casted to LiApiTokenNetworkCredential.</returns>
        public static LiApiTokenNetworkCredential GetCachedCredentials()
        {
            return CommerceCloudCredentialUtilities.GetCachedCredentials(_authType) as LiApiTokenNetworkCredential;
        }

        /// <summary>
        /// Sets cached credentials.
        /// </summary>
        /// <param name="credentials">credentials.</param>
        public static void SetCachedCredentials(System.Net.NetworkCredential credentials)
        {
            CommerceCloudCredentialUtilities.SetCachedCredentials(credentials, _authType);
        }

        /// <summary>
        /// Clears cached credentials.
        /// </summary>
        public static void ClearCachedCredentials()
        {
            // Cascades to the API key credentials, which in turn clear the LiApi token.
            CommerceCloudCredentialUtilities.ClearCachedCredentials(_authType);
            LiApiAuthenticationHandler.ClearCachedCredentials();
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
