/*
 * String keys naming each authentication kind, usable as the authType key of the credential cache
 * helpers.
 */
namespace TeltaTro.MiPro.MiLiApiClient
{
    public class AuthTypeConstants
    {
        public const string SaasApiToken = "SaasApiToken";
        public const string LiApiCredentials = "LiApiCredentials";
        public const string LiApiToken = "LiApiToken";
        public const string OktaToken = "OktaToken";
    }
}
