using System.Net;
using System.IdentityModel.Tokens.Jwt;
using TeltaTro.MiPro.micm;
using TeltaTro.MiPro.TokenModels;
using System;
using TeltaTro.MiPro.MiLiApiClient.Apigee;

namespace TeltaTro.MiPro.MiLiApiClient.Okta
{
    /// <summary>
    /// The OAuth2 (Open Authoriztion 2) authentication handler for CommerceCloud SaaS api.
    /// </summary>
    public class OktaTokenAuthenticationHandler : IAuthenticationHandler
    {
        /// <summary>
        /// Key for every read, write and clear this handler makes through
        /// CommerceCloudCredentialUtilities.
        /// </summary>
        public string AuthType => _authType;

        private static string _authType = AuthTypeConstants.OktaToken;

        /// <summary>
        /// Get the authentication token.
        /// </summary>
        /// <param name="parentWindow">The pointer for the parent window.</param>
        /// <param name="credentials">The out value of credentials to return to the ui.</param>
        /// <returns></returns>
        public AuthenticationReturnCode GetCredentials(System.IntPtr parentWindow, ref System.Net.NetworkCredential credentials)
        {
            AuthenticationReturnCode ret = AuthenticationReturnCode.Success;
            try
            {
                // With a cached refresh token, the token is renewed without showing the login
                // dialog. The verifier code argument is only a placeholder, because the refresh
                // body does not use it. It must still be non-empty, or GetOktaAccessToken throws.
                Oauth2NetworkCredential cachedCredentials = GetCachedCredentials();
                if(cachedCredentials?.RefreshToken != null)
                {
                    try
                    {
                        OktaTokenModel oktaToken = OktaRequestFactory.GetOktaAccessToken("nocode", true);
                        credentials = new Oauth2NetworkCredential(oktaToken?.AccessToken, oktaToken?.RefreshToken);
                        ret = AuthenticationReturnCode.Success;
                    }
                    catch (LiApiException)
                    {
                        ret = AuthenticationReturnCode.BadCredential;
                    }
                }

                // Falls back to the interactive login when no refresh token is cached, or when
                // the refresh fails because the token has expired or been revoked.
                if (cachedCredentials?.RefreshToken == null || ret == AuthenticationReturnCode.BadCredential)
                {
                    var verifierCodeHandler = new OktaVerifierCodeAuthenticationHandler();
                    ret = verifierCodeHandler.GetVerifierCode(out string verifierCode);

                    if (ret == AuthenticationReturnCode.Success)
                    {
                        OktaTokenModel oktaToken = OktaRequestFactory.GetOktaAccessToken(verifierCode, false);
                        // The new tokens are only handed back through the ref parameter; this
                        // method does not write the cache.
                        credentials = new Oauth2NetworkCredential(oktaToken?.AccessToken, oktaToken?.RefreshToken);
                    }
                }

            }
            catch (System.OperationCanceledException)
            {
                ret = AuthenticationReturnCode.Cancel;
            }
            catch (Exception)
            {
                return AuthenticationReturnCode.BadCredential;
            }

            return ret;
        }

        /// <summary>
        /// Sets the request header with the authentication credentials.
        /// </summary>
        /// <param name="request">The web request to modify.</param>
        public void SetAuthentication(HttpWebRequest request)
        {}

        /// <summary>
        /// Gets the cached credentials for this authentication handler.
        /// </summary>
        /// <returns>Cached credential.</returns>
        public static Oauth2NetworkCredential GetCachedCredentials()
        {
            return CommerceCloudCredentialUtilities.GetCachedCredentials(_authType) as Oauth2NetworkCredential;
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
            // Clearing cascades: the gateway token is cleared, which clears the API key
            // credentials, which clear the LiApi token. A logout therefore drops every derived
            // credential.
            CommerceCloudCredentialUtilities.ClearCachedCredentials(_authType);
            ApigeeTokenAuthenticationHandler.ClearCachedCredentials();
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
        /// Returns user id from a decoded JWT
        /// </summary>
        /// <returns> the user id.</returns>
        public static string GetUserId()
        {
            string userId = null;
            var token = GetCachedCredentials()?.Token;
            if (token != null)
            {
                var tokenHandler = new JwtSecurityTokenHandler();
                if (tokenHandler.ReadToken(token) is JwtSecurityToken accessToken)
                {
                    userId = (string)accessToken.Payload["uid"];
                }
            }
            return userId;
        }

        /// <summary>
        ///  Should contain:
        ///     grant_type value = "urn:ietf:params:oauth:grant-type:jwt-bearer" and 
        ///     assertion = the cached Okta token
        /// </summary>
        /// <returns>The request body content</returns>
        public static string GetRequestBodyContentForApigeeToken()
        {
            var cachedCredentials = GetCachedCredentials();
            return $"grant_type=urn:ietf:params:oauth:grant-type:jwt-bearer&assertion={cachedCredentials?.Token}";
        }

    }
}
