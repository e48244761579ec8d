using System.Drawing;
using System.Windows.Forms;

namespace GSOfficeWawi
{
	/// <summary>
	/// Base of the plug-in's dialogs: fixed size, centred on the screen, without maximize and
	/// minimize boxes.
	/// </summary>
	public class FormDialog : Form
	{
		protected void SetupDialog(string caption, int width, int height, Button buttonOK, Button buttonCancel)
		{
			Text = caption;
			ClientSize = new Size(width, height);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterScreen;
			MaximizeBox = false;
			MinimizeBox = false;
			AcceptButton = buttonOK;
			CancelButton = buttonCancel;
		}

		/// <summary>
		/// A dialog that shows text with OK.
		/// </summary>
		protected void SetupMessage(string caption, string text, int width, int height)
		{
			Button buttonOK = new Button { Name = "buttonOK", Text = "OK", Left = width - 87, Top = height - 35, Width = 75, DialogResult = DialogResult.OK };
			Label labelInfo = new Label { Name = "labelInfo", Text = text, Left = 12, Top = 12, Width = width - 24, Height = height - 55 };
			Controls.AddRange(new Control[] { labelInfo, buttonOK });
			SetupDialog(caption, width, height, buttonOK, null);
		}
	}
}
