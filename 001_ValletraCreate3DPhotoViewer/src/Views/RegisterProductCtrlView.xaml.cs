namespace Valletra.Create3DPhotoViewer.Views
{
	using System.Windows;
	using System.Windows.Controls;

	using Valletra.Create3DPhotoViewer.ViewModels;


	/// <summary>
	/// Interaction logic for RegisterProductCtrlView.xaml
	/// </summary>
	public partial class RegisterProductCtrlView : UserControl
	{

		/// <summary>
		/// The control constructor.
		/// </summary>
		public RegisterProductCtrlView()
		{
			// Must run first: it loads the XAML that wires the focus handler.
			this.InitializeComponent();
		}

		/// <summary>
		/// Notifies us when a field is focused.
		/// </summary>
		private void OnRegisterTextBoxFocused(object sender, RoutedEventArgs e)
		{
			// The pattern match already fails on null, so the null test adds nothing; any other
			// DataContext type is silently ignored rather than throwing.
			if (null != this.DataContext && this.DataContext is RegisterProductCtrlViewModel viewModel)
			{
				viewModel.OnRegisterFieldsFocused();
			}
		}
	}
}
