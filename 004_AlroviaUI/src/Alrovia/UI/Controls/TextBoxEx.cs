using System.Windows;
using System.Windows.Controls;

namespace Alrovia.UI.Controls
{
    /// <summary>
    /// A text box showing a hint text while it is empty and the user is not typing in it
    /// </summary>
    public class TextBoxEx : TextBox
    {
        private string _hintText = string.Empty;

        /// <summary>
        /// Whether the user is typing in the box (it has the focus)
        /// </summary>
        public bool IsUserInputting { get; private set; }

        public string HintText
        {
            get { return _hintText; }
            set
            {
                if (!IsUserInputting && (Text.Length == 0 || Text == _hintText))
                {
                    Text = value;
                }
                _hintText = value;
            }
        }

        public TextBoxEx()
        {
            IsUserInputting = false;
            GotFocus += OnTextBoxEx_GotFocus;
            LostFocus += OnTextBoxEx_LostFocus;
        }

        void OnTextBoxEx_GotFocus(object sender, RoutedEventArgs e)
        {
            IsUserInputting = true;
            if (_hintText.Length > 0 && Text == _hintText)
            {
                Text = string.Empty;
            }
        }

        void OnTextBoxEx_LostFocus(object sender, RoutedEventArgs e)
        {
            IsUserInputting = false;
            if (Text.Length == 0)
            {
                Text = _hintText;
            }
        }
    }
}
