/*
 * Calls Cmds and FormConnection directly against the test MySQL database named by
 * TestDb.ConnectionString. The constructor points Cmds.connectionInfo at that database before each
 * test, since xUnit creates a new instance per test. Tests that change static fields of Cmds
 * either put them back or set them at the start. Dialogs.Run runs the code, hands each window it
 * opens to the given handler, and returns one "caption|text" entry per window shown.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using MySql.Data.MySqlClient;
using Xunit;

namespace GSOfficeWawi.Tests
{
    /// <summary>
    /// The parts behind the licence check that work on the Sage50 database, called directly.
    /// </summary>
    public class DatabaseTests
    {
        public DatabaseTests()
        {
            Cmds.connectionInfo = TestDb.ConnectionString;
        }

        [Fact]
        public void GetNextNumber_StartsAtStepThenRaisesByStep()
        {
            // A fresh random table name means the number sequence starts empty, so the first call
            // gives the step itself and the second adds it again: 11, then 22.
            string table = "t" + Guid.NewGuid().ToString("N");
            int first = 0, second = 0;
            using (var connection = new MySqlConnection(TestDb.ConnectionString))
            {
                connection.Open();
                Assert.True(Cmds.GetNextNumber(connection, table, ref first, 11));
                Assert.True(Cmds.GetNextNumber(connection, table, ref second, 11));
            }
            Assert.Equal(11, first);
            Assert.Equal(22, second);
        }

        [Fact]
        public void CheckGSVersion_TrueForUnlockedVersion_FalseWithoutSchemaRow()
        {
            // Making GSVersionFrei equal to GSVersion makes the stored schema row count as an
            // unlocked version.
            Cmds.GSVersionFrei = Cmds.GSVersion;
            bool equal = false, empty = true;
            var seen = Dialogs.Run(() =>
            {
                equal = Cmds.CheckGSVersion(TestDb.ConnectionString);
                // With the schema version table empty, the check must give false. The finally
                // block puts the row back so other tests still see it.
                TestDb.Execute("DELETE FROM sg_sys_dbschemaversion");
                try { empty = Cmds.CheckGSVersion(TestDb.ConnectionString); }
                finally { TestDb.Execute("INSERT INTO sg_sys_dbschemaversion VALUES (1, 'Sage50 2023.0.1')"); }
            }, Dialogs.CloseAll);
            Cmds.GSVersionFrei = "";
            Assert.True(equal);
            Assert.False(empty);
            // Neither check may show a message box.
            Assert.Empty(seen);
        }

        [Fact]
        public void MakeConnectionInfos_GivesWorkingConnection()
        {
            Cmds.connectionInfo = "";
            using (var frm = new FormConnection())
            { frm.MakeConnectionInfos(TestDb.ConnectionString); }
            Assert.Equal(TestDb.ConnectionString, Cmds.connectionSave);
            using (var connection = new MySqlConnection(Cmds.connectionInfo))
            { connection.Open(); }
        }

        [Fact]
        public void FormConnection_WarnsOnEmptyServer_ThenConnects()
        {
            var db = new MySqlConnectionStringBuilder(TestDb.ConnectionString);
            // Both strings are cleared so that the final assertions prove the dialog itself set
            // them.
            Cmds.connectionInfo = Cmds.connectionSave = "";
            bool stayedOpen = false;
            DialogResult result = DialogResult.None;
            var seen = Dialogs.Run(() => result = new FormConnection().ShowDialog(), f =>
            {
                if (!(f is FormConnection)) { Dialogs.CloseAll(f); return; }
                // The first OK comes with every field empty: it must give the server-empty warning
                // and leave the form visible. The second OK, with the real values, must connect
                // and close the form with OK.
                Dialogs.Click(f, "buttonOK");
                stayedOpen = f.Visible;
                Dialogs.Find<TextBox>(f, "textBoxServer").Text = db.Server;
                Dialogs.Find<TextBox>(f, "textBoxPort").Text = db.Port.ToString();
                Dialogs.Find<TextBox>(f, "textBoxDatabase").Text = db.Database;
                Dialogs.Find<TextBox>(f, "textBoxUser").Text = db.UserID;
                Dialogs.Find<TextBox>(f, "textBoxPassword").Text = db.Password;
                Dialogs.Click(f, "buttonOK");
            });
            Assert.Equal(new[] { Cmds.MandantName + "|FormConnection", Cmds.msgWarning + "|" + Cmds.msgLoginServerEmpty }, seen);
            Assert.True(stayedOpen);
            Assert.Equal(DialogResult.OK, result);
            Assert.Equal(Cmds.connectionSave, Cmds.connectionInfo);
            using (var connection = new MySqlConnection(Cmds.connectionInfo))
            { connection.Open(); }
        }
    }
}
