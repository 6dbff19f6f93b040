// Stand-in for Microsoft.Phone.Shell.SystemTray and ProgressIndicator: the status bar's settings,
// held per page (attached values) and for the app.
using System.Windows;
using System.Windows.Media;

namespace Microsoft.Phone.Shell
{
    public class ProgressIndicator : DependencyObject
    {
        /// <summary>
        /// Plain properties here, so bindings cannot target them and nothing is drawn, unlike the
        /// phone's dependency properties behind these.
        /// </summary>
        public bool IsVisible { get; set; }
        public bool IsIndeterminate { get; set; }
        public string Text { get; set; }
        public double Value { get; set; }
    }

    public class SystemTray : DependencyObject
    {
        public static readonly DependencyProperty IsVisibleProperty = DependencyProperty.RegisterAttached("IsVisible", typeof(bool), typeof(SystemTray), new PropertyMetadata(true));
        public static readonly DependencyProperty OpacityProperty = DependencyProperty.RegisterAttached("Opacity", typeof(double), typeof(SystemTray), new PropertyMetadata(1.0));
        public static readonly DependencyProperty BackgroundColorProperty = DependencyProperty.RegisterAttached("BackgroundColor", typeof(Color), typeof(SystemTray), null);
        public static readonly DependencyProperty ForegroundColorProperty = DependencyProperty.RegisterAttached("ForegroundColor", typeof(Color), typeof(SystemTray), null);
        public static readonly DependencyProperty ProgressIndicatorProperty = DependencyProperty.RegisterAttached("ProgressIndicator", typeof(ProgressIndicator), typeof(SystemTray), null);

        public static bool IsVisible { get; set; } = true;
        public static double Opacity { get; set; } = 1.0;
        public static Color BackgroundColor { get; set; }
        public static Color ForegroundColor { get; set; }
        public static ProgressIndicator ProgressIndicator { get; set; }

        public static bool GetIsVisible(DependencyObject element) { return (bool)element.GetValue(IsVisibleProperty); }
        public static void SetIsVisible(DependencyObject element, bool isVisible) { element.SetValue(IsVisibleProperty, isVisible); }
        public static double GetOpacity(DependencyObject element) { return (double)element.GetValue(OpacityProperty); }
        public static void SetOpacity(DependencyObject element, double opacity) { element.SetValue(OpacityProperty, opacity); }
        public static Color GetBackgroundColor(DependencyObject element) { return (Color)element.GetValue(BackgroundColorProperty); }
        public static void SetBackgroundColor(DependencyObject element, Color color) { element.SetValue(BackgroundColorProperty, color); }
        public static Color GetForegroundColor(DependencyObject element) { return (Color)element.GetValue(ForegroundColorProperty); }
        public static void SetForegroundColor(DependencyObject element, Color color) { element.SetValue(ForegroundColorProperty, color); }
        public static ProgressIndicator GetProgressIndicator(DependencyObject element) { return (ProgressIndicator)element.GetValue(ProgressIndicatorProperty); }
        public static void SetProgressIndicator(DependencyObject element, ProgressIndicator progressIndicator) { element.SetValue(ProgressIndicatorProperty, progressIndicator); }
    }
}
