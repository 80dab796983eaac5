using System.Windows.Controls;

namespace GalmeVik
{
    /// <summary>
    /// Interaction logic for ProgressView.xaml
    /// </summary>
    public partial class ProgressView : ContentControl
    {
        /// <summary>
        /// Loads the XAML-defined layout.
        /// </summary>
        public ProgressView()
        {
            this.InitializeComponent();
        }
    }
}
