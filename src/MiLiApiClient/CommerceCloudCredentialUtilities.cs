/*
 * Keeps one set of network credentials per authentication type in the default credential manager's
 * cache, keyed by the Commerce Cloud base URI plus the authType string. The set, clear and get
 * helpers share that key pair, so a value stored under one authType is read back or removed only
 * with the same string.
 */
using System.Net;
using TeltaTro.MiPro.micm;

namespace TeltaTro.MiPro.MiLiApiClient
{
    internal class CommerceCloudCredentialUtilities
    {
        /// <summary>
        /// A null argument is ignored and leaves any cached entry in place; otherwise the old entry
        /// for this URI and type is removed before the new one is added, so it is replaced.
        /// </summary>
        internal static void SetCachedCredentials(NetworkCredential credentials, string authType)
        {
            if (credentials != null)
            {
                CredentialManager.DefaultCredentialManager.Credentials.Remove(CommerceCloudApiUris.BaseUri, authType);
                CredentialManager.DefaultCredentialManager.Credentials.Add(CommerceCloudApiUris.BaseUri, authType,
                    credentials);
            }
        }

        /// <summary>
        /// Drops the cached entry for this auth type under the base URI.
        /// </summary>
        internal static void ClearCachedCredentials(string authType)
        {
            CredentialManager.DefaultCredentialManager.Credentials.Remove(CommerceCloudApiUris.BaseUri, authType);
        }

        /// <summary>
        /// Returns whatever the cache holds for the base URI and this auth type.
        /// </summary>
        internal static NetworkCredential GetCachedCredentials(string authType)
        {
            return CredentialManager.DefaultCredentialManager.Credentials.GetCredential(CommerceCloudApiUris.BaseUri,
                authType);
        }
    }
}
