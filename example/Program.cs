// The start: does Cobra's part (Cobra is the host program that loads the plug-in) through the
// plug-in's real classes, one verb per run.
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using Cobra.ErpConnectBL.Helper;
using Cobra.ErpConnectBL.Interfaces;
using GSOfficeWawi;

static class Program
{
    /// <summary>
    /// Path of the file that keeps the connection string from a 'connect' run, next to the
    /// executable. Every other verb reads it back, so 'connect' must succeed once first.
    /// </summary>
    static readonly string CompanyFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "company.txt");

    /// <summary>
    /// Prints the message and returns exit code 1, so every failure path ends the process with a
    /// non-zero code.
    /// </summary>
    static int Fail(string answer)
    {
        Console.WriteLine(answer);
        return 1;
    }

    /// <summary>
    /// Windows Forms dialogs, which the plug-in's calls can open, need a single-threaded apartment
    /// thread.
    /// </summary>
    [STAThread]
    static int Main(string[] args)
    {
        // With no arguments the verb is empty; it matches no case and, after logging in, ends at
        // the usage message.
        string verb = args.Length > 0 ? args[0] : "";
        var binding = new ErpBinding();
        if (verb == "connect")
        {
            ErpCompany company = binding.Bind();
            // Only the connection string is stored for later runs; the company name is just
            // printed.
            if (company == null) { return Fail("Bind: null"); }
            File.WriteAllText(CompanyFile, company.ConnectionInfo);
            Console.WriteLine(company.Name);
            return 0;
        }
        if (!File.Exists(CompanyFile)) { return Fail("No company: run 'connect' first."); }
        // Every verb after 'connect' logs in first with the stored connection string under the
        // current Windows user name. The company name passed is Cmds.MandantName, not the name
        // Bind returned.
        binding.Login(new ErpCompany(Cmds.MandantName, File.ReadAllText(CompanyFile)), Environment.UserName);

        if (verb == "import")
        {
            // An optional second argument is parsed exactly as yyyy-MM-dd with the invariant
            // culture and passed as the from-date; any other format throws FormatException.
            bool open = args.Length > 1
                ? binding.Open(binding.AdressMetaInfo, DateTime.ParseExact(args[1], "yyyy-MM-dd", CultureInfo.InvariantCulture))
                : binding.Open(binding.AdressMetaInfo);
            if (!open) { return Fail("Open: false"); }
            Console.WriteLine("Count: " + binding.Count);
            // Next gives one row of field values per call and null after the last row, which ends
            // the loop. Fields holding DBNull are left out of the printed line.
            for (IFieldValue[] row = binding.Next(); row != null; row = binding.Next())
            { Console.WriteLine(string.Join("; ", row.Where(v => !(v.Value is DBNull)).Select(v => v.Name + "=" + v.Value))); }
            return 0;
        }

        IErpSession session = binding.CreateSession();
        if (session == null) { return Fail("CreateSession: null"); }
        switch (verb)
        {
            case "commands":
                Console.WriteLine(session.ToolbarName + " / " + session.NavPaneDirectoryName);
                foreach (ErpCommandItem item in session.SupportedCommands)
                { Console.WriteLine(item.ToolbarItem.Position + " " + item.Caption); }
                return 0;
            case "export":
                // A second argument without '=' is the customer number to update; otherwise number
                // stays empty and every remaining argument is a Name=Value pair. Example: "export
                // 9301 Telefon1=040-888" gives number 9301 and one pair.
                bool hasNumber = args.Length > 1 && !args[1].Contains("=");
                string number = hasNumber ? args[1] : "";
                // Splitting into at most two parts keeps any further '=' inside the value, so
                // "Email1=a=b" gives the value "a=b".
                var values = args.Skip(hasNumber ? 2 : 1).Select(a => a.Split(new[] { '=' }, 2)).Select(kv =>
                {
                    // First throws InvalidOperationException when the name is not one of the
                    // address fields.
                    IFieldMetaInformation meta = binding.AdressMetaInfo.First(m => m.Name == kv[0]);
                    object value = kv[1];
                    // Each value is converted to the type its FieldType calls for: DateTime and
                    // Real parse with the invariant culture, and Integer parses with the current
                    // culture. All other types stay strings.
                    if (meta.Type == FieldType.DateTime) { value = DateTime.Parse(kv[1], CultureInfo.InvariantCulture); }
                    if (meta.Type == FieldType.Real) { value = float.Parse(kv[1], CultureInfo.InvariantCulture); }
                    if (meta.Type == FieldType.Integer) { value = int.Parse(kv[1]); }
                    return new FieldValue { Caption = meta.Caption, Name = meta.Name, Type = meta.Type, IsSystem = meta.IsSystem, Value = value };
                }).ToArray();
                // The number is passed by ref, so after an insert it holds whatever number the
                // session filled in, and that is what gets printed.
                if (!session.UpdateOrInsertCustomer(ref number, values, TransferMode.SaveErpisObendrauf)) { return Fail("UpdateOrInsertCustomer: false"); }
                Console.WriteLine(number);
                return 0;
            case "query":
                string[] keys = session.QueryCustomers();
                if (keys == null) { return Fail("QueryCustomers: null"); }
                Console.WriteLine(string.Join(", ", keys));
                return 0;
            case "datasource":
                // The argument is passed as the command name. Only a DataTable result is printed;
                // anything else counts as a failure.
                var table = session.CreateDataSource(args[1]) as DataTable;
                if (table == null) { return Fail("CreateDataSource: null"); }
                Console.WriteLine(string.Join(" | ", table.Columns.Cast<DataColumn>().Select(c => c.ColumnName)));
                foreach (DataRow row in table.Rows)
                { Console.WriteLine(string.Join(" | ", row.ItemArray)); }
                // An optional third argument picks a row of the table's default view by index and
                // passes that DataRowView to RowDoubleClick.
                if (args.Length > 2) { session.RowDoubleClick(table.DefaultView[int.Parse(args[2])]); }
                return 0;
            case "register":
                session.ExecuteCustomCommand(1);
                return 0;
            case "about":
                session.ExecuteCustomCommand(2);
                return 0;
        }
        return Fail("Verbs: connect, import [yyyy-mm-dd], commands, export [number] Field=Value ..., query, datasource \"SQL\" [row], register, about");
    }
}
