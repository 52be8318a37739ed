namespace TeltaTro.MiPro.micm
{
    /// <summary>
    /// The outcome of asking an authentication handler for credentials.
    /// </summary>
    public enum AuthenticationReturnCode
    {
        Success,
        Cancel,
        BadCredential,
    }
}
