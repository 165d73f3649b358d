    using System.Windows;
    using System.Windows.Documents;
    using Valletra.Create3DPhotoViewer.ViewModels;

namespace Valletra.Create3DPhotoViewer.Views 
{
    public partial class AboutWindow : Window
    {
        #region Constructors
        public AboutWindow(AboutViewModel vm)
        {
            _vm = vm;
            this.DataContext = _vm;
            // The named FlowDocument exists only after InitializeComponent, so the RTF must be
            // loaded after that call.
            InitializeComponent();
            //add rtf content to aboutwindow
            if (_vm.CopyrightStream != null && _vm.CopyrightStream.CanRead)
            {
                TextRange range = new TextRange(AboutCopyright.ContentStart, AboutCopyright.ContentEnd);
                range.Load(_vm.CopyrightStream, System.Windows.DataFormats.Rtf);
                // The file is closed once read; the next About window opens it again.
                _vm.CopyrightStream = null;
            }
        }
        #endregion

        #region Data Member
        private readonly AboutViewModel _vm;
        #endregion
    }
}
