/*
 * View model for a buy-now control that stays visible until a registration succeeds. It listens to
 * the static UtilityFunctions.OnRegistered event and flips Shown, which the view binds to. Its
 * lazily created command opens a purchase address, composed from the controller's entered product
 * key, with Process.Start.
 */
using System.Windows.Input;

using Valletra.Create3DPhotoViewer.Commands;
using Valletra.Create3DPhotoViewer.Utils;
using Valletra.Create3DPhotoViewer.Controller;
using System.Diagnostics;

namespace Valletra.Create3DPhotoViewer.ViewModels
{
    public class BuyNowCtrlViewModel : BaseViewModel
    {
        private DelegateCommand _BrowsePurchaseCommand;

		private bool _Shown = true;

		public BuyNowCtrlViewModel(IApplicationController ac)
		{
			// register event
			UtilityFunctions.OnRegistered += OnRegistered;
			_AppController = ac;
		}
		public ICommand BrowsePurchaseCommand
        {
            get
            {
                if (_BrowsePurchaseCommand == null)
                {
                    _BrowsePurchaseCommand = new DelegateCommand(BrowsePurchasePage);
                }
                return _BrowsePurchaseCommand;
            }
        }

        private void BrowsePurchasePage()
        {
			Process.Start(UtilityFunctions.ComposeRedirectURL(_AppController.EnteredProductKey, UtilityFunctions.RedirectType.buy));
        }

		/// <summary>
		/// Success hides the control (Shown false) and failure shows it again; the setter raises
		/// the change notification so the binding follows.
		/// </summary>
		private void OnRegistered(bool isSuccess)
		{
			Shown = !isSuccess;
        }

		public bool Shown
		{
			get { return _Shown; }
			set
			{
				_Shown = value;
				RaisePropertyChanged("Shown");
			}
		}
    }
}
