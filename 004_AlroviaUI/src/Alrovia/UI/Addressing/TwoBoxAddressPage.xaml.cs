/*
 * Builds an address-entry form at runtime from a template that the view model loads, then turns
 * what the user types into a geocoded address and hands it on. OnLoadContent adds two title rows
 * and awaits the template. OnServiceSucceed renders one grid row per template line and records
 * every generated text box in _fieldMap, together with its template field and row. While the user
 * types, the same map drives the suggestion panel. Submit reads the map, checks the input, and
 * either reuses a validated address or geocodes. One result goes straight to route planning or the
 * detail page; any other count goes to a selection page through AddressSelectMediator. The submit
 * button's IsEnabled flag acts as the busy guard throughout.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using System.Windows.Shapes;
using System.Windows.Threading;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Alrovia.Foundation.Primitives;
using Alrovia.Service;
using Alrovia.Service.Addressing;
using Alrovia.Service.Logging;
using Alrovia.UI.Application;
using Alrovia.UI.Controls;
using Alrovia.UI.Navigation;
using UIHelper = Alrovia.UI.UIHelper;

namespace Alrovia.UI.Addressing
{
    public partial class TwoBoxAddressPage : AlroviaPhonePage
    {
        #region Fields

        /// <summary>
        /// Also set as the DataContext. It holds the loaded template, the current suggestion list,
        /// the validated address and the one-box-search flag that decides where results go.
        /// </summary>
        private TwoBoxAddressViewModel _viewModel;
        /// <summary>
        /// Single app bar button whose IsEnabled doubles as a re-entry guard. Submit disables it.
        /// EnableSubmitButton re-enables it after a geocoding result, the geocoding error popup's
        /// dismissal re-enables it, and so do OnMessagePopupHiddenCompleted and OnLoadContent.
        /// </summary>
        private readonly ApplicationBarIconButton _btnSubmit = new ApplicationBarIconButton( new Uri( "/Assets/Images/appbarIcons/submit.png", UriKind.Relative ) )
        {
            Text = StringResource.GetString( "IDS_SUBMIT" )
        };
        /// <summary>
        /// Extra upward shift, in pixels, added to LayoutRoot's top margin in ShowSuggestedList so
        /// the focused box ends up above the suggestion panel.
        /// </summary>
        private const double _offSetForStreet = -100;
        /// <summary>
        /// Maps each generated text box to its LineInfo: template field, grid row and default
        /// value. It is filled only when the fields are rendered. Submit builds its input list in
        /// this dictionary's enumeration order, and OnMessagePopupHiddenCompleted focuses its first
        /// key.
        /// </summary>
        private IDictionary<PhoneTextBox, LineInfo> _fieldMap;
        /// <summary>
        /// A field counts as the city/state field only when its upper-cased name contains both this
        /// keyword and KeyWordState.
        /// </summary>
        private const string KeyWordCity = "CITY";
        private const string KeyWordState = "STATE";
        /// <summary>
        /// Set after the first field render so that later template results do not add a second set
        /// of text boxes to LayoutRoot.
        /// </summary>
        private bool _isRender;

        #endregion // Fields

        #region Constructors

        public TwoBoxAddressPage()
        {
            // The page must be initialized first so that LayoutRoot, the panels and ApplicationBar
            // exist before the constructor touches them.
            this.InitializeComponent();
            _viewModel = new TwoBoxAddressViewModel();
            DataContext = _viewModel;
            _btnSubmit.Click += OnSubmitButton_Click;
            ApplicationBar.Buttons.Add( _btnSubmit );
            ApplicationBar.IsVisible = true;
            _fieldMap = new Dictionary<PhoneTextBox, LineInfo>();
        }

        #endregion // Constructors

        #region Methods
        /// <summary>
        /// Appends one row per template line on every call. It creates the text boxes only on the
        /// first call, then always reloads the defaults into the boxes now in _fieldMap.
        /// </summary>
        private void RenderPage( Alrovia.Service.Addressing.ACE40RegionTemplate acTemplate )
        {
            int count = acTemplate.Fileds.Count;

            // These rows follow the two title rows added by OnLoadContent, so template line i ends
            // up in grid row 2 + i.
            SeparateToRows( count );
            // to improve the performance, only render fields 1 time.
            if ( _viewModel.AcTemplate != null && !_isRender )
            {
                // The guard tests the view model's AcTemplate, not the acTemplate argument,
                // although the argument's field list is what gets rendered.
                ReaderFields( acTemplate.Fileds );

                this._isRender = true;
            }

            //enforce to set the textbox default values and clear validataed address.
            _viewModel.LoadDefaultAddress( this._fieldMap );
        }
        /// <summary>
        /// Appends auto-height rows, so each row sizes to the text boxes placed in it. Existing
        /// rows are kept, so the calls accumulate.
        /// </summary>
        private void SeparateToRows( int rows )
        {
            for ( int i = 0; i < rows; ++i )
            {
                var row = new RowDefinition();
                row.Height = GridLength.Auto;
                LayoutRoot.RowDefinitions.Add( row );
            }
        }
        /// <summary>
        /// Both bindings name the view model as their source explicitly. Rows 0 and 1 stay reserved
        /// for these titles, which is why field rows start at 2.
        /// </summary>
        private void RenderTitles()
        {

            var firstTitle = new TextBlock();
            firstTitle.Style = System.Windows.Application.Current.Resources[ "locSecondLevelPageTitleStyle" ] as Style;
            Binding firstTitleBinding = new Binding() { Source = _viewModel };
            firstTitleBinding.Path = new PropertyPath( "FirstTitle" );
            firstTitle.SetBinding( TextBlock.TextProperty, firstTitleBinding );
            LayoutRoot.Children.Add( firstTitle );
            Grid.SetRow( firstTitle, 0 );



            var secondTitle = new TextBlock();
            secondTitle.Style = System.Windows.Application.Current.Resources[ "locSecondLevelPageHeaderStyle" ] as Style;
            Binding secondTitleBinding = new Binding() { Source = _viewModel };
            secondTitleBinding.Path = new PropertyPath( "SecondTitle" );
            secondTitle.SetBinding( TextBlock.TextProperty, secondTitleBinding );
            LayoutRoot.Children.Add( secondTitle );
            Grid.SetRow( secondTitle, 1 );
        }

        /// <summary>
        /// Turns each template line into one grid row. A line with several fields gets a nested
        /// grid; a line with one field gets a single box; a line with no fields leaves its row
        /// empty. Example: lines with 1, 2 and 0 fields give one box in row 2, two side-by-side
        /// boxes in row 3, and nothing in row 4.
        /// </summary>
        private void ReaderFields( List<ACE40TemplateFields> fieldList )
        {
            if ( null == fieldList )
            {
                return;
            }
            int count = fieldList.Count;
            for ( int index = 0; index < count; ++index )
            {
                //The line start at line 2.
                ACE40TemplateFields oneLine = fieldList[ index ];
                if ( oneLine.Fields.Count > 1 )
                {
                    RenderMultiField( oneLine.Fields, 2 + index );
                }
                else if ( 1 == oneLine.Fields.Count )
                {
                    ReaderOneField( oneLine.Fields[ 0 ], 2 + index );
                }

            }

        }
        /// <summary>
        /// A single field takes the full row width. Its map entry records the row, which
        /// ShowSuggestedList later uses to work out how far to scroll.
        /// </summary>
        private void ReaderOneField( ACE40TemplateField field, int row )
        {
            PhoneTextBox fieldControl = CreateFied( field, new Thickness( 24, 0, 0, 0 ), new Thickness( 12, 0, 12, 10 ) );
            LayoutRoot.Children.Add( fieldControl );
            //add a relationship for PhoneTextBox and a row;
            Grid.SetRow( fieldControl, row );
            _fieldMap[ fieldControl ] = new LineInfo
            {
                Filed = field,
                Line = row,
                DefaultValue = string.Empty,
            };
        }
        /// <summary>
        /// Lays several fields side by side in a nested grid with equal star columns. Three fields
        /// each get a third of the row. The first box keeps the 12-pixel left margin; later boxes
        /// use a -12 left margin to close the gap to the box before them.
        /// </summary>
        private void RenderMultiField( List<ACE40TemplateField> list, int row )
        {

            int fieldCount = list.Count;
            Grid subRootcontrol = new Grid();

            for ( int index = 0; index < fieldCount; ++index )
            {
                ColumnDefinition columnDef = new ColumnDefinition();
                columnDef.Width = new GridLength( 1, GridUnitType.Star );
                subRootcontrol.ColumnDefinitions.Add( columnDef );
            }
            for ( int index = 0; index < fieldCount; ++index )
            {
                ACE40TemplateField field = list[ index ];
                PhoneTextBox fieldControl = null;
                if ( index > 0 )
                {
                    fieldControl = CreateFied( field, new Thickness( 0, 0, 0, 0 ), new Thickness( -12, 0, 12, 10 ) );
                }
                else
                {
                    fieldControl = CreateFied( field, new Thickness( 24, 0, 0, 0 ), new Thickness( 12, 0, 12, 10 ) );
                }
                subRootcontrol.Children.Add( fieldControl );
                Grid.SetColumn( fieldControl, index );

                //add a relationship for PhoneTextBox and a row;
                _fieldMap[ fieldControl ] = new LineInfo
                {
                    Filed = field,
                    Line = row,
                    DefaultValue = string.Empty,
                } ;
            }
            // The nested grid, not the individual boxes, is placed in LayoutRoot's row.
            LayoutRoot.Children.Add( subRootcontrol );
            Grid.SetRow( subRootcontrol, row );
        }
        /// <summary>
        /// Creates one styled text box for a template field. The hint is applied only when the
        /// field has hint text. MaxLength is set only for a positive MaxLen, so -1 or 0 leave the
        /// control's default.
        /// </summary>
        private PhoneTextBox CreateFied( ACE40TemplateField field, Thickness nameMargin, Thickness fieldMargin )
        {
            PhoneTextBox fieldControl = new PhoneTextBox();
            fieldControl.Margin = fieldMargin;
            fieldControl.Background = System.Windows.Application.Current.Resources[ "locSecondaryBackGroundBrush" ] as Brush;
            fieldControl.Style = this.Resources[ "AddressPhoneTextBoxStyle" ] as Style;
            if ( field.Hint.Length > 0 )
            {
                fieldControl.HintStyle = System.Windows.Application.Current.Resources[ "PhoneTextBoxHintStyle" ] as Style;
                fieldControl.Hint = field.Hint;
            }
            if ( field.MaxLen != -1 && field.MaxLen > 0 )
            {
                fieldControl.MaxLength = field.MaxLen;
            }

            // Every field box shares these handlers. Typing refreshes suggestions, Enter submits,
            // gaining focus opens the suggestion panel, and losing focus closes it.
            fieldControl.TextChanged += OnStopField_TextChanged;
            fieldControl.KeyDown += OnStopFieldKeyDown;
            fieldControl.GotFocus += OnStopField_GotFocus;
            fieldControl.LostFocus += OnStopField_LostFocus;
            return fieldControl;
        }


        /// <summary>
        /// Undoes ShowSuggestedList: hides both panels and clamps a negative LayoutRoot top margin
        /// back to 0. A zero or positive margin is left unchanged.
        /// </summary>
        private void ResetRootLayout()
        {
            //hide suggestion list
            if ( ContextMenuPanelGrid.Visibility == System.Windows.Visibility.Visible )
            {
                ContextMenuPanelGrid.Visibility = System.Windows.Visibility.Collapsed;
            }
            if ( ContentPanel.Visibility == System.Windows.Visibility.Visible )
            {
                ContentPanel.Visibility = System.Windows.Visibility.Collapsed;
            }

            //reset layoutRoot;
            Thickness layoutRootMargin = this.LayoutRoot.Margin;
            if ( layoutRootMargin.Top < 0 )
            {
                layoutRootMargin.Top = 0;
                this.LayoutRoot.Margin = layoutRootMargin;
            }
        }
        private void OnStopField_LostFocus( object sender, RoutedEventArgs e )
        {
            ResetRootLayout();
        }

        private void OnStopField_GotFocus( object sender, RoutedEventArgs e )
        {
            ShowSuggestedList( sender as PhoneTextBox );
        }

        private void OnStopFieldKeyDown( object sender, KeyEventArgs e )
        {
            if ( e.Key == Key.Enter )
            {
                Submit();
            }
        }

        private void OnStopField_TextChanged( object sender, TextChangedEventArgs e )
        {
            if ( sender is PhoneTextBox )
            {
                UpdateSeggestionList( sender as PhoneTextBox );
            }
        }

        /// <summary>
        /// Only boxes present in _fieldMap take part. The view model receives the box's template
        /// field and the box itself and rebuilds SuggestionList, which ShowSuggestedList then
        /// reads.
        /// </summary>
        private void UpdateSeggestionList( PhoneTextBox textBox )
        {
            LineInfo targetLine = null;
            if ( this._fieldMap.TryGetValue( textBox, out targetLine ) )
            {
                _viewModel.UpdateSeggestionList( targetLine.Filed, textBox );
            }
        }

        private void OnSubmitButton_Click( Object sender, EventArgs e )
        {
            Submit();
        }

        /// <summary>
        /// After user select a task address, auto go navigation page.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnAddressSelectComplete( Object sender, EventArgs e )
        {
            // Runs when the selection page reports a choice; OnServiceSucceed subscribes it when
            // it creates the mediator. Two-box searches log the choice and start route planning;
            // one-box searches open the detail page. Both branches then drop the most recent
            // back-stack entry.
            if ( null != AddressSelectMediator.Current && null != AddressSelectMediator.Current.AddressSelected )
            {
                if ( !_viewModel.IsFromOneBoxSearch )
                {
                    var logData = new SearchResultLogInfo();
                    logData.Poi = AddressSelectMediator.Current.AddressSelected;
                    logData.Label = AddressSelectMediator.Current.AddressSelected.Address.FormatAddress( true );
                    MISLogService.ReportSelectOneAddress( MISLogType.TMID_821_SELECT_ONE_ADDRESS_RESULT, logData );
                    BeginRoutePlanning( AddressSelectMediator.Current.AddressSelected );
                    NavigationService.RemoveBackEntry();
                }
                else
                {
                    EnterAddressDetailPage( AddressSelectMediator.Current.AddressSelected );
                    NavigationService.RemoveBackEntry();
                }
            }
        }

        /// <summary>
        /// Validate address and submit it.
        /// </summary>
        private async void Submit()
        {
            // Both the Enter key and the app bar button call this method. A disabled button means
            // a submit is already in progress, so a second call does nothing.
            if ( null != _btnSubmit && _btnSubmit.IsEnabled )
            {
                _btnSubmit.IsEnabled = false;
                // Focusing the page takes focus away from the current text box, so its LostFocus
                // handler hides the suggestion panel and resets the margin before validation.
                this.Focus();
                IList<FieldInfo> infoList = new List<FieldInfo>();
                foreach ( KeyValuePair<PhoneTextBox, LineInfo> data in _fieldMap )
                {
                    infoList.Add( new FieldInfo
                    {
                        Field = data.Value.Filed,
                        UserInputText = data.Key.Text,
                    } );
                }

                // An empty string means the input passed. On error the method returns with the
                // button still disabled. OnMessagePopupHiddenCompleted re-enables it when a popup
                // without the save-changes ID is hidden.
                var bError = CheckInputError( infoList );
                if ( !string.IsNullOrEmpty( bError ) )
                {
                    ShowMessagePopup( bError );
                    return;
                }
                // If the fields still match an address recorded from a suggestion and that address
                // has a known location, a one-item successful GeocodingResult is built from it.
                // That result then follows the same path as a real geocoding reply. Otherwise the
                // stale address is discarded and a fresh geocode follows.
                if ( this._viewModel.ValidatedAddress != null )
                {
                    if ( !this._viewModel.IsCurrentChange( _fieldMap ) && this._viewModel.ValidatedAddress.CurrentAddress != null && !this._viewModel.ValidatedAddress.CurrentAddress.Location.IsUnknown )
                    {
                        var tmpResult = new GeocodingResult();
                        tmpResult.IsSuccessful = true;
                        tmpResult.Result = new List<Address>();
                        tmpResult.Result.Add( this._viewModel.ValidatedAddress.CurrentAddress );
                        this.AsyncOperationCompleted( tmpResult );
                        return;
                    }
                    else
                    {
                        this._viewModel.ValidatedAddress = null;
                    }
                }
                // The cancel flag is cleared before the loading popup opens. The popup is hidden
                // before the result is handed on, so popups from the result handlers do not
                // overlap it.
                IsAsyncOperationCanceled = false;
                ShowLoadingPopup( StringResource.GetString( "IDS_VERIFY_ADDRESS" ), true );
                var result = await this._viewModel.HandleGeoCodingAsync( infoList );
                HideLoadingPopup();
                this.AsyncOperationCompleted( result );
            }
        }

        /// <summary>
        /// first to check added address is valid, second to display reason for not valid.
        /// </summary>
        /// <param name="infoList"></param>
        /// <returns></returns>
        private string CheckInputError( IList<FieldInfo> infoList )
        {
            string strErr = "";
            if ( IsInvalidInputOnline( infoList ) )
            {
                strErr = StringResource.GetString( "IDS_MESSAGE_AC_INPUT_ADDRESS" );
            }
            else if ( UIHelper.HybridMapAvailable() &&
                IsInvalidCityAndStateOffline( infoList ) )
            {
                strErr = StringResource.GetString( "IDS_MESSAGE_AC_INPUT_CITY_STATE" );
            }
            return strErr;
        }
        /// <summary>
        /// Offline geocoding must have the valid city and state.
        /// </summary>
        private bool IsInvalidCityAndStateOffline( IList<FieldInfo> infoList )
        {
            bool result = true;
            foreach ( FieldInfo item in infoList )
            {
                string upperName = item.Field.Name.ToUpper();
                if ( upperName.Contains( KeyWordCity ) && upperName.Contains( KeyWordState ) )
                {
                    if ( string.IsNullOrEmpty( item.UserInputText ) )
                    {
                        break;
                    }
                    result = false;
                    break;
                }
            }
            return result;
        }
        /// <summary>
        /// Online geocoding must have one valid field.
        /// </summary>
        private bool IsInvalidInputOnline( IList<FieldInfo> infoList )
        {
            bool result = true;
            foreach ( FieldInfo item in infoList )
            {
                if ( !string.IsNullOrEmpty( item.UserInputText ) )
                {
                    result = false;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Wraps each geocoded address in a POI with the "Geocoding" category, keeping the result
        /// order.
        /// </summary>
        private static List<POI> ConvertToPOI( GeocodingResult geoCodingResult )
        {
            var poiList = new List<POI>();
            foreach ( var address in geoCodingResult.Result )
            {
                poiList.Add( new POI() { Address = address, Category = "Geocoding" } );
            }
            return poiList;
        }

        /// <summary>
        /// Branches on the exact runtime type, so a subclass of either result type matches neither
        /// branch. Template results render the page. Geocoding results with exactly one address go
        /// straight on. Any other count, including zero, goes to the selection page, and the button
        /// is then re-enabled.
        /// </summary>
        public override void OnServiceSucceed( object sender, AsyncOperationResult e )
        {
            if ( typeof( AcTemplateResult ) == e.GetType() )
            {
                if ( null != this._viewModel.AcTemplate )
                {
                    RenderPage( this._viewModel.AcTemplate );
                }
            }
            else if ( typeof( GeocodingResult ) == e.GetType() )
            {
                GeocodingResult geoCodingResult = e as GeocodingResult;

                // No mediator means this page started the flow itself. It creates a mediator and
                // subscribes OnAddressSelectComplete so the user's pick on the selection page
                // comes back here.
                if ( null == AddressSelectMediator.Current )
                {
                    if ( 1 == geoCodingResult.Result.Count )
                    {
                        var poi = new POI() { Address = geoCodingResult.Result[ 0 ], Category = "Geocoding" };
                        var logData = new SearchResultLogInfo();
                        logData.Poi = poi;
                        MISLogService.ReportDYMResults( MISLogType.TMID_822_DYM_ONE_ADDRESS_RESULT, logData );
                        if ( !_viewModel.IsFromOneBoxSearch )
                        {
                            BeginRoutePlanning( poi );
                        }
                        else
                        {
                            EnterAddressDetailPage( poi );
                        }
                    }
                    else
                    {
                        AddressSelectMediator.Current = new AddressSelectMediator();
                        AddressSelectMediator.Current.POISelectCompleted += OnAddressSelectComplete;
                        DispatchToPage( geoCodingResult );

                        var logData = new SearchResultLogInfo();
                        logData.Count = geoCodingResult.Result.Count.ToString();
                        MISLogService.ReportDYMResults( MISLogType.TMID_820_DYM_MUTI_ADDRESS_RESULT, logData );
                    }
                }
                else
                {
                    if ( 1 == geoCodingResult.Result.Count )
                    {
                        var poi = new POI() { Address = geoCodingResult.Result[ 0 ], Category = "Geocoding" };
                        var logData = new SearchResultLogInfo();
                        logData.Poi = poi;
                        MISLogService.ReportDYMResults( MISLogType.TMID_822_DYM_ONE_ADDRESS_RESULT, logData );
                        AddressSelectMediator.Current.AddressSelected = poi;
                        AddressSelectMediator.Current.NotifySelectCompleted();
                    }
                    else
                    {
                        DispatchToPage( geoCodingResult );

                        var logData = new SearchResultLogInfo();
                        logData.Count = geoCodingResult.Result.Count.ToString();
                        MISLogService.ReportDYMResults( MISLogType.TMID_820_DYM_MUTI_ADDRESS_RESULT, logData );
                    }
                }

                EnableSubmitButton();
            }
        }

        /// <summary>
        /// One box search always goes to Addr detail page.
        /// </summary>
        private void EnterAddressDetailPage( POI poi )
        {
            if ( null != poi )
            {
                AddrDetailSession.Current = new AddrDetailSession();
                AddrDetailSession.Current.DetailAddress = poi;
                AddrDetailSession.Current.FromType = AddrDetailPageType.Address;
                AddrDetailSession.Current.ShowAddrDetailPage();
            }
        }

        /// <summary>
        /// Two box search always goes to navigation page.
        /// </summary>
        private static void BeginRoutePlanning( POI poi )
        {
            if ( null != poi )
            {
                NavigationSession naviSession = new NavigationSession();
                naviSession.Destination = poi;
                naviSession.AddressSource = "5";
                naviSession.AddressType = "5";
                naviSession.AddressInput = "2";
                naviSession.StartRoutePlanning();
            }
        }

        /// <summary>
        /// Needs AddressSelectMediator.Current to be set; both callers ensure this. The title
        /// depends on the one-box flag. The page info is appended before Next so the selection page
        /// finds its items and title.
        /// </summary>
        private void DispatchToPage( GeocodingResult geoCodingResult )
        {
            var poiList = ConvertToPOI( geoCodingResult );
            AddressSelectMediator.Current.ItemsForSelection = poiList;

            PageInfo pageInfo = new PageInfo();
            pageInfo.Title = StringResource.GetString( "IDS_AC_DRIVE_UPCASE" );
            if ( _viewModel.IsFromOneBoxSearch )
            {
                pageInfo.Title = StringResource.GetString( "IDS_SEARCH" ).ToUpper();
            }
            pageInfo.PageUri = PageUri.SelectOneAddrPage;
            AddressSelectMediator.Current.AppendPage( pageInfo );
            AddressSelectMediator.Next();
        }

        /// <summary>
        /// Template errors replace the message for disconnect or timeout failures before showing
        /// it. Geocoding errors pick their text in order: a non-empty error message, then the known
        /// error IDs, then the generic validation text. Only the geocoding popup re-enables the
        /// button, through its DismissedAction.
        /// </summary>
        public override void OnServiceErrorOccurred( object sender, AsyncOperationResult e )
        {
            var strErr = StringResource.GetString( "IDS_ERROR_AC_VALIDATE_ADDRESS" );
            if ( typeof( AcTemplateResult ) == e.GetType() )
            {
                if ( e.Error is Alrovia.Foundation.Network.NetworkErrorDisconnected || e.Error is Alrovia.Foundation.Network.NetworkErrorTimeOut )
                {
                    e.Error.Message = StringResource.GetString( "IDS_MESSAGE_SERVICECONNECT_ERROR" );
                }
                strErr = e.Error.Message;
                this.ShowMessagePopup( strErr );
            }
            else if ( typeof( GeocodingResult ) == e.GetType() )
            {
                GeocodingResult geoCodingResult = e as GeocodingResult;
                if ( geoCodingResult.Error.Message != string.Empty )
                {
                    strErr = geoCodingResult.Error.Message;
                }
                else if ( geoCodingResult.Error.Id == "AutocompleteError_NetworkError" )
                {
                    strErr = StringResource.GetString( "IDS_MESSAGE_SERVICECONNECT_ERROR" );
                }
                else if ( geoCodingResult.Error.Id == "lowMatchingRateError" ) //low matching rate error
                {
                    strErr = StringResource.GetString( "IDS_EROR_LOWMATCHINGRATE" );
                }
                else
                {
                    strErr = StringResource.GetString( "IDS_ERROR_AC_VALIDATE_ADDRESS" );
                }

                this.ShowMessagePopup( strErr, null, new CustomMessagePopupParams
                {
                    IsLeftButtonEnabled = true,
                    LeftButtonContent = StringResource.GetString( "IDS_OK" ),
                    DismissedAction = ( actionObject, action ) => EnableSubmitButton(),
                } );
            }
        }

        /// <summary>
        /// Tapping a suggestion fills every mapped box from the suggested address. If the view
        /// model accepts the address for the tapped box's field, the address is recorded for
        /// Submit's reuse check and then used at once, as a single geocoding result would be.
        /// </summary>
        private void SuggestionList_Tap( object sender, System.Windows.Input.GestureEventArgs e )
        {
            ListBox selector = sender as ListBox;
            if ( null != selector.SelectedItem )
            {
                if ( selector.SelectedItem is SuggestionInfo )
                {
                    SuggestionInfo suggestionInfo = selector.SelectedItem as SuggestionInfo;
                    if ( null != suggestionInfo )
                    {
                        _viewModel.FillTextBoxWithAddress( _fieldMap, suggestionInfo.SuggestAddress );

                        if ( this._viewModel.IsValideSuggestionAddress( this._fieldMap[ suggestionInfo.TextBox ].Filed ) )
                        {
                            _viewModel.RecordCurrentAddress( _fieldMap, suggestionInfo.SuggestAddress );
                            HandleOneSuggestionAddress( suggestionInfo.SuggestAddress );
                        }
                    }
                }
                //need to reset it to clear selected state.
                selector.SelectedItem = null;
            }
        }
        /// <summary>
        /// Mirrors the single-result branches of OnServiceSucceed, but without the result logging.
        /// </summary>
        private void HandleOneSuggestionAddress( Address location )
        {
            if ( null == AddressSelectMediator.Current )
            {
                var poi = new POI()
                {
                    Address = location,
                    Category = "Geocoding"
                };

                if ( !_viewModel.IsFromOneBoxSearch )
                {
                    BeginRoutePlanning( poi );
                }
                else
                {
                    EnterAddressDetailPage( poi );
                }
            }
            else
            {
                var poi = new POI()
                {
                    Address = location,
                    Category = "Geocoding"
                };
                AddressSelectMediator.Current.AddressSelected = poi;
                AddressSelectMediator.Current.NotifySelectCompleted();
            }
        }
        /// <summary>
        /// Shows suggestions for a focused box. With none, the layout stays untouched. Otherwise
        /// LayoutRoot moves up so the box sits near the top, and the panel is placed just below it.
        /// </summary>
        private void ShowSuggestedList( PhoneTextBox textBox )
        {

            UpdateSeggestionList( textBox );
            if ( this._viewModel.SuggestionList.Count == 0 )
            {
                return;
            }
            LineInfo targetLine = null;
            int lineNumber = 0;
            if ( _fieldMap.TryGetValue( textBox, out targetLine ) )
            {
                lineNumber = targetLine.Line;
            }
            // fix margin
            var controlHeight = textBox.RenderSize.Height;
            // Example: a 72-pixel box in row 4 gives -(72 × 2) + (-100) = -244 as LayoutRoot's new
            // top margin.
            var gapHeight = controlHeight * ( lineNumber - 2 );
            gapHeight = -gapHeight;
            gapHeight += _offSetForStreet;

            var totalMargin = this.LayoutRoot.Margin;
            var totolHeight = 0.0;
            totalMargin.Top = gapHeight;
            this.LayoutRoot.Margin = totalMargin;
            // Forces a layout pass so that TransformToVisual below sees the box at its shifted
            // position.
            this.LayoutRoot.UpdateLayout();


            // Maps a point -gapHeight below the box's top (244 in the example) into page
            // coordinates, then adds the box height. If the shifted box top is at 60, the panel
            // top becomes 60 + 244 + 72 = 376.
            totolHeight = textBox.TransformToVisual( this ).Transform( new Point( 0, -gapHeight ) ).Y;
            totolHeight += textBox.RenderSize.Height;
            totalMargin = this.ContextMenuPanelGrid.Margin;
            totalMargin.Top = totolHeight;
            this.ContextMenuPanelGrid.Margin = totalMargin;
            ShowDialogAnimation.Begin();
            ContextMenuPanelGrid.Visibility = System.Windows.Visibility.Visible;
            ContentPanel.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// The steps run in a fixed order. The button is enabled, render data loaded, the two title
        /// rows added, and the template awaited while the tray shows a loading text. The result
        /// then goes to the base AsyncOperationCompleted for the service handlers.
        /// </summary>
        public override async void OnLoadContent( NavigationEventArgs e )
        {
            base.OnLoadContent( e );
            if ( !_btnSubmit.IsEnabled )
            {
                _btnSubmit.IsEnabled = true;
            }
            this._viewModel.LoadRenderData();
            SeparateToRows( 2 );
            RenderTitles();
            this.UpdateSystemTrayIndicator( StringResource.GetString( "IDS_LOADING" ) );
            AcTemplateResult acTemplateResult = await this._viewModel.LoadACTemplateAsync();
            this.UpdateSystemTrayIndicator( "" );
            this.AsyncOperationCompleted( acTemplateResult );
        }

        /// <summary>
        /// The query string is parsed before the base handler runs, so the one-box flag is already
        /// set for anything that runs during base navigation.
        /// </summary>
        protected override void OnNavigatedTo( NavigationEventArgs e )
        {
            ParsePageParameters();
            base.OnNavigatedTo( e );
        }
        /// <summary>
        /// Only the presence of the "from" key matters; its value is ignored, and nothing here sets
        /// the flag back to false.
        /// </summary>
        private void ParsePageParameters()
        {
            string isFromOneboxQueryStringValue = string.Empty;
            if ( this.NavigationContext.QueryString.TryGetValue( "from", out isFromOneboxQueryStringValue ) )
            {
                _viewModel.IsFromOneBoxSearch = true;
            }
        }
        /// <summary>
        /// When a Scout build reached this page from Settings and the input changed, back is
        /// cancelled and a save-changes prompt is queued; it is not queued again while another
        /// popup is open. Otherwise the base handler runs, a back event is logged for the home and
        /// work titles, and, unless cancelled, the mediator steps back.
        /// </summary>
        protected override void OnBackKeyPress( CancelEventArgs e )
        {
            if ( AddressSelectMediator.Current != null &&
                AddressSelectMediator.Current.CurrentPageInfo != null &&
                AlroviaApplication.Current.IsScout &&
                AddressSelectMediator.Current.CurrentPageInfo.FromType == FromPageType.Settings &&
                this._viewModel.CheckUserInputChanged( this._fieldMap ) )
            {
                if ( !HasActivePopup() )
                {
                    Deployment.Current.
                        Dispatcher.BeginInvoke( () => this.ShowMessagePopup(
                            StringResource.GetString( "IDS_MESSAGE_SETTING_CONFIRM_SAVE_CHANGES" ), null,
                            new CustomMessagePopupParams
                            {
                                ID = ( int )CustomMessageBoxId.SaveChangesMsgBoxId,
                                LeftButtonContent = StringResource.GetString( "IDS_OK" ),
                                IsLeftButtonEnabled = true,
                                RightButtonContent = StringResource.GetString( "IDS_CANCEL" ),
                                IsRightButtonEnabled = true,
                            } ) );
                }
                e.Cancel = true;
                return;
            }
            base.OnBackKeyPress( e );
            if ( null != AddressSelectMediator.Current && null != AddressSelectMediator.Current.CurrentPageInfo )
            {
                string pageTitle = AddressSelectMediator.Current.CurrentPageInfo.SecondTitle;
                if ( pageTitle == StringResource.GetString( "IDS_HOME_ADDRESS" ) )
                {
                    KontagentLib.Kontagent.CustomEvent( "Back_Clicked", "SetupHome", 1 );
                }
                else if ( pageTitle == StringResource.GetString( "IDS_WORK_ADDRESS" ) )
                {
                    KontagentLib.Kontagent.CustomEvent( "Back_Clicked", "SetupWork", 1 );
                }
            }
            // The base handler may itself cancel the navigation, so the mediator steps back only
            // when back really proceeds.
            if ( !e.Cancel )
            {
                AddressSelectMediator.Last();
            }
        }

        /// <summary>
        /// For the save-changes prompt, OK submits the changes and Cancel goes back if the back
        /// stack allows it. For any other popup, such as an input error, the button is re-enabled
        /// and the first mapped box gets focus.
        /// </summary>
        public override void OnMessagePopupHiddenCompleted( object sender, DismissedEventArgs e )
        {
            var customMessageBox = sender as CustomMessageBoxEx;
            if ( customMessageBox == null )
                return;
            if ( ( int )CustomMessageBoxId.SaveChangesMsgBoxId == customMessageBox.ID )
            {
                if ( e.Result == CustomMessageBoxResult.LeftButton )
                {
                    Submit();
                }
                else if ( CustomMessageBoxResult.RightButton == e.Result && this.NavigationService.CanGoBack )
                {
                    NavigationService.GoBack();
                }
            }
            else
            {
                if ( !this._btnSubmit.IsEnabled )
                {
                    this._btnSubmit.IsEnabled = true;
                }
                if ( null != this._fieldMap && this._fieldMap.Count > 0 )
                {
                    this._fieldMap.First().Key.Focus();
                }
            }
        }
        /// <summary>
        /// Defaults to enabling. It also serves as the dismissal action of the geocoding error
        /// popup and as the final step after a successful geocoding result.
        /// </summary>
        public void EnableSubmitButton( bool isEnable = true )
        {
            if ( null != _btnSubmit )
            {
                _btnSubmit.IsEnabled = isEnable;
            }
        }
        #endregion // Methods
    }
}
