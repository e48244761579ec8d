using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MySql.Data.MySqlClient;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GSOfficeWawi.Tests
{
    /// <summary>
    /// Answers the modal dialogs that a call opens, from a WinForms timer, and records each one as
    /// "caption|message" (the message of a MessageBox, else the form's type name).
    /// </summary>
    static class Dialogs
    {
        public const string RegisterBox = "Registrierung GSOffice Cobra|FormRegister";

        public static List<string> Run(Action call, Action<Form> answer)
        {
            var seen = new List<string>();
            var handled = new HashSet<Form>();
            var timer = new Timer { Interval = 150 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Visible && handled.Add(f)).ToList())
                {
                    var text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    seen.Add(f.Text + "|" + (text != null ? text.GetValue(f) : f.GetType().Name));
                    f.BeginInvoke(answer, f);
                }
            };
            timer.Start();
            try { call(); }
            finally { timer.Dispose(); }
            return seen;
        }

        /// <summary>Presses OK on message boxes and Cancel (else the close box) on other dialogs.</summary>
        public static void CloseAll(Form f)
        {
            if (f.GetType().Name == "MessageBoxForm") { Click(f, "OK"); }
            else { f.DialogResult = DialogResult.Cancel; }
        }

        /// <summary>
        /// Closes the registration dialog with OK, no code typed, so that the job behind the check
        /// runs; the other dialogs get answer.
        /// </summary>
        public static Action<Form> PastRegister(Action<Form> answer)
        {
            return f => { if (f is FormRegister) { f.DialogResult = DialogResult.OK; } else { answer(f); } };
        }

        public static T Find<T>(Form f, string name) where T : Control
        {
            return f.Controls.Find(name, true).OfType<T>().First();
        }

        /// <summary>Clicks the button named name, or else the one whose text it is.</summary>
        public static bool Click(Form f, string name)
        {
            var button = f.Controls.Find(name, true).OfType<Button>().FirstOrDefault()
                ?? f.Controls.OfType<Button>().FirstOrDefault(b => b.Text == name);
            if (button == null) { return false; }
            button.PerformClick();
            return true;
        }
    }

    /// <summary>The test database: the connection string comes from GSOFFICE_TEST_DB.</summary>
    static class TestDb
    {
        public static string ConnectionString
        {
            get { return Environment.GetEnvironmentVariable("GSOFFICE_TEST_DB"); }
        }

        /// <summary>Runs sql; gives the first column of its first row, if it has one.</summary>
        public static object Execute(string sql)
        {
            using (var connection = new MySqlConnection(ConnectionString))
            {
                connection.Open();
                return new MySqlCommand(sql, connection).ExecuteScalar();
            }
        }
    }
}
