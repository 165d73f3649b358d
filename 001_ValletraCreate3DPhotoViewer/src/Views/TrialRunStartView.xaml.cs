/*
 * Page for the trial-run start step; it keeps the supplied view model and makes it the data
 * context before the XAML loads.
 */
using System.Windows.Controls;
using Valletra.Create3DPhotoViewer.ViewModels;

namespace Valletra.Create3DPhotoViewer.Views
{
    /// <summary>
    /// Interaction logic for TrialRunStartView.xaml
    /// </summary>
    public partial class TrialRunStartView : Page
    {
        private TrialRunStartViewModel _VM;

        public TrialRunStartView(TrialRunStartViewModel vm)
        {
            _VM = vm;
            DataContext = _VM;

            InitializeComponent();
        }
    }
}
