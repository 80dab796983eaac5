/*
 * Code-behind for the install view, which loads its XAML content and handles clicks on the license
 * agreement link.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using System.Windows.Markup;

namespace GalmeVik
{
	/// <summary>
	/// Interaction logic for InstallView.xaml
	/// </summary>
	public partial class InstallView : ContentControl
	{
		public InstallView()
		{
			this.InitializeComponent();
		}

		private void ShowLicenseAgreement(object sender, RoutedEventArgs e)
		{
			// Only clicks from the license link pass this check. The address then goes to
			// Process.Start for the system to open.
			if (sender == EULALink)
				Process.Start(@"https://www.simvendor.example/sw/product/eula");
		}
	}
}
