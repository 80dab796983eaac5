using System;
using System.Windows.Threading;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

[assembly: BootstrapperApplication(typeof(GalmeVik.DorveRia))]

namespace GalmeVik
{
	/// <summary>
	/// Customized WPF Bootstrapper Application for a GalmeVik install
	/// </summary>
	public class DorveRia : BootstrapperApplication
	{
		/// <summary>
		/// Dispatcher that the WPF application runs with.
		/// </summary>
		public static Dispatcher BootstrapperDispatcher { get; private set; }

		private static EventHandler closeWindowRequest;

		/// <summary>
		/// Stores the Dispatcher on which the UI is running. 
		/// Main entry of the WPF application.
		/// </summary>
		protected override void Run()
		{
			this.Engine.Log(LogLevel.Verbose, "Launching DorveRia UX");
			// Captured before any window exists, so code on other threads can post UI work to this
			// dispatcher.
			BootstrapperDispatcher = Dispatcher.CurrentDispatcher;

			var vm = new MainViewModel(this);
			vm.Bootstrapper.Engine.Detect();

			var view = new MainView();
			view.DataContext = vm;

			// The title binds as a DynamicResource, so adding it after the view is built still
			// updates the title.
			view.Resources.Add("applicationName", vm.getFullProductName());

			view.Closed += (sender, e) =>
			{
				BootstrapperDispatcher.InvokeShutdown();
			};

			view.Show();
			// Blocks until the Closed handler shuts the dispatcher down; only then is the engine
			// told to quit with code 0.
			Dispatcher.Run();
			this.Engine.Quit(0);
		}
	}
}
