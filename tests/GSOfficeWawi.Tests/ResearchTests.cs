/*
 * Drives the Sage address lookup, the data source and the receipt view through ErpSession against
 * a test database, answering each opened form from a handler. The constructor resets a fixed set
 * of addresses and receipts before every test, so each run starts from the same rows. Query and
 * the double-click test both run session calls inside Dialogs.Run and check the recorded sequence
 * of shown forms and message boxes, which always begins with the Dialogs.RegisterBox entry.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Cobra.ErpConnectBL.Interfaces;
using Xunit;

namespace GSOfficeWawi.Tests
{
    /// <summary>
    /// Sage address research, data source and receipts through ErpSession as Cobra calls it,
    /// behind the licence check.
    /// </summary>
    public class ResearchTests
    {
        readonly ErpSession session = new ErpSession(new ErpBinding(), new ErpCompany(Cmds.MandantName, TestDb.ConnectionString));

        public ResearchTests()
        {
            Cmds.connectionInfo = TestDb.ConnectionString;
            // Deleting before inserting keeps reruns from failing on duplicate keys. Only 9001
            // gets receipts (two), so 9004 serves as the address with none; 9002 carries the
            // 'nocobra' value in fld07.
            TestDb.Execute("DELETE FROM sg_adressen WHERE SG_Adressen_PK BETWEEN 9001 AND 9004; DELETE FROM sg_fib_belegarchiv WHERE SG_Adressen_FK = 9001;" +
                "INSERT INTO sg_adressen (SG_Adressen_PK, Name, fld07) VALUES (9001, 'A', NULL), (9002, 'B', 'nocobra'), (9003, 'C', 'x'), (9004, 'D', NULL);" +
                "INSERT INTO sg_fib_belegarchiv (SG_FIB_BelegArchiv_PK, BelegGUID, SG_Adressen_FK, Belegnummer) VALUES (9101, 'g1', 9001, 'RE-1'), (9102, 'g2', 9001, 'RE-2');");
        }

        /// <summary>
        /// Returns the shown-form log and hands back the selected keys through keys, which stay
        /// null when no selection comes back.
        /// </summary>
        List<string> Query(decimal von, decimal bis, out string[] keys)
        {
            string[] result = null;
            var seen = Dialogs.Run(() => result = session.QueryCustomers(), Dialogs.PastRegister(f =>
            {
                // Any other form, such as the warning box, is closed so the session call can
                // return.
                if (!(f is FormQueryCustomers)) { Dialogs.CloseAll(f); return; }
                Dialogs.Find<NumericUpDown>(f, "numericVon").Value = von;
                Dialogs.Find<NumericUpDown>(f, "numericBis").Value = bis;
                Dialogs.Click(f, "buttonOK");
                // If OK left the form open, it is cancelled here so the run can finish instead of
                // waiting on the dialog.
                if (f.DialogResult == DialogResult.None) { f.DialogResult = DialogResult.Cancel; }
            }));
            keys = result;
            return seen;
        }

        [Fact]
        public void QueryCustomers_SelectsRangeWithoutNocobraRows()
        {
            string[] keys;
            var seen = Query(9001, 9003, out keys);
            // 9002 lies inside 9001..9003 but is left out for its 'nocobra' row.
            Assert.Equal(new[] { "9001", "9003" }, keys);
            Assert.Equal(new[] { Dialogs.RegisterBox, "Sage Adressen Recherche|FormQueryCustomers" }, seen);
        }

        [Fact]
        public void QueryCustomers_VonAboveBis_ShowsRangeError()
        {
            string[] keys;
            var seen = Query(9003, 9001, out keys);
            Assert.Null(keys);
            // Index 2 is the warning that follows the register box and the lookup form.
            Assert.Equal(Cmds.msgWarning + "|" + string.Format(Cmds.msgDataSelectRangeError, "Adress-Nr"), seen[2]);
        }

        [Fact]
        public void CreateDataSource_GivesRows_DoubleClickShowsReceiptsOrReportsNone()
        {
            DataTable table = null;
            int rows = -1;
            var seen = Dialogs.Run(() =>
            {
                table = (DataTable)session.CreateDataSource("SELECT SG_Adressen_PK AS XXXID1, Name FROM sg_adressen WHERE SG_Adressen_PK BETWEEN 9001 AND 9004 ORDER BY 1");
                session.RowDoubleClick(table.DefaultView[0]);
                // Row 0 is 9001 with two receipts; row 3 is 9004 with none.
                session.RowDoubleClick(table.DefaultView[3]);
            }, Dialogs.PastRegister(f =>
            {
                if (f is FormBelege) { rows = ((DataGridView)f.Controls["gridBelege"]).Rows.Count; }
                Dialogs.CloseAll(f);
            }));
            Assert.Equal(new[] { "A", "B", "C", "D" }, table.Rows.Cast<DataRow>().Select(r => r["Name"]));
            Assert.Equal(2, rows);
            // One register box is expected before each of the three session calls.
            Assert.Equal(new[] { Dialogs.RegisterBox, Dialogs.RegisterBox, "Belege|FormBelege", Dialogs.RegisterBox, Cmds.msgInfo + "|" + Cmds.msgBelegNotFound }, seen);
        }
    }
}
