/*
 * Trial-start screen that composes three child view models for entering a key, free glasses and
 * buying, and exposes the product's trial and activation state to the view. IsGoEnabled and
 * IsTrialVersion are computed on every read through UtilityFunctions from the controller's entered
 * product key. They are refreshed by relaying the key view model's IsActivationSuccess change. The
 * go command switches the app from TrialRunStart to ImportImage.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;

using Valletra.Create3DPhotoViewer.Commands;
using Valletra.Create3DPhotoViewer.Utils;
using Valletra.Create3DPhotoViewer.Controller;

namespace Valletra.Create3DPhotoViewer.ViewModels
{
    public class TrialRunStartViewModel : BaseViewModel, INavItem
    {
        #region var
        private DelegateCommand _GoToStepOneCommand;
        #endregion

        public TrialRunStartViewModel(IApplicationController ac)
        {
            _AppController = ac;
			EnterKeyCtrlVM = new EnterKeyCtrlViewModel(ac);
			// The subscription is needed because the two computed properties have no setters;
			// without it the view would not update after a key is activated.
			EnterKeyCtrlVM.PropertyChanged += OnPropertyChanged;
			FreeGlassCtrlVM = new FreeGlassCtrlViewModel(ac);
			BuyCtrlVM = new BuyNowCtrlViewModel(ac);
        }

        public void Activated()
        {
        }

        public void Deactivated()
        {
        }

		private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "IsActivationSuccess":
					RaisePropertyChanged("IsGoEnabled");
					RaisePropertyChanged("IsTrialVersion");
					break;
				default:
					break;
			}
		}
		public string PurchaseGlassOnlineContent
        {
            get
            {
                return UtilityFunctions.GetPurchaseGlassOnlineContent();
            }
        }

        public string PurchaseOfflineContent
        {
            get
            {
                return  UtilityFunctions.GetPurchaseOfflineContent();
            }
        }

		public bool IsTrialVersion
		{
			get
			{
				// Checked against the controller's entered product key each time the binding reads
				// it.
				return UtilityFunctions.CheckProductStatus(_AppController.EnteredProductKey) == UtilityFunctions.ProductStatus.Trial;
			}
		}
		public EnterKeyCtrlViewModel EnterKeyCtrlVM
		{
			get;
			set;
		}
		public FreeGlassCtrlViewModel FreeGlassCtrlVM
		{
			get;
			set;
		}
		public BuyNowCtrlViewModel BuyCtrlVM
		{
			get;
			set;
		}

		public bool IsGoEnabled
		{
			get
			{
				// ActivateProduct is called on every read of this property, not once per key
				// entry.
				bool isActivated = UtilityFunctions.ActivateProduct(_AppController.EnteredProductKey);
				return isActivated;
			}
		}

		#region Commands
		public ICommand GoToStepOneCommand
        {
            get
            {
                if (_GoToStepOneCommand == null)
                {
                    _GoToStepOneCommand = new DelegateCommand(GoToStepOne);
                }
                return _GoToStepOneCommand;
            }
        }

        private void GoToStepOne()
        {
            _AppController.ChangeMode(AppMode.TrialRunStart, AppMode.ImportImage);
        }
        #endregion
    }
}
