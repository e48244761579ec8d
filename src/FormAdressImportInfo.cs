using System.Windows.Forms;

namespace GSOfficeWawi
{
	/// <summary>
	/// The notice shown before Sage50 addresses are imported into Cobra.
	/// </summary>
	public class FormAdressImportInfo : FormDialog
	{
		public FormAdressImportInfo()
		{
			SetupMessage(Cmds.msgInfo, Cmds.msgInfoAdressImport, 480, 285);
		}

		public static void ShowModal()
		{
			using (FormAdressImportInfo frm = new FormAdressImportInfo())
			{ frm.ShowDialog(); }
		}
	}
}
