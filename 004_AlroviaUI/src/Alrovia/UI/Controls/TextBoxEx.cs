using System.Windows;
using System.Windows.Controls;

namespace Alrovia.UI.Controls
{
    /// <summary>
    /// A text box that shows its hint text while it is empty and the user is not typing in it
    /// </summary>
    public class TextBoxEx : TextBox
    {
        private string _hintText;

        /// <summary>
        /// True while the text box has the focus: the text is the user's, not the hint
        /// </summary>
        public bool IsUserInputting { get; private set; }

        public string HintText
        {
            get
            {
                return _hintText;
            }
            set
            {
                _hintText = value;
                if (!IsUserInputting && string.IsNullOrEmpty(Text))
                {
                    Text = value;
                }
            }
        }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            if (!IsUserInputting && _hintText != null && Text == _hintText)
            {
                Text = string.Empty;
            }
            IsUserInputting = true;
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            IsUserInputting = false;
            if (string.IsNullOrEmpty(Text) && _hintText != null)
            {
                Text = _hintText;
            }
        }
    }
}
