/*
 * Holds the install screen's bindable state: an action sentence, a module heading, license
 * acceptance, three module selections and their enabled flags. The InstallEnabled setter is the
 * one place that builds both texts. It reads isUpgrade and version, so those must be set before
 * it. Derived description-visibility flags combine a module's enabled flag with installEnabled,
 * and the setters of either source re-announce them.
 */
using GalaSoft.MvvmLight;

namespace GalmeVik
{
	public class InstallViewModel : ViewModelBase
	{
		/// <summary>
		/// By default only the conveyor module is selected, and every module and the install action
		/// are enabled. InstallText and ModulesText stay null until InstallEnabled is first
		/// assigned.
		/// </summary>
		public InstallViewModel()
		{
			version = @"GalmeVik";
			isUpgrade = false;
			installEnabled = true;
			acceptLicense = false;

			installConveyor = true;
			installAGV = false;
			installAStar = false;

			conveyorEnabled = true;
			agvEnabled = true;
			aStarEnabled = true;
			modulesEnabled = true;
		}

		/// <summary>
		/// The setter raises no notification and does not rebuild the texts, so a change shows only
		/// after InstallEnabled is assigned again.
		/// </summary>
		public bool IsUpgrade
		{
			get
			{
				return isUpgrade;
			}

			set
			{
				this.isUpgrade = value;
			}
		}

		/// <summary>
		/// The new version is read only when InstallEnabled's setter next runs.
		/// </summary>
		public void setVersion(string newVersion)
		{
			version = newVersion;
		}

		public string InstallText
		{
			get
			{
				return installText;
			}
			set
			{
				installText = value;
				RaisePropertyChanged("InstallText");
			}
		}

		public string ModulesText
		{
			get
			{
				return modulesText;
			}
			set
			{
				modulesText = value;
				RaisePropertyChanged("ModulesText");
			}
		}

		public bool InstallEnabled
		{
			get
			{
				return installEnabled;
			}
			set
			{
				installEnabled = value;
				// An upgrade overrides the action word, but "on"/"from" still follows
				// installEnabled. With version "GalmeVik", not upgrading and installEnabled false:
				// "Setup will uninstall GalmeVik from your computer. Click uninstall to continue."
				string install_action = isUpgrade ? @"upgrade to" : installEnabled ? @"install" : @"uninstall";
				InstallText = @"Setup will " + install_action + @" " + version + " " + (installEnabled ? @"on" : @"from") + @" your computer. Click " + (isUpgrade ? @"upgrade" : install_action) + @" to continue." + (installEnabled ? @" Click options to select the install directory." : "");
				// Upgrades get a broader module heading. For example, with isUpgrade true the
				// heading becomes "Modules to upgrade / install".
				install_action = isUpgrade ? @"upgrade / install" : installEnabled ? @"install" : @"uninstall";
				ModulesText = @"Modules to " + install_action;
				RaisePropertyChanged("InstallEnabled");
				// Each description flag includes installEnabled, so all three must be re-announced
				// whenever it changes.
				RaisePropertyChanged("ConveyorDescVisible");
				RaisePropertyChanged("AGVDescVisible");
				RaisePropertyChanged("AStarDescVisible");
			}
		}

		/// <summary>
		/// Assigning this raises no change notification.
		/// </summary>
		public bool AcceptLicense
		{
			get
			{
				return acceptLicense;
			}
			set
			{
				acceptLicense = value;
			}
		}

		public bool InstallConveyor
		{
			get
			{
				return installConveyor;
			}
			set
			{
				installConveyor = value;
				RaisePropertyChanged("InstallConveyor");
			}
		}

		public bool InstallAGV
		{
			get
			{
				return installAGV;
			}
			set
			{
				installAGV = value;
				RaisePropertyChanged("InstallAGV");
			}
		}

		public bool InstallAStar
		{
			get
			{
				return installAStar;
			}
			set
			{
				installAStar = value;
				RaisePropertyChanged("InstallAStar");
			}
		}

		public bool ConveyorEnabled
		{
			get
			{
				return conveyorEnabled;
			}
			set
			{
				conveyorEnabled = value;
				RaisePropertyChanged("ConveyorEnabled");
				RaisePropertyChanged("ConveyorDescVisible");
			}

		}

		public bool AGVEnabled
		{
			get
			{
				return agvEnabled;
			}
			set
			{
				agvEnabled = value;
				RaisePropertyChanged("AGVEnabled");
				RaisePropertyChanged("AGVDescVisible");
			}
		}

		public bool AStarEnabled
		{
			get
			{
				return aStarEnabled;
			}
			set
			{
				aStarEnabled = value;
				RaisePropertyChanged("AStarEnabled");
				RaisePropertyChanged("AStarDescVisible");
			}
		}

		public bool ModulesEnabled
		{
			get
			{
				return modulesEnabled;
			}
			set
			{
				modulesEnabled = value;
				RaisePropertyChanged("ModulesEnabled");
			}
		}

		/// <summary>
		/// True only when the module is enabled and the screen is in install rather than uninstall
		/// mode.
		/// </summary>
		public bool ConveyorDescVisible
		{
			get
			{
				return conveyorEnabled && installEnabled;
			}
		}

		public bool AGVDescVisible
		{
			get
			{
				return agvEnabled && installEnabled;
			}
		}

		public bool AStarDescVisible
		{
			get
			{
				return aStarEnabled && installEnabled;
			}
		}

		private bool isUpgrade;
		private string version;
		private string installText;
		private string modulesText;
		private bool installEnabled;
		private bool acceptLicense;

		private bool installConveyor;
		private bool installAGV;
		private bool installAStar;

		private bool conveyorEnabled;
		private bool agvEnabled;
		private bool aStarEnabled;
		private bool modulesEnabled;
	}
}
