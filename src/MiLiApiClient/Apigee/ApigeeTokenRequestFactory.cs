/*
 * Exchanges the token cached by OktaTokenAuthenticationHandler for an access token.
 * GetApigeeAccessToken wraps this factory around a new OktaTokenAuthenticationHandler and passes
 * it to the default CredentialManager. The CredentialManager takes the request from
 * CreateHttpWebRequest and the body from PostStream. The JSON reply is read as an
 * ApigeeTokenModel. Failures become LiApi exceptions, except cancellation, which passes through.
 */
using TeltaTro.MiPro.micm;
using TeltaTro.MiPro.MiLiApiClient.Okta;
using TeltaTro.MiPro.TokenModels;
using System;
using System.IO;
using System.Net;
using System.Text;

namespace TeltaTro.MiPro.MiLiApiClient.Apigee
{
    public class ApigeeTokenRequestFactory : IHttpRequestFactory
    {
        /// <summary>
        /// Parsed once during type initialization, so a malformed ApigeeUrl surfaces as a
        /// TypeInitializationException.
        /// </summary>
        private static readonly Uri _apigeeUri = new Uri(CommerceCloudApiUris.ApigeeUrl);
        private readonly OktaTokenAuthenticationHandler _oktaAuthHandler;

        public Stream PostStream
        {
            get
            {
                // Each read builds a new stream. The writer is not disposed because disposing it
                // would also close the returned stream.
                var memoryStream = new MemoryStream();
                var streamWriter = new StreamWriter(memoryStream);

                streamWriter.Write(OktaTokenAuthenticationHandler.GetRequestBodyContentForApigeeToken());
                streamWriter.Flush();

                // Rewound so the reader starts at the body rather than after it.
                memoryStream.Position = 0;
                return memoryStream;
            }
        }

        public Encoding StreamEncoding => Encoding.UTF8;

        public IAuthenticationHandler AuthenticationHandler => _oktaAuthHandler;

        public ApigeeTokenRequestFactory(OktaTokenAuthenticationHandler authHandler)
        {
            _oktaAuthHandler = authHandler;
        }

        public HttpWebRequest CreateHttpWebRequest()
        {
            var request = WebRequest.CreateHttp(_apigeeUri);
            request.ContentType = "application/x-www-form-urlencoded";
            request.Headers.Add("X-PB-TransactionID", Guid.NewGuid().ToString());
            request.Method = "POST";

            return request;
        }
        /// <summary>
        /// Get an access token from the Apigee token endpoint
        /// </summary>
        /// <returns>The ApigeeTokenModel</returns>
        public static ApigeeTokenModel GetApigeeAccessToken()
        {
            ApigeeTokenModel apigeeToken;

            try
            {
                var apigeeRequestFactory = new ApigeeTokenRequestFactory(new OktaTokenAuthenticationHandler());
                using (var response = CredentialManager.DefaultCredentialManager.MakeRequest(IntPtr.Zero, apigeeRequestFactory, true)) // use default HttpManager with authhandler
                {
                    apigeeToken = response.GetJsonResponse<ApigeeTokenModel>();
                }
            }
            catch (WebException e)
            {
                // A WebException with no HTTP response, such as a timeout, has no status here and
                // falls through to the generic LiApiException.
                if ((e.Response as HttpWebResponse)?.StatusCode == HttpStatusCode.NotFound)
                {
                    throw new LiApiBadCredentialsException("Okta Verifier Token invalid", null);
                }
                throw new LiApiException(Properties.Resources.LiApi_Unknown_User_Info_Error, e);
            }
            catch (OperationCanceledException)
            {
                // Rethrown unwrapped so that ApigeeTokenAuthenticationHandler.GetCredentials can
                // map it to Cancel. Without this, the general catch below would wrap it.
                throw;
            }
            catch (Exception e)
            {
                throw new LiApiException(Properties.Resources.LiApi_Unknown_User_Info_Error, e);
            }

            if (apigeeToken == null)
            {
                throw new LiApiUserInfoException(Properties.Resources.LiApi_Unknown_User_Info_Error, null);
            }

            return apigeeToken;
        }
    }
}
