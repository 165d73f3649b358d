/*
 * A view model for the free-glasses promo control. It gives the promo image as a WPF BitmapSource,
 * reports whether the machine is online, and passes a Buy3d redirect URL built from the entered
 * product key to Process.Start. A DispatcherTimer, started in the constructor, raises a change
 * notification for IsInternetConnected every two seconds, so bound views re-read the online check
 * on that schedule. The application controller passed in is kept only to supply the product key
 * when the promo is browsed.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Interop;

using Valletra.Create3DPhotoViewer.Controller;
using Valletra.Create3DPhotoViewer.Utils;
using Valletra.Create3DPhotoViewer.Properties;

namespace Valletra.Create3DPhotoViewer.ViewModels
{
    public class FreeGlassCtrlViewModel : BaseViewModel
    {
        /// <summary>
        /// The number of seconds between online-status refreshes; the TimeSpan below puts it in the
        /// seconds slot.
        /// </summary>
        const int _TimerIntervalSec = 2;
        public FreeGlassCtrlViewModel(IApplicationController ac)
        {
            System.Windows.Threading.DispatcherTimer dispatcherTimer = 
                new System.Windows.Threading.DispatcherTimer();

            dispatcherTimer.Interval = new TimeSpan(0, 0, 0, _TimerIntervalSec);
            dispatcherTimer.Tick += OnTimer;
            dispatcherTimer.Start();

            _AppController = ac;
        }

        public bool IsInternetConnected
        {
            // The result is not cached, so each read runs the check again; that is why the timer
            // only has to raise the notification.
            get { return UtilityFunctions.IsOnlineAvailable(); }
        }

        public void BrowseFreeGlassPromo()
        {
            System.Diagnostics.Process.Start(
                Utils.UtilityFunctions.ComposeRedirectURL(
                    _AppController.EnteredProductKey,
                    UtilityFunctions.RedirectType.Buy3d));
        }

        private void OnTimer(Object sender, EventArgs e)
        {
            RaisePropertyChanged("IsInternetConnected");
        }

        public System.Windows.Media.Imaging.BitmapSource PromoGraphic
        {
            get
            {
                System.Drawing.Bitmap bitmap = Resources.GetFreeGlassesPromo;
                // Each read makes a new GDI bitmap handle for the same resource, deleted with the
                // bitmap once the source is made.
                IntPtr bmpPt = bitmap.GetHbitmap();

                // Sizing to the bitmap's own width and height keeps the source at the resource's
                // pixel size.
                BitmapSource bitmapSource =
                 Imaging.CreateBitmapSourceFromHBitmap(
                      bmpPt,
                      IntPtr.Zero,
                      Int32Rect.Empty,
                      System.Windows.Media.Imaging.BitmapSizeOptions.FromWidthAndHeight(bitmap.Width, bitmap.Height));
                Win32Functions.DeleteObject(bmpPt);
                bitmap.Dispose();
                return bitmapSource;
            }
        }
    }
}
