// Stand-in for the Windows Phone Toolkit's page transitions (TransitionService, NavigationIn/Out
// transitions and the slide, rotate, swivel and turnstile transitions): settings kept on the page;
// nothing moves.
using System;
using System.Windows;

namespace Microsoft.Phone.Controls
{
    public enum SlideTransitionMode { SlideUpFadeIn, SlideUpFadeOut, SlideDownFadeIn, SlideDownFadeOut, SlideLeftFadeIn, SlideLeftFadeOut, SlideRightFadeIn, SlideRightFadeOut }
    public enum RotateTransitionMode { In90Clockwise, In90Counterclockwise, In180Clockwise, In180Counterclockwise, Out90Clockwise, Out90Counterclockwise, Out180Clockwise, Out180Counterclockwise }
    public enum SwivelTransitionMode { FrontIn, FrontOut, BackIn, BackOut, ForwardIn, ForwardOut, FullScreenIn, FullScreenOut }
    public enum TurnstileTransitionMode { ForwardIn, ForwardOut, BackwardIn, BackwardOut }

    /// <summary>
    /// Unlike the toolkit's TransitionElement, which declares GetTransition to build an element's
    /// animation, this stub has no members, so no transition can be made from it.
    /// </summary>
    public abstract class TransitionElement : DependencyObject { }

    public class SlideTransition : TransitionElement { public SlideTransitionMode Mode { get; set; } }
    public class RotateTransition : TransitionElement { public RotateTransitionMode Mode { get; set; } }
    public class SwivelTransition : TransitionElement { public SwivelTransitionMode Mode { get; set; } }
    public class TurnstileTransition : TransitionElement { public TurnstileTransitionMode Mode { get; set; } }

    public class NavigationTransition : DependencyObject
    {
        public TransitionElement Backward { get; set; }
        public TransitionElement Forward { get; set; }

        /// <summary>
        /// Neither event is ever raised in this stub, unlike the toolkit, which raises them as a
        /// page transition starts and ends.
        /// </summary>
        public event RoutedEventHandler BeginTransition;
        public event RoutedEventHandler EndTransition;
    }

    public class NavigationInTransition : NavigationTransition { }
    public class NavigationOutTransition : NavigationTransition { }

    public static class TransitionService
    {
        public static readonly DependencyProperty NavigationInTransitionProperty = DependencyProperty.RegisterAttached("NavigationInTransition", typeof(NavigationInTransition), typeof(TransitionService), null);
        public static readonly DependencyProperty NavigationOutTransitionProperty = DependencyProperty.RegisterAttached("NavigationOutTransition", typeof(NavigationOutTransition), typeof(TransitionService), null);

        public static NavigationInTransition GetNavigationInTransition(UIElement element) { return (NavigationInTransition)element.GetValue(NavigationInTransitionProperty); }
        public static void SetNavigationInTransition(UIElement element, NavigationInTransition value) { element.SetValue(NavigationInTransitionProperty, value); }
        public static NavigationOutTransition GetNavigationOutTransition(UIElement element) { return (NavigationOutTransition)element.GetValue(NavigationOutTransitionProperty); }
        public static void SetNavigationOutTransition(UIElement element, NavigationOutTransition value) { element.SetValue(NavigationOutTransitionProperty, value); }
    }

    /// <summary>A frame whose page changes would be animated.</summary>
    public class TransitionFrame : PhoneApplicationFrame { }
}
