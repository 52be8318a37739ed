namespace TeltaTro.MiPro.MiLiApiClient.Views
{
    /// <summary>
    /// The purpose the login dialog is opened for.
    /// </summary>
    public enum DialogUse
    {
        /// <summary>
        /// Explicit values keep the numbers stable if members are reordered.
        /// </summary>
        Login = 0,
        Logout = 1,
    }
}
