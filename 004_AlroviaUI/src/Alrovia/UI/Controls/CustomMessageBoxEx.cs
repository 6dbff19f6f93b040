/*
 * Extends CustomMessageBox so that the first dismissal after a frame navigation starts is
 * cancelled, and tracks whether the box is on screen. The constructor hooks the root frame's
 * Navigating event and the box's own Dismissing and Dismissed events. Navigating sets a flag, and
 * the next Dismissing cancels itself if the flag is set and then clears it. Dismissed clears
 * IsShowing, which Show sets. Alongside sit integer popup IDs and a parameter bag describing a
 * popup's title, buttons and dismissal callback.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;

namespace Alrovia.UI.Controls
{
    /// <summary>
    /// Distinct values from 1 through 29, for the ID properties of CustomMessagePopupParams and
    /// CustomMessageBoxEx.
    /// </summary>
    public class CustomMessagePopupID
    {
        public const int LOCATION_ALLOW_TO_USE_ID = 1;

        public const int LOCATION_SERVICE_ONOFF_ID = 2;

        public const int GENERAL_ERROR_MESSAGE_ID = 3;

        public const int AIRPORT_ERROR_MESSAGE_ID = 4;

        public const int FEEDBACK_CONFIRM_MESSAGE_ID = 5;

        public const int FEEDBACK_SUBMITCONFIRM_ID = 6;

        public const int OPTIONAL_UPGRADE_MESSAGE_ID = 7;

        public const int FORCE_UPGRADE_MESSAGE_ID = 8;
        
        public const int FAVORREC_CONFIRM_DELETE_ID = 9;

        public const int PUSH_NOTIFICATION_CONFIRM_ID = 10;

        public const int COMMUTE_FIRST_TIME_POPUP_ID = 11;

        public const int CHANGE_LANGUAGE_SUCCESSFUL_ID = 12;

        public const int TRAFFIC_ALERT_MESSAGE_ID = 13;

        public const int CREATE_AN_ACCOUNT_ID = 14;

        public const int LOGIN_WITH_EMAIL_ID = 15;

        public const int EXIT_NAVIGATION_ID = 16;

        public const int SAVE_USERINFO_ID = 17;

        public const int DELETE_HYBRID_MAP_ID = 18;

        public const int REPLACE_HYBRID_MAP_ID = 19;

        public const int CANCEL_HYBRID_MAP_ID = 20;

        public const int DELETE_UNFINISHED_MAP_ID = 21;

        public const int DELETE_SHAREDADDRESS_CONFIRM = 22;

        public const int MAP_UPGRADE_AVAILABLE_ID = 23;

        public const int MAP_INVALID_ID = 24;

        public const int COMMUTE_AlERT_EXIT_CONFIRM = 25;

        public const int VERIFY_ADDRESS_ID = 26;

        public const int DEVIATION_FAILED_ID = 27;

        public const int FEEDBACK_WITHEMAIL_ID = 28;

        public const int FEEDBACK_CHECKEMAIL_ID = 29;
    }

    /// <summary>
    /// Parameters of Show the CustomMessageBoxEx
    /// </summary>
    public class CustomMessagePopupParams
    {
        /// <summary>
        /// Title of popup message
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Popup message id
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Whether is full screen
        /// </summary>
        public bool IsFullScreen { get; set; }

        /// <summary>
        /// Is left button enabled
        /// </summary>
        public bool IsLeftButtonEnabled { get; set; }

        /// <summary>
        /// Is right button enabled
        /// </summary>
        public bool IsRightButtonEnabled { get; set; }
        
        /// <summary>
        /// Content of left button
        /// </summary>
        public object LeftButtonContent { get; set; }
        
        /// <summary>
        /// Content of right button
        /// </summary>
        public object RightButtonContent { get; set; }

        public Action<object, object> DismissedAction { get; set; }
    }

    /// <summary>
    /// CustomMessageBox with Navigate reservation
    /// </summary>
    public class CustomMessageBoxEx : CustomMessageBox
    {
        #region Properties
        /// <summary>
        /// Popup message id
        /// </summary>
        public int ID { set; get; }

        /// <summary>
        /// Is Showing
        /// </summary>
        public bool IsShowing { private set; get; }

        /// <summary>
        /// Dismissed action
        /// </summary>
        public Action<object, object> DismissedAction { get; set; }
        #endregion Properties

        #region Constructor
        /// <summary>
        /// Constructor of CustomMessageBoxEx
        /// </summary>
        public CustomMessageBoxEx()
            : base()
        {
            // _frame comes from its field initializer, which runs before this body, so it is
            // already set here. A root visual that is not a PhoneApplicationFrame leaves _frame
            // null, and this subscription then throws.
            _frame.Navigating += new NavigatingCancelEventHandler(_frame_Navigating);
            this.Dismissing += new EventHandler<DismissingEventArgs>(CustomMessageBoxEx_Dismissing);
            this.Dismissed += new EventHandler<DismissedEventArgs>(CustomMessageBoxEx_Dismissed);
        }

        /// <summary>
        /// Is Dismissed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void CustomMessageBoxEx_Dismissed(object sender, DismissedEventArgs e)
        {
            // IsShowing is cleared only once a dismissal completes, so a cancelled dismissal
            // leaves it true.
            this.IsShowing = false;
        }

        /// <summary>
        /// Can Dismissing
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void CustomMessageBoxEx_Dismissing(object sender, DismissingEventArgs e)
        {
            // A dismissal that arrives after any frame Navigating event is cancelled once and the
            // flag is reset, so the following dismissal goes through. The flag stays set until
            // some dismissal consumes it, even one the user starts.
            e.Cancel = this.isNavigating;
            this.isNavigating = false;
        }

        /// <summary>
        /// _frame_Navigating
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void _frame_Navigating(object sender, NavigatingCancelEventArgs e)
        {
            // Sets the flag for every navigation of the frame, including ones that happen while
            // the box is not shown.
            this.isNavigating = true;
        }
        #endregion Constructor

        /// <summary>
        /// Because this hides Show rather than overriding it, only calls made through a
        /// CustomMessageBoxEx reference set IsShowing. IsShowing is set before base.Show runs.
        /// </summary>
        public new void Show()
        {
            this.IsShowing = true;
            base.Show();

        }
        #region Other
        /// <summary>
        /// Captured once when the box is constructed, so the Navigating handler stays attached to
        /// that frame.
        /// </summary>
        private PhoneApplicationFrame _frame = System.Windows.Application.Current.RootVisual as PhoneApplicationFrame;
        private bool isNavigating = false;
        #endregion Other
    }
}
