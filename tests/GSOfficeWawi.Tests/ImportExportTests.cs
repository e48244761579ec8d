/*
 * Runs the address import and export through ErpBinding and ErpSession against the test database,
 * with each licence prompt answered by Dialogs.PastRegister. Each test first deletes and
 * re-inserts its own rows, so it can run again on the same database. The import test then compares
 * only the keys starting with 92, since other addresses may be present. The export test seeds the
 * number table so the next address number is known in advance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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

        /// <summary>
        /// Export values here need only Name, Type and Value; Caption and IsSystem keep their
        /// defaults.
        /// </summary>
        static FieldValue Text(string name, string value)
        {
            return new FieldValue { Name = name, Type = FieldType.AlphaNumeric, Value = value };
        }

        /// <summary>Reads the rows of an open import: each address key, a string, with its KundNr.</summary>
        static Dictionary<string, object> ReadAll(ErpBinding binding)
        {
            var rows = new Dictionary<string, object>();
            // The address key is taken from the first field of every row and cast to string, so a
            // different field order would fail the cast. Dictionary.Add also throws on a repeated
            // key, so each address must come back exactly once.
            for (IFieldValue[] row = binding.Next(); row != null; row = binding.Next())
            { rows.Add((string)row[0].Value, row.First(v => v.Name == "KundNr").Value); }
            return rows;
        }

        static IEnumerable<string> Mine(Dictionary<string, object> rows)
        {
            // Keeps only this test's keys, in ascending order, so other rows in the table do not
            // affect the result.
            return rows.Keys.Where(k => k.StartsWith("92")).OrderBy(k => k);
        }

        [Fact]
        public void Import_GivesRowsKeyFirstWithoutNocobra_FromDateLeavesOutOlderAndNull()
        {
            // Four addresses: 9201 has a customer and a contact on the morning of 1 June, 9202 has
            // one just before midnight of 31 May, 9203 is marked nocobra in fld03, and 9204 has no
            // contact time.
            TestDb.Execute("DELETE FROM sg_adressen WHERE SG_Adressen_PK BETWEEN 9201 AND 9204; DELETE FROM sg_kunden WHERE SG_Kunden_PK = 9201;" +
                "INSERT INTO sg_kunden (SG_Kunden_PK, KundNr) VALUES (9201, 'K-9201');" +
                "INSERT INTO sg_adressen (SG_Adressen_PK, SG_Kunden_FK, Name, Letzterkontakt, fld03) VALUES " +
                "(9201, 9201, 'Neu', '2024-06-01 08:00:00', NULL), (9202, NULL, 'Alt', '2024-05-31 23:59:00', NULL), (9203, NULL, 'Nein', '2024-07-01', 'nocobra'), (9204, NULL, 'Leer', NULL, NULL);");
            var binding = new ErpBinding();
            IErpSession session = null;
            int count = -1;
            Dictionary<string, object> all = null, recent = null;

            var seen = Dialogs.Run(() =>
            {
                binding.Login(company, "user");
                session = binding.CreateSession();
                Assert.True(binding.Open(binding.AdressMetaInfo));
                count = binding.Count;
                all = ReadAll(binding);
                // With a from-date of 12:00 on 1 June, the expected result keeps 9201, whose
                // contact at 08:00 falls before that time but on the same day. It drops 9202 from
                // the day before and 9204, which has no date, so the from-date is expected to
                // count by day.
                Assert.True(binding.Open(binding.AdressMetaInfo, new DateTime(2024, 6, 1, 12, 0, 0)));
                recent = ReadAll(binding);
            }, Dialogs.PastRegister(Dialogs.CloseAll));

            Assert.NotNull(session);
            Assert.Equal(all.Count, count);
            Assert.Equal("K-9201", all["9201"]);
            // An address without a customer gives DBNull for KundNr, not null.
            Assert.Equal(DBNull.Value, all["9204"]);
            Assert.Equal(new[] { "9201", "9202", "9204" }, Mine(all));
            Assert.Equal(new[] { "9201" }, Mine(recent));
            string notice = Cmds.msgInfo + "|FormAdressImportInfo";
            // The calls are expected to show three licence prompts and two notices: each Open
            // gives a prompt followed by the FormAdressImportInfo notice, which leaves one prompt
            // before them.
            Assert.Equal(new[] { Dialogs.RegisterBox, Dialogs.RegisterBox, notice, Dialogs.RegisterBox, notice }, seen);
        }

        [Fact]
        public void UpdateOrInsertCustomer_InsertsWithNextNumberAndKomdaten_ThenUpdates()
        {
            // Seeding both counters at 9300 makes the inserted address get 9301. Its old address
            // and contact rows are deleted first so the insert starts clean.
            TestDb.Execute("DELETE FROM sg_adressen WHERE SG_Adressen_PK = 9301; DELETE FROM sg_adr_komdaten WHERE SG_Adressen_FK = 9301;" +
                "DELETE FROM synewnumber WHERE tablename IN ('sg_adressen', 'sg_adr_komdaten'); INSERT INTO synewnumber VALUES ('sg_adressen', 9300), ('sg_adr_komdaten', 9300);");
            var session = new ErpSession(new ErpBinding(), company);
            string number = "", inserted = null;
            bool insertResult = false, updateResult = false;

            var seen = Dialogs.Run(() =>
            {
                // The apostrophe in the e-mail checks that the value reaches the database
                // unchanged.
                insertResult = session.UpdateOrInsertCustomer(ref number, new[] { Text("Name", "Neumann"), Text("Telefon1", "040-777"), Text("Email1", "o'neil@example.org") }, TransferMode.SaveErpisObendrauf);
                inserted = number;
                updateResult = session.UpdateOrInsertCustomer(ref number, new[] { Text("Telefon1", "040-888") }, TransferMode.SaveErpisObendrauf);
            }, Dialogs.PastRegister(f => { if (!Dialogs.Click(f, "Yes")) { Dialogs.Click(f, "OK"); } }));

            Assert.True(insertResult);
            Assert.True(updateResult);
            // The update passes the number back in and it stays the same. Only Telefon1 is sent,
            // and the e-mail from the insert remains.
            Assert.Equal("9301", inserted);
            Assert.Equal("9301", number);
            Assert.Equal("o'neil@example.org", TestDb.Execute("SELECT Email1 FROM sg_adressen WHERE SG_Adressen_PK = 9301"));
            Assert.Equal("040-888", TestDb.Execute("SELECT Telefon1 FROM sg_adressen WHERE SG_Adressen_PK = 9301"));
            // After both calls the address has 11 contact rows, and the TEL1 row holds the updated
            // number.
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
