using System.Windows.Forms;

namespace GSOfficeWawi
{
	/// <summary>
	/// The notice shown before Sage50 addresses are imported into Cobra.
	/// </summary>
	public class FormAdressImportInfo : Form
	{
		public FormAdressImportInfo()
		{
			Label labelInfo = new Label { Name = "labelInfo", Text = Cmds.msgInfoAdressImport, Left = 12, Top = 12, Width = 456, Height = 230 };
			Button buttonOK = new Button { Name = "buttonOK", Text = "OK", Left = 393, Top = 250, Width = 75, DialogResult = DialogResult.OK };

			Text = Cmds.msgInfo;
			ClientSize = new System.Drawing.Size(480, 285);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterScreen;
			MaximizeBox = false;
			MinimizeBox = false;
			AcceptButton = buttonOK;
			Controls.AddRange(new Control[] { labelInfo, buttonOK });
		}

		public static void ShowModal()
		{
			using (FormAdressImportInfo frm = new FormAdressImportInfo())
			{ frm.ShowDialog(); }
		}
	}
}
