/*
 * Requests tokens from NewTokenUri with a form-encoded POST that
 * OktaVerifierCodeAuthenticationHandler signs with the client's Basic header. The constructor
 * fixes the body as one of two grants. One is a refresh-token grant using the cached refresh
 * token. The other is an authorization-code grant using the verifier code from the login dialog.
 * GetOktaAccessToken sends the request through the default CredentialManager and deserializes the
 * reply into an OktaTokenModel.
 */
using TeltaTro.MiPro.micm;
using TeltaTro.MiPro.MiLiApiClient.Properties;
using TeltaTro.MiPro.TokenModels;
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Web;


namespace TeltaTro.MiPro.MiLiApiClient.Okta
{
    public class OktaRequestFactory : IHttpRequestFactory
    {
        private readonly string _bodycontent;

        public OktaRequestFactory(string verifierCode, IAuthenticationHandler authHandler, bool useRefresh)
        {
            AuthenticationHandler = authHandler;
            // The refresh token is read from the cache when the factory is built, so a factory
            // built before the cache changes keeps the old token. In refresh mode, verifierCode is
            // not used.
            _bodycontent = useRefresh ?
                                $"grant_type=refresh_token&scope=openid&refresh_token={OktaTokenAuthenticationHandler.GetCachedCredentials().RefreshToken}" :
                                $"grant_type=authorization_code&scope=offline_access+openid&redirect_uri={HttpUtility.UrlEncode(CommerceCloudApiUris.RedirectUrl)}&code={verifierCode}";
        }

        public Stream PostStream
        {
            get
            {
                var memoryStream = new MemoryStream();
                var streamWriter = new StreamWriter(memoryStream);

                streamWriter.Write(_bodycontent);
                streamWriter.Flush();

                memoryStream.Position = 0;
                return memoryStream;
            }
        }

        public Encoding StreamEncoding => Encoding.UTF8;
        public IAuthenticationHandler AuthenticationHandler { get; }

        public HttpWebRequest CreateHttpWebRequest()
        {
            var request = WebRequest.CreateHttp(CommerceCloudApiUris.NewTokenUri);
            request.ContentType = "application/x-www-form-urlencoded";
            request.ContentLength = _bodycontent.Length;
            request.Method = "POST";

            AuthenticationHandler?.SetAuthentication(request);
            return request;
        }
        /// <summary>
       /// Get an access token from the Okta token endpoint
       /// </summary>
       /// <returns>The OktaTokenModel</returns>
        public static OktaTokenModel GetOktaAccessToken(string verifierCode, bool useRefresh)
        {
            OktaTokenModel oktaTokenModel;
            try
            {
                // Refresh callers pass the placeholder "nocode" only to get past this check. This
                // ArgumentException is caught below and rethrown as a LiApiException.
                if (string.IsNullOrEmpty(verifierCode))
                {
                    throw new ArgumentException("verifierCode");
                }

                var oktaRequestFactory = new OktaRequestFactory(verifierCode, new OktaVerifierCodeAuthenticationHandler(), useRefresh);
                using (var response = CredentialManager.DefaultCredentialManager.MakeRequest(IntPtr.Zero, oktaRequestFactory, true))

                {
                    oktaTokenModel = response.GetJsonResponse<OktaTokenModel>();
                }
            }
            catch (WebException e)
            {
                if ((e.Response as HttpWebResponse)?.StatusCode == HttpStatusCode.NotFound)
                {
                    throw new LiApiBadCredentialsException("Okta Verifier Token invlaid", null);
                }
                throw new LiApiException(Resources.LiApi_Unknown_User_Info_Error, e);
            }
            catch (Exception e) when(!(e is OperationCanceledException))
            {
                // Cancellation propagates so that OktaTokenAuthenticationHandler.GetCredentials
                // can return Cancel. Any other failure becomes a LiApiException, which that
                // method's refresh path treats as BadCredential before falling back to the login
                // dialog.
                throw new LiApiException(Resources.LiApi_Unknown_User_Info_Error, e);
            }

            // Reached only when a successful reply deserializes to null.
            if (oktaTokenModel == null)
            {
                throw new LiApiUserInfoException(Resources.LiApi_Unknown_User_Info_Error, null);
            }

            return oktaTokenModel;
        }
    }
}
