/*
 * Loads the archived receipts of one address from MySQL and shows them read-only in a modal grid.
 * ShowFormBelege builds the query from the key field names in ErpBinding and the table name in
 * Cmds, and fills a DataTable over Cmds.connectionInfo. It opens the form only when there is at
 * least one row. A load error or an empty result ends in a message box instead, and no form is
 * shown.
 */
using System;
using System.Data;
using System.Windows.Forms;
using MySql.Data.MySqlClient;

namespace GSOfficeWawi
{
	/// <summary>
	/// The archived receipts of one Sage50 address, listed in a grid.
	/// </summary>
	public class FormBelege : Form
	{
		public FormBelege(DataTable belege)
		{
			DataGridView grid = new DataGridView
			{
				Name = "gridBelege", Dock = DockStyle.Fill, DataSource = belege,
				ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false
			};

			Text = "Belege";
			ClientSize = new System.Drawing.Size(640, 360);
			StartPosition = FormStartPosition.CenterScreen;
			Controls.Add(grid);
		}

		public static void ShowFormBelege(int id)
		{
			DataTable belege = new DataTable();
			try
			{
				// The field and table names are written into the SQL text itself; only the address
				// id goes in as the @id parameter.
				string query = String.Format("SELECT {0}, {1}, Belegnummer, Belegdatum, Bezeichnung FROM {2} WHERE {3}=@id ORDER BY Belegdatum",
					ErpBinding.belegeKeyPK.Name, ErpBinding.belegeGUID.Name, Cmds.TableBelege, ErpBinding.adressenKeyFK.Name);
				using (MySqlConnection connection = new MySqlConnection(Cmds.connectionInfo))
				using (MySqlDataAdapter adapter = new MySqlDataAdapter(query, connection))
				{
					adapter.SelectCommand.Parameters.AddWithValue("@id", id);
					adapter.Fill(belege);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(Cmds.msgBelegeError + "\n\n" + ex.Message, Cmds.msgError, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			if (belege.Rows.Count == 0)
			{
				MessageBox.Show(Cmds.msgBelegNotFound, Cmds.msgInfo, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			using (FormBelege frm = new FormBelege(belege))
			{ frm.ShowDialog(); }
		}
	}
}
