using System;
using System.Windows;
using System.Windows.Controls;
using Alrovia.UI.Controls;

namespace Alrovia.UI.Common
{
    /// <summary>
    /// Popup content asking for a phone number, with an OK and a Cancel button
    /// </summary>
    public partial class InputNumberTemplate : UserControl
    {
        #region fields
        private Action<string> _onSave;
        private Action _onCancel;
        #endregion

        #region Properties
        /// <summary>
        /// Whether the popup is shown
        /// </summary>
        public bool InputNumberPopupShowed { get; set; }

        /// <summary>
        /// Whether the popup is to be hidden when the page comes back
        /// </summary>
        public bool InputNumberPopupNeedHided { get; set; }
        #endregion

        #region Constructor
        public InputNumberTemplate()
        {
            InitializeComponent();
        }
        #endregion

        #region methods
        /// <summary>
        /// Fills the popup with its texts and the actions of its buttons, the number box empty
        /// </summary>
        public void Create(string title, string okText, string cancelText, Action<string> onSave, Action onCancel)
        {
            TitleTxb.Text = title;
            OkBtn.Content = okText;
            CancelBtn.Content = cancelText;
            PhoneNo.Text = string.Empty;
            _onSave = onSave;
            _onCancel = onCancel;
            InputNumberPopupShowed = true;
            InputNumberPopupNeedHided = true;
        }

        private void OnOkButton_Click(object sender, RoutedEventArgs e)
        {
            CloseMeAsPopup();
            if (_onSave != null)
            {
                _onSave(PhoneNo.Text);
            }
        }

        private void OnCancelButton_Click(object sender, RoutedEventArgs e)
        {
            CloseMeAsPopup();
            if (_onCancel != null)
            {
                _onCancel();
            }
        }

        private void CloseMeAsPopup()
        {
            InputNumberPopupShowed = false;
            PopupManager.CloseMeAsPopup(this);
        }
        #endregion
    }
}
