using System;
using System.Net;

namespace TeltaTro.MiPro.micm
{
    /// <summary>
    /// Holds the credential cache and sends requests, asking the factory's authentication handler
    /// for credentials when the server answers 401.
    /// </summary>
    public class CredentialManager
    {
        public static CredentialManager DefaultCredentialManager { get; } = new CredentialManager();

        public CredentialCache Credentials { get; } = new CredentialCache();

        /// <summary>
        /// Sends the factory's request. An error status comes out as the WebException that
        /// HttpWebRequest throws; the caller disposes the response.
        /// </summary>
        /// <param name="parentWindow">The window that owns any dialog the handler shows.</param>
        /// <param name="factory">Builds the request and its body.</param>
        /// <param name="authenticate">On 401, get credentials from the handler, cache them and send once more.</param>
        public HttpWebResponse MakeRequest(IntPtr parentWindow, IHttpRequestFactory factory, bool authenticate = false)
        {
            try
            {
                return Send(factory);
            }
            catch (WebException e) when (authenticate && (e.Response as HttpWebResponse)?.StatusCode == HttpStatusCode.Unauthorized)
            {
                var handler = factory.AuthenticationHandler;
                NetworkCredential credentials = null;
                switch (handler.GetCredentials(parentWindow, ref credentials))
                {
                    case AuthenticationReturnCode.Success:
                        e.Response.Close();
                        handler.SetCachedCredentialsForHandler(credentials);
                        // Built anew, so the request and its body read the credentials just cached.
                        return Send(factory);
                    case AuthenticationReturnCode.Cancel:
                        e.Response.Close();
                        throw new OperationCanceledException();
                    default:
                        throw;
                }
            }
        }

        private static HttpWebResponse Send(IHttpRequestFactory factory)
        {
            var request = factory.CreateHttpWebRequest();
            using (var body = factory.PostStream)
            {
                if (body != null)
                {
                    // A request that carries a body is a POST unless its factory chose otherwise.
                    if (request.Method == "GET")
                    {
                        request.Method = "POST";
                    }
                    using (var requestStream = request.GetRequestStream())
                    {
                        body.CopyTo(requestStream);
                    }
                }
            }
            return (HttpWebResponse)request.GetResponse();
        }
    }
}
