namespace Alrovia.UI
{
    /// <summary>
    /// Define UI Constant
    /// </summary>
    public class UIConstant
    {
        /// <summary>
        /// The height of portrait system tray, unit pixel
        /// </summary>
        public const int SYSTEM_TRAY_PORTRAIT_HEIGHT = 32;

        /// <summary>
        /// The height of landscape system tray, unit pixel
        /// </summary>
        public const int SYSTEM_TRAY_LANDSCAPE_HEIGHT = 72;
    }
}
