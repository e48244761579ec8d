using System;
using System.Windows.Forms;

namespace GSOfficeWawi
{
	/// <summary>
	/// Information about the plug-in: name, version, the Sage50 version it serves and copyright.
	/// </summary>
	public class FormAbout : FormDialog
	{
		public FormAbout()
		{
			SetupMessage(Cmds.msgInfo, String.Format("{0}\nVersion {1}\nSage50 Version {2}\n\n{3}", Cmds.AppName, Cmds.Version, Cmds.GSVersion, Cmds.Copyright), 340, 205);
		}

		public static void ShowAbout()
		{
			using (FormAbout frm = new FormAbout())
			{ frm.ShowDialog(); }
		}
	}
}
