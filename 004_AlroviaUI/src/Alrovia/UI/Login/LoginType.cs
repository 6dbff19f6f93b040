namespace Alrovia.UI.Login
{
    /// <summary>
    ///  Login type
    /// </summary>
    internal enum LoginType
    {
        /// <summary>
        /// Create new account
        /// </summary>
        CreateAccount,

        /// <summary>
        /// Login with email or PTN
        /// </summary>
        LoginWithEmailOrPtn,

        /// <summary>
        /// Login with email
        /// </summary>
        LoginWithEmail,

        /// <summary>
        /// Login with PTN
        /// </summary>
        LoginWithPtn,

        /// <summary>
        /// Login with device ID; implicitly 4.
        /// </summary>
        LoginWithDeviceId,

        LoginWithPtnOrDeviceId,

        /// <summary>
        /// Set to -1, so default(LoginType) is CreateAccount, not None.
        /// </summary>
        None = -1
    };
}
