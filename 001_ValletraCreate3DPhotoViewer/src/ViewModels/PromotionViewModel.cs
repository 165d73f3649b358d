/*
 * View model for a promotion dialog. It offers a close command, which asks the window service to
 * close the Promotion dialog by name, and two commands that open an address built by
 * UtilityFunctions.ComposeRedirectURL with Process.Start. NotShowAgain reads and writes a flag in
 * the application settings. Commands are created on first read and reused.
 */
using System.Runtime.CompilerServices;
using System.Windows.Input;

using Valletra.Create3DPhotoViewer.Commands;
using Valletra.Create3DPhotoViewer.Utils;
using Valletra.Create3DPhotoViewer.Controller;
using System.Diagnostics;
using Valletra.Create3DPhotoViewer.Properties;

namespace Valletra.Create3DPhotoViewer.ViewModels
{
    public class PromotionViewModel : BaseViewModel
    {
        private DelegateCommand _CloseWndCommand;
		private DelegateCommand _GotoPromotionOneCommand;
		private DelegateCommand _GotoPromotionTwoCommand;

		public PromotionViewModel(IApplicationController ac)
        {
            _AppController = ac;
        }
		public ICommand CloseWndCommand
         {
             get
             {
                 if (_CloseWndCommand == null)
                     _CloseWndCommand = new DelegateCommand(CloseWnd);
                 return _CloseWndCommand;
             }
         }

		 public ICommand GotoPromotionOneCommand
		 {
			 get
			 {
				 if (_GotoPromotionOneCommand == null)
					 _GotoPromotionOneCommand = new DelegateCommand(GotoPromotionOne);
				 return _GotoPromotionOneCommand;
			 }
		 }

		 public ICommand GotoPromotionTwoCommand
		 {
			 get
			 {
				 if (_GotoPromotionTwoCommand == null)
					 _GotoPromotionTwoCommand = new DelegateCommand(GotoPromotionTwo);
				 return _GotoPromotionTwoCommand;
			 }
		 }
		 /// <summary>
		 /// Each set saves the settings at once, so the choice persists even if the dialog is then
		 /// closed without any other action.
		 /// </summary>
		 public bool NotShowAgain
		 {
			 get
			 {
				 return Settings.Default.NotShowPromptAgain;
			 }
			 set
			 {
				 Settings.Default.NotShowPromptAgain = value;
				 Settings.Default.Save();
			 }
		 }
		 /// <summary>
		 /// The name string of DialogBoxType.Promotion has to match the name under which the window
		 /// service opened this dialog.
		 /// </summary>
		 private void CloseWnd()
		 {
			_AppController.WindowService.CloseDialog(WindowService.DialogBoxType.Promotion.ToString());
		 }

		 /// <summary>
		 /// Both promotion commands make the same call with the same argument.
		 /// </summary>
		 private void GotoPromotionOne()
		 {
			 System.Diagnostics.Process.Start(UtilityFunctions.ComposeRedirectURL(string.Empty));
		 }

		 private void GotoPromotionTwo()
		 {
			 System.Diagnostics.Process.Start(UtilityFunctions.ComposeRedirectURL(string.Empty));
		 }
	}
}
