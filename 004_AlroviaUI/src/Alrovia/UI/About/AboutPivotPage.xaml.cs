/*
 * Hosts the about content as a pivot. The constructor titles the pivot with the uppercased
 * application name, then adds a single AboutPage as its only item.
 */
using Alrovia.UI.Application;

namespace Alrovia.UI.About
{
    using System.Windows;
    using System.Windows.Controls;
    using Microsoft.Phone.Controls;

    public partial class AboutPivotPage : AlroviaPhonePage
    {
        public AboutPivotPage()
        {
            this.InitializeComponent();

            this.PivotTitle.Text = AlroviaApplication.Current.ApplicationName.ToUpper();

            this.AddPivotItems();
        }

        private void AddPivotItems()
        {
            // Clearing first means a repeat call still leaves exactly one item.
            this.PivotControl.Items.Clear();
            AboutPage about = new AboutPage();
            AboutPage.ParentPivotPage = this;
            this.PivotControl.Items.Add(about);
        }
    }
}
