using TeltaTro.MiPro.micm;
using System;
using System.Net;
using System.Runtime.Serialization;

namespace TeltaTro.MiPro.MiLiApiClient.LiApi
{
    /// <summary>
    /// The authentication handler for LiApi V2 apigee token.
    /// </summary>
    public class LiApiTokenAuthenticationHandler : IAuthenticationHandler
    {
        public string AuthType => _authType;

        /// <summary>
        /// Key for every cache read, write and clear of the LiApi bearer token.
        /// </summary>
        private static string _authType = AuthTypeConstants.LiApiToken;

        /// <summary>
        /// Get the authentication token.
        /// </summary>
        /// <param name="parentWindow">The pointer for the parent window.</param>
        /// <param name="credentials">The out value of credentials to return to the ui.</param>
        /// <returns></returns>
        public AuthenticationReturnCode GetCredentials(IntPtr parentWindow, ref System.Net.NetworkCredential credentials)
        {
            AuthenticationReturnCode ret;

            try
            {
                // Exchanges the cached key and secret for a token using a
                // LiApiAuthenticationHandler. The token is returned, not cached.
                using (var response = CredentialManager.DefaultCredentialManager.MakeRequest(parentWindow, new LiApiAuthTokenRequestFactory(new LiApiAuthenticationHandler()), true))
                {
                    var admToken = response.GetJsonResponse<AdmAccessToken>();
                    // A missing body or token still yields Success, with a null access token.
                    var accessToken = admToken?.access_token;
                    credentials = new LiApiTokenNetworkCredential(accessToken);
                }
                ret = AuthenticationReturnCode.Success;
            }
            catch (OperationCanceledException)
            {
                ret = AuthenticationReturnCode.Cancel;
            }
            catch (Exception e) when (!(e is LiApiException))
            {
                throw new LiApiException(e);
            }

            return ret;
        }

        /// <summary>
        /// Sets the request header with the authentication credentials.
        /// </summary>
        /// <param name="request">The web request to modify.</param>
        public void SetAuthentication(HttpWebRequest request)
        {
            // Refuses to attach the token to any scheme or authority other than those of BaseUri,
            // compared case-insensitively. A different port counts as another authority.
            if (string.Compare(CommerceCloudApiUris.BaseUri.Authority, request.Address.Authority, StringComparison.InvariantCultureIgnoreCase) != 0 ||
                string.Compare(CommerceCloudApiUris.BaseUri.Scheme, request.Address.Scheme, StringComparison.InvariantCultureIgnoreCase) != 0)
            {
                throw new LiApiException(Properties.Resources.LiApiException_Wrong_Server);
            }

            var credentials = CommerceCloudCredentialUtilities.GetCachedCredentials(_authType) as LiApiTokenNetworkCredential;
            if (credentials != null)
            {
                // With nothing cached, no header is added.
                request.Headers.Add(HttpRequestHeader.Authorization, "Bearer " + credentials.AccessToken);
                request.Accept = "application/json";
                request.Headers.Add("X-PB-TransactionID", Guid.NewGuid().ToString());
            }
        }

        public static string GetAccessToken()
        {
            return GetAccessToken(IntPtr.Zero);
        }
        /// <summary>
        /// Returns the cached token, or else fetches one. A fetched token is not written to the
        /// cache here, so later calls fetch again.
        /// </summary>
        public static string GetAccessToken(IntPtr parentWindowPointer)
        {
            var accessToken = GetCachedCredentials()?.AccessToken;

            if (string.IsNullOrWhiteSpace(accessToken))
            {
                // Gives the ref argument a value; GetCredentials replaces it on success.
                NetworkCredential credentials = new LiApiTokenNetworkCredential("");
                switch (new LiApiTokenAuthenticationHandler().GetCredentials(parentWindowPointer, ref credentials))
                {
                    case AuthenticationReturnCode.Success:
                        accessToken = (credentials as LiApiTokenNetworkCredential)?.AccessToken;
                        break;
                    case AuthenticationReturnCode.Cancel:
                        // Cancel is rethrown as a LiApiException that wraps the cancellation.
                        throw new LiApiException(new OperationCanceledException());
                }
            }

            return accessToken;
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
        public static void SetCachedCredentials(NetworkCredential credentials)
        {
            CommerceCloudCredentialUtilities.SetCachedCredentials(credentials, _authType);
        }

        /// <summary>
        /// Clears cached credentials.
        /// </summary>
        public static void ClearCachedCredentials()
        {
            CommerceCloudCredentialUtilities.ClearCachedCredentials(_authType);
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

        /// <summary>
        /// The model for the token returned from SAAS API.
        /// </summary>
        [DataContract]
        public class AdmAccessToken
        {
            [DataMember]
            public string access_token;

            [DataMember]
            public string tokenType;

            [DataMember]
            public string issuedAt;

            [DataMember]
            public string expiresIn;

            [DataMember]
            public string clientID;

            [DataMember]
            public string org;
        }
    }
}
