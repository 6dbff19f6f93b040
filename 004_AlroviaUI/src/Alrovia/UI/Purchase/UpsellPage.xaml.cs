/*
 * Builds a purchase upsell screen: a pivot of feature descriptions above a stack of buttons, one
 * per purchase option fetched from the service. OnLoadContent records the feature type from
 * PurchaseSession, awaits the option list behind a loading popup and passes the result to
 * AsyncOperationCompleted. On success, OnServiceSucceed lets the view model check store purchases,
 * and otherwise calls CreateUpsellPage, which fills the pivot through CreatePivotItem and adds the
 * buttons. Four dictionaries keyed by option name are filled while the buttons are built, and the
 * click handler uses them to map a tapped button back to its option. A purchase tap stores the
 * choice in the view model and PurchaseSession, logs an analytics event and navigates to the
 * confirm page; errors show a popup, and dismissing it goes back.
 */
using System;
using System.Collections.Generic;

using Alrovia.Service;
using Alrovia.Service.User;
using Alrovia.Service.Search;
using Alrovia.UI.Application;

using Microsoft.Phone.Controls;

using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Navigation;


using System.Windows.Media;
using System.Threading.Tasks; using KontagentLib;

namespace Alrovia.UI.Purchase
{
    public partial class UpsellPage : Alrovia.UI.Application.AlroviaPhonePage
    {
        #region constants for purchase offers
        /// <summary>
        /// Offer id fragments. OnPurchaseBtn_Click tests the chosen option's Id against them with
        /// Contains, so an Id only has to include one of these strings to trigger its analytics
        /// event.
        /// </summary>
        const string _offerScoutTMO1Y = "tnsc_tmo_3pg_1Y";
        const string _offerScoutTMOPrem = "tnsc_tmo_3pg_prem";
        const string _offerScoutSprint1Y = "tnsc_sn_wsip_1Y";
        const string _offerScoutSprintPrem = "tnsc_sn_wsip_prem";
        const string _offerATTPPD = "ATTNavigatorPPD";
        const string _offerATTSubs = "ATTNavigatorSubs";
        const string _offerScoutMarket30 = "tnsc_us_wp8_prem_30D";
        const string _offerScoutMarket1Y = "tnsc_us_wp8_prem_1Y";
        const string _offerScoutPromo30 = "tnsc_us_wp8_promo_30D";
        const string _offerYNDSubs = "tn_uscc_prem30";
        const string _offerYNDPPD = "tn_uscc_ppd";

        #endregion

        /// <summary>
        /// View model that fetches the purchase options and receives the chosen option's
        /// parameters.
        /// </summary>
        UpsellViewModel _viewModel;

        /// <summary>
        /// Keyed by option Name, which is also the text shown on each button, because the click
        /// handler reads the label back and uses it as the key. _buttonArray maps the name to the
        /// option Id, and the others map it to price, billing source type and SocCode.
        /// Dictionary.Add throws ArgumentException if two options share a Name.
        /// </summary>
        Dictionary<string, string> _buttonArray = new Dictionary<string, string>();
        Dictionary<string, string> _priceList = new Dictionary<string, string>();
        Dictionary<string, string> _billingSourceTypeList = new Dictionary<string, string>();
        Dictionary<string, string> _productList = new Dictionary<string, string>();

        /// <summary>
        /// Static, so it outlives a page instance: when PurchaseSession gives no type, the last
        /// recorded type still decides which pivot item is moved to the front.
        /// </summary>
        private static string _selectedItem = string.Empty;

        /// <summary>
        /// True when any option in the last built list bills through WINDOWS_MARKET; it only
        /// changes whether the free-option tap sends an analytics event.
        /// </summary>
        bool _isMarketPlaceBilling;

        public UpsellPage() : base()
        {
            this.InitializeComponent();
            _viewModel = new UpsellViewModel();
            // Set once the view model exists, so XAML bindings on the page resolve against it.
            this.DataContext = _viewModel;
        }

        public async override void OnLoadContent(NavigationEventArgs e)
        {
            base.OnLoadContent(e);

            // A missing session or an empty type leaves _selectedItem unchanged. It has to be set
            // before CreatePivotItem reads it, which happens only after the fetch below completes.
            if (PurchaseSession.Current != null && PurchaseSession.Current.Type != string.Empty)
            {
                _selectedItem = PurchaseSession.Current.Type;
            }

            // The loading popup spans only the network wait and is hidden before the result is
            // processed.
            this.ShowLoadingPopup();
            Alrovia.Service.User.PurchaseOptionsResult _asyncResult = await _viewModel.GetPurchaseOptionAsync();
            this.HideLoadingPopup();

            // Hands the result to the base page's completion handling instead of building the page
            // here.
            AsyncOperationCompleted(_asyncResult);
        }

        public async override void OnServiceSucceed(object sender, Alrovia.Service.AsyncOperationResult e)
        {
            var result = e as PurchaseOptionsResult;
            if (result != null)
            {
                // Builds only once. If buttons already exist, a repeated success does nothing,
                // which keeps the name-keyed dictionaries from receiving duplicate keys.
                if (PurchaseOptions.Children.Count < 1)
                {
                    // A non-null result from the store check replaces the option list: it goes
                    // back through AsyncOperationCompleted and no buttons are built.
                    AsyncOperationResult _asyncResult = await _viewModel.CheckStorePurchase(result);
                    if (_asyncResult != null)
                    {
                        AsyncOperationCompleted(_asyncResult);
                        return;
                    }

                    CreateUpsellPage(result.PurchaseOptions);
                }
            }
        }

        public override void OnServiceErrorOccurred(object sender, Alrovia.Service.AsyncOperationResult e)
        {
            // An aborted request ends silently, with no popup and no navigation.
            if (e.Error is Alrovia.Foundation.Network.NetworkAbortError)
            {
                return;
            }

            string message = string.Empty;

            // The text is chosen in order: the error's Message, else its Id, else empty. For
            // example, an empty Message with an Id equal to the text of NetworkRequestError.None
            // becomes the localized service-connect error below.
            if (e.Error.Message != string.Empty)
            {
                message = e.Error.Message;
            }
            else if (e.Error.Id != string.Empty)
            {
                message = e.Error.Id;
            }

            if (message == Alrovia.Foundation.Network.NetworkRequestError.None.ToString())
            {
                message = StringResource.GetString("IDS_MESSAGE_SERVICECONNECT_ERROR");
            }

            this.ShowMessagePopup(message);
        }

        /// <summary>
        /// Dismissing a message popup on this page leaves it by going back, when there is a page to
        /// return to.
        /// </summary>
        public override void OnMessagePopupHiddenCompleted(object sender, DismissedEventArgs e)
        {
            if (this.NavigationService.CanGoBack)
            {
                this.NavigationService.GoBack();
            }

        }

        /// <summary>
        /// create purchase buttons dynamically based on purchase options returned from webservice 
        /// </summary>
        private void CreateUpsellPage(IList<Alrovia.Service.User.PurchaseOption> purchaseOptions)
        {
            // create pivot control
            CreatePivotItem();

            // Reset before each build so a previous option list cannot leave the flag set.
            _isMarketPlaceBilling = false;
            // Holds the price of an option whose name contains an asterisk. If several do, the
            // last one wins; if none does, no price line is shown under the free option.
            string freePrice = string.Empty;
            foreach (PurchaseOption option in purchaseOptions)
            {
                Button b = new Button();
                b.Width = 425d;
                // An option with a null Name gets a button with no label and no dictionary
                // entries.
                if (option.Name != null)
                {
                    TextBlock tb = new TextBlock()
                    {
                        TextAlignment = TextAlignment.Center,
                        FontFamily = new FontFamily("Segoe WP Semibold"),
                        FontSize = (double)System.Windows.Application.Current.Resources["FontSizeMediumLarge"],
                        TextWrapping = TextWrapping.Wrap
                    };
                    tb.Text = option.Name;
                    b.Content = tb;
                    // Uses the tall layout when the option is flagged as a wrapper or the measured
                    // text is wider than the button less 30 (425 - 30 = 395). For example, a text
                    // width of 400 gives height 110, and 300 gives 71.
                    if (option.isWrapper || tb.ActualWidth > (b.Width - 30))
                    {
                        b.Height = 110;
                    }
                    else
                    {
                        b.Height = 71;
                    }
                }

                // All buttons share one handler, which tells them apart by their label text.
                b.Click += new RoutedEventHandler(OnPurchaseBtn_Click);
                b.VerticalAlignment = VerticalAlignment.Top;
                b.HorizontalAlignment = HorizontalAlignment.Center;
                b.Foreground = new SolidColorBrush(Colors.Black);
                b.BorderBrush = new SolidColorBrush(Colors.Black);
                b.BorderThickness = new Thickness(2);
                b.FontFamily = new FontFamily("Segoe WP Semibold");
                b.FontSize = (double)System.Windows.Application.Current.Resources["FontSizeMediumLarge"]; 

                //add a button into upsell page dynamically
                PurchaseOptions.Children.Add(b);

                if (option.Name != null)
                {
                    _buttonArray.Add(option.Name, option.Id);
                    _priceList.Add(option.Name, option.Price);
                    _billingSourceTypeList.Add(option.Name, option.BillingSourceType);
                    _productList.Add(option.Name, option.SocCode);
                    if (option.BillingSourceType == "WINDOWS_MARKET")
                    {
                        _isMarketPlaceBilling = true;
                    }
                }

                if (option.Name != null && option.Name.ToLower().Contains("*"))
                {
                    freePrice = option.Price;
                }

            }

            // Free option line placed after the buttons; tapping it leaves the page instead of
            // purchasing.
            TextBlock tbFree = new TextBlock();
            tbFree.Height = 50;
            tbFree.Width = 425d;
            tbFree.Text = StringResource.GetString("IDS_FREE_FREATURE");
            tbFree.TextAlignment = TextAlignment.Center;
            tbFree.FontFamily = new FontFamily("Segoe WP Semibold");
            tbFree.FontSize = (double)System.Windows.Application.Current.Resources["FontSizeMediumLarge"]; 
            tbFree.Foreground = System.Windows.Application.Current.Resources["locListOneLineFontBrush"] as SolidColorBrush;
            tbFree.Margin = new Thickness(0, 5, 0, 0);
            tbFree.VerticalAlignment = VerticalAlignment.Top;
            tbFree.HorizontalAlignment = HorizontalAlignment.Center;
            tbFree.Tap += new EventHandler<System.Windows.Input.GestureEventArgs>(freeOption_Tap);

            PurchaseOptions.Children.Add(tbFree);
            TextBlock freeTextBlock = new TextBlock();
            // Adds the price note only when an asterisk-marked option supplied a non-empty price.
            // The text is the localized template with that price inserted at its placeholder.
            if (freePrice != null && freePrice.Length > 0)
            {
                freeTextBlock.Text = string.Format(StringResource.GetString("IDS_MESSAGE_LOGIN_PURCHASE_FREE_INFO"), freePrice);
                freeTextBlock.Foreground = System.Windows.Application.Current.Resources["locListOneLineFontBrush"] as SolidColorBrush;
                freeTextBlock.FontFamily = System.Windows.Application.Current.Resources["PhoneFontFamilySemiBold"] as FontFamily;
                freeTextBlock.VerticalAlignment = VerticalAlignment.Top;
                freeTextBlock.HorizontalAlignment = HorizontalAlignment.Center;
                freeTextBlock.TextAlignment = TextAlignment.Center;
                freeTextBlock.TextWrapping = TextWrapping.Wrap;
                freeTextBlock.Margin = new Thickness(15, -10, 0, 0);
                freeTextBlock.FontSize = 18.667;
                freeTextBlock.Width = 425d;
                PurchaseOptions.Children.Add(freeTextBlock);
            }
        }

        void freeOption_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // Analytics is sent only when the option list included marketplace billing; the page
            // goes back either way.
            if (_isMarketPlaceBilling)
            {
                Kontagent.CustomEvent("MarketplaceBilling_Purchase_Free_Clicked", "MarketplaceBilling", 1);
            }

            this.NavigationService.GoBack();
        }

        /// <summary>
        /// Create a template of pivot control for upsell page
        /// </summary>
        private void CreatePivotItem()
        {
            this.PivotControl.HeaderTemplate = Resources["locPivotHeader"] as DataTemplate;

            // Builds all eight feature items up front; which ones appear, and in what order,
            // depends on the application flavor flags below.
            UpsellPivotItem trafficCam = new UpsellPivotItem();
            trafficCam.Header = StringResource.GetString("IDS_PURCHASE_TRAFFIC_CAMERAS");
            trafficCam.PivotTitle = StringResource.GetString("IDS_PURCHASE_TRAFFIC_CAMERAS");
            trafficCam.FeatureImageSource = CdnResourceManager.GetImage("CameraFeature.png");
            trafficCam.DescripText = StringResource.GetString("IDS_MESSAGE_LOGIN_PURCHASE_TRAFFIC_CAMERA_DISCRIPTION");

            UpsellPivotItem traffic = new UpsellPivotItem();
            traffic.Header = StringResource.GetString("IDS_PURCHASE_REAL_TIME_TRAFFIC");
            traffic.PivotTitle = StringResource.GetString("IDS_PURCHASE_REAL_TIME_TRAFFIC");
            traffic.FeatureImageSource = CdnResourceManager.GetImage("TrafficFeature.png");
            traffic.DescripText = StringResource.GetString("IDS_MESSAGE_LOGIN_PURCHASE_TRAFFIC_ALERTS_DISCRIPTION");

            UpsellPivotItem navigation = new UpsellPivotItem();
            navigation.Header = StringResource.GetString("IDS_NAVIGATION");
            navigation.PivotTitle = StringResource.GetString("IDS_NAVIGATION");
            navigation.FeatureImageSource = CdnResourceManager.GetImage("NavFeature.png");
            navigation.DescripText = StringResource.GetString("IDS_MESSAGE_LOGIN_PURCHASE_NAVIGATOR_DISCRIPTION");

            UpsellPivotItem DSR = new UpsellPivotItem();
            DSR.Header = StringResource.GetString("IDS_PURCHASE_COMMAND_AND_CONTROL");
            DSR.PivotTitle = StringResource.GetString("IDS_PURCHASE_COMMAND_AND_CONTROL");
            DSR.FeatureImageSource = CdnResourceManager.GetImage("DSRFeature.png");
            DSR.DescripText = StringResource.GetString("IDS_MESSAGE_LOGIN_PURCHASE_VOICE_COMMAND_DISCRIPTION");

            UpsellPivotItem speedLimit = new UpsellPivotItem();
            speedLimit.Header = StringResource.GetString("IDS_PURCHASE_SPEED_LIMITS");
            speedLimit.PivotTitle = StringResource.GetString("IDS_PURCHASE_SPEED_LIMITS");
            speedLimit.FeatureImageSource = CdnResourceManager.GetImage("SpeedLimitFeature.png");
            speedLimit.DescripText = StringResource.GetString("IDS_MESSAGE_LOGIN_PURCHASE_SPEED_LIMITS_DISCRIPTION");

            UpsellPivotItem laneAssist = new UpsellPivotItem();
            laneAssist.Header = StringResource.GetString("IDS_PURCHASE_LANE_ASSIST");
            laneAssist.PivotTitle = StringResource.GetString("IDS_PURCHASE_LANE_ASSIST");
            laneAssist.FeatureImageSource = CdnResourceManager.GetImage("LaneAssistFeature.png");
            laneAssist.DescripText = StringResource.GetString("IDS_MESSAGE_LOGIN_PURCHASE_LANE_ASSIST_DISCRIPTION");

            UpsellPivotItem speedTrap = new UpsellPivotItem();
            speedTrap.Header = StringResource.GetString("IDS_PURCHASE_SPEED_TRAPS");
            speedTrap.PivotTitle = StringResource.GetString("IDS_PURCHASE_SPEED_TRAPS");
            speedTrap.FeatureImageSource = CdnResourceManager.GetImage("SpeedTrapsFeature.png");
            speedTrap.DescripText = StringResource.GetString("IDS_MESSAGE_LOGIN_PURCHASE_SPEED_TRAPS_DISCRIPTION");

            UpsellPivotItem hybridMap = new UpsellPivotItem();
            hybridMap.Header = StringResource.GetString("IDS_HYBRID_MAP");
            hybridMap.PivotTitle = StringResource.GetString("IDS_HYBRID_MAP");
            hybridMap.FeatureImageSource = CdnResourceManager.GetImage("HybridMapFeature.png");
            hybridMap.DescripText = StringResource.GetString("IDS_HYBRID_MAP_DESCRIPTION");

            // Cleared first so that a repeated call replaces the items rather than appending to
            // them.
            this.PivotControl.Items.Clear();
            // ATTNav and YND share one list and Scout has its own; any other flavor gets the full
            // list. DSR is added only when the user's language is EN_US and is never in the Scout
            // list, so the default list has eight items in EN_US and seven otherwise.
            if (AlroviaApplication.Current.IsATTNav || AlroviaApplication.Current.IsYND)
            {
                this.PivotControl.Items.Add(navigation);
                if (User.Current.Preferences.Language == Alrovia.Service.User.Language.EN_US)
                {
                    this.PivotControl.Items.Add(DSR);
                }
                this.PivotControl.Items.Add(trafficCam);
                this.PivotControl.Items.Add(traffic);
                this.PivotControl.Items.Add(hybridMap);
            }
            else if (AlroviaApplication.Current.IsScout)
            {
                this.PivotControl.Items.Add(navigation);
                this.PivotControl.Items.Add(trafficCam);
                this.PivotControl.Items.Add(speedLimit);
                this.PivotControl.Items.Add(speedTrap);
                this.PivotControl.Items.Add(laneAssist);
                this.PivotControl.Items.Add(hybridMap);
            }
            else
            {
                this.PivotControl.Items.Add(navigation);
                if (User.Current.Preferences.Language == Alrovia.Service.User.Language.EN_US)
                {
                    this.PivotControl.Items.Add(DSR);
                }
                this.PivotControl.Items.Add(trafficCam);
                this.PivotControl.Items.Add(speedLimit);
                this.PivotControl.Items.Add(traffic);
                this.PivotControl.Items.Add(speedTrap);
                this.PivotControl.Items.Add(laneAssist);
                this.PivotControl.Items.Add(hybridMap);
            }


            // Moves the item whose PivotTitle matches the recorded feature type to index 0 so the
            // pivot opens on it, and the rest keep their order. For example, in the Scout list a
            // match on the hybrid map title at index 5 gives hybrid map, navigation, camera, speed
            // limit, speed trap, lane assist. With no match the order is unchanged.
            for (int i = 0; i < this.PivotControl.Items.Count; i++)
            {
                if (_selectedItem.CompareTo((this.PivotControl.Items[i] as UpsellPivotItem).PivotTitle) == 0)
                {
                    UpsellPivotItem selectedItem = this.PivotControl.Items[i] as UpsellPivotItem;
                    this.PivotControl.Items.RemoveAt(i);
                    this.PivotControl.Items.Insert(0, selectedItem);
                    break;
                }
            }
        }

        void OnPurchaseBtn_Click(object sender, RoutedEventArgs e)
        {
            // The label set in CreateUpsellPage is the lookup key; a label not found in
            // _buttonArray makes the tap do nothing.
            Button btn = e.OriginalSource as Button;
            TextBlock tbl = (TextBlock)btn.Content;
            string btnName = tbl.Text;

            if (_buttonArray.ContainsKey(btnName))
            {
                string val = _buttonArray[btnName];

                // Passes the option's Id, billing source type and product code to the view model
                // before navigating to the confirm page.
                _viewModel.SetPurchaseOptionParam(val, _billingSourceTypeList[btnName], _productList[btnName]);

                string BtnItemType = string.Empty;
                // Case-insensitive substring test on the label: any name containing free or gratis
                // is recorded as Free, and everything else as NonFree.
                if (btnName.ToLower().Contains("free") || btnName.ToLower().Contains("gratis"))
                {
                    BtnItemType = "Free";
                }
                else
                {
                    BtnItemType = "NonFree";
                }
                PurchaseSession.Current.SelectItem = BtnItemType;
                PurchaseSession.Current.SelectPrice = _priceList[btnName];

                // The first matching branch wins, so at most one event is sent, and an Id matching
                // none of these constants navigates without an event. For example, an Id
                // containing tnsc_tmo_3pg_1Y sends Annual_upgrade.
                if (val.Contains(_offerScoutSprint1Y) || val.Contains(_offerScoutTMO1Y))
                {
                    Kontagent.CustomEvent("Annual_upgrade", "Upgrade", 1);
                }
                else if (val.Contains(_offerATTSubs) ||
                        val.Contains(_offerScoutSprintPrem) ||
                        val.Contains(_offerScoutTMOPrem) ||
                        val.Contains(_offerYNDSubs))
                {
                    Kontagent.CustomEvent("Monthly_upgrade", "Upgrade", 1);
                }
                else if (val.Contains(_offerATTPPD) || val.Contains(_offerYNDPPD))
                {
                    Kontagent.CustomEvent("Daily_upgrade", "Upgrade", 1);
                }
                else if (val.Contains(_offerScoutMarket1Y))
                {
                    Kontagent.CustomEvent("MarketplaceBilling_Purchase_Annual_Clicked", "MarketplaceBilling", 1);
                }
                else if (val.Contains(_offerScoutMarket30))
                {
                    Kontagent.CustomEvent("MarketplaceBilling_Purchase_Monthly_Clicked", "MarketplaceBilling", 1);
                }
                else if (val.Contains(_offerScoutPromo30))
                {
                    Kontagent.CustomEvent("MarketplaceBilling_Purchase_30DaysPromo_Clicked", "MarketplaceBilling", 1);
                }

                NavigationService.Navigate(new Uri(PageUri.PurchaseConfirmPage, UriKind.Relative));
            }
        }
    }
}
