using TeltaTro.MiPro.micm;
using TeltaTro.MiPro.MiLiApiClient.Views;
using System;
using System.Net;
using System.Text;
using System.Windows;

namespace TeltaTro.MiPro.MiLiApiClient.Okta
{
    /// <summary>
    /// Runs the login dialog that yields the authorization code. Signs token requests with the
    /// client id and secret as Basic auth. Keeps no credentials of its own.
    /// </summary>
    public class OktaVerifierCodeAuthenticationHandler : IAuthenticationHandler
    {
        /// <summary>
        /// Static, so one result is shared by all instances and by the Closed handler; only one
        /// login may run at a time.
        /// </summary>
        private static AuthenticationReturnCode? _returnCode;
        private static string _authType = "VerifierCode";

        public string AuthType => _authType;

        /// <summary>
        /// Should never be called because username/password are sent as bodycontent and not as part of
        /// the authentication header in CommerceCloud Api.
        /// Get the authentication token.
        /// </summary>
        /// <param name="parentWindow">The pointer for the parent window.</param>
        /// <param name="credentials">The out value of credentials to return to the ui.</param>
        /// <returns></returns>
        public AuthenticationReturnCode GetCredentials(IntPtr parentWindow, ref NetworkCredential credentials)
        {
            return AuthenticationReturnCode.BadCredential;
        }


        /// <summary>
        /// Sets the request headers with the Client Auth
        /// </summary>
        /// <param name="request">The web request to modify.</param>
        public void SetAuthentication(HttpWebRequest request)
        {
            // Base64 of UTF-8 "clientId:secret"; for example, id "a" and secret "b" give "Basic
            // YTpi".
            request.Headers.Add(HttpRequestHeader.Authorization, $"Basic {Base64Encode(CommerceCloudApiUris.MiProClientId + ":" + CommerceCloudApiUris.MiProSecret)}");
        }

        private static string Base64Encode(string plainText)
        {
            var plainTextBytes = Encoding.UTF8.GetBytes(plainText);
            return System.Convert.ToBase64String(plainTextBytes);
        }
        public AuthenticationReturnCode GetVerifierCode(out string verifierCode)
        {
            // Reset so that a result from an earlier login is never reused.
            _returnCode = null;

            try
            {
                var loginDialog = new CommerceCloudLoginDialog(DialogUse.Login);
                if (Application.Current?.MainWindow != null)
                {
                    loginDialog.Owner = Application.Current.MainWindow;
                }
                loginDialog.Closed += HandleWindowClosing;
                // ShowDialog blocks until the dialog closes, so ReturnCode is read only after it
                // has closed.
                loginDialog.ShowDialog();
                verifierCode = loginDialog.ReturnCode;

                // Blank maps to Cancel, the dialog's error marker to BadCredential, and any other
                // text is taken as the code.
                _returnCode = string.IsNullOrWhiteSpace(verifierCode) ?
                    AuthenticationReturnCode.Cancel :
                    verifierCode == CommerceCloudLoginDialog.ErrorCode ?
                        AuthenticationReturnCode.BadCredential :
                        AuthenticationReturnCode.Success;
            }
            catch (Exception)
            {
                // Any failure gives BadCredential with an empty code, so callers must check the
                // result before using the code.
                _returnCode = AuthenticationReturnCode.BadCredential;
                verifierCode = "";
            }

            // Both paths above set _returnCode; the fallback only unwraps the nullable.
            return _returnCode ?? AuthenticationReturnCode.BadCredential;
        }

        private static void HandleWindowClosing(object sender, EventArgs e)
        {
            if(_returnCode == null)
            {
                _returnCode = AuthenticationReturnCode.Cancel;
            }

        }

        /// <summary>
        /// This handler will not be returning a NetworkCredential. Handler should be called from the VerifierRegistrationHandler
        /// directly.
        /// </summary>
        /// <returns></returns>
        public NetworkCredential GetCachedCredentialsForHandler()
        {
            throw new NotSupportedException();
        }

        public void SetCachedCredentialsForHandler(NetworkCredential credentials)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// This handler will not be caching any credentials.
        /// </summary>
        public void ClearCachedCredentialsForHandler()
        {
            //clear nothing.
        }

    }
}
