using System;
using TeltaTro.MiPro.Example;
using TeltaTro.MiPro.micm;
using TeltaTro.MiPro.MiLiApiClient.Okta;

namespace TeltaTro.MiPro.MiLiApiClient.Tests
{
    /// <summary>
    /// Each test starts signed out, with fresh preferences and an empty credential cache. The
    /// users are those of stubs/data.json.
    /// </summary>
    public abstract class SignedOutTest
    {
        protected const string AdaRefreshToken = "rt-ada-stored-sign-in";
        protected const string GraceRefreshToken = "rt-grace-stored-sign-in";

        protected static CommerceCloudUserInfo User => CommerceCloudUserInfo.Instance;

        protected SignedOutTest()
        {
            User.UserPreferences = new MemoryUserPreferences();
            CommerceCloudUserInfo.ClearUserInformation();
        }

        /// <summary>
        /// Signs in as a host does with a stored sign-in: only the refresh token is cached.
        /// </summary>
        protected static void SignIn(string refreshToken)
        {
            OktaTokenAuthenticationHandler.SetCachedCredentials(new Oauth2NetworkCredential(null, refreshToken));
            CommerceCloudUserInfo.Login(IntPtr.Zero);
        }
    }
}
