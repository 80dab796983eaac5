/*
 * Code-behind for the main window. A left-button press on it calls DragMove so the user can drag
 * the window.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;

namespace GalmeVik
{
	/// <summary>
	/// Interaction logic for MainView.xaml
	/// </summary>
	public partial class MainView : Window
	{
		public MainView()
		{
			this.InitializeComponent();
		}

		private void WindowMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			this.DragMove();
		}
	}
}
