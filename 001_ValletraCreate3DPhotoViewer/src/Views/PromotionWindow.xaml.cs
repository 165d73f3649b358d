/*
 * A window for the promotion screen whose DataContext is the given PromotionViewModel, set before
 * the XAML is loaded so its bindings use that view model.
 */
using System.Windows;

using Valletra.Create3DPhotoViewer.ViewModels;

namespace Valletra.Create3DPhotoViewer.Views
{
    /// <summary>
    /// Interaction logic for PromotionWindow.xaml
    /// </summary>
    public partial class PromotionWindow : Window
    {
        PromotionViewModel _VM;

        public PromotionWindow(PromotionViewModel vm)
        {
            _VM = vm;
            DataContext = _VM;
            InitializeComponent();
        }
    }
}
