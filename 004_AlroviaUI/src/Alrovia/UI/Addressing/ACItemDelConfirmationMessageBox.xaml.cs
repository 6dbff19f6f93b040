/*
 * Confirmation box for deleting an item. It keeps the item it was given, binds a view model built
 * from that item and the mode, and labels its two buttons from string resources. Tapping Delete
 * closes the hosting popup and then calls Notifier with the kept item as sender. Cancel only
 * closes the popup. The control must sit exactly three Grids below a PopupContainer, or closing
 * does nothing.
 */
using Microsoft.Phone.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Alrovia.UI;
using Alrovia.UI.Controls;

namespace Alrovia.UI.Addressing
{
	public partial class ACItemDelConfirmationMessageBox : UserControl
	{
		public enum Mode
		{
			deleteFavorite,
			deleteAddress,
			/// <summary>
			/// Favorite is an alias with the same value as deleteFavorite, so both select the same
			/// mode.
			/// </summary>
			Favorite = deleteFavorite,
		}

		private EventHandler _notifier = null;
		public EventHandler Notifier
		{
			get { return _notifier; }
			set { _notifier = value; }
		}

		private ACItemDelConfirmationViewModel _viewModel = null;

		private Object _current = null;
		public ACItemDelConfirmationMessageBox(Object current, Mode mode = Mode.deleteAddress )
		{
			_current = current;

			InitializeComponent();

			_viewModel = new ACItemDelConfirmationViewModel(mode, current);
			this.DataContext = _viewModel;

			DeleteBtn.Content = StringResource.GetString("IDS_DELETE");
			CancelBtn.Content = StringResource.GetString("IDS_CANCEL");
		}

		private void OnDeleteButton_Tap(object sender, System.Windows.Input.GestureEventArgs e)
		{
			// The popup closes before the notifier runs. If Notifier was never set, Delete behaves
			// like Cancel.
			CloseMeAsPopup();
			if (_notifier != null)
			{
				_notifier(_current, e);
			}
		}

		private void OnCancelButton_Tap(object sender, System.Windows.Input.GestureEventArgs e)
		{
			CloseMeAsPopup();
		}

		/// <summary>
		/// If any parent along the walk is not a Grid, or the fourth one up is not a
		/// PopupContainer, nothing is closed and the box stays on screen.
		/// </summary>
		private void CloseMeAsPopup()
		{
			Grid parent = this.Parent as Grid;
			if (null != parent)
			{
				Grid ancestor = parent.Parent as Grid;
				if (null != ancestor)
				{
					Grid grand_ancestor = ancestor.Parent as Grid;
					if (null != grand_ancestor)
					{
						Alrovia.UI.Controls.PopupContainer container = grand_ancestor.Parent as Alrovia.UI.Controls.PopupContainer;
						if (null != container)
						{
							container.Close();
						}
					}
				}
			}
		}
	}
}
