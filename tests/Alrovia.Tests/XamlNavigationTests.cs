/*
 * Builds a test page in a phone frame from a relative .xaml address and checks its named elements,
 * query value and app bar. It then taps the page's button to reach a second page and goes back to
 * the first. Navigation and the tap complete on the dispatcher, so Settle waits for it to go idle
 * before the frame is inspected.
 */
using System;
using System.Windows;
using Alrovia.Tests.TestPages;
using Microsoft.Phone.Controls;
using Xunit;

namespace Alrovia.Tests
{
    /// <summary>The phone stand-in's XAML build step, loader and frame: a page is built from its .xaml,
    /// its Click handler runs, and the journal takes it back.</summary>
    public class XamlNavigationTests
    {
        private static void Settle()
        {
            Assert.True(Deployment.Current.Dispatcher.WaitUntilIdle(TimeSpan.FromSeconds(10)));
        }

        [Fact]
        public void PageFromXamlShowsItsElementsClicksAndGoesBack()
        {
            var frame = new PhoneApplicationFrame();
            frame.Navigate(new Uri("/testpage.xaml?step=one", UriKind.Relative));
            Settle();
            var first = Assert.IsType<TestPage>(frame.Content);
            Assert.Equal("Hello", first.TitleTxb.Text);
            Assert.Equal("Next", first.NextBtn.Content);
            Assert.Same(first.NextBtn, first.FindName("NextBtn"));
            Assert.Equal("one", first.Step);
            Assert.Equal("next", ((Microsoft.Phone.Shell.ApplicationBarIconButton)first.ApplicationBar.Buttons[0]).Text);

            // The tap runs on the dispatcher thread, where the page's elements live. Its Click
            // handler navigates to a new page whose step reads two 2.
            Deployment.Current.Dispatcher.BeginInvoke(() => first.NextBtn.PerformTap());
            Settle();
            var second = Assert.IsType<TestPage>(frame.Content);
            Assert.NotSame(first, second);
            Assert.Equal("two 2", second.Step);
            Assert.True(frame.CanGoBack);

            frame.GoBack();
            Settle();
            // Back returns the same first instance rather than a rebuilt page, and the journal is
            // then empty.
            Assert.Same(first, frame.Content);
            Assert.Equal(System.Windows.Navigation.NavigationMode.Back, first.LastMode);
            Assert.False(frame.CanGoBack);
        }
    }
}
