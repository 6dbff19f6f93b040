#pragma warning disable 1591

namespace Alrovia.UI.Application {
    
    
    /// <summary>
    /// UpgradePage
    /// </summary>
    public partial class UpgradePage : Alrovia.UI.Application.AlroviaPhonePage {
        
        /// <summary>
        /// LayoutRoot
        /// </summary>
        internal System.Windows.Controls.Grid LayoutRoot;
        
        /// <summary>
        /// ApplicationTitle
        /// </summary>
        internal System.Windows.Controls.TextBlock ApplicationTitle;
        
        /// <summary>
        /// PageTitle
        /// </summary>
        internal System.Windows.Controls.TextBlock PageTitle;
        
        /// <summary>
        /// scrollViewer1
        /// </summary>
        internal System.Windows.Controls.ScrollViewer scrollViewer1;
        
        /// <summary>
        /// txbUpdateMessage
        /// </summary>
        internal System.Windows.Controls.TextBlock txbUpdateMessage;
        
        /// <summary>
        /// UpdateBtn
        /// </summary>
        internal System.Windows.Controls.Button UpdateBtn;
        
        /// <summary>
        /// SkipBtn
        /// </summary>
        internal System.Windows.Controls.Button SkipBtn;
        
        private bool _contentLoaded;
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Windows.Markup.XamlInfoBuildTask", "1.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Windows.Application.LoadComponent(this, new System.Uri("/Alrovia.UI;component/Application/UpgradePage.xaml", System.UriKind.Relative));
            this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
            this.ApplicationTitle = ((System.Windows.Controls.TextBlock)(this.FindName("ApplicationTitle")));
            this.PageTitle = ((System.Windows.Controls.TextBlock)(this.FindName("PageTitle")));
            this.scrollViewer1 = ((System.Windows.Controls.ScrollViewer)(this.FindName("scrollViewer1")));
            this.txbUpdateMessage = ((System.Windows.Controls.TextBlock)(this.FindName("txbUpdateMessage")));
            this.UpdateBtn = ((System.Windows.Controls.Button)(this.FindName("UpdateBtn")));
            this.SkipBtn = ((System.Windows.Controls.Button)(this.FindName("SkipBtn")));
        }
    }
}

#pragma warning restore 1591
