namespace Valletra.Create3DPhotoViewer.Views
{
    using System.Windows.Controls;
    using System.Windows.Input;

    using Valletra.Create3DPhotoViewer.ViewModels;

    /// <summary>
    /// Interaction logic for the freeglass ctrl view.
    /// </summary>
    public partial class FreeGlassCtrlView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the FreeGlassCtrlView class.
        /// </summary>
        public FreeGlassCtrlView()
        {
            // This hooks up the mouse handlers named in the XAML.
            this.InitializeComponent();
        }

        /// <summary>
        /// Event handler when the user clicks on the promo graphic
        /// </summary>
        public void OnPromoGraphicClicked(object sender, MouseButtonEventArgs e)
        {
            // Clicks do nothing unless the DataContext is a FreeGlassCtrlViewModel.
            if (DataContext != null && DataContext is FreeGlassCtrlViewModel)
            {
                (DataContext as FreeGlassCtrlViewModel).BrowseFreeGlassPromo();
            }
        }

        /// <summary>
        /// This event handler sets the hand cursor when the mouse enters the promo graphic
        /// </summary>
        private void OnPromoGraphicMouseEnter(object sender, MouseEventArgs e)
        {
            MouseDevice mouseDevice = Mouse.PrimaryDevice;
            // OverrideCursor applies to the whole application, not just the image, so it stays a
            // hand until the leave handler clears it.
            mouseDevice.OverrideCursor = Cursors.Hand;
        }

        /// <summary>
        /// This event handler restores the original cursor when the mouse leave the promo graphic
        /// </summary>
        private void OnPromoGraphicMouseLeave(object sender, MouseEventArgs e)
        {
            // Clearing the override returns every element to its own Cursor property rather than
            // to a saved value, so any override set elsewhere is dropped too.
            Mouse.PrimaryDevice.OverrideCursor = null;
        }
    }
}
