/*
 * Holds the install-location and architecture choices for an options screen, raising change
 * notifications so bound views update. The constructor picks a default architecture from the OS
 * bitness, and setting ProductName or SelectedArchitecture rebuilds InstallLocation from the
 * matching Program Files folder plus the product name. A "last" location and architecture snapshot
 * can be stored and later restored, and BrowseCommand lets the user pick any folder instead.
 */
using GalaSoft.MvvmLight;
using System;
using GalaSoft.MvvmLight.Command;
using System.Windows.Forms;


namespace GalmeVik
{
    public class OptionsViewModel : ViewModelBase
    {
        string productName;
        string lastInstallLocation;
        string installLocation;
        bool architectureEnabled;
        int selectedArchitecture;
        int lastArchitecture;

        public OptionsViewModel()
        {  
            // Reading BrowseCommand here creates and caches the command before the view binds to
            // it.
            BrowseCommand.RaiseCanExecuteChanged();
            bool is64Bit = Is64Bit();
            architectureEnabled = is64Bit;
            // Fields are set directly, so no change notifications fire and InstallLocation stays
            // unset until ProductName is assigned.
            selectedArchitecture = is64Bit ? 0 : 1;
        }


        public bool Is64Bit()
        {
            return Environment.Is64BitOperatingSystem;
        }


        /// <summary>
        /// True selects the native Program Files folder and false the x86 one. For example,
        /// ProductName "My App" becomes "MyApp", giving "C:\Program Files\MyApp".
        /// </summary>
        public void changeInstallLocation(bool is64Bit)
        {
            string location;
            if (is64Bit)
                location = ProgramFiles();
            else
                location = ProgramFilesx86();
            
            // Any folder chosen through Browse is overwritten here.
            InstallLocation = location + "\\" +  productName;
        }

        private static string ProgramFilesx86()
        {
            // "ProgramFiles(x86)" is set on a 64-bit OS for 32- and 64-bit processes alike; a
            // 32-bit OS has only plain "ProgramFiles".
            if (!String.IsNullOrEmpty(Environment.GetEnvironmentVariable("ProgramFiles(x86)")))
            {
                return Environment.GetEnvironmentVariable("ProgramFiles(x86)");
            }
            return Environment.GetEnvironmentVariable("ProgramFiles");
        }

        private static string ProgramFiles()
        {
            string program64 = Environment.GetEnvironmentVariable("ProgramFiles");
            // A 32-bit process sees "C:\Program Files (x86)" here, so the " (x86)" suffix is
            // dropped; a 64-bit process already sees "C:\Program Files".
            if (program64.EndsWith(" (x86)"))
                return program64.Substring(0, program64.Length - 6);
            return program64;
        }

        public string ProductName
        {
            get { return productName; }
            // The value must be non-null because Replace is called on it. The location follows the
            // OS bitness, not SelectedArchitecture, and the result becomes the restore point for
            // RestoreLastInstallLocation.
            set { productName = value.Replace(" ", ""); changeInstallLocation(Is64Bit()); LastInstallLocation = installLocation;
            LastArchitecture = selectedArchitecture;}
        }

        public string LastInstallLocation
        {
            get { return lastInstallLocation; }
            set { lastInstallLocation = value;}
        }

        public string InstallLocation
        {
            get { return installLocation; }
            set { installLocation = value; RaisePropertyChanged("InstallLocation"); }
        }

        public bool ArchitectureEnabled
        {
            get { return architectureEnabled; }
            set { architectureEnabled = value; RaisePropertyChanged("ArchitectureEnabled"); }
        }

        public int SelectedArchitecture
        {
            get { return selectedArchitecture; }
            // Only 0 maps to the 64-bit folder, and every other value maps to the x86 folder.
            set { selectedArchitecture = value; RaisePropertyChanged("SelectedArchitecture"); changeInstallLocation(selectedArchitecture==0); }
        }

        public int LastArchitecture
        {
            get { return lastArchitecture; }
            set { lastArchitecture = value; }
        }

        /// <summary>
        /// Takes the same snapshot as the ProductName setter, writing the fields without
        /// notifications.
        /// </summary>
        public void StoreLastInstallLocation()
        {
            lastInstallLocation = installLocation;
            lastArchitecture = selectedArchitecture;
        }

        public void RestoreLastInstallLocation()
        {
            // Order matters: setting the architecture recomputes InstallLocation, so the stored
            // path is put back after it.
            SelectedArchitecture = lastArchitecture;
            InstallLocation = lastInstallLocation;
        }

        private void Browse()
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.Description = "Select a destination folder";
                dialog.ShowNewFolderButton = true;

                var result = dialog.ShowDialog();

                // On cancel, InstallLocation is left unchanged.
                if (result == DialogResult.OK)
                {
                    InstallLocation = dialog.SelectedPath;
                }
            }
        }

        RelayCommand browseCommand;
        /// <summary>
        /// Gets the UI command to browse for a destination folder
        /// </summary>
        public RelayCommand BrowseCommand
        {
            get
            {
                // The command is built once and reused, and with no can-execute check it is always
                // enabled.
                return browseCommand
                    ?? (browseCommand = new RelayCommand(
                      () =>
                      {
                          Browse();
                      }));
            }
        }
    }
}
