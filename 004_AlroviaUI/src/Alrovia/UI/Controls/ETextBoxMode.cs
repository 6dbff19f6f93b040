namespace Alrovia.UI.Controls
{
    /// <summary>
    ///  Defines the input settings of Textbox.
    /// </summary>
    public enum ETextBoxMode
    {
        /// <summary>
        /// for common use.
        /// </summary>
        All = 0,

        /// <summary>
        /// for number input.
        /// </summary>
        Number,

        /// <summary>
        /// for English word input.
        /// </summary>
        EnglishWord,

        /// <summary>
        /// for custom use.
        /// </summary>
        Custom
    }
}
