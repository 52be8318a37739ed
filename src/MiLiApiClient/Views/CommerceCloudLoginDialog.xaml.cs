using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Web;
using System.Windows.Navigation;

namespace TeltaTro.MiPro.MiLiApiClient.Views
{
    /// <summary>
    /// Login dialog that hosts the browser for Commerce Cloud login / logout
    /// </summary>
    public partial class CommerceCloudLoginDialog : Window
    {
        public const string ErrorCode = "ERROR GETTING VERIFIER CODE";

        /// <summary>
        /// Creates a new instance of the <see cref="CommerceCloudLoginDialog"/> class.
        /// </summary>
        public CommerceCloudLoginDialog(DialogUse usage = DialogUse.Login)
        {
            InitializeComponent();

            DataContext = this;

            WebBrowser.Navigating += WebBrowser_Navigating;
            WebBrowser.Navigate(usage == DialogUse.Login ? CommerceCloudApiUris.LoginUri : CommerceCloudApiUris.LogoutUri);

            if (usage == DialogUse.Logout)
            {
                // Logout expects no redirect, so the first completed page load closes the window.
                WebBrowser.LoadCompleted += WebBrowser_LogoutLoadCompleted;
            }
        }

        private void WebBrowser_Navigating(object sender, NavigatingCancelEventArgs e)
        {
            Uri redirectUri = new Uri(CommerceCloudApiUris.RedirectUrl);

            // Only host and port are compared, so any path or query on the loopback address ends
            // the dialog. The navigation itself is not cancelled.
            if (e.Uri.Authority.Equals(redirectUri.Authority))
            {
                var queryString = HttpUtility.ParseQueryString(e.Uri.Query);
                // A missing or empty code becomes ErrorCode, so after a redirect ReturnCode never
                // holds an empty string.
                ReturnCode = !string.IsNullOrEmpty(queryString["code"]) ? queryString["code"] : ErrorCode;

                Close();
            }
        }

        private void WebBrowser_LogoutLoadCompleted(object sender, NavigationEventArgs e)
        {
            // Detached before closing so the handler runs at most once.
            WebBrowser.LoadCompleted -= WebBrowser_LogoutLoadCompleted;
            Close();
        }

        /// <summary>
        /// Raised when a property on this object has a new value.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises this object's PropertyChanged event.
        /// </summary>
        /// <param name="propertyName">The property that has a new value.</param>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Gets/sets the code returned by the login redirect, or <see cref="ErrorCode"/> if none was returned
        /// </summary>
        public string ReturnCode { get; set; }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Detached here so a navigation raised while the window closes cannot overwrite
            // ReturnCode or call Close again.
            WebBrowser.Navigating -= WebBrowser_Navigating;
        }
    }
}
