/*
 * Page for the import step; it takes its view model from the caller and binds to it.
 */
using System.Windows.Controls;
using Valletra.Create3DPhotoViewer.ViewModels;

namespace Valletra.Create3DPhotoViewer.Views
{
    /// <summary>
    /// Interaction logic for ImportImageView.xaml
    /// </summary>
    public partial class ImportImageView : Page
    {
        private readonly ImportImageViewModel _vm;

        public ImportImageView(ImportImageViewModel vm)
        {
            _vm = vm;
            // DataContext is set before InitializeComponent, so the bindings built from the XAML
            // already find the view model.
            DataContext = _vm;

            InitializeComponent();
        }
    }
}
