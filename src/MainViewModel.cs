/*
 * Runs a WiX Burn bootstrapper as one WPF view model: it reacts to engine events for detect, plan,
 * cache and execute, and hosts one of four lazily built views in a single frame. Detection decides
 * between install and uninstall, records the installed architecture and sets the module checkboxes
 * on the install screen's data context. When the user confirms, Plan is requested,
 * OnPlanPackageBegin picks a request state for each package, and OnPlanComplete calls Apply.
 * Progress handlers feed the progress screen and return Result.Cancel once userHasCancelled is
 * set. The shared flags isInstall, isUpgrade, userHasCancelled and encounteredError then choose
 * the Complete screen's wording. An uninstall launched with Display.None builds no views and just
 * plans the uninstall, applies it and quits with the apply status.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;
using System.Windows;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Diagnostics;
using System.Windows.Forms;

namespace GalmeVik
{
	public class MainViewModel : ViewModelBase
	{
		/// <summary>
		/// Cleared by an Uninstall launch or by a GalmeVik package detected Present; during
		/// planning it chooses Present over Absent, and it picks the verb in titles and status
		/// text.
		/// </summary>
		bool isInstall = true;
		bool isUpgrade = false;
		/// <summary>
		/// Set only for an Uninstall launch with Display.None; most handlers then return at once,
		/// so the run is detect complete, plan uninstall, plan complete, apply, then Engine.Quit
		/// with the status.
		/// </summary>
		bool isOldBundle = false;
		/// <summary>
		/// Set by Exit on the progress screen or by a negative apply status; progress callbacks
		/// then hand Result.Cancel to the engine, and the Complete screen reads "Cancelled".
		/// </summary>
		bool userHasCancelled = false;
		/// <summary>
		/// Set by a failed plan, by an error on the GalmeVik or .NET package, or by choosing Cancel
		/// on a files-in-use prompt; the Complete screen reads "Failed" unless userHasCancelled is
		/// also set.
		/// </summary>
		bool encounteredError = false;

		/// <summary>
		/// Each view is built once in SwitchView and reused, so InstallExecute and ExitExecute can
		/// tell the current screen by comparing FrameView with these references.
		/// </summary>
		InstallView		installView;
		OptionsView		optionsView;
		ProgressView	progressView;
		CompleteView	completeView;

		/// <summary>
		/// Created together with their views; handlers that touch installDataContext or
		/// progressDataContext rely on SwitchView having already built them.
		/// </summary>
		InstallViewModel	installDataContext;
		OptionsViewModel	optionsDataContext;
		ProgressViewModel	progressDataContext;
		CompleteViewModel	completeDataContext;

		/// <summary>
		/// Used in the window title and as the version shown on the install screen.
		/// </summary>
		public string getFullProductName()
		{
			return "GalmeVikChinese 7.5.4";
		}
		public string getProductName()
		{
			return "GalmeVikChinese 7.5";
		}

		/// <summary>
		/// The view currently hosted; its DataContext is set to the matching data context on each
		/// switch.
		/// </summary>
		ContentControl frameView;

		/// <summary>
		/// Backing fields for the button states; the command CanExecute lambdas read them through
		/// the properties.
		/// </summary>
		private bool optionsEnabled;
        private bool installEnabled;
        private bool uninstallEnabled;
		private bool exitEnabled;

		private string installName;
		private string exitName;

		private string appName;
		
		/// <summary>
		/// Suffix of the GalmeVik package detected as Present, such as "x64". It stays empty until
		/// one is found, and once set it overrides the architecture picked in the options.
		/// </summary>
		string installedArchitecture = "";

		public ContentControl FrameView
		{
			get
			{
				return frameView;
			}

			set
			{
				frameView = value;
    			RaisePropertyChanged("FrameView");
			}
		}

		public bool OptionsEnabled
		{
			get
			{
				return optionsEnabled;
			}

			set
			{
                optionsEnabled = value;
				RaisePropertyChanged("OptionsEnabled");
			}
		}

		/// <summary>
		/// The setter also copies the value into installDataContext, so it must not run before
		/// SwitchView("Install") has created that object.
		/// </summary>
		public bool InstallEnabled
		{
			get
			{
				return installEnabled;
			}

			set
			{
                installEnabled = value;
				installDataContext.InstallEnabled = installEnabled;
				RaisePropertyChanged("InstallEnabled");
			}
		}

		public bool UninstallEnabled
		{
			get
			{
				return uninstallEnabled;
			}

			set
			{
                uninstallEnabled = value;
				RaisePropertyChanged("UninstallEnabled");
			}
		}

		public bool ExitEnabled
		{
			get
			{
				return exitEnabled;
			}

			set
			{
                exitEnabled = value;
				RaisePropertyChanged("ExitEnabled");
			}
		}

		public string InstallName
		{
			get
			{
				return installName;
			}

			set
			{
                installName = value;
				RaisePropertyChanged("InstallName");
			}
		}

		public string ExitName
		{
			get
			{
				return exitName;
			}

			set
			{
                exitName = value;
				RaisePropertyChanged("ExitName");
			}
		}

		public string AppName
		{
			get
			{
				return appName;
			}

			set
			{
                appName = value;
				RaisePropertyChanged("AppName");
			}
		}

		/// <summary>
		/// Gets the Bootstrapper property.
		/// </summary>
		public BootstrapperApplication Bootstrapper { get; private set; }

		/// <summary>
		/// Initializes a new instance of the MainViewModel class.
		/// </summary>
		public MainViewModel(BootstrapperApplication bootstrapper)
        {
			// Exit starts out available so the window can be closed before detection finishes.
			ExitEnabled = true;
         	Bootstrapper = bootstrapper;

         	// Every engine event is routed to a handler here; most handlers return early or act
         	// differently when isOldBundle is set.
         	Bootstrapper.ApplyComplete += new EventHandler<ApplyCompleteEventArgs>(OnApplyComplete);
         	Bootstrapper.DetectPackageComplete += new EventHandler<DetectPackageCompleteEventArgs>(OnDetectPackageComplete);
         	Bootstrapper.PlanComplete += new EventHandler<PlanCompleteEventArgs>(OnPlanComplete);
         	Bootstrapper.PlanPackageBegin += new EventHandler<PlanPackageBeginEventArgs>(OnPlanPackageBegin);
         	Bootstrapper.ExecuteComplete += new EventHandler<ExecuteCompleteEventArgs>(OnExecuteComplete);
         	Bootstrapper.Progress += new EventHandler<ProgressEventArgs>(OnProgress);
         	Bootstrapper.ResolveSource += new EventHandler<ResolveSourceEventArgs>(OnResolveSource);
         	Bootstrapper.CacheAcquireProgress += new EventHandler<CacheAcquireProgressEventArgs>(OnCacheAcquireProgress);
         	Bootstrapper.CacheAcquireBegin += new EventHandler<CacheAcquireBeginEventArgs>(OnCacheAcquireBegin);
         	Bootstrapper.CacheAcquireComplete += new EventHandler<CacheAcquireCompleteEventArgs>(OnCacheAcquireComplete);
         	Bootstrapper.CacheComplete += new EventHandler<CacheCompleteEventArgs>(OnCacheComplete);
         	Bootstrapper.ExecuteMsiMessage += new EventHandler<ExecuteMsiMessageEventArgs>(OnExecuteMsiMessage);
         	Bootstrapper.ExecuteProgress += new EventHandler<ExecuteProgressEventArgs>(OnExecuteProgress);
         	Bootstrapper.ExecutePackageBegin += new EventHandler<ExecutePackageBeginEventArgs>(OnExecutePackageBegin);
         	Bootstrapper.ExecutePackageComplete += new EventHandler<ExecutePackageCompleteEventArgs>(OnExecutePackageComplete);
         	Bootstrapper.DetectRelatedBundle += new EventHandler<DetectRelatedBundleEventArgs>(OnDetectRelatedBundle);
         	Bootstrapper.DetectComplete += new EventHandler<DetectCompleteEventArgs>(OnDetectComplete);
         	Bootstrapper.ExecuteFilesInUse += new EventHandler<ExecuteFilesInUseEventArgs>(OnExecuteFilesInUse);
         	Bootstrapper.Error += new System.EventHandler<ErrorEventArgs>(OnError);

			Command command = bootstrapper.Command;
			// An Uninstall launch clears isInstall, and one with Display.None also skips all UI
			// setup below.
			if (command.Action == LaunchAction.Uninstall)
			{
				isInstall = false;
				if (command.Display == Display.None)
				{
					isOldBundle = true;
				}
			}

			if (!isOldBundle)
			{
				// Lets other view models change screens by sending a SwitchViewMessage that
				// carries a view name.
				Messenger.Default.Register<SwitchViewMessage>(this, (switchViewMessage) =>
				{
                    SwitchView(switchViewMessage.ViewName);
                });

                AppName = getFullProductName() + " Installation";

                // Three switches build the Options, Complete and Install views and their data
                // contexts. Install comes last so it is the screen shown first, and
                // optionsDataContext exists before its ProductName is set and before install64Bit
                // reads its SelectedArchitecture.
                SwitchView("Options");
                SwitchView("Complete");
                SwitchView("Install");
                optionsDataContext.ProductName = getProductName();
            }
		}

        /// <summary>
        /// Index 0 in the architecture choice means x64. Any other index means x86. A detected
        /// install's architecture overrides the choice.
        /// </summary>
        bool install64Bit() { return installedArchitecture.Length > 0 ? installedArchitecture == "x64" : optionsDataContext.SelectedArchitecture == 0; }

        #region Commands

        /// <summary>
        /// Created on first access and cached; its CanExecute reads OptionsEnabled, so the button
        /// follows that flag.
        /// </summary>
        private RelayCommand optionsCommand;

		/// <summary>
		/// Gets the OptionsCommand.
		/// </summary>
		public RelayCommand OptionsCommand
		{
			get
			{
				return optionsCommand ?? (optionsCommand = new RelayCommand(() => OptionsExecute(),
				() => { return OptionsEnabled; }));
			}
		}

		private RelayCommand installCommand;

		/// <summary>
		/// Gets the InstallCommand.
		/// </summary>
		public RelayCommand InstallCommand
		{
			get
			{
				return installCommand ?? (installCommand = new RelayCommand(() => InstallExecute(),
				() => { return InstallEnabled; }));
			}
		}

		private RelayCommand uninstallCommand;

		/// <summary>
		/// Gets the UninstallCommand.
		/// </summary>
		public RelayCommand UninstallCommand
		{
			get
			{
				return uninstallCommand ?? (uninstallCommand = new RelayCommand(() => UninstallExecute(),
				() => { return UninstallEnabled; }));
			}
		}

		private RelayCommand exitCommand;

		/// <summary>
		/// Gets the ExitCommand.
		/// </summary>
		public RelayCommand ExitCommand
		{
			get
			{
				// Has no CanExecute predicate, so the command itself never refuses; the button's
				// state is bound to ExitEnabled separately.
				return exitCommand ?? (exitCommand = new RelayCommand(() => ExitExecute()));
			}
		}

		#endregion

		#region Command Actions

		/// <summary>
		/// Each case builds its view and data context the first time, then relabels and enables the
		/// shared buttons and hosts the view; an unknown name leaves the frame as it is and only
		/// raises FrameView again.
		/// </summary>
		public void SwitchView(string viewName)
		{
			switch (viewName)
			{
				case "Options":
					if (optionsView == null)
					{
						optionsView = new OptionsView();
						optionsDataContext = new OptionsViewModel();
					}
					{
						// On the options screen the Install button becomes "Ok" and Exit becomes
						// "Cancel"; InstallExecute and ExitExecute check FrameView to store or
						// restore the install location.
						OptionsEnabled = false;
						InstallName = "Ok";
						ExitName = "Cancel";

						FrameView = this.optionsView;
						FrameView.DataContext = this.optionsDataContext;
					}
					break;
				case "Install":
					if (installView == null)
					{
						installView = new InstallView();
						installDataContext = new InstallViewModel();                        
                        installDataContext.setVersion(getFullProductName());
					}
					{
						// Options can be opened only while installing is allowed, so in uninstall
						// mode it stays off.
						OptionsEnabled = installEnabled;
						// For example, once a related bundle was found, isUpgrade is true and the
						// button reads "Upgrade".
						InstallName = isUpgrade ? "Upgrade" : "Install";
						ExitName = "Exit";

						FrameView = this.installView;
						FrameView.DataContext = this.installDataContext;
					}
					break;
				case "Progress":
					if (progressView == null)
					{
						progressView = new ProgressView();
						progressDataContext = new ProgressViewModel();
					}
					{
						if (!isInstall)
						{
							// For an uninstall nothing is downloaded first, so this placeholder
							// stands until OnExecutePackageBegin names a package.
							progressDataContext.PackageName = "Preparing uninstall...";
							progressDataContext.ProgressText = "";
						}
						UninstallEnabled = false;
						InstallEnabled = false;
						OptionsEnabled = false;
						ExitName = "Cancel";

						FrameView = this.progressView;
						FrameView.DataContext = this.progressDataContext;
					}
					break;
				case "Complete":
					if (completeView == null)
					{
						completeView = new CompleteView();
						completeDataContext = new CompleteViewModel();
					}
					// For example, isInstall false with userHasCancelled true gives
					// "Uninstallation Cancelled"; launching the app is offered only after an
					// install that succeeded.
					if (userHasCancelled || encounteredError)
					{
						completeDataContext.CompleteText = (isInstall ? "Installation" : "Uninstallation") + " " + (userHasCancelled ? "Cancelled" : "Failed");
						completeDataContext.LaunchEnabled = false;
					}
					else
					{
						completeDataContext.CompleteText = (isInstall ? "Installation" : "Uninstallation") + " Complete";
						completeDataContext.LaunchEnabled = isInstall;
					}
					{
						ExitName = "Close";
						ExitEnabled = true;

						FrameView = this.completeView;
						FrameView.DataContext = this.completeDataContext;
					}
					break;
			}

			RaisePropertyChanged("FrameView");
		}

		void OptionsExecute()
		{
			SwitchView("Options");
		}

		/// <summary>
		/// On the options screen "Ok" only saves the location and goes back. On the install screen
		/// the license must be accepted before planning starts, and OnPlanComplete continues the
		/// chain by calling Apply.
		/// </summary>
		void InstallExecute()
		{
			if (FrameView == optionsView)
			{
                optionsDataContext.StoreLastInstallLocation();
                SwitchView("Install");
            }
			else if (installDataContext.AcceptLicense)
			{

				// The engine variable is set before Plan so the packages see the chosen folder.
				Bootstrapper.Engine.StringVariables["InstallFolder"] = this.optionsDataContext.InstallLocation;

				Bootstrapper.Engine.Plan(LaunchAction.Install);
				SwitchView("Progress");
			}
			else
			{
                TopMostMessageBox.Show("You must accept the License Agreement.", "Error");
			}
		}

		void UninstallExecute()
		{
			// Uses the same planning handlers as install; with isInstall false, each matching
			// package is requested Absent.
			Bootstrapper.Engine.Plan(LaunchAction.Uninstall);
			SwitchView("Progress");
		}

        /// <summary>
        /// The result depends on the current screen: Cancel on options restores the saved location.
        /// On progress it raises the cancel flag, which the next progress callback passes to the
        /// engine. On a successful install's Complete screen it may start the app. Paths that don't
        /// return shut the dispatcher down.
        /// </summary>
        void ExitExecute()
        {
            if (FrameView == optionsView)
            {
                optionsDataContext.RestoreLastInstallLocation();
                SwitchView("Install");
                return;
            }
            else if (FrameView == progressView)
            {
                userHasCancelled = true;
                ExitEnabled = false;
                SwitchView("Complete");
                return;
            }
            else if (FrameView == completeView && !userHasCancelled && !encounteredError && isInstall &&
                                                                    completeDataContext.LaunchApplication)
            {
                // The executable path is built from the chosen install location, for example
                // C:\Apps + "\program\galmevik.exe".
                string path = this.optionsDataContext.InstallLocation + "\\program\\galmevik.exe";
                ProcessStartInfo startInfo = new ProcessStartInfo(path);
                Process.Start(startInfo);                
                
            }
            // Paths that do not return above end here, whether or not the application was
            // launched.
            DorveRia.BootstrapperDispatcher.InvokeShutdown();
        }

        #endregion

        #region Bootstrapper Events

        /// <summary>
        /// In the silent path this ends the engine with the apply status. Otherwise the buttons
        /// stay off, and a negative status is reported as a cancel. SwitchView is invoked on the
        /// dispatcher, because WPF views belong to the UI thread.
        /// </summary>
        void OnApplyComplete(object sender, ApplyCompleteEventArgs e)
		{
			if (isOldBundle)
			{
				Bootstrapper.Engine.Quit(e.Status);
				return;
			}

			OptionsEnabled = false;
			InstallEnabled = false;
			UninstallEnabled = false;

			if (e.Status < 0)
			{
				userHasCancelled = true;
				DorveRia.BootstrapperDispatcher.Invoke(() => SwitchView("Complete"));
			}
		}

		/// <summary>
		/// GalmeVik packages set the mode: a Present one switches to uninstall and records its last
		/// three characters, for example "GalmeVik_x64" gives "x64". An Absent one is ignored once
		/// an architecture is recorded, so x64 Present followed by x86 Absent stays in uninstall
		/// mode. Other packages set the module checkboxes for the chosen architecture.
		/// </summary>
		void OnDetectPackageComplete(object sender, DetectPackageCompleteEventArgs e)
		{
			if (isOldBundle)
			{
				return;
			}

			if (e.PackageId.StartsWith("GalmeVik"))
			{
				if (!isInstall)
				{
					if (e.State == PackageState.Present)
					{
						installedArchitecture = e.PackageId.Substring(e.PackageId.Length - 3);
					}
					InstallEnabled = false;
					UninstallEnabled = true;
					return;
				}

				if (e.State == PackageState.Absent)
				{
					if (installedArchitecture.Length > 0)
					{
						return;
					}

					OptionsEnabled = true;
					isInstall = true;
					InstallEnabled = true;
				}
				else if (e.State == PackageState.Present)
				{
					installedArchitecture = e.PackageId.Substring(e.PackageId.Length - 3);
					isInstall = false;
					InstallEnabled = false;
					UninstallEnabled = true;
				}
			}
			else
			{
				string architecture = install64Bit() ? "x64" : "x86";
				if (installedArchitecture.Length > 0)
				{
					architecture = installedArchitecture;
				}

				if (e.PackageId == "HC_" + architecture ||
					e.PackageId == "VSM_" + architecture)
				{
					// When HC_ or VSM_ for this architecture is reported, every module choice is
					// unchecked and locked, whatever its state.
					installDataContext.ConveyorEnabled = false;
					installDataContext.AStarEnabled = false;
					installDataContext.AGVEnabled = false;
					installDataContext.InstallConveyor = false;
					installDataContext.InstallAStar = false;
					installDataContext.InstallAGV = false;
					installDataContext.ModulesEnabled = false;
				}
				else if (isInstall)
				{
					// In install mode Conveyor is offered checked. A Present module is checked and
					// locked, and because OnPlanPackageBegin needs the Enabled flag, locking it
					// also keeps it out of the plan.
					if (e.PackageId == "Conveyor_" + architecture)
					{
						installDataContext.InstallConveyor = true;
						if (e.State == PackageState.Present)
						{
							installDataContext.ConveyorEnabled = false;
						}
					}
					else if (e.PackageId == "AGV_" + architecture)	//is AGV?
					{
						if (e.State == PackageState.Present)
						{
							installDataContext.AGVEnabled = false;
							installDataContext.InstallAGV = true;
						}
					}
					else if (e.PackageId == "AStar_" + architecture) //is AStar?
					{
						if (e.State == PackageState.Present)
						{
							installDataContext.AStarEnabled = false;
							installDataContext.InstallAStar = true;
						}
					}
				}
				else
				{
					// In uninstall mode an Absent module is locked so it is not planned for
					// removal, and a present one is checked so it is removed.
					if (e.PackageId == "Conveyor_" + architecture)
					{
						if (e.State == PackageState.Absent)
						{
							installDataContext.ConveyorEnabled = false;
						}
						else
						{
							installDataContext.InstallConveyor = true;
						}
					}
					else if (e.PackageId == "AGV_" + architecture)
					{
						if (e.State == PackageState.Absent)
						{
							installDataContext.AGVEnabled = false;
						}
						else
						{
							installDataContext.InstallAGV = true;
						}
					}
					else if (e.PackageId == "AStar_" + architecture)
					{
						if (e.State == PackageState.Absent)
						{
							installDataContext.AStarEnabled = false;
						}
						else
						{
							installDataContext.InstallAStar = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Silent runs request None for every package. Otherwise a package is requested Present for
		/// install or Absent for uninstall only when its id ends with the planned architecture;
		/// modules must also be checked and enabled. For example, on x64 "AGV_x86" gets None, while
		/// "AGV_x64" with InstallAGV and AGVEnabled gets Present. Ids matching no prefix keep the
		/// engine's own choice.
		/// </summary>
		void OnPlanPackageBegin(object sender, PlanPackageBeginEventArgs e)
		{
			if (isOldBundle)
			{
				e.State = RequestState.None;
				return;
            }
            string architecture = install64Bit() ? "x64" : "x86";

            if (e.PackageId.StartsWith("HC"))
			{
				e.State = e.PackageId.EndsWith(architecture) ? (isInstall ? RequestState.Present : RequestState.Absent) : RequestState.None;
			}
			else if (e.PackageId.StartsWith("VSM"))
			{
				e.State = e.PackageId.EndsWith(architecture) ? (isInstall ? RequestState.Present : RequestState.Absent) : RequestState.None;
			}
			else if (e.PackageId.StartsWith("Conveyor"))//Conveyor
			{
				var planModule = ( this.installDataContext.InstallConveyor && this.installDataContext.ConveyorEnabled &&
				                e.PackageId.EndsWith(architecture) );
				e.State = planModule ? (isInstall ? RequestState.Present : RequestState.Absent) : RequestState.None;
			}
			else if (e.PackageId.StartsWith("AGV"))//AGV
			{
				var planModule = ( this.installDataContext.InstallAGV && this.installDataContext.AGVEnabled &&
								e.PackageId.EndsWith(architecture) );
				e.State = planModule ? (isInstall ? RequestState.Present : RequestState.Absent) : RequestState.None;
			}
			else if (e.PackageId.StartsWith("AStar"))
			{
				var planModule = ( this.installDataContext.InstallAStar && this.installDataContext.AStarEnabled &&
								e.PackageId.EndsWith(architecture) );
				e.State = planModule ? (isInstall ? RequestState.Present : RequestState.Absent) : RequestState.None;
			}
			else if (e.PackageId.StartsWith("GalmeVik"))
			{
                e.State = e.PackageId.EndsWith(architecture) ? (isInstall ? RequestState.Present : RequestState.Absent) : RequestState.None;                
            }
        }
        
		void OnPlanComplete(object sender, PlanCompleteEventArgs e)
		{
			// Apply runs only after a plan succeeds. A failed plan ends the silent uninstall with
			// its status, or shows the Complete screen as failed.
			if (e.Status >= 0)
			{
				Bootstrapper.Engine.Apply(IntPtr.Zero);
			}
			else if (isOldBundle)
			{
				Bootstrapper.Engine.Quit(e.Status);
			}
			else
			{
				encounteredError = true;
				DorveRia.BootstrapperDispatcher.Invoke(() => SwitchView("Complete"));
			}
		}

		/// <summary>
		/// For a message shaped like "Action 12:00:00: InstallFiles. Copying new files", the third
		/// space-separated word "InstallFiles." is taken and its dot trimmed. The regex then puts a
		/// space at each case or letter boundary, giving "Install Files".
		/// </summary>
		void OnExecuteMsiMessage(object sender, ExecuteMsiMessageEventArgs e)
		{
			if (isOldBundle)
			{
				return;
			}

			if (e.MessageType == InstallMessage.ActionStart)
			{
				string packageName = e.Message.Split(' ')[2];
				packageName = packageName.TrimEnd('.');

				Regex regex = new Regex(@"
                 (?<=[A-Z])(?=[A-Z][a-z]) |
                 (?<=[^A-Z])(?=[A-Z]) |
                 (?<=[A-Za-z])(?=[^A-Za-z])", RegexOptions.IgnorePatternWhitespace);

				progressDataContext.ProgressText = regex.Replace(packageName, " ");
			}
		}

		/// <summary>
		/// Overall progress is shown, and a pending cancel is returned to the engine through
		/// e.Result.
		/// </summary>
		void OnProgress(object sender, ProgressEventArgs e)
		{
			if (isOldBundle)
			{
				return;
			}

			progressDataContext.ProgressPercent = e.OverallPercentage;
			if (userHasCancelled)
			{
				e.Result = Result.Cancel;
			}
		}

		/// <summary>
		/// Same as OnProgress but with the per-package percentage during execution.
		/// </summary>
		void OnExecuteProgress(object sender, ExecuteProgressEventArgs e)
		{
			if (isOldBundle)
			{
				return;
			}

			progressDataContext.ProgressPercent = e.ProgressPercentage;
			if (userHasCancelled)
			{
				e.Result = Result.Cancel;
			}
		}

		void OnCacheAcquireProgress(object sender, CacheAcquireProgressEventArgs e)
		{
			if (isOldBundle)
			{
				return;
			}

			progressDataContext.ProgressPercent = e.OverallPercentage;

			// The last four characters are dropped, so "AGV_x64" gives "AGV" and "GalmeVik_x64"
			// gives "GalmeVik"; only "GalmeVik" gets no "Module" suffix.
			string packageName = e.PackageOrContainerId.Substring(0, e.PackageOrContainerId.Length - 4);
			progressDataContext.ProgressText = "Downloading " + packageName + (packageName == "GalmeVik" ? "" : "Module");

			if (userHasCancelled)
			{
				e.Result = Result.Cancel;
			}
		}

		void OnCacheAcquireBegin(object sender, CacheAcquireBeginEventArgs e)
		{
			if (isOldBundle)
			{
				return;
			}

			// The bar is reset for each package or container that starts downloading.
			progressDataContext.ProgressPercent = 0;

			string packageName = e.PackageOrContainerId.Substring(0, e.PackageOrContainerId.Length - 4);
			progressDataContext.ProgressText = "Beginning download of " + packageName + (packageName == "GalmeVik" ? "" : "Module");
		}

		void OnCacheAcquireComplete(object sender, CacheAcquireCompleteEventArgs e)
		{
			if (isOldBundle)
			{
				return;
			}

			progressDataContext.ProgressPercent = 100;

			string packageName = e.PackageOrContainerId.Substring(0, e.PackageOrContainerId.Length - 4);
			progressDataContext.ProgressText = "Download of " + packageName + (packageName == "GalmeVik" ? "" : "Module") + " Complete";
		}

        /// <summary>
        /// Once caching ends, the package line shows a generic message and the detail line is
        /// cleared.
        /// </summary>
        void OnCacheComplete(object sender, CacheCompleteEventArgs e)
        {
            if (isOldBundle)
            {
                return;
            }

            progressDataContext.ProgressPercent = 100;
            progressDataContext.PackageName = "Download Complete";
            progressDataContext.ProgressText = "";
        }

		/// <summary>
		/// Shows every error in a message box titled with the verb and package, such as "Error
		/// Upgrading GalmeVik". "Netfx4Full" is shown as ".NET 4.0". Only errors on GalmeVik or
		/// .NET mark the run failed; module errors just show the box.
		/// </summary>
		void OnError(object sender, ErrorEventArgs e)
		{
            // An error not tied to a package comes with no PackageId, and its title names none.
            string packageName = e.PackageId != null && e.PackageId.Length >= 4 ? e.PackageId.Substring(0, e.PackageId.Length - 4) : e.PackageId;
            if (e.PackageId == "Netfx4Full")
            {
                packageName = ".NET 4.0";
            }

            TopMostMessageBox.Show(e.ErrorMessage, "Error " + (isUpgrade ? "Upgrading" : isInstall ? "Installing" : "Uninstalling") + " " + packageName);
            if (packageName == "GalmeVik" || packageName == ".NET 4.0")
            {
                encounteredError = true;
            }
        }

        void OnExecuteFilesInUse(object sender, ExecuteFilesInUseEventArgs e)
        {
            // The same four-character suffix strip as elsewhere, for example "Conveyor_x86" gives
            // "Conveyor".
            string packageName = e.PackageId.Substring(0, e.PackageId.Length - 4);
            if (e.PackageId == "Netfx4Full")
            {
                packageName = ".NET 4.0";                
            }

            // The choice is passed to the engine. Cancel also marks the run as failed.
            DialogResult result = TopMostMessageBox.Show("Unable to continue installation, files are in use. Please close GalmeVik before continuing.", "Error " + (isInstall ? "Installing" : "Uninstalling") + " " + packageName, MessageBoxButtons.RetryCancel);
            e.Result = result == DialogResult.Cancel ? Result.Cancel : Result.Retry;
            if (result == DialogResult.Cancel)
            {
                encounteredError = true;
            }
        }

        /// <summary>
        /// Resets the bar and names the package being executed. An id that parses as a GUID once
        /// its first and last characters are dropped, such as one wrapped in braces, is shown as a
        /// clean-up step instead.
        /// </summary>
        void OnExecutePackageBegin(object sender, ExecutePackageBeginEventArgs e)
		{
			if (isOldBundle)
			{
				return;
			}

			progressDataContext.ProgressPercent = 0;
									   
            string packageName = e.PackageId.Substring(0, e.PackageId.Length - 4);

			Guid guid;

            if (Guid.TryParse(e.PackageId.Substring(1, e.PackageId.Length - 2), out guid))
            {
                progressDataContext.PackageName = "Cleaning Up...";
                progressDataContext.ProgressText = "";
            }
            else
            {
                progressDataContext.PackageName = (isUpgrade ? "Upgrading" : isInstall ? "Installing" : "Uninstalling") + " " + packageName + "...";
				progressDataContext.ProgressText = "Opening package";
            }
		}

		void OnExecutePackageComplete(object sender, ExecutePackageCompleteEventArgs e)
		{
			if (isOldBundle)
			{
				return;
			}

			progressDataContext.ProgressPercent = 100;
		}

		/// <summary>
		/// Shows the Complete screen as soon as execution ends; success or failure comes from the
		/// flags set earlier.
		/// </summary>
		void OnExecuteComplete(object sender, ExecuteCompleteEventArgs e)
		{
			DorveRia.BootstrapperDispatcher.Invoke(() => SwitchView("Complete"));
		}

		/// <summary>
		/// Called when a package's source is not found locally.
		/// </summary>
		void OnResolveSource(object sender, ResolveSourceEventArgs e)
		{
			if (isOldBundle)
			{
				return;
			}

			var architecture = install64Bit() ? "x64" : "x86";

			// Only packages for the planned architecture that have a download source get
			// downloaded.
			if (!string.IsNullOrEmpty(e.DownloadSource) && e.PackageOrContainerId.EndsWith(architecture))
			{
				e.Result = Result.Download;
				progressDataContext.PackageName = "Please wait, downloading installation files...";
				progressDataContext.ProgressText = "Contacting server";
			}
		}

		void OnDetectRelatedBundle(object sender, DetectRelatedBundleEventArgs e)
		{
			if (e.Version.ToString() == "7.5.0.0")
			{
                TopMostMessageBox.Show("Sorry for the inconvenience, but to upgrade from 7.5.0 you'll need to first uninstall it manually.", "Manual Uninstall");
				System.Environment.Exit(0);
			}
			else
			{
				isUpgrade = true;

				if (!isOldBundle)
				{
					this.installDataContext.IsUpgrade = true;
                    AppName = getFullProductName() + " Upgrade";
					InstallName = "Upgrade";
				}
			}
		}

		/// <summary>
		/// Only the silent path plans on its own once detection ends; the UI path waits for the
		/// user to press Install or Uninstall.
		/// </summary>
		void OnDetectComplete(object sender, DetectCompleteEventArgs e)
		{
			if (isOldBundle)
			{
				Bootstrapper.Engine.Plan(LaunchAction.Uninstall);
			}
		}

		#endregion
	}
}
