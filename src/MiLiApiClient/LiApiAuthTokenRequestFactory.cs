/*
 * Builds the form-encoded client-credentials request for the token endpoint. CreateHttpWebRequest
 * sets the content type and length and applies the handler's authentication. PostStream then
 * supplies a matching body, which the caller writes to the request.
 */
using System.IO;
using System.Net;
using TeltaTro.MiPro.micm;
using TeltaTro.MiPro.MiLiApiClient.LiApi;

namespace TeltaTro.MiPro.MiLiApiClient
{
    public class LiApiAuthTokenRequestFactory : IHttpRequestFactory
    {
        private readonly LiApiAuthenticationHandler _authenticationHandler;

        public LiApiAuthTokenRequestFactory(LiApiAuthenticationHandler authenticationHandler)
        {
            _authenticationHandler = authenticationHandler;
        }
        
        /// <summary>
        /// Leaves the handler null, so CreateHttpWebRequest adds no authentication.
        /// </summary>
        internal LiApiAuthTokenRequestFactory() { }

        public HttpWebRequest CreateHttpWebRequest()
        {
            var request = WebRequest.CreateHttp(CommerceCloudApiUris.TokenUri);
            request.ContentType = "application/x-www-form-urlencoded";

            // The length is taken from the same literal that PostStream encodes; if one changes,
            // the other must too, or the declared length will not match the body.
            var bytes = StreamEncoding.GetBytes("grant_type=client_credentials");
            request.ContentLength = bytes.Length;

            AuthenticationHandler?.SetAuthentication(request);
            return request;
        }

        public Stream PostStream => new MemoryStream(StreamEncoding.GetBytes("grant_type=client_credentials"));
        /// <summary>
        /// ISO-8859-1 gives one byte per character, so the body "grant_type=client_credentials" is
        /// 29 bytes.
        /// </summary>
        public System.Text.Encoding StreamEncoding => System.Text.Encoding.GetEncoding("iso-8859-1");
        public IAuthenticationHandler AuthenticationHandler => _authenticationHandler;
    }
}
