namespace Alrovia.UI.Settings
{
    /// <summary>
    /// Indicate the current SettingPage is to create a email account or Login a email account only or Login a email or ptn account
    /// </summary>
    public enum EntranceType
    {
        /// <summary>
        /// used by AccountVerification first login entrance.
        /// </summary>
        CreateScoutEmailAccount = 0,

        /// <summary>
        /// used by AccountVerification tip alert "Login with your Alrovia email" link into wheel setting.
        /// </summary>
        LoginWithExistingScoutEmailAccountOnly = 1,

        /// <summary>
        /// used by AccountVerification account overview and account information entrance.
        /// </summary>
        LoginWithExistingScoutEmailAccountOrPtnAccount = 2
    }

    /// <summary>
    /// The members have no explicit values. They count from 0 in declaration order, so inserting
    /// one in the middle renumbers every member after it.
    /// </summary>
    public enum SettingsControlType : int
    {
        /// <summary>
        /// radio button
        /// </summary>
        RadioButton,

        /// <summary>
        /// toggle button
        /// </summary>
        ToggleButton,

        /// <summary>
        /// checkbox
        /// </summary>
        CheckBox,

        /// <summary>
        /// drop down
        /// </summary>
        DropDown,

        /// <summary>
        /// profile text box
        /// </summary>
        ProfileTextBox,

        /// <summary>
        /// profile car icon
        /// </summary>
        CarIcon,

        /// <summary>
        /// voice list picker
        /// </summary>
        VoicesPopup,

        /// <summary>
        /// home and work
        /// </summary>
        HomeAndWork,

        /// <summary>
        /// commute alert
        /// </summary>
        CommuteAlert,

        /// <summary>
        /// location
        /// </summary>
        Location,

        /// <summary>
        /// change account
        /// </summary>
        ChangeAccount,

        /// <summary>
        /// button, like backup
        /// </summary>
        Button,
        
        /// <summary>
        /// unclickable
        /// </summary>
        UnClickable,

        /// <summary>
        /// lockscreen
        /// </summary>
        Lockscreen,

        /// <summary>
        /// group-label
        /// </summary>
        GroupLabel,
    }

    /// <summary>
    /// Settings is 0, Navigation is 1, Lockscreen is 2.
    /// </summary>
    public enum SettingsFromType
    {
        /// <summary>
        /// Default
        /// </summary>
        Settings,

        Navigation,

        Lockscreen,

        /// <summary>
        /// the default too: the item is among the rows of the page it was opened from (CurrentSettings)
        /// </summary>
        None = Settings
    }

    /// <summary>
    /// Numbered separately from EntranceType: CreateAnAccount is 1 where CreateScoutEmailAccount is
    /// 0. Casting between the two enums does not map matching names.
    /// </summary>
    public enum SettingsToType
    {
        /// <summary>
        /// Default
        /// </summary>
        None,

        CreateAnAccount,

        LoginWithEmailOnly,

        LoginWithEmailOrPTN
    }
}
