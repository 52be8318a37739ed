using System;
using System.Net;

namespace TeltaTro.MiPro.micm
{
    /// <summary>
    /// Signs requests and obtains new credentials when a request is answered with 401.
    /// </summary>
    public interface IAuthenticationHandler
    {
        /// <summary>
        /// The key under which the handler's credentials are cached.
        /// </summary>
        string AuthType { get; }

        AuthenticationReturnCode GetCredentials(IntPtr parentWindow, ref NetworkCredential credentials);

        void SetAuthentication(HttpWebRequest request);

        NetworkCredential GetCachedCredentialsForHandler();

        void SetCachedCredentialsForHandler(NetworkCredential credentials);

        void ClearCachedCredentialsForHandler();
    }
}
