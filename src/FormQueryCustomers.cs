/*
 * Dialog for an address number range that turns it into a SELECT of address keys from the
 * addresses table. OK checks the range, appends a bound for each value above 0 to the Cmds.noCobra
 * condition, and stores the text in Sql. ShowQueryCustomers hands that text back through its ref
 * argument only when the dialog closed with OK; on cancel the argument is left as it was and false
 * is returned.
 */
using System;
using System.Windows.Forms;

namespace GSOfficeWawi
{
	/// <summary>
	/// Sage address research: an address number range, from which OK builds the query of the
	/// address keys. A bound of 0 is open; both 0 selects all addresses. Rows marked 'nocobra' are
	/// left out.
	/// </summary>
	public class FormQueryCustomers : FormDialog
	{
		private NumericUpDown numericVon;
		private NumericUpDown numericBis;

		public string Sql { get; private set; }

		public FormQueryCustomers()
		{
			numericVon = new NumericUpDown { Name = "numericVon", Left = 115, Top = 12, Width = 120, Maximum = int.MaxValue };
			numericBis = new NumericUpDown { Name = "numericBis", Left = 115, Top = 42, Width = 120, Maximum = int.MaxValue };
			Button buttonOK = new Button { Name = "buttonOK", Text = "OK", Left = 79, Top = 80, Width = 75 };
			Button buttonCancel = new Button { Name = "buttonCancel", Text = "Abbrechen", Left = 160, Top = 80, Width = 75, DialogResult = DialogResult.Cancel };
			buttonOK.Click += new EventHandler(buttonOK_Click);

			SetupDialog("Sage Adressen Recherche", 250, 115, buttonOK, buttonCancel);
			Controls.AddRange(new Control[]
			{
				new Label { Text = "Adress-Nr von:", Left = 12, Top = 15, Width = 100 }, numericVon,
				new Label { Text = "bis:", Left = 12, Top = 45, Width = 100 }, numericBis, buttonOK, buttonCancel
			});
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			int von = (int)numericVon.Value;
			int bis = (int)numericBis.Value;
			// A von above bis is refused only when bis is set; with bis at 0, any von is accepted
			// as an open lower bound.
			if ((bis > 0) && (von > bis))
			{
				MessageBox.Show(String.Format(Cmds.msgDataSelectRangeError, "Adress-Nr"), Cmds.msgWarning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			string key = ErpBinding.adressenKey.Name;
			string where = Cmds.noCobra;
			// Both bounds are inclusive. For example, von 100 and bis 200 append " AND key>=100
			// AND key<=200" to the noCobra condition, and von 0 adds nothing.
			if (von > 0) { where += String.Format(" AND {0}>={1}", key, von); }
			if (bis > 0) { where += String.Format(" AND {0}<={1}", key, bis); }
			Sql = String.Format("SELECT {0} FROM {1} WHERE {2}", key, Cmds.TableAdressen, where);
			DialogResult = DialogResult.OK;
		}

		public static bool ShowQueryCustomers(ref string sql)
		{
			using (FormQueryCustomers frm = new FormQueryCustomers())
			{
				if (frm.ShowDialog() != DialogResult.OK)
				{ return false; }
				sql = frm.Sql;
				return true;
			}
		}
	}
}
