using System.Collections.Generic;
using System.Windows.Forms;
using MySql.Data.MySqlClient;
using Xunit;

namespace GSOfficeWawi.Tests
{
    /// <summary>
    /// Sage address research and receipts, called directly as ErpSession calls them behind the check.
    /// </summary>
    public class ResearchTests
    {
        public ResearchTests()
        {
            Cmds.connectionInfo = TestDb.ConnectionString;
            TestDb.Execute("DELETE FROM sg_adressen WHERE SG_Adressen_PK BETWEEN 9001 AND 9004; DELETE FROM sg_fib_belegarchiv WHERE SG_Adressen_FK = 9001;" +
                "INSERT INTO sg_adressen (SG_Adressen_PK, Name, fld07) VALUES (9001, 'A', NULL), (9002, 'B', 'nocobra'), (9003, 'C', 'x'), (9004, 'D', NULL);" +
                "INSERT INTO sg_fib_belegarchiv (SG_FIB_BelegArchiv_PK, BelegGUID, SG_Adressen_FK, Belegnummer) VALUES (9101, 'g1', 9001, 'RE-1'), (9102, 'g2', 9001, 'RE-2');");
        }

        static List<string> Query(decimal von, decimal bis, out string sql)
        {
            string text = null;
            var seen = Dialogs.Run(() => FormQueryCustomers.ShowQueryCustomers(ref text), f =>
            {
                if (!(f is FormQueryCustomers)) { Dialogs.CloseAll(f); return; }
                Dialogs.Find<NumericUpDown>(f, "numericVon").Value = von;
                Dialogs.Find<NumericUpDown>(f, "numericBis").Value = bis;
                Dialogs.Click(f, "buttonOK");
                if (f.DialogResult == DialogResult.None) { f.DialogResult = DialogResult.Cancel; }
            });
            sql = text;
            return seen;
        }

        [Fact]
        public void QueryCustomers_SelectsRangeWithoutNocobraRows()
        {
            string sql;
            Query(9001, 9003, out sql);
            var keys = new List<int>();
            using (var connection = new MySqlConnection(TestDb.ConnectionString))
            {
                connection.Open();
                using (var reader = new MySqlCommand(sql, connection).ExecuteReader())
                    while (reader.Read()) { keys.Add(reader.GetInt32(ErpBinding.adressenKey.Name)); }
            }
            Assert.Equal(new[] { 9001, 9003 }, keys);
        }

        [Fact]
        public void QueryCustomers_VonAboveBis_ShowsRangeError()
        {
            string sql;
            var seen = Query(9003, 9001, out sql);
            Assert.Null(sql);
            Assert.Equal(Cmds.msgWarning + "|" + string.Format(Cmds.msgDataSelectRangeError, "Adress-Nr"), seen[1]);
        }

        [Fact]
        public void FormBelege_ListsReceiptsOfAddress_OrReportsNone()
        {
            int rows = -1;
            var seen = Dialogs.Run(() =>
            {
                FormBelege.ShowFormBelege(9001);
                FormBelege.ShowFormBelege(9004);
            }, f =>
            {
                if (f is FormBelege) { rows = ((DataGridView)f.Controls["gridBelege"]).Rows.Count; }
                Dialogs.CloseAll(f);
            });
            Assert.Equal(2, rows);
            Assert.Equal(new[] { "Belege|FormBelege", Cmds.msgInfo + "|" + Cmds.msgBelegNotFound }, seen);
        }
    }
}
