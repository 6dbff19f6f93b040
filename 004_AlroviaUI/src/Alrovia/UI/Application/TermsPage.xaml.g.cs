#pragma warning disable 1591

namespace Alrovia.UI.Application {
    
    
    /// <summary>
    /// TermsPage
    /// </summary>
    public partial class TermsPage : Alrovia.UI.Application.AlroviaPhonePage {
        
        /// <summary>
        /// LayoutRoot
        /// </summary>
        internal System.Windows.Controls.Grid LayoutRoot;
        
        /// <summary>
        /// TitlePanel
        /// </summary>
        internal System.Windows.Controls.Grid TitlePanel;
        
        /// <summary>
        /// ApplicationTitle
        /// </summary>
        internal System.Windows.Controls.TextBlock ApplicationTitle;
        
        /// <summary>
        /// PageTitle
        /// </summary>
        internal System.Windows.Controls.TextBlock PageTitle;
        
        /// <summary>
        /// ContentPanel
        /// </summary>
        internal System.Windows.Controls.Grid ContentPanel;
        
        /// <summary>
        /// scrollViewer
        /// </summary>
        internal System.Windows.Controls.ScrollViewer scrollViewer;
        
        /// <summary>
        /// ContentTxb
        /// </summary>
        internal System.Windows.Controls.TextBlock ContentTxb;
        
        /// <summary>
        /// FullTermsTxb
        /// </summary>
        internal System.Windows.Controls.TextBlock FullTermsTxb;
        
        /// <summary>
        /// PrivacyPolicyTxb
        /// </summary>
        internal System.Windows.Controls.TextBlock PrivacyPolicyTxb;
        
        /// <summary>
        /// AcceptBtn
        /// </summary>
        internal System.Windows.Controls.Button AcceptBtn;
        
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
            System.Windows.Application.LoadComponent(this, new System.Uri("/Alrovia.UI;component/Application/TermsPage.xaml", System.UriKind.Relative));
            this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
            this.TitlePanel = ((System.Windows.Controls.Grid)(this.FindName("TitlePanel")));
            this.ApplicationTitle = ((System.Windows.Controls.TextBlock)(this.FindName("ApplicationTitle")));
            this.PageTitle = ((System.Windows.Controls.TextBlock)(this.FindName("PageTitle")));
            this.ContentPanel = ((System.Windows.Controls.Grid)(this.FindName("ContentPanel")));
            this.scrollViewer = ((System.Windows.Controls.ScrollViewer)(this.FindName("scrollViewer")));
            this.ContentTxb = ((System.Windows.Controls.TextBlock)(this.FindName("ContentTxb")));
            this.FullTermsTxb = ((System.Windows.Controls.TextBlock)(this.FindName("FullTermsTxb")));
            this.PrivacyPolicyTxb = ((System.Windows.Controls.TextBlock)(this.FindName("PrivacyPolicyTxb")));
            this.AcceptBtn = ((System.Windows.Controls.Button)(this.FindName("AcceptBtn")));
        }
    }
}

#pragma warning restore 1591
