/*
 * Builds the car icon choice list shown in settings from a language-specific CarIcon XML file and
 * writes the user's choice back. LoadCarIconItems starts LoadConfigAsync, which asks
 * GetCarIconXMLStorageFileObjectAsync for a file: the copy in local app data first, then the
 * packaged asset. Each CarIcon element becomes a CarIconItem, and the one matching SelectedIcon is
 * marked selected. SaveCarIconItems stores the selected name in user preferences. It then rewrites
 * the SelectedIcon and SelectedModel elements of both the English and Spanish packaged files and
 * saves them into the application folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Xml.Linq;
using System.Collections.ObjectModel;
using Microsoft.Phone.Shell;
using Alrovia.Foundation.DataAccess;
using System.Resources;
using Alrovia.Foundation.IO;
using Windows.Storage;
using Alrovia.Service;
using Alrovia.Foundation;
using User = Alrovia.Service.User;

namespace Alrovia.UI.Settings
{
    /// <summary>
    /// View model for the car icon settings page; CarIconListItems is the only state the view binds
    /// to, and both loading and saving read it.
    /// </summary>
    class CarIconViewModel : Alrovia.UI.Application.ViewModel
    {
        /// <summary>
        /// Raises a property change only when the whole collection is replaced; item additions and
        /// removals are reported by the ObservableCollection itself.
        /// </summary>
        public ObservableCollection<CarIconItem> CarIconListItems
        {
            get { return _carIconListItems; }
            set
            {
                _carIconListItems = value;
                OnPropertyChanged("CarIconListItems");
            }
        }

        /// <summary>
        /// The collection is created once here, and later loads clear and refill this same instance
        /// rather than replacing it.
        /// </summary>
        public CarIconViewModel()
        {
            _carIconListItems = new ObservableCollection<CarIconItem>();
        }

        /// <summary>
        /// Clears the list at once so the view empties, then starts the load without awaiting it,
        /// so the list is still empty or partly filled when this method returns.
        /// </summary>
        public void LoadCarIconItems()
        {
            _carIconListItems.Clear();
            _loadCarIconTask = LoadConfigAsync();
        }

        /// <summary>
        /// Async void, so callers cannot await the XML writes; the preference update above the
        /// await happens synchronously before the first file access.
        /// </summary>
        public async void SaveCarIconItems()
        {
            for (int i = 0; i < _carIconListItems.Count; i++ )
            {
                CarIconItem item = _carIconListItems[i];
                // Only the first selected item counts; if none is selected, SelectedCarIcon keeps
                // its previous value.
                if (item.ItemSelected)
                {
                    User.User.Current.Preferences.SelectedCarIcon = item.Name;
                    break;
                }
            }
            await SaveCarIconItemsAsync();
        }

        /// <summary>
        /// Uses the position of the selected item, not its name, to pick the matching CarIcon
        /// element, so the list order must follow the element order in both XML files.
        /// </summary>
        private async Task SaveCarIconItemsAsync()
        {
            int index = 0;
            // Example: with the third item selected, index stops at 2; with none selected, it ends
            // at Count, so ElementAt below throws and the outer catch logs it without saving.
            for (; index < _carIconListItems.Count; index++)
            {
                if (_carIconListItems[index].ItemSelected)
                {
                    break;
                }
            }
            try
            {
                // Reads the packaged English asset rather than any saved local copy, so each save
                // starts from the shipped list and changes only the two selection elements.
                StorageFile enFile = await StorageFile.GetFileFromApplicationUriAsync(new Uri("ms-appx:///Assets/cdnResource/CarIcon_en_US.xml"));
                if (enFile != null)
                {
                    Stream enFileVersionStream = await enFile.OpenStreamForReadAsync();
                    try
                    {
                        XDocument xmlDocument = XDocument.Load(enFileVersionStream);
                        XElement carIconConfigElement = xmlDocument.Element(XName.Get("CarIconConfig"));

                        XElement carIconListElement = carIconConfigElement.Element(XName.Get("CarIconList"));
                        XElement selectedIconElement = carIconConfigElement.Element(XName.Get("SelectedIcon"));
                        // Copies the Name attribute of the chosen CarIcon element into
                        // SelectedIcon; this same string later matches the item on load.
                        selectedIconElement.Value = carIconListElement.Elements(XName.Get("CarIcon")).ElementAt(index).Attribute(XName.Get("Name")).Value;
                        // Reports one custom event in the Avatar category per known icon name.
                        switch (selectedIconElement.Value)
                        { 
                            case "Arrow":
                                KontagentLib.Kontagent.CustomEvent("Avatar_Arrow", "Avatar");
                                break;
                            case "Car":
                                KontagentLib.Kontagent.CustomEvent("Avatar_Car", "Avatar");
                                break;
                            case "Compact":
                                KontagentLib.Kontagent.CustomEvent("Avatar_Compact", "Avatar");
                                break;
                            case "Convertible":
                                KontagentLib.Kontagent.CustomEvent("Avatar_Convertible", "Avatar");
                                break;
                            case "Main Battle Tank":
                                KontagentLib.Kontagent.CustomEvent("Avatar_Main_Battle_Tank", "Avatar");
                                break;
                            case "Minivan" :
                                KontagentLib.Kontagent.CustomEvent("Avatar_Minivan", "Avatar");
                                break;
                            case "Monster Truck":
                                KontagentLib.Kontagent.CustomEvent("Avater_Monster_Truck", "Avatar");
                                break;
                            case "Motorcycle":
                                KontagentLib.Kontagent.CustomEvent("Avatar_Motorcycle", "Avatar");
                                break;
                            case "Muscle Car":
                                KontagentLib.Kontagent.CustomEvent("Avatar_Muscle_Car", "Avatar");
                                break;
                            case "Old School":
                                KontagentLib.Kontagent.CustomEvent("Avatar_Old_School", "Avatar");
                                break;
                            case "SUV":
                                KontagentLib.Kontagent.CustomEvent("Avatar_SUV", "Avatar");
                                break;
                            case "Space Fighter":
                                KontagentLib.Kontagent.CustomEvent("Avatar_Space_Fighter", "Avatar");
                                break;
                            case "Sports Car":
                                KontagentLib.Kontagent.CustomEvent("Avatar_Sports_Car", "Avatar");
                                break;
                            // Any name not listed above is reported as the Arrow event.
                            default:
                                KontagentLib.Kontagent.CustomEvent("Avatar_Arrow", "Avatar");
                                break;
                        }
                        
                        XElement selectedModelElement = carIconConfigElement.Element(XName.Get("SelectedModel"));
                        selectedModelElement.Value = carIconListElement.Elements(XName.Get("CarIcon")).ElementAt(index).Element(XName.Get("ModelSource")).Value;
                        // Only the English pass updates the SelectedCarModel preference, from the
                        // chosen element's ModelSource text.
                        User.User.Current.Preferences.SelectedCarModel = selectedModelElement.Value;

                        MemoryStream enFileVersionMemoryStream = new MemoryStream();
                        xmlDocument.Save(enFileVersionMemoryStream);
                        // Writes under the same file name that GetCarIconXMLStorageFileObjectAsync
                        // looks for in local app data on the next load.
                        StorageFolders.Application.SaveFile(enFileVersionMemoryStream, "CarIcon_en_US.xml");
                    }
                    finally
                    {
                        if (enFileVersionStream != null)
                        {
                            ((IDisposable)enFileVersionStream).Dispose();
                        }
                    }
                }

                // Repeats the same edit on the Spanish asset so both languages keep the same
                // selection; this pass updates neither preferences nor events.
                StorageFile esFile = await StorageFile.GetFileFromApplicationUriAsync(new Uri("ms-appx:///Assets/cdnResource/CarIcon_es_MX.xml"));
                if (esFile != null)
                {
                    Stream esFileVersionStream = await esFile.OpenStreamForReadAsync();
                    try
                    {
                        XDocument xmlDocument = XDocument.Load(esFileVersionStream);
                        XElement carIconConfigElement = xmlDocument.Element(XName.Get("CarIconConfig"));

                        XElement carIconListElement = carIconConfigElement.Element(XName.Get("CarIconList"));
                        XElement selectedIconElement = carIconConfigElement.Element(XName.Get("SelectedIcon"));
                        selectedIconElement.Value = carIconListElement.Elements(XName.Get("CarIcon")).ElementAt(index).Attribute(XName.Get("Name")).Value;

                        XElement selectedModelElement = carIconConfigElement.Element(XName.Get("SelectedModel"));
                        selectedModelElement.Value = carIconListElement.Elements(XName.Get("CarIcon")).ElementAt(index).Element(XName.Get("ModelSource")).Value;

                        MemoryStream enFileVersionMemoryStream = new MemoryStream();
                        xmlDocument.Save(enFileVersionMemoryStream);
                        StorageFolders.Application.SaveFile(enFileVersionMemoryStream, "CarIcon_es_MX.xml");
                    }
                    finally
                    {
                        if (esFileVersionStream != null)
                        {
                            ((IDisposable)esFileVersionStream).Dispose();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure in either pass is only logged, so if the English file was already
                // saved, it stays saved even when the Spanish pass fails.
                ClientLog.GetInstance().AddLog(e.ToString());
            }
        }

        /// <summary>
        /// Missing elements or attributes raise NullReferenceException on .Value, which the outer
        /// catch logs, leaving the list with whatever items were added before the failure.
        /// </summary>
        private async Task LoadConfigAsync()
        {
            try
            {
                StorageFile carIconXMLFile = await GetCarIconXMLStorageFileObjectAsync();
                
                if(carIconXMLFile != null)
                {
                    Stream fileVersionStream = await carIconXMLFile.OpenStreamForReadAsync();
                    
                    try
                    {
                        // Cleared again here because LoadCarIconItems does not wait for the
                        // earlier load, so a slower earlier run could otherwise add its items to
                        // this list.
                        _carIconListItems.Clear();
                        
                        XDocument xmlDocument = XDocument.Load(fileVersionStream);
                        XElement carIconConfigElement = xmlDocument.Element(XName.Get("CarIconConfig"));
                        // The saved selection name; every item whose Name equals it is marked
                        // selected.
                        string old = carIconConfigElement.Element(XName.Get("SelectedIcon")).Value;
                        XElement carIconListElement = carIconConfigElement.Element(XName.Get("CarIconList"));

                        foreach (XElement carIconItemElement in carIconListElement.Elements(XName.Get("CarIcon")))
                        {
                            CarIconItem item = new CarIconItem();
                            item.Name = carIconItemElement.Attribute(XName.Get("Name")).Value;
                            item.Description = carIconItemElement.Element(XName.Get("Description")).Value;
                            // Prefixes the file name, so an IconSource of car.png becomes
                            // /Assets/Images/carIcons/car.png.
                            item.IconSource = "/Assets/Images/carIcons/"+carIconItemElement.Element(XName.Get("IconSource")).Value;
                            if(item.Name == old)
                            {
                                item.ItemSelected = true;
                            }
                            _carIconListItems.Add(item);
                        }
                        // The stream is closed here on success and disposed again in finally,
                        // which also covers a failed parse.
                        fileVersionStream.Close();
                    }
                    finally
                    {
                        if (fileVersionStream != null)
                        {
                            ((IDisposable)fileVersionStream).Dispose();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ClientLog.GetInstance().AddLog(e.ToString());
            }
        }

        /// <summary>
        /// Prefers the copy that SaveCarIconItemsAsync writes to local app data and falls back to
        /// the packaged asset of the same name.
        /// </summary>
        async private Task<StorageFile> GetCarIconXMLStorageFileObjectAsync()
        {
            string carIconXMLFilePath = "ms-appdata:///local/application/CarIcon";
            string resString = "ms-appx:///Assets/cdnResource/CarIcon";
            // For a language other than English or Spanish, no suffix is added, so both URIs end
            // in plain CarIcon.
            if(User.User.Current.Preferences.Language == User.Language.ENGLISH)
            {
                carIconXMLFilePath+="_en_US.xml";
                resString += "_en_US.xml";
            }else if(User.User.Current.Preferences.Language == User.Language.SPANISH){
                carIconXMLFilePath+="_es_MX.xml";
                resString += "_es_MX.xml";
            }

            StorageFile carIconXMLFile;
            try
            { 
                // A missing local file makes this call throw; the catch logs it and leaves null so
                // the packaged file is tried.
                carIconXMLFile = await StorageFile.GetFileFromApplicationUriAsync(new Uri(carIconXMLFilePath));
            }
            catch (Exception e)
            {
                ClientLog.GetInstance().AddLog(e.ToString());
                carIconXMLFile = null;
            }

            if (carIconXMLFile == null)
            {
                // The fallback is outside any try, so its failure reaches the catch in
                // LoadConfigAsync.
                carIconXMLFile = await StorageFile.GetFileFromApplicationUriAsync(new Uri(resString));
            }

            return carIconXMLFile;
        }

        private ObservableCollection<CarIconItem> _carIconListItems;

        /// <summary>
        /// Holds the task started by the latest LoadCarIconItems call; each call replaces it.
        /// </summary>
        private System.Threading.Tasks.Task _loadCarIconTask;
    }
}
