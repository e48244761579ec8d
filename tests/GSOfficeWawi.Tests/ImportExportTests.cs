using System.Windows.Forms;
using Cobra.ErpConnectBL.Helper;
using Cobra.ErpConnectBL.Interfaces;
using Xunit;

namespace GSOfficeWawi.Tests
{
    /// <summary>
    /// Address import (Sage50 to Cobra) and export (Cobra to Sage50) as Cobra calls them, behind
    /// the licence check. The rows they add use the keys 9201 to 9204 and 9301 to 9311.
    /// </summary>
    public class ImportExportTests
    {
        readonly ErpCompany company = new ErpCompany(Cmds.MandantName, TestDb.ConnectionString);

        public ImportExportTests()
        {
            Cmds.connectionInfo = TestDb.ConnectionString;
        }

        static FieldValue Text(string name, string value)
        {
            return new FieldValue { Name = name, Type = FieldType.AlphaNumeric, Value = value };
        }

        [Fact]
        public void UpdateOrInsertCustomer_InsertsWithNextNumberAndKomdaten_ThenUpdates()
        {
            TestDb.Execute("DELETE FROM sg_adressen WHERE SG_Adressen_PK = 9301; DELETE FROM sg_adr_komdaten WHERE SG_Adressen_FK = 9301;" +
                "DELETE FROM synewnumber WHERE tablename IN ('sg_adressen', 'sg_adr_komdaten'); INSERT INTO synewnumber VALUES ('sg_adressen', 9300), ('sg_adr_komdaten', 9300);");
            var session = new ErpSession(new ErpBinding(), company);
            string number = "", inserted = null;
            bool insertResult = false, updateResult = false;

            var seen = Dialogs.Run(() =>
            {
                insertResult = session.UpdateOrInsertCustomer(ref number, new[] { Text("Name", "Neumann"), Text("Telefon1", "040-777"), Text("Email1", "o'neil@example.org") }, TransferMode.SaveErpisObendrauf);
                inserted = number;
                updateResult = session.UpdateOrInsertCustomer(ref number, new[] { Text("Telefon1", "040-888") }, TransferMode.SaveErpisObendrauf);
            }, Dialogs.PastRegister(f => { if (!Dialogs.Click(f, "Yes")) { Dialogs.Click(f, "OK"); } }));

            Assert.True(insertResult);
            Assert.True(updateResult);
            Assert.Equal("9301", inserted);
            Assert.Equal("9301", number);
            Assert.Equal("o'neil@example.org", TestDb.Execute("SELECT Email1 FROM sg_adressen WHERE SG_Adressen_PK = 9301"));
            Assert.Equal("040-888", TestDb.Execute("SELECT Telefon1 FROM sg_adressen WHERE SG_Adressen_PK = 9301"));
            Assert.Equal(11L, TestDb.Execute("SELECT COUNT(*) FROM sg_adr_komdaten WHERE SG_Adressen_FK = 9301"));
            Assert.Equal("o'neil@example.org", TestDb.Execute("SELECT Komwert FROM sg_adr_komdaten WHERE SG_Adressen_FK = 9301 AND Herkunft = 'EMAIL1'"));
            Assert.Equal("040-888", TestDb.Execute("SELECT Komwert FROM sg_adr_komdaten WHERE SG_Adressen_FK = 9301 AND Herkunft = 'TEL1'"));
            string confirm = Cmds.msgConfirmation + "|" + Cmds.msgDataExportConfirm;
            Assert.Equal(new[]
            {
                Dialogs.RegisterBox, confirm, Cmds.msgInfo + "|" + string.Format(Cmds.msgDataExportInfo, "9301", Cmds.msgDataExportInsertInfo),
                Dialogs.RegisterBox, confirm, Cmds.msgInfo + "|" + string.Format(Cmds.msgDataExportInfo, "9301", Cmds.msgDataExportUpdateInfo)
            }, seen);
        }
    }
}
