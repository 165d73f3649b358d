using System.Windows;
using System.Windows.Controls;

namespace Valletra.Create3DPhotoViewer.Views
{
	/// <summary>
	/// Interaction logic for BuyNowCtrlView.xaml
	/// </summary>
	public partial class BuyNowCtrlView : UserControl
	{
		/// <summary>
		/// Code-behind for the buy-now view; all content comes from its XAML.
		/// </summary>
		public BuyNowCtrlView()
		{
			// Builds the XAML content; without this call the control stays empty.
			InitializeComponent();
		}
	}
}
