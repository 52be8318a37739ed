/*
 * Fetches information for the user whose id comes from the uid claim of the cached token.
 * GetUserInformation pairs this factory with an ApigeeTokenAuthenticationHandler. That handler's
 * SetAuthentication adds a bearer token when one is cached and throws if the request's scheme or
 * host differs from BaseUri. The reply is deserialized into a UserInformationModel, and failures
 * are mapped to LiApi exceptions.
 */
using TeltaTro.MiPro.micm;
using TeltaTro.MiPro.MiLiApiClient.Okta;
using TeltaTro.MiPro.MiLiApiClient.Properties;
using TeltaTro.MiPro.TokenModels;
using System;
using System.IO;
using System.Net;
using System.Text;

namespace TeltaTro.MiPro.MiLiApiClient.Apigee
{
    public class UserInformationRequestFactory : IHttpRequestFactory
    {
        /// <summary>
        /// There is no body, and Method is never set, so the request goes out with HttpWebRequest's
        /// default GET.
        /// </summary>
        public Stream PostStream => null;
        public Encoding StreamEncoding => Encoding.UTF8;
        public IAuthenticationHandler AuthenticationHandler { get; }

        public UserInformationRequestFactory(IAuthenticationHandler handler)
        {
            AuthenticationHandler = handler;
        }

        public HttpWebRequest CreateHttpWebRequest()
        {
            // When GetUserId returns null, string.Format puts an empty string in its place.
            var request = (HttpWebRequest)WebRequest.Create(string.Format(CommerceCloudApiUris.UserInfoEndpoint, OktaTokenAuthenticationHandler.GetUserId()));
            request.ContentType = "application/json";
            request.Headers.Add("X-PB-TransactionID", Guid.NewGuid().ToString());
            request.Accept = "application/json";

            AuthenticationHandler?.SetAuthentication(request);
            return request;
        }
        /// <summary>
        /// Get the user information
        /// </summary>
        /// <returns>The UserInformationModel</returns>
        public static UserInformationModel GetUserInformation()
        {
            UserInformationModel userInformation;

            try
            {
                var requestFactory = new UserInformationRequestFactory(new ApigeeTokenAuthenticationHandler());
                using (var response = CredentialManager.DefaultCredentialManager.MakeRequest(IntPtr.Zero, requestFactory, true))
                {
                    userInformation = response.GetJsonResponse<UserInformationModel>();
                }
            }
            catch (WebException e)
            {
                if ((e.Response as HttpWebResponse)?.StatusCode == HttpStatusCode.NotFound)
                {
                    throw new LiApiBadCredentialsException("Okta Verifier Token invalid", null);
                }
                throw new LiApiException(Resources.LiApi_Unknown_User_Info_Error, e);
            }
            catch (Exception e) when (!(e is OperationCanceledException || e is LiApiException))
            {
                // The filter lets cancellation and LiApiException, including the wrong-server
                // exception from SetAuthentication, propagate unwrapped instead of being wrapped
                // again.
                throw new LiApiException(Resources.LiApi_Unknown_User_Info_Error, e);
            }

            // Reached only when the request succeeded but GetJsonResponse gave back null.
            if (userInformation == null)
            {
                throw new LiApiUserInfoException(Resources.LiApi_Unknown_User_Info_Error, null);
            }

            return userInformation;
        }
    }
}
