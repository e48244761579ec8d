/*
 * Tests the licence check and what it guards, through FormRegister, ErpBinding and ErpSession,
 * with Dialogs.Run answering each window. Before each test, the constructor deletes the stored
 * Registriercode value under HKCU\Software\<PrgName> and clears Cmds.GSVersionFrei. Every test
 * therefore starts unregistered, and any dialog flow begins with the register box. StoredCode
 * reads that value back to show whether a code was saved.
 */
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Cobra.ErpConnectBL.Helper;
using Cobra.ErpConnectBL.Interfaces;
using Microsoft.Win32;
using Xunit;

namespace GSOfficeWawi.Tests
{
    /// <summary>
    /// ErpBinding and ErpSession as Cobra calls them: the licence check and what it guards, the
    /// capabilities and the toolbar. No test has a valid code: each runs with none stored.
    /// </summary>
    public class RegisterTests
    {
        public RegisterTests()
        {
            // Passing false to DeleteValue means no exception is thrown when the value is absent.
            using (var key = Registry.CurrentUser.CreateSubKey(@"Software\" + Cmds.PrgName))
            { key.DeleteValue("Registriercode", false); }
            Cmds.GSVersionFrei = "";
        }

        static object StoredCode()
        {
            // OpenSubKey gives null for a missing key; the constructor's CreateSubKey makes sure
            // the key exists.
            using (var key = Registry.CurrentUser.OpenSubKey(@"Software\" + Cmds.PrgName))
            { return key.GetValue("Registriercode"); }
        }

        [Fact]
        public void CheckRegister_WithoutCode_AsksAndCancelGivesFalse()
        {
            bool result = true;
            var seen = Dialogs.Run(() => result = FormRegister.CheckRegister(), Dialogs.CloseAll);
            Assert.False(result);
            Assert.Equal(new[] { Dialogs.RegisterBox }, seen);
            // Cancelling must leave GSVersionFrei empty, as the constructor set it.
            Assert.Equal("", Cmds.GSVersionFrei);
        }

        [Fact]
        public void CheckRegister_WrongCode_ShowsCodeErrorAndStoresNothing()
        {
            bool stayedOpen = false;
            var seen = Dialogs.Run(() => FormRegister.CheckRegister(), f =>
            {
                if (!(f is FormRegister)) { Dialogs.CloseAll(f); return; }
                // A made-up 16-character code. OK must show the code error and keep the dialog
                // open, and the handler then cancels it.
                Dialogs.Find<TextBox>(f, "textBoxCode").Text = "0123456789ABCDEF";
                Dialogs.Click(f, "buttonOK");
                stayedOpen = f.Visible;
                // Setting DialogResult to Cancel closes the modal dialog so that ShowDialog
                // returns.
                f.DialogResult = DialogResult.Cancel;
            });
            Assert.Equal(new[] { Dialogs.RegisterBox, Cmds.msgCodeError + "|" + Cmds.msgCodeErrorInfo }, seen);
            Assert.True(stayedOpen);
            Assert.Null(StoredCode());
        }

        [Fact]
        public void Registrierung_ShowsDialogWithQuestionMark()
        {
            string code = null;
            var session = new ErpSession(new ErpBinding(), new ErpCompany(Cmds.MandantName, ""));
            var seen = Dialogs.Run(() => session.ExecuteCustomCommand(1), f =>
            {
                // The register dialog opened by command 1 shows "?" in the code box when no code
                // is stored.
                code = Dialogs.Find<TextBox>(f, "textBoxCode").Text;
                Dialogs.CloseAll(f);
            });
            Assert.Equal(new[] { Dialogs.RegisterBox }, seen);
            Assert.Equal("?", code);
        }

        [Fact]
        public void Bind_WithoutRegistration_ShowsNoConnectionDialog()
        {
            ErpCompany company = new ErpCompany("x", "x");
            // The company starts non-null, so the assertion proves that Bind returned null once
            // the register box was closed.
            var seen = Dialogs.Run(() => company = new ErpBinding().Bind(), Dialogs.CloseAll);
            Assert.Null(company);
            Assert.Equal(new[] { Dialogs.RegisterBox }, seen);
        }

        [Fact]
        public void Supports_CreateUpdateReadOnly()
        {
            var binding = new ErpBinding();
            Assert.True(binding.Supports(ErpSupports.CreateRecord));
            Assert.True(binding.Supports(ErpSupports.UpdateRecord));
            Assert.True(binding.Supports(ErpSupports.ReadRecord));
            Assert.False(binding.Supports(ErpSupports.DeleteRecord));
            Assert.False(binding.Supports(ErpSupports.Attachments));
            // An undefined enum value also gives false.
            Assert.False(binding.Supports((ErpSupports)99));
        }

        [Fact]
        public void Login_WithoutRegistration_GivesNoSession()
        {
            var binding = new ErpBinding();
            // There is no session before Login, and still none after a Login whose register box
            // was closed.
            Assert.Null(binding.CreateSession());
            var seen = Dialogs.Run(() => binding.Login(new ErpCompany(Cmds.MandantName, TestDb.ConnectionString), "user"), Dialogs.CloseAll);
            Assert.Equal(new[] { Dialogs.RegisterBox }, seen);
            Assert.Null(binding.CreateSession());
        }

        /// <summary>
        /// Import, export, research, data source, receipts and information run CheckAll first:
        /// unregistered, each asks for the code, reports the check error and does none of its work.
        /// </summary>
        [Fact]
        public void JobsBehindCheckAll_RefuseWithoutRegistration()
        {
            Cmds.connectionInfo = TestDb.ConnectionString;
            var binding = new ErpBinding();
            var session = new ErpSession(binding, new ErpCompany(Cmds.MandantName, TestDb.ConnectionString));
            var table = new DataTable();
            // A one-row table with a single integer column gives RowDoubleClick a DataRowView to
            // work on.
            table.Columns.Add("XXXID1", typeof(int));
            table.Rows.Add(1);
            string number = "";
            var values = new[] { new FieldValue { Name = "Name", Type = FieldType.String, Value = "Muster" } };
            var results = new object[4];

            var seen = Dialogs.Run(() =>
            {
                results[0] = binding.Open(binding.AdressMetaInfo);
                results[1] = session.CreateDataSource("SELECT 1");
                results[2] = session.QueryCustomers();
                session.RowDoubleClick(table.DefaultView[0]);
                // This call is expected to throw rather than return false; Record.Exception
                // catches the exception so the later calls still run.
                results[3] = Record.Exception(() => session.UpdateOrInsertCustomer(ref number, values, TransferMode.SaveErpisObendrauf));
                session.ExecuteCustomCommand(2);
            }, Dialogs.CloseAll);

            Assert.Equal(false, results[0]);
            Assert.Null(results[1]);
            Assert.Null(results[2]);
            Assert.NotNull(results[3]);
            var checkError = Cmds.msgError + "|" + Cmds.msgCheckError + "\n\n" + Cmds.msgCodeError;
            // The expected sequence is five register boxes, each followed by the check error, then
            // one more register box, with nothing else shown.
            Assert.Equal(Enumerable.Repeat(new[] { Dialogs.RegisterBox, checkError }, 5).SelectMany(x => x).Concat(new[] { Dialogs.RegisterBox }), seen);
        }

        [Fact]
        public void SupportedCommands_SmallImagesBeforeCobra2015()
        {
            var session = new ErpSession(new ErpBinding(), new ErpCompany(Cmds.MandantName, ""));
            // Cobra's version is read from the Version value under HKCU\Software\cobra. Each read
            // of SupportedCommands is expected to use the version set just before it.
            using (var key = Registry.CurrentUser.CreateSubKey(@"Software\cobra"))
            {
                key.SetValue("Version", "2014.2");
                var old = session.SupportedCommands;
                key.SetValue("Version", "2015.1");
                var current = session.SupportedCommands;
                // The value is removed before the assertions, so a failing assertion does not
                // leave it behind for other tests.
                key.DeleteValue("Version");

                Assert.Equal(new[] { "Datenübergabe", "Datenübergabe Recherchierte", "Sage Adressen Recherche", "Registrierung", "Information" }, old.Select(c => c.Caption));
                // Before 2015 every image is 16 pixels wide. From 2015 the buttons show large
                // images with text, at positions 0 to 4 in list order.
                Assert.All(old, c => Assert.Equal(16, c.Image.Width));
                Assert.All(current, c => Assert.Equal(ButtonStyle.LargeImageWithText, c.ToolbarItem.ButtonStyle));
                Assert.Equal(Enumerable.Range(0, 5), current.Select(c => c.ToolbarItem.Position));
            }
        }
    }
}
