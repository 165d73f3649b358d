/*
 * Window that shows the preview image and passes key presses and double-clicks to its view model,
 * which forwards them to the application controller.
 */
using System.Windows;
using System.Windows.Input;
using Valletra.Create3DPhotoViewer.ViewModels;

namespace Valletra.Create3DPhotoViewer.Views
{
    /// <summary>
    /// Interaction logic for PreviewWindow.xaml
    /// </summary>
    public partial class PreviewWindow : Window
    {
        private readonly PreviewViewModel _vm;

        public PreviewWindow(PreviewViewModel vm)
        {
            _vm = vm;
            DataContext = _vm;

            InitializeComponent();
        }

        private void PreviewWindow_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            _vm.OnPreviewAreaKeyDown(e.Key);
        }

        private void PreviewWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // ClickCount 2 picks out the second press of a double-click; single clicks do nothing.
            if (e.ClickCount == 2)
            {
                _vm.OnPreviewAreaDoubleClick();
            }
        }

    }
}
