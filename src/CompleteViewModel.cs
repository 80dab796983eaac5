/*
 * Holds the completion screen's bindable state: a message text and two launch flags. Each setter
 * stores its value and then raises a change notification under the property's name, so bound
 * controls refresh.
 */
using GalaSoft.MvvmLight;

namespace GalmeVik
{
	public class CompleteViewModel : ViewModelBase
	{
		/// <summary>
		/// Both launch flags start true. The text stays null until something sets it.
		/// </summary>
		public CompleteViewModel()
		{
			launchEnabled = true;
			launchApplication = true;
		}
		public string CompleteText
		{
			get
			{
				return completeText;
			}
			set
			{
				completeText = value;
				RaisePropertyChanged("CompleteText");
			}
		}

		public bool LaunchEnabled
		{
			get
			{
				return launchEnabled;
			}
			set
			{
				launchEnabled = value;
				RaisePropertyChanged("LaunchEnabled");
			}
		}

		public bool LaunchApplication
		{
			get
			{
				return launchApplication;
			}
			set
			{
				launchApplication = value;
				RaisePropertyChanged("LaunchApplication");
			}
		}

		/// <summary>
		/// Text displayed depending on the bundle state.
		/// </summary>
		private string completeText;

		private bool launchEnabled;
		private bool launchApplication;
	}
}
