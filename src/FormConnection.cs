/*
 * Dialog that takes the server, port, database, user and password of a MySQL database, checks
 * them, and keeps a connection string only if it actually opened. OK runs CheckFields, then builds
 * the string with MySqlConnectionStringBuilder and opens and closes one connection as a test. Only
 * after that does MakeConnectionInfos write the string into Cmds.connectionInfo and
 * Cmds.connectionSave, and the dialog closes with OK. Any failure shows a message box and leaves
 * the dialog open with the entered values.
 */
using System;
using System.Windows.Forms;
using MySql.Data.MySqlClient;

namespace GSOfficeWawi
{
	/// <summary>
	/// Connection to the MySQL database of a Sage50 Mandant. OK checks the fields and opens the
	/// connection; on success Cmds.connectionInfo and Cmds.connectionSave hold its connection string.
	/// </summary>
	public class FormConnection : FormDialog
	{
		private TextBox textBoxServer;
		private TextBox textBoxPort;
		private TextBox textBoxDatabase;
		private TextBox textBoxUser;
		private TextBox textBoxPassword;

		public FormConnection()
		{
			InitializeComponent();
		}

		private TextBox AddField(string name, string caption, int row)
		{
			// Each field sits 30 pixels below the previous one, and the label is 3 pixels lower
			// than the box so the texts line up; for example, row 2 puts the label at top 75 and
			// the box at top 72.
			Controls.Add(new Label { Text = caption, Left = 12, Top = 15 + row * 30, Width = 100 });
			TextBox textBox = new TextBox { Name = name, Left = 115, Top = 12 + row * 30, Width = 220 };
			Controls.Add(textBox);
			return textBox;
		}

		private void InitializeComponent()
		{
			textBoxServer = AddField("textBoxServer", "Server:", 0);
			textBoxPort = AddField("textBoxPort", "Port:", 1);
			textBoxDatabase = AddField("textBoxDatabase", "Datenbank:", 2);
			textBoxUser = AddField("textBoxUser", "Benutzer:", 3);
			textBoxPassword = AddField("textBoxPassword", "Passwort:", 4);
			textBoxPort.Text = "3306";
			textBoxPassword.UseSystemPasswordChar = true;

			Button buttonOK = new Button { Name = "buttonOK", Text = "OK", Left = 179, Top = 165, Width = 75 };
			Button buttonCancel = new Button { Name = "buttonCancel", Text = "Abbrechen", Left = 260, Top = 165, Width = 75, DialogResult = DialogResult.Cancel };
			buttonOK.Click += new EventHandler(buttonOK_Click);

			SetupDialog(Cmds.MandantName, 350, 200, buttonOK, buttonCancel);
			Controls.AddRange(new Control[] { buttonOK, buttonCancel });
		}

		/// <summary>
		/// The first field check that fails, or null when all fields are filled in.
		/// </summary>
		private string CheckFields()
		{
			// A port that is not a number gives 0 and so fails the range check below. Unlike the
			// other fields, the password is not trimmed, so a password of spaces passes.
			int port = Tools.StrToIntDef(textBoxPort.Text, 0);
			if (textBoxServer.Text.Trim() == "") { return Cmds.msgLoginServerEmpty; }
			if ((port < 1) || (port > 65535)) { return Cmds.msgLoginPortFalse; }
			if (textBoxDatabase.Text.Trim() == "") { return Cmds.msgLoginDatabaseEmpty; }
			if (textBoxUser.Text.Trim() == "") { return Cmds.msgLoginUserEmpty; }
			if (textBoxPassword.Text == "") { return Cmds.msgLoginPasswordEmpty; }
			return null;
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			string msg = CheckFields();
			if (msg != null)
			{
				MessageBox.Show(msg, Cmds.msgWarning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			MySqlConnectionStringBuilder builder = new MySqlConnectionStringBuilder
			{
				Server = textBoxServer.Text.Trim(),
				Port = (uint)Tools.StrToIntDef(textBoxPort.Text, 0),
				Database = textBoxDatabase.Text.Trim(),
				UserID = textBoxUser.Text.Trim(),
				Password = textBoxPassword.Text
			};
			try
			{
				using (MySqlConnection connection = new MySqlConnection(builder.ConnectionString))
				{ connection.Open(); }
			}
			catch (Exception ex)
			{
				MessageBox.Show(Cmds.msgLoginError + "\n\n" + ex.Message, Cmds.msgError, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			MakeConnectionInfos(builder.ConnectionString);
			// Setting DialogResult closes the modal dialog with OK; the earlier returns leave
			// DialogResult unset, so the dialog stays open for another try.
			DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Fills the fields from a saved connection string and makes it the current connection.
		/// </summary>
		public void MakeConnectionInfos(string saved)
		{
			MySqlConnectionStringBuilder builder = new MySqlConnectionStringBuilder(saved);
			textBoxServer.Text = builder.Server;
			textBoxPort.Text = builder.Port.ToString();
			textBoxDatabase.Text = builder.Database;
			textBoxUser.Text = builder.UserID;
			textBoxPassword.Text = builder.Password;
			Cmds.connectionSave = saved;
			Cmds.connectionInfo = saved;
		}
	}
}
