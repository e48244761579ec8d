using System;
using System.Windows.Forms;

namespace GSOfficeWawi
{
	/// <summary>
	/// Information about the plug-in: name, version, the Sage50 version it serves and copyright.
	/// </summary>
	public class FormAbout : Form
	{
		public FormAbout()
		{
			Label labelInfo = new Label
			{
				Name = "labelInfo",
				Text = String.Format("{0}\nVersion {1}\nSage50 Version {2}\n\n{3}", Cmds.AppName, Cmds.Version, Cmds.GSVersion, Cmds.Copyright),
				Left = 12, Top = 12, Width = 316, Height = 150
			};
			Button buttonOK = new Button { Name = "buttonOK", Text = "OK", Left = 253, Top = 170, Width = 75, DialogResult = DialogResult.OK };

			Text = Cmds.msgInfo;
			ClientSize = new System.Drawing.Size(340, 205);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterScreen;
			MaximizeBox = false;
			MinimizeBox = false;
			AcceptButton = buttonOK;
			Controls.AddRange(new Control[] { labelInfo, buttonOK });
		}

		public static void ShowAbout()
		{
			using (FormAbout frm = new FormAbout())
			{ frm.ShowDialog(); }
		}
	}
}
