/*
 * Drives a product-key entry screen: a key is submitted through OnKeyEntered or the bound
 * ActivateProductCommand, checked by UtilityFunctions, and the outcome is published through
 * bindable flags and a status message. Both entry paths end in the private ActivateProduct helper,
 * which sets IsActivationSuccess and ActivationComment. Only OnKeyEntered also marks the button as
 * clicked and hands a successful key to the application controller. OnKeyEntering clears the flags
 * so the result from the previous key does not stay on screen.
 */
namespace Valletra.Create3DPhotoViewer.ViewModels
{
    using System.Windows.Input;
    using Valletra.Create3DPhotoViewer.Commands;
    using Valletra.Create3DPhotoViewer.Controller;
    using Valletra.Create3DPhotoViewer.Properties;
    using Valletra.Create3DPhotoViewer.Utils;

	public class EnterKeyCtrlViewModel : BaseViewModel
	{
		private bool _IsActivateBtnClicked;

		private bool _IsActivationSuccess;

		private DelegateCommand<string> _ActivateProductCommand;

        private string _ActivationComment = string.Empty;

		public EnterKeyCtrlViewModel(IApplicationController ac)
		{
			this._AppController = ac;
		}

		public void OnKeyEntered(string key)
		{
			// Raised before activation runs, so bound views see the click before any result.
			this.IsActivateBtnClicked = true;
            // The key reaches the controller only when this activation call returns true.
            if(UtilityFunctions.ActivateProduct(key))
			{
				this._AppController.EnteredProductKey = key;
			}
			
			this.ActivateProduct(key);
		}

		public void OnKeyEntering()
		{
			// Both flags return to false while typing, so an earlier result is hidden.
			this.IsActivateBtnClicked = false;
			this.IsActivationSuccess = false;
		}

		// Properties
		public bool IsActivateBtnClicked
		{
			get
			{
				return this._IsActivateBtnClicked;
			}
			set
			{
				this._IsActivateBtnClicked = value;
				this.RaisePropertyChanged("IsActivateBtnClicked");
			}
		}

		public string ActivationComment
		{
			get
			{
				return this._ActivationComment;
			}
			set
			{
				this._ActivationComment = value;
				this.RaisePropertyChanged("ActivationComment");
			}
		}

		public bool IsActivationSuccess
		{
			get
			{
				return this._IsActivationSuccess;
			}
			set
			{
				this._IsActivationSuccess = value;
				this.RaisePropertyChanged("IsActivationSuccess");
			}
		}

		// Commands
		public ICommand ActivateProductCommand
		{
			get
			{
				// Built on first read and cached, so every binding shares one command.
				if (this._ActivateProductCommand == null)
				{
                    this._ActivateProductCommand = new DelegateCommand<string>(this.ActivateProduct);
				}
				return this._ActivateProductCommand;
			}
		}

		// Helpers
		private void ActivateProduct(string productKey)
		{
            this.IsActivationSuccess = UtilityFunctions.ActivateProduct(productKey);
			// On success, the message depends on whether the key's status is Trial or not.
			if (this.IsActivationSuccess)
			{
				this.ActivationComment = (UtilityFunctions.CheckProductStatus(productKey) == UtilityFunctions.ProductStatus.Trial) ? Properties.Resources.FirstRunScreen_ActivateTrialSuccess : Properties.Resources.FirstRunScreen_ActivateFullSuccess;
			}
			else
			{
				this.ActivationComment = Properties.Resources.FirstRunScreen_ActivateError;
			}
		}
	}
}
