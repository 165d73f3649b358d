/*
 * Code-behind for the warning window: it holds its view model and makes it the DataContext before
 * the XAML loads, so the bindings see it from the start.
 */
namespace Valletra.Create3DPhotoViewer.Views
{
    using System.Windows;
    using Valletra.Create3DPhotoViewer.ViewModels;

    /// <summary>
    /// Interaction logic for WarningWindow.xaml
    /// </summary>
    public partial class WarningWindow : Window
    {
        private WarningViewModel _vm;

        public WarningWindow(WarningViewModel vm)
        {
            _vm = vm;
            DataContext = vm;
            InitializeComponent();
        }

    }
}
