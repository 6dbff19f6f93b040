/*
 * Shows one check box per day, labelled with the current culture's day names, and edits the weekly
 * frequency of CommuteAlertSession.Current.SelectedCommuteAlert in place, so an alert must be
 * selected before the page loads. Loading copies the seven days into the boxes; each click writes
 * all seven back and recomputes the daily, weekdays and weekends flags.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Navigation;
using Alrovia.Service.Commute;
using Alrovia.UI.Application;

namespace Alrovia.UI.Commute
{
    /// <summary>
    /// The days of the week a commute alert is delivered on
    /// </summary>
    public partial class CommuteFrequencyPage : AlroviaPhonePage
    {
        #region constructors
        public CommuteFrequencyPage()
        {
            InitializeComponent();
            AppTitle.Text = StringResource.GetString("IDS_COMMUTE_REPORTS_UPPER");
            PageTitle.Text = StringResource.GetString("IDS_REPEAT");

            // DayNames is indexed by DayOfWeek, where Sunday is 0, so Monday reads index 1
            // whatever the order of the boxes.
            string[] dayNames = CultureInfo.CurrentCulture.DateTimeFormat.DayNames;
            MondayChk.Content = dayNames[(int)DayOfWeek.Monday];
            TuesdayChk.Content = dayNames[(int)DayOfWeek.Tuesday];
            WednesdayChk.Content = dayNames[(int)DayOfWeek.Wednesday];
            ThursdayChk.Content = dayNames[(int)DayOfWeek.Thursday];
            FridayChk.Content = dayNames[(int)DayOfWeek.Friday];
            SaturdayChk.Content = dayNames[(int)DayOfWeek.Saturday];
            SundayChk.Content = dayNames[(int)DayOfWeek.Sunday];
        }
        #endregion

        #region life cycle
        public override void OnLoadContent(NavigationEventArgs e)
        {
            base.OnLoadContent(e);

            WeeklyFrequency frequency = CommuteAlertSession.Current.SelectedCommuteAlert.Frequency;
            MondayChk.IsChecked = frequency.Monday;
            TuesdayChk.IsChecked = frequency.Tuesday;
            WednesdayChk.IsChecked = frequency.Wednesday;
            ThursdayChk.IsChecked = frequency.Thursday;
            FridayChk.IsChecked = frequency.Friday;
            SaturdayChk.IsChecked = frequency.Saturday;
            SundayChk.IsChecked = frequency.Sunday;
        }
        #endregion

        #region methods
        private void OnDayCheckBox_Click(object sender, RoutedEventArgs e)
        {
            WeeklyFrequency frequency = CommuteAlertSession.Current.SelectedCommuteAlert.Frequency;
            // Every day is rewritten on any click, not only the clicked one; IsChecked is
            // nullable, and == true turns an unset box into false.
            frequency.Monday = MondayChk.IsChecked == true;
            frequency.Tuesday = TuesdayChk.IsChecked == true;
            frequency.Wednesday = WednesdayChk.IsChecked == true;
            frequency.Thursday = ThursdayChk.IsChecked == true;
            frequency.Friday = FridayChk.IsChecked == true;
            frequency.Saturday = SaturdayChk.IsChecked == true;
            frequency.Sunday = SundayChk.IsChecked == true;

            // At most one of the three flags is set. Example: Monday to Friday checked and the
            // weekend not, so IsWeekdays is true and the others false. With all seven checked,
            // IsDaily is true and the other two are false.
            bool weekdays = frequency.Monday && frequency.Tuesday && frequency.Wednesday && frequency.Thursday && frequency.Friday;
            bool weekends = frequency.Saturday && frequency.Sunday;
            frequency.IsDaily = weekdays && weekends;
            frequency.IsWeekdays = weekdays && !frequency.Saturday && !frequency.Sunday;
            frequency.IsWeekends = weekends && !frequency.Monday && !frequency.Tuesday && !frequency.Wednesday && !frequency.Thursday && !frequency.Friday;
        }
        #endregion
    }
}
