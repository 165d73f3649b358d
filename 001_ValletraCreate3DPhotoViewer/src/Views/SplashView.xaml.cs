using System.Diagnostics;
using System.Windows;
using Valletra.Create3DPhotoViewer.ViewModels;

namespace Valletra.Create3DPhotoViewer.Views
{
    /// <summary>
    /// Interaction logic for SplashView.xaml: the borderless window that holds the splash page.
    /// </summary>
    public partial class SplashView : Window
    {
        private readonly SplashViewModel _vm;

        public SplashView(SplashViewModel vm)
        {
            _vm = vm;
            DataContext = _vm;
            InitializeComponent();

            // The splash timing starts with the window, and the page measures its own load
            // against the same stopwatch.
            Stopwatch stopwatch = Stopwatch.StartNew();
            _vm.SplashStartedCommand.Execute(null);
            Content = new SplashWindow(_vm, stopwatch);
        }
    }
}
