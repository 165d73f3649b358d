using Valletra.Create3DPhotoViewer.Controller;

namespace Valletra.Create3DPhotoViewer.ViewModels
{
    /// <summary>
    /// First screen of a first launch: the trial screen's sub-controls plus online registration.
    /// </summary>
    public class FirstRunStartViewModel : TrialRunStartViewModel
    {
        public FirstRunStartViewModel(IApplicationController ac)
            : base(ac)
        {
            RegisterProductCtrlVM = new RegisterProductCtrlViewModel(ac);
        }

        public RegisterProductCtrlViewModel RegisterProductCtrlVM
        {
            get;
            set;
        }
    }
}
