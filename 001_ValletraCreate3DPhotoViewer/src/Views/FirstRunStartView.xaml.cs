/*
 * Page for the first-run start mode, which is handed its view model by the caller and binds to it.
 */
using System.Windows;
using System.Windows.Controls;
using Valletra.Create3DPhotoViewer.ViewModels;

namespace Valletra.Create3DPhotoViewer.Views
{
	/// <summary>
	/// Interaction logic for FirstRunStartView.xaml
	/// </summary>
	public partial class FirstRunStartView : Page
    {
        #region Fields

        FirstRunStartViewModel _VM;

        #endregion Fields

        #region Constructors

        public FirstRunStartView(FirstRunStartViewModel vm)
		{
            _VM = vm;
            // DataContext is set before InitializeComponent, so bindings declared in the XAML find
            // the view model when the page's elements are created.
            this.DataContext = _VM;

			this.InitializeComponent();
        }

        #endregion Constructors
    }
}
