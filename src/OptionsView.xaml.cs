using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

namespace GalmeVik
{
	/// <summary>
	/// Interaction logic for OptionsView.xaml
	/// </summary>
	public partial class OptionsView : ContentControl
	{
		/// <summary>
		/// The view has no logic of its own. Its DataContext is set by MainViewModel.SwitchView.
		/// </summary>
		public OptionsView()
		{
			this.InitializeComponent();
		}
	}
}
