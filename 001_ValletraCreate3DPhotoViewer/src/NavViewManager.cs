/*
 * Creates one view and one view model per application mode, caches them, and switches which mode
 * is active. GetViewModel builds each view model on first request with the shared application
 * controller and returns the same instance after that. GetView first obtains that view model, then
 * wraps it in a view that is also built only once, so each mode's view and view model stay paired.
 * Navigate deactivates the current mode's view model, activates the target's and records the new
 * CurrentMode. Only ImportImage, EditImage, FirstRunStart and TrialRunStart are handled; GetView
 * and GetViewModel throw ArgumentOutOfRangeException for any other mode.
 */
using System;

using Valletra.Create3DPhotoViewer.ViewModels;
using Valletra.Create3DPhotoViewer.Views;
using Valletra.Create3DPhotoViewer.Controller;

namespace Valletra.Create3DPhotoViewer
{
    public class NavViewManager
    {
        private readonly IApplicationController _AppController;

        ImportImageView _ImportImageView = null;
        ImportImageViewModel _ImportImageVM = null;

        EditImageView _EditImageView = null;
        EditImageViewModel _EditImageVM = null;

        FirstRunStartView _FirstRunStartView = null;
        FirstRunStartViewModel _FirstRunStartVM = null;

        TrialRunStartView _TrialRunStartView = null;
        TrialRunStartViewModel _TrialRunStartVM = null;

        public NavViewManager(IApplicationController appController)
        {
            _AppController = appController;
        }

        /// <summary>
        /// Returns true whenever the requested mode differs from CurrentMode. When the mode is the
        /// same, it returns false and makes no calls. The old view model is deactivated before the
        /// new one is activated, so the two are never active together.
        /// </summary>
        public bool Navigate(AppMode mode)
        {
            bool bDone = false;
            if (mode != CurrentMode)
            {
                // InvalidMode has nothing to deactivate, so the first navigation only activates.
                if (CurrentMode != AppMode.InvalidMode)
                {
                    INavItem curNav = GetViewModel(CurrentMode);
                    if (curNav != null)
                        curNav.Deactivated();
                }
                INavItem nav = GetViewModel(mode);
                if (nav != null)
                {
                    nav.Activated();
                    CurrentMode = mode;
                }
                bDone = true;
            }
            return bDone;
        }

        /// <summary>
        /// The view model is fetched, and created if needed, before the switch. Each view is
        /// therefore built around the cached view model for its mode, and later calls return the
        /// same view object.
        /// </summary>
        public object GetView(AppMode mode)
        {
            object view = null;
            INavItem nav = GetViewModel(mode);
            switch (mode)
            {
                case AppMode.ImportImage:
                    if (_ImportImageView == null)
                        _ImportImageView = new ImportImageView(nav as ImportImageViewModel);
                    view = _ImportImageView;
                    break;
                case AppMode.EditImage:
                    if (_EditImageView == null)
                        _EditImageView = new EditImageView(nav as EditImageViewModel);
                    view = _EditImageView;
                    break;
                case AppMode.FirstRunStart:
                    if (_FirstRunStartView == null)
                        _FirstRunStartView = new FirstRunStartView(nav as FirstRunStartViewModel);
                    view = _FirstRunStartView;
                    break;
                case AppMode.TrialRunStart:
                    if (_TrialRunStartView == null)
                        _TrialRunStartView = new TrialRunStartView(nav as TrialRunStartViewModel);
                    view = _TrialRunStartView;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("AppMode");
            }
            return view;
        }

        /// <summary>
        /// Every view model receives the controller given to the constructor. The fields keep one
        /// instance per mode for as long as this manager lives.
        /// </summary>
        public INavItem GetViewModel(AppMode mode)
        {
            INavItem nav = null;
            switch (mode)
            {
                case AppMode.ImportImage:
                    if (_ImportImageVM == null)
                        _ImportImageVM = new ImportImageViewModel(_AppController);
                    nav = _ImportImageVM;
                    break;
                case AppMode.EditImage:
                    if (_EditImageVM == null)
                        _EditImageVM = new EditImageViewModel(_AppController);
                    nav = _EditImageVM;
                    break;
                case AppMode.FirstRunStart:
                    if (_FirstRunStartVM == null)
                        _FirstRunStartVM = new FirstRunStartViewModel(_AppController);
                    nav = _FirstRunStartVM;
                    break;
                case AppMode.TrialRunStart:
                    if (_TrialRunStartVM == null)
                        _TrialRunStartVM = new TrialRunStartViewModel(_AppController);
                    nav = _TrialRunStartVM;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("AppMode");
            }
            return nav;
        }

        /// <summary>
        /// Holds AppMode's default value until the first Navigate call with a different mode
        /// assigns it.
        /// </summary>
        private AppMode _CurrentMode;
        public AppMode CurrentMode
        {
            get { return _CurrentMode; }
            set { _CurrentMode = value; }
        }
    }
}
