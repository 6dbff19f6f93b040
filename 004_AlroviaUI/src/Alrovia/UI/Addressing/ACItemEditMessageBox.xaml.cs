using System;
using System.Windows;
using System.Windows.Controls;
using Alrovia.Foundation.Primitives;
using Alrovia.Service.User;
using Alrovia.UI.Controls;

namespace Alrovia.UI.Addressing
{
	/// <summary>
	/// Asks the name of a favorite being added or edited; tells the observer the favorite with the name given
	/// (or that the user cancelled), then closes
	/// </summary>
	public partial class ACItemEditMessageBox : UserControl
	{
		public enum Mode
		{
			enum_add,
			enum_Edit,
		}

		public class EditFavoriteArgs : EventArgs
		{
			public Mode Mode { get; set; }

			public bool IsCancel { get; set; }

			/// <summary>
			/// The favorite as it was given
			/// </summary>
			public SyncableItem OrginFavorite { get; set; }

			/// <summary>
			/// A copy of it holding the name given
			/// </summary>
			public SyncableItem CurrentFavorite { get; set; }
		}

		public event EventHandler UpdateObeserver;

		private SyncableItem _favorite = null;
		private Mode _mode;

		public ACItemEditMessageBox(SyncableItem favorite, Mode mode)
		{
			InitializeComponent();

			_favorite = favorite;
			_mode = mode;

			TitleTxb.Text = StringResource.GetString(mode == Mode.enum_add ? "IDS_ADD_FAVORITE" : "IDS_EDIT_FAVORITE");
			POI poi = favorite.Content as POI;
			NameTxb.Text = (poi != null) ? poi.Name : string.Empty;
			SaveBtn.Content = StringResource.GetString("IDS_SAVE");
			CancelBtn.Content = StringResource.GetString("IDS_CANCEL");
		}

		private void OnSaveButton_Click(object sender, RoutedEventArgs e)
		{
			POI poi = new POI(_favorite.Content as POI);
			poi.Name = NameTxb.Text.Trim();
			Close(new EditFavoriteArgs()
			{
				Mode = _mode,
				IsCancel = false,
				OrginFavorite = _favorite,
				CurrentFavorite = new SyncableItem() { Id = _favorite.Id, Content = poi }
			});
		}

		private void OnCancelButton_Click(object sender, RoutedEventArgs e)
		{
			Close(new EditFavoriteArgs() { Mode = _mode, IsCancel = true, OrginFavorite = _favorite, CurrentFavorite = _favorite });
		}

		private void Close(EditFavoriteArgs args)
		{
			PopupManager.CloseMeAsPopup(this);
			if (UpdateObeserver != null)
			{
				UpdateObeserver(this, args);
			}
		}
	}
}
