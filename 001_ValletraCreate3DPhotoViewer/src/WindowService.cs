/*
 * Shows this program's dialogs and windows by name, keeping at most one open window per name. The
 * constructor builds one view model per DialogBoxType, keyed by the member's name, and reuses it
 * on every later opening. Each show call either activates the window already open under that name
 * or builds a new window through CreateWindow, makes the app window its owner, hooks its Closed
 * event and records it. Window_Closed removes the record when the window closes, so the name can
 * be opened again.
 */
namespace Valletra.Create3DPhotoViewer
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Animation;

    using Valletra.Create3DPhotoViewer.Models;
    using Valletra.Create3DPhotoViewer.ViewModels;
    using Valletra.Create3DPhotoViewer.Views;

    public class WindowService : IWindowService
    {
        #region Constants
        private const string _HelpWinName = "Help";
        #endregion
        #region Constructors

        public WindowService(Controller.IApplicationController appController, AppWindow appWindow)
        {
            _AppController = appController;
            _AppWindow = appWindow;
            this.InitializeWindowCollection();
        }
        #endregion
        #region Data Member
        /// <summary>
        /// Keys are DialogBoxType names such as "About". Each view model lives as long as this
        /// service, so its state carries over from one opening to the next.
        /// </summary>
        private Dictionary<string, BaseViewModel> _VMs;

        /// <summary>
        /// Holds a window only from the moment it is shown until its Closed event fires. IsShowing
        /// and every close call look windows up here.
        /// </summary>
        private Dictionary<string, Window> _OpenWindows;

        private readonly Controller.IApplicationController _AppController;
        private readonly Window _AppWindow;
        #endregion

        #region Private methods
        private void InitializeWindowCollection()
        {
            _OpenWindows = new Dictionary<string, Window>();
            _VMs = new Dictionary<string, BaseViewModel>();
            _VMs.Add(DialogBoxType.About.ToString(), new AboutViewModel(_AppController));
            _VMs.Add(DialogBoxType.Preference.ToString(), new PreferencesViewModel(_AppController));
            _VMs.Add(DialogBoxType.Preview.ToString(), new PreviewViewModel(_AppController));
            // A fixed yes/no prompt; its title and message are looked up once, here, not on each
            // opening.
            _VMs.Add(DialogBoxType.SaveWarning.ToString(), new WarningViewModel(_AppController,
                ButtonMask.YES_NO,
                _AppController.GetStringResource("App_ProductTitle"),
                _AppController.GetStringResource("App_PromptForSave"),
                string.Empty));
            _VMs.Add(DialogBoxType.Promotion.ToString(), new PromotionViewModel(_AppController));
        }
        #endregion

        #region Interface Implementation of <IWindowService>
        public bool IsShowing(string winName)
        {
            return _OpenWindows.ContainsKey(winName);
        }

        public bool? ShowDialog(string winName)
        {
            bool? retVal = false;
            // An open window is only brought forward. The result is then Activate's return value,
            // not a dialog result.
            if (_OpenWindows.ContainsKey(winName))
            {
                retVal = _OpenWindows[winName].Activate();
            }
            else if (_VMs.ContainsKey(winName))
            {
                // Only names with a view model built in InitializeWindowCollection can open here;
                // any other name returns false.
                Window dlg = CreateWindow(_VMs[winName]);
                if (dlg != null)
                {
                    dlg.Owner = _AppWindow;
                    dlg.Closed += new EventHandler(Window_Closed);
                    // The Preview window is shown borderless, maximized and on top of other
                    // windows.
                    if (winName.CompareTo(DialogBoxType.Preview.ToString()) == 0)
                    {
                        dlg.WindowStyle = System.Windows.WindowStyle.None;
                        dlg.WindowState = WindowState.Maximized;
                        dlg.Topmost = true;
                    }
                    // Recorded before ShowDialog because that call blocks until the window closes.
                    // While it is open, IsShowing and CloseDialog can find it, and Window_Closed
                    // removes the record before ShowDialog returns.
                    _OpenWindows.Add(winName, dlg);
                    retVal = dlg.ShowDialog();
                }
            }

            return retVal;
        }

        /// <summary>
        /// Uses the caller's view model, so the name need not be a DialogBoxType and gets no
        /// Preview styling.
        /// </summary>
        public bool? ShowDialog(string winName, BaseViewModel vm)
        {
            bool? retVal = false;

            if (_OpenWindows.ContainsKey(winName))
            {
                retVal = _OpenWindows[winName].Activate();
            }
            else
            {
                Window dlg = CreateWindow(vm);
                if (dlg != null)
                {
                    dlg.Owner = _AppWindow;
                    dlg.Closed += new EventHandler(Window_Closed);
                    _OpenWindows.Add(winName, dlg);
                    retVal = dlg.ShowDialog();
                }
            }

            return retVal;
        }

        public void CloseDialog(string winName)
        {
            if (_OpenWindows.ContainsKey(winName))
            {
                _OpenWindows[winName].Close();
            }
        }

        public void CloseDialog(string winName, bool? result)
        {
            if (_OpenWindows.ContainsKey(winName))
            {
                // Setting DialogResult closes a window opened through ShowDialog, and that
                // ShowDialog call then returns this value. WPF throws if the window was opened
                // with Show instead.
                _OpenWindows[winName].DialogResult = result;
            }
        }

        public void ShowWindow(string winName)
        {
            if (_OpenWindows.ContainsKey(winName))
            {
                _OpenWindows[winName].Activate();
            }
            else if (_VMs.ContainsKey(winName))
            {
                Window dlg = CreateWindow(_VMs[winName]);
                if (dlg != null)
                {
                    _OpenWindows.Add(winName, dlg);
                    dlg.Owner = _AppWindow;
                    dlg.Closed += new EventHandler(Window_Closed);
                    dlg.Show();
                }
            }
        }

        public void CloseWindow(string winName)
        {
            if (_OpenWindows.ContainsKey(winName))
            {
                _OpenWindows[winName].Close();
            }
        }
        #endregion

        /// <summary>
        /// Picks the window type from the view model's runtime type. Any other type gives null, and
        /// the callers then show nothing.
        /// </summary>
        private Window CreateWindow(BaseViewModel vm)
        {
            if (vm is AboutViewModel)
            {
                return new AboutWindow(vm as AboutViewModel);
            }
            else if (vm is PreferencesViewModel)
            {
                return new PreferencesWindow(vm as PreferencesViewModel);
            }
            else if (vm is PreviewViewModel)
            {
                return new PreviewWindow(vm as PreviewViewModel);
            }
            else if (vm is WarningViewModel)
            {
                return new WarningWindow(vm as WarningViewModel);
            }
            else if (vm is PromotionViewModel)
            {
                return new PromotionWindow(vm as PromotionViewModel);
            }
            return null;
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            if (sender is Window)
            {
                Window win = sender as Window;
                foreach (KeyValuePair<string, Window> kvp in _OpenWindows)
                {
                    if (kvp.Value == win)
                    {
                        // Unhooking with a new delegate works because delegates to the same method
                        // and target compare equal.
                        kvp.Value.Closed -= new EventHandler(Window_Closed);
                        _OpenWindows.Remove(kvp.Key);
                        // Leaving the loop right after Remove matters: moving on to the next entry
                        // of a dictionary changed during foreach throws.
                        break;
                    }
                }
            }
        }

        public enum DialogBoxType
        {
            None,
            About,
            Preference,
            Preview,
            SaveWarning,
            Promotion,
        }
    }
}
