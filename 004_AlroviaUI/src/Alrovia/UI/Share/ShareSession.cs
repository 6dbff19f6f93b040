/*
 * Holds the state of one sharing action: the place being shared, an arrival-time text, the kind of
 * share, a link and a completion callback. Constructing a session publishes it as the static
 * current session, which the share page's view model reads, so create one before calling
 * StartShare.
 */
using System;

using System.Windows;

using Microsoft.Phone.Controls;

using Alrovia.Foundation.Primitives;

namespace Alrovia.UI.Share
{

  public class ShareSession
  {
    /// <summary>
    /// Set by the constructor, so the newest session replaces any earlier one.
    /// </summary>
    public static ShareSession Current
    { 
        get; 
        set; 
    }

    public POI SharingPOI
    { 
        get; 
        set;
    }

    public string ETA
    {
        get;
        set;
    }

    public ShareType ShareType
    {
        get;
        set;
    }

    public string OnMyWayLink
    {
        get;
        set;
    }

    public ShareCallback OnShareFinished;

    public delegate void ShareCallback(object result);

    public ShareSession()
    {
        this.SharingPOI = new POI();
        ShareSession.Current = this;
    }

    public void StartShare()
    {
        // Expects the root visual to be a frame currently showing a page, since both casts are
        // used without checks.
        PhoneApplicationFrame root = System.Windows.Application.Current.RootVisual as PhoneApplicationFrame;
        PhoneApplicationPage page = root.Content as PhoneApplicationPage;

        page.NavigationService.Navigate(new Uri(PageUri.SharePage, UriKind.Relative));
    }

  }
}
