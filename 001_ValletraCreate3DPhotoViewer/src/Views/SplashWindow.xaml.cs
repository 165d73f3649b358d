/*
 * Splash page that, during construction, shortens the view model's minimum display time by the
 * time the supplied stopwatch has already measured, with 1 ms as the floor.
 */
using System.Diagnostics;
using System.Windows.Controls;
using Valletra.Create3DPhotoViewer.ViewModels;

namespace Valletra.Create3DPhotoViewer.Views
{
    /// <summary>
    /// Interaction logic for SplashWindow.xaml
    /// </summary>
    public partial class SplashWindow : Page
    {
        private readonly SplashViewModel _vm;
        private readonly Stopwatch _stopWatch;

        public SplashWindow(SplashViewModel vm, Stopwatch stopWatch)
        {
            _vm = vm;
            _stopWatch = stopWatch;
            DataContext = _vm;

            InitializeComponent();

            BeginPerformanceCheck();
        }
        private void BeginPerformanceCheck()
        {
            // For example, 3000 ms remaining with 1200 ms elapsed leaves 1800 ms; the stopwatch is
            // read only once, here.
            _vm.MinDisplayTime = _vm.RemainingDisplayTime - _stopWatch.ElapsedMilliseconds;

            if (_vm.MinDisplayTime < 1)
            {   // if the splash remaining time has expired, set to the minimum
                _vm.MinDisplayTime = 1;
            }
        }
    }
}
