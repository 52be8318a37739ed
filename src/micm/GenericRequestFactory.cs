/*
 * Builds a GET request that asks for JSON from one fixed URI, with no body, UTF-8 as the stream
 * encoding and headers set by the given handler. Each call to CreateHttpWebRequest makes a new
 * request. A null handler leaves the request unsigned.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

namespace TeltaTro.MiPro.micm
{
    /// <summary>
    /// A GET for JSON to one URI, signed by the handler given.
    /// </summary>
    public class GenericRequestFactory : IHttpRequestFactory
    {
        private readonly Uri _requestUri;

        public GenericRequestFactory(Uri requestUri, IAuthenticationHandler authenticationHandler)
        {
            _requestUri = requestUri;
            AuthenticationHandler = authenticationHandler;
        }

        /// <summary>
        /// The property is virtual so that a subclass can supply a body, and null means none.
        /// </summary>
        public virtual Stream PostStream => null;

        public Encoding StreamEncoding => Encoding.UTF8;

        public IAuthenticationHandler AuthenticationHandler { get; }

        public virtual HttpWebRequest CreateHttpWebRequest()
        {
            var request = WebRequest.CreateHttp(_requestUri);
            request.Accept = "application/json";
            AuthenticationHandler?.SetAuthentication(request);
            return request;
        }
    }
}
