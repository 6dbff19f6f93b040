/*
 * View model that turns the POIs in AddressSelectMediator.Current.ItemsForSelection into display
 * rows and reports the user's pick back to the mediator. Options holds one formatted address for
 * each non-null POI. SelectOneAddr indexes straight into ItemsForSelection.
 */
using System;
using System.Collections.ObjectModel;
using Alrovia.Foundation.Primitives;
using Alrovia.UI.Application;
using Alrovia.Service.Addressing;
using Alrovia.Service;
using System.Linq;

namespace Alrovia.UI.Addressing
{
    public class SelectOneItem
    {
        public string Content { get; set; }
    }

    public class SelectOneAddressViewModel : ViewModel
    {
        public ObservableCollection<SelectOneItem> Options { get; set; }

        public SelectOneAddressViewModel()
        {
            Options = new ObservableCollection<SelectOneItem>();
            // AddressSelectMediator.Current and its CurrentPageInfo must already be set when the
            // page builds this view model. The title is shown upper-cased.
            FirstTitle = AddressSelectMediator.Current.CurrentPageInfo.Title.ToUpper();
        }

        private string _firstTitle;
        public string FirstTitle
        {
            get { return this._firstTitle; }
            set { _firstTitle = value; OnPropertyChanged("FirstTitle"); }
        }

        public void SelectOneAddr(int index)
        {
            // The index is checked against ItemsForSelection, the source list, not against
            // Options. The two match row for row only when no entry is null, because
            // InitializeAddressInfo skips null entries.
            if (index >= 0 && index < (AddressSelectMediator.Current.ItemsForSelection).Count)
            {
                POI item = AddressSelectMediator.Current.ItemsForSelection.ElementAt(index);
                // AddressSelected is assigned even when the entry is null. Completion is signalled
                // only for a non-null item.
                AddressSelectMediator.Current.AddressSelected = item;
                if(item != null)
                {
                    AddressSelectMediator.Current.NotifySelectCompleted();
                }
            }
        }

        public void InitializeAddressInfo()
        {
            // Clearing first stops a repeat call from adding the same rows twice.
            Options.Clear();
            for (int i = 0; i < AddressSelectMediator.Current.ItemsForSelection.Count; i++)
            {
                POI poi = AddressSelectMediator.Current.ItemsForSelection[i];
                if(poi != null)
                {
                    var item = new SelectOneItem
                    {
                        Content = AddressExtension.FormatAddress(poi.Address, true) 
                    };
                    Options.Add(item);
                }                
            }
        }
    }
}
