using System.IO;
using System.Windows;
using Microsoft.Phone.Controls;
using PhoneShell;
using Xunit;

namespace Alrovia.Tests
{
    /// <summary>The phone shell's core on a test app: it prints the page's texts (bindings read from the
    /// data context, list items through their template), a tap navigates, back returns.</summary>
    public class PhoneShellTests
    {
        public class ShellTestApp : Application
        {
            public ShellTestApp()
            {
                RootFrame = new PhoneApplicationFrame();
                RootVisual = RootFrame;
            }

            public PhoneApplicationFrame RootFrame { get; private set; }
        }

        [Fact]
        public void ShellPrintsThePageTapsSelectsAndGoesBack()
        {
            var output = new StringWriter();
            var shell = new Shell("Alrovia.Tests", typeof(ShellTestApp).FullName, "/testpage.xaml?step=one");
            Assert.True(shell.Run(new StringReader("select StopsLbx 1\ntap Next\nback\nfly\n"), output));
            string first = "  TextBlock TitleTxb: Hello\n  TextBlock StepTxb: one\n  Button NextBtn: Next\n  ListBox StopsLbx [0]: 4\n";
            Assert.Equal(
                "== page: Alrovia.Tests.TestPages.TestPage (/testpage.xaml?step=one)\n" + first + "  ListBox StopsLbx [1]: 6\n  appbar 0: next\n" +
                "== page: Alrovia.Tests.TestPages.TestPage (/testpage.xaml?step=one)\n" + first + "  ListBox StopsLbx [1] (selected): 6\n  appbar 0: next\n" +
                "== page: Alrovia.Tests.TestPages.TestPage (/Alrovia.Tests;component/Pages/TestPage.xaml?step=two%202)\n" +
                "  TextBlock TitleTxb: Hello\n  TextBlock StepTxb: two 2\n  Button NextBtn: Next\n  ListBox StopsLbx [0]: 4\n  ListBox StopsLbx [1]: 6\n  appbar 0: next\n" +
                "== page: Alrovia.Tests.TestPages.TestPage (/testpage.xaml?step=one)\n" + first + "  ListBox StopsLbx [1] (selected): 6\n  appbar 0: next\n" +
                "!! unknown command: fly (tap X, type X TEXT, select X INDEX, enter X, hold X, appbar INDEX, menu INDEX, say TEXT, gps LAT,LON, wait SECONDS, back, quit)\n" +
                "== page: Alrovia.Tests.TestPages.TestPage (/testpage.xaml?step=one)\n" + first + "  ListBox StopsLbx [1] (selected): 6\n  appbar 0: next\n" +
                "== closed\n",
                output.ToString().Replace("\r\n", "\n"));
        }
    }
}
