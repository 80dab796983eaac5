using System.CodeDom.Compiler;
using System.Windows.Controls;
using System.Windows.Markup;

namespace GalmeVik
{
	/// <summary>
	/// Interaction logic for CompleteView.xaml
	/// </summary>
	public partial class CompleteView : ContentControl
	{
		/// <summary>
		/// Bindings expect a DataContext exposing CompleteText, LaunchApplication and
		/// LaunchEnabled.
		/// </summary>
		public CompleteView()
		{
			this.InitializeComponent();
		}
	}
}
