using System.Net;

namespace TeltaTro.MiPro.micm
{
    /// <summary>
    /// An OAuth2 access token and its refresh token. Kept apart from UserName and Password, so a
    /// null given stays null.
    /// </summary>
    public class Oauth2NetworkCredential : NetworkCredential
    {
        public Oauth2NetworkCredential(string token, string refreshToken)
        {
            Token = token;
            RefreshToken = refreshToken;
        }

        public string Token { get; }

        public string RefreshToken { get; }
    }
}
