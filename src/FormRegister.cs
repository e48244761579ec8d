using System;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;

namespace GSOfficeWawi
{
	/// <summary>
	/// Registration of this installation: shows its ID and takes the registration code that the
	/// supplier issued for it. A valid code is stored under HKEY_CURRENT_USER\Software\PrgName.
	/// </summary>
	public class FormRegister : FormDialog
	{
		private const string RegistryValue = "Registriercode";
		private const string CodeSalt = "Belvadex Solution UG / Add-ons für Sage50";

		private TextBox textBoxId;
		private TextBox textBoxCode;
		private Button buttonOK;
		private Button buttonCancel;

		public FormRegister(string code)
		{
			InitializeComponent();
			textBoxId.Text = InstallationId;
			textBoxCode.Text = code;
		}

		private void InitializeComponent()
		{
			Label labelId = new Label { Text = "Installations-ID:", Left = 12, Top = 15, Width = 110 };
			textBoxId = new TextBox { Name = "textBoxId", Left = 125, Top = 12, Width = 260, ReadOnly = true };
			Label labelCode = new Label { Text = "Registriercode:", Left = 12, Top = 45, Width = 110 };
			textBoxCode = new TextBox { Name = "textBoxCode", Left = 125, Top = 42, Width = 260 };
			buttonOK = new Button { Name = "buttonOK", Text = "OK", Left = 229, Top = 80, Width = 75 };
			buttonCancel = new Button { Name = "buttonCancel", Text = "Abbrechen", Left = 310, Top = 80, Width = 75, DialogResult = DialogResult.Cancel };
			buttonOK.Click += new EventHandler(buttonOK_Click);

			SetupDialog("Registrierung " + Cmds.AppName, 400, 115, buttonOK, buttonCancel);
			Controls.AddRange(new Control[] { labelId, textBoxId, labelCode, textBoxCode, buttonOK, buttonCancel });
		}

		/// <summary>
		/// What a supplier issues a code for: the machine name with the program name.
		/// </summary>
		private static string InstallationId
		{
			get { return Environment.MachineName + " / " + Cmds.PrgName; }
		}

		/// <summary>
		/// A code is valid when it equals the hex SHA-256 hash of the installation ID and CodeSalt.
		/// </summary>
		private static bool IsValid(string code)
		{
			using (SHA256 sha = SHA256.Create())
			{
				byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(InstallationId + CodeSalt));
				return string.Equals(BitConverter.ToString(hash).Replace("-", ""), (code ?? "").Trim(), StringComparison.OrdinalIgnoreCase);
			}
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			if (!IsValid(textBoxCode.Text))
			{
				MessageBox.Show(Cmds.msgCodeErrorInfo, Cmds.msgCodeError, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\" + Cmds.PrgName))
			{ key.SetValue(RegistryValue, textBoxCode.Text.Trim()); }
			DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Shows the registration dialog with code preset; true when a valid code was entered.
		/// </summary>
		public static bool ShowRegister(string code)
		{
			using (FormRegister frm = new FormRegister(code))
			{ return frm.ShowDialog() == DialogResult.OK; }
		}

		/// <summary>
		/// True when the stored code is valid for this installation, else when a valid code is
		/// entered in the registration dialog. When true, the registered Sage50 version is unlocked.
		/// </summary>
		public static bool CheckRegister()
		{
			string code;
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\" + Cmds.PrgName))
			{ code = (key == null) ? "" : Convert.ToString(key.GetValue(RegistryValue, "")); }

			if (!IsValid(code) && !ShowRegister(code))
			{ return false; }
			Cmds.GSVersionFrei = Cmds.GSVersion;
			return true;
		}
	}
}
