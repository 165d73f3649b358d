/*
 * Code-behind for the preferences window: it keeps the given view model and sets it as DataContext
 * before InitializeComponent, so the XAML bindings resolve against it at once.
 */
namespace Valletra.Create3DPhotoViewer.Views
{
    using System.Windows;
    using Valletra.Create3DPhotoViewer.ViewModels;

    /// <summary>
    /// Interaction logic for PreferencesWindow.xaml
    /// </summary>
    public partial class PreferencesWindow
    {
        private readonly PreferencesViewModel _vm;
        
        public PreferencesWindow(PreferencesViewModel vm)
        {
            _vm = vm;
            DataContext = vm;
            InitializeComponent();
        }
    }
}
