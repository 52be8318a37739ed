using System.IO;
using System.Net;
using System.Text;

namespace TeltaTro.MiPro.micm
{
    /// <summary>
    /// Builds one request, and its body, each time it is sent.
    /// </summary>
    public interface IHttpRequestFactory
    {
        HttpWebRequest CreateHttpWebRequest();

        /// <summary>
        /// The request body, or null for a request without one.
        /// </summary>
        Stream PostStream { get; }

        Encoding StreamEncoding { get; }

        IAuthenticationHandler AuthenticationHandler { get; }
    }
}
