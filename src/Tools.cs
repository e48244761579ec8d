using System;
using System.Globalization;
using Microsoft.Win32;

namespace GSOfficeWawi
{
  /// <summary>
  /// Formatting for SQL text and the Cobra version of this installation.
  /// </summary>
  public static class Tools
  {
    /// <summary>
    /// The year of the installed Cobra version (HKEY_CURRENT_USER\Software\cobra, value Version,
    /// "2015.1" gives 2015), or 0 when it is absent.
    /// </summary>
    public static int RegistryCobraVersion()
    {
      using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\cobra"))
      {
        string version = (key == null) ? "" : Convert.ToString(key.GetValue("Version", ""));
        return StrToIntDef(version.Split('.')[0], 0);
      }
    }

    public static string MySQLFormatDateTime(DateTime value, bool withTime)
    {
      return value.ToString(withTime ? "yyyy-MM-dd HH:mm:ss" : "yyyy-MM-dd", CultureInfo.InvariantCulture);
    }

    public static string MySQLFormatFloat(float value)
    {
      return value.ToString(CultureInfo.InvariantCulture);
    }

    public static int StrToIntDef(string value, int def)
    {
      int result;
      return int.TryParse(value, out result) ? result : def;
    }
  }
}
