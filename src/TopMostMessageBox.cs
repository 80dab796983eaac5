using System.Drawing;
using System.Windows.Forms;

namespace GalmeVik
{
	public static class TopMostMessageBox
	{
		/// <summary>
		/// Defaults to an empty title and a single OK button.
		/// </summary>
		public static DialogResult Show(string message)
		{
			return Show(message, string.Empty, MessageBoxButtons.OK);
		}

		public static DialogResult Show(string message, string title)
		{
			return Show(message, title, MessageBoxButtons.OK);
		}

		/// <summary>
		/// The box is owned by a tiny topmost host form, so it shows above other windows, including
		/// this setup window.
		/// </summary>
		public static DialogResult Show(string message, string title, MessageBoxButtons buttons)
		{
			// Create a host form that is a TopMost window which will be the parent of the MessageBox.
			Form topmostForm = new Form();
			// We do not want anyone to see our host form so we set it to the size of 1x1
			// and place it outside the visible screen area.
			topmostForm.Size = new Size(1, 1);
			topmostForm.StartPosition = FormStartPosition.Manual;
			Rectangle rect = SystemInformation.VirtualScreen;
			topmostForm.Location = new Point(rect.Bottom + 10, rect.Right + 10);
			topmostForm.Show();
			// Make our host form the topmost window
			topmostForm.Focus();
			// TopMost is set after the form is shown and brought forward, so the host is already
			// on screen when it becomes topmost.
			topmostForm.BringToFront();
			topmostForm.TopMost = true;
			// Show message box modal dialog with the topmost host form as its owner.
			DialogResult result = MessageBox.Show(topmostForm, message, title, buttons);
			// We clean the host form since we no longer need it
			topmostForm.Dispose();
			// The host form is disposed once the modal box returns; the result is the button the
			// user chose.
			return result;
		}
	}
}
