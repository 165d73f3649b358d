/*
 * Exposes the splash screen's ISplash object to bindings. The build text, image path and timing
 * values are read from it, MinDisplayTime is written back to it, and SplashStartedCommand forwards
 * to its SplashStarted method.
 */
using System.Windows.Input;
using Valletra.Create3DPhotoViewer.Commands;
using Valletra.Create3DPhotoViewer.Models;

namespace Valletra.Create3DPhotoViewer.ViewModels
{
    public class SplashViewModel : BaseViewModel
    {
        readonly ISplash _splash;
        private DelegateCommand _SplashStartedCommand;

        public SplashViewModel(ISplash splash)
        {
            _splash = splash;
        }

        public ICommand SplashStartedCommand
        {
            get
            {
                // Created on first read and reused afterwards.
                if (_SplashStartedCommand == null)
                {
                    _SplashStartedCommand = new DelegateCommand(SplashStarted);
                }
                return _SplashStartedCommand;
            }
        }

        public void SplashStarted() { _splash.SplashStarted(); }

        public string BuildInfo
        {
            get { return _splash.BuildInfo; }
        }

        public string ImagePath   
        {
            get { return _splash.ImagePath; }
        }

        public long MinDisplayTime
        {
            get { return _splash.MinDisplayTime; }
            // Writes straight through to the splash object; SplashWindow sets it to
            // RemainingDisplayTime minus the startup time already elapsed.
            set { _splash.MinDisplayTime = value; }
        }

        public long RemainingDisplayTime
        {
            get { return _splash.RemainingDisplayTime; }
        }

    }

}
