using System.Windows.Forms;

namespace BaseLibrary.WinForms
{
	/// <summary>
	/// Base form for the library's dialogs.
	/// </summary>
	public class CommonDialogBase : Form
	{
		/// <summary>
		/// Sets the caption to the application's product name.
		/// </summary>
		protected void SetDefaultCaption()
		{
			this.Text = Application.ProductName;
		}
	}
}
