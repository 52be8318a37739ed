using TeltaTro.MiPro.micm;

namespace TeltaTro.MiPro.MiLiApiClient
{
    /// <summary>
    ///     Encapsulates user preferences used in modules connecting to
    ///     TeltaTro commerce cloud api
    /// </summary>
    public interface ICommerceCloudUserPreferences
    {
        /// <summary>
        ///     User email
        /// </summary>
        string Email { get; set; }

        /// <summary>
        ///     User credentials using LiApi plan credentials
        /// </summary>
        LiApiNetworkCredential Credential { get; set; }

        /// <summary>
        /// The credential for this user's backend tokens for use with OktaTokenAuthenticationHandler
        /// </summary>
        Oauth2NetworkCredential OktaTokens { get; set; }

        /// <summary>
        ///     usage is deprecated
        /// </summary>
        bool IsPremiumAccount { get; }

        /// <summary>
        /// Whether the Subscription Plan is actually a license holder
        /// </summary>
        bool IsSubscriptionLicensedAccount { get; }

        /// <summary>
        ///     Collection of licenses obtained from CommercCloud
        ///     usage is deprecated
        /// </summary>
        string LicenseSerialNumber { get; }

        /// <summary>
        ///     usage is deprecated
        /// </summary>
        string LicenseAccessCode { get; }

        /// <summary>
        ///     usage is deprecated
        /// </summary>
        string LicenseErrorMessage { get; }
    }
}
