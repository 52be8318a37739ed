using TeltaTro.MiPro.micm;
using TeltaTro.MiPro.MiLiApiClient;

namespace TeltaTro.MiPro.Example
{
    /// <summary>
    /// The preferences a host hands in, kept in memory for the length of the run.
    /// </summary>
    public class MemoryUserPreferences : ICommerceCloudUserPreferences
    {
        public string Email { get; set; }
        public LiApiNetworkCredential Credential { get; set; }
        public Oauth2NetworkCredential OktaTokens { get; set; }
        public bool IsPremiumAccount => false;
        public bool IsSubscriptionLicensedAccount => false;
        public string LicenseSerialNumber => null;
        public string LicenseAccessCode => null;
        public string LicenseErrorMessage => null;
    }
}
