/*
 * Holds the install progress values that a view binds to, with each setter raising a change
 * notification. It starts at zero percent, with empty progress text and a waiting message shown as
 * the package name.
 */
using GalaSoft.MvvmLight;

namespace GalmeVik
{
    public class ProgressViewModel : ViewModelBase
    {
        int progressPercent;
        string progressText;
        string packageName;

        public ProgressViewModel()
        {
            progressPercent = 0;
            packageName = "Please wait, preparing to install...";
            progressText = "";
        }

        public int ProgressPercent
        {
            get { return progressPercent; }
            // The value is stored as given, without being clamped to 0–100.
            set { progressPercent = value; RaisePropertyChanged("ProgressPercent"); }
        }

        public string ProgressText
        {
            get { return progressText; }
            set { progressText = value; RaisePropertyChanged("ProgressText"); }
        }

        public string PackageName
        {
            get { return packageName; }
            set { packageName = value; RaisePropertyChanged("PackageName"); }
        }
    }
}
