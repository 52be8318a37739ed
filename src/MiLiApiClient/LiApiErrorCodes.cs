/*
 * Error code strings are kept as const, so their values are compiled into each assembly that
 * references them.
 */
namespace TeltaTro.MiPro.MiLiApiClient
{
    public static class LiApiErrorCodes
    {
        public const string OutOfCreditsErrorCode = "PB-APIM-ERR-0404";

        public const string SubscriptionExists = "SAAS-ERR-510";
        public const string SubscriptionSamePlan = "SAAS-ERR-1011";
    }
}
