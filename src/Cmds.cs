/*
 * Holds shared application constants (integration names, German user messages, MySQL table names
 * and a row filter) and static helpers for checking database compatibility and allocating
 * sequential numbers. CheckAll is the combined gate. It runs FormRegister.CheckRegister first,
 * then CheckGSVersion. CheckGSVersion accepts the configured GSVersion only if SetGSVersion finds
 * it in its year list, and then reads the newest row of the schema version table and parses its
 * Kommentar with GetGSVersion. GetNextNumber keeps a per-name counter in the TableNewNumber table
 * on a connection the caller has already opened. KomDaten holds a fixed set of communication
 * entries keyed by name and renders each one as a SQL value tuple that matches its FieldNames
 * column list.
 */
using System;
using System.Collections.Generic;
using MySql.Data.MySqlClient;
using Microsoft.Win32;
using System.Windows.Forms;

namespace GSOfficeWawi
{
  public static class Cmds
  {
    #region Integrationsinformation
    public static string PrgName = "GSOffice Cobra";
    public static string AppName = "GSOffice Cobra";
    public static string NavPaneDirectoryName = "GSOffice";
    public static string ToolbarName = "GS-Office";
    public static string MandantName = "GS-Office Mandant";
    /// <summary>
    /// The end year is evaluated once, when the class is first initialised, from the current clock.
    /// </summary>
    public static string Copyright = "© 2013-" + DateTime.Now.Year + " by Belvadex Solution UG\n(haftungsbeschränkt)\nMusterweg 1, 12345 Musterstadt\nAdd-ons für Sage50";
    public static string Version = "1.23.1602";
    public static string GSVersion = "2023";
    /// <summary>
    /// Compared numerically in CheckGSVersion against the version parsed from the database, so it
    /// is the upper bound a database version may reach.
    /// </summary>
    public static string GSVersionFrei = "";
    #endregion //Integrationsinformation


    #region Fehlermeldungen
    public static string msgContinue = "\n\nFortfahren?";
    public static string msgInfo = "Information";
    public static string msgWarning = "Warnung";
    public static string msgError = "Fehler";
    public static string msgConfirmation = "Bestätigung";

    private const string msgGSVersionFalse = "Sage50 Version {0} wird nicht unterstützt!\n\nBitte wenden Sie sich an Ihren Sofwarelieferant\num ein Upgrade durchzuführen.";
    private const string msgGSVersionError = "Version der Schnittstelle und Sage50 inkompatibel\n\nVersion der Schnittstelle: {0}\nVersion von Sage50-Mandant: {1}\n\nBitte wenden Sie sich an Ihren Sofwarelieferant\num ein Upgrade durchzuführen.";
    public static string msgCodeError = "Falscher Registriercode";
    public static string msgCodeErrorInfo = "Der eingegebene Registriercode ist ungültig!\nBitte überprüfen Sie ihre Angabe.";
    public static string msgLoginError = "Datenverbindung konnte nicht hergestellt werden!\nÜberprüfen Sie Ihre Angaben.";
    public static string msgLoginServerEmpty = "Geben Sie einen Server an!";
    public static string msgLoginPortFalse = "Geben Sie ein gültiges Port an!";
    public static string msgLoginDatabaseEmpty = "Geben Sie eine Datenbank an!";
    public static string msgLoginUserEmpty = "Geben Sie einen Benutzer an!";
    public static string msgLoginPasswordEmpty = "Geben Sie einen Passwort an!";
    public static string msgDataExportConfirm = "Möchten Sie die ausgewählte Adresse in das ERP-System Sage50 importieren?";
    public static string msgDataExportUpdateInfo = "Die Adresse war vorhanden und wurde aktualisiert.";
    public static string msgDataExportInsertInfo = "Die Adresse war nicht vorhanden und wurde hinzugefügt.";
    public static string msgDataExportInfo = "Die ausgewählte Adresse mit dem Index {0} wurde erfolgreich in das ERP-System Sage50 importiert.\n\n{1}";
    public static string msgDataExportError = "Die ausgewählte Adresse mit dem Index {0} konnte nicht in das ERP-System Sage50 importiert werden!";
    public static string msgCheckError = "Verbindung zum ERP-Server konnte nicht hergestellt werden!\nÜberprüfen Sie die Erreichbarkeit des ERP-Servers.";
    public static string msgDataImportError = "Beim Einlesen der Adressen ist ein Fehler aufgetreten!";
    public static string msgDataSelectError = "Datenrecherche konnte nicht ausgeführt werden!";
    public static string msgDataSelectEmpty = "Datenabfrage für Recherche enthält kein Resultat.";
    /// <summary>
    /// Both placeholders use index 0, so one field label fills both the "von" and "bis" positions.
    /// </summary>
    public static string msgDataSelectRangeError = "{0} von darf nicht größer als {0} bis sein!";
    public static string msgArtikelSelectError = "Datenabfrage für Artikelauswahl konnte nicht ausgeführt werden!";
    public static string msgBelegeError = "Datenabfrage für Belege konnte nicht ausgeführt werden!";
    public static string msgInfoAdressImport =
      "Wichtiger Hinweis zur Adressenübernahme\n" +
      "\n" +
      "Bei der Adressenübernahme werden Adressen von Sage50 in Cobra hinzugefügt bzw. aktualisiert. In Sage50 gelöschte Adressen, welche vorher nach Cobra übertragen wurden, bleiben in Cobra erhalten.\n" +
      "\n" +
      "In Sage50 gelöschte Adressen aus Cobra entfernen:\n" +
      "------------------------------------------------------\n" +
      "1. Recherche mit SageID >0 durchführen\n" +
      "2. Bestehende Recherche vorher aufheben\n" +
      "3. Sage Recherche durchführen (Alle Adressen)\n" +
      "4. Aus bestehender Recherche entfernen\n" +
      "5. Recherchierte Adressen löschen";
    public static string msgMandDirEmpty = "Mandantenverzeichnis nicht gefunden oder nicht definiert!";
    public static string msgBelegNotFound = "Keinen Beleg für Anzeige gefunden!";
    #endregion //Fehlermeldungen


    #region Mysql-Table
    public static string TableGSVersion = "sg_sys_dbschemaversion";
    public static string TableAdressen = "sg_adressen";
    public static string TableFSchrift = "sg_auf_fschrift";
    public static string TableFPos = "sg_auf_fpos";
    public static string TableKunden = "sg_kunden";
    public static string TableKundengruppe = "sg_auf_kgrgrup";
    public static string TableArtikel = "sg_auf_artikel";
    public static string TableNewNumber = "synewnumber";
    public static string TableKomdaten = "sg_adr_komdaten";
    public static string TableBelege = "sg_fib_belegarchiv";

    public static string connectionInfo = "";
    public static string connectionSave = "";

    /// <summary>
    /// SQL predicate that excludes any row where one of fld01 to fld12 holds the marker "nocobra".
    /// COALESCE turns NULL into '' before comparing; without it a NULL field would make the whole
    /// NOT(...) NULL and the row would be dropped even though it carries no marker.
    /// </summary>
    public static string noCobra = string.Format("NOT((COALESCE(fld01,'')='{0}') OR(COALESCE(fld02,'')='{0}') OR(COALESCE(fld03,'')='{0}') OR(COALESCE(fld04,'')='{0}') OR(COALESCE(fld05,'')='{0}') OR(COALESCE(fld06,'')='{0}') OR(COALESCE(fld07,'')='{0}') OR(COALESCE(fld08,'')='{0}') OR(COALESCE(fld09,'')='{0}') OR(COALESCE(fld10,'')='{0}') OR(COALESCE(fld11,'')='{0}') OR(COALESCE(fld12,'')='{0}'))", "nocobra");
    #endregion //Mysql-Table


    #region private-Methoden
    /// <summary>
    /// Takes the second space-separated token and returns the part before its first dot. For
    /// example "Version 2023.1.0" gives "2023". A value with no space yields "0".
    /// </summary>
    private static string GetGSVersion(string kommentar)
    {
      string[] v;
      v = kommentar.Split(' ');
      if (v.Length > 1)
      {
        string[] w;
        w = v[1].Split('.');
        if (w.Length > 0) { return w[0]; }
      }
      return "0";
    }

    /// <summary>
    /// Accepts only the literal strings "2012" to "2030". Any other value shows a warning formatted
    /// with GSVersion, not with the argument, and returns false.
    /// </summary>
    private static bool SetGSVersion(string version)
    {
      //aktuelle und künftige Versionen
      switch (version)
      {
        case "2030": return true;
        case "2029": return true;
        case "2028": return true;
        case "2027": return true;
        case "2026": return true;
        case "2025": return true;
        case "2024": return true;
        case "2023": return true;
        case "2022": return true;
        case "2021": return true;
        case "2020": return true;
        case "2019": return true;
        case "2018": return true;
        case "2017": return true;
        case "2016": return true;
        case "2015": return true;
        case "2014": return true;
        case "2013": return true;
        case "2012": return true;
      }

      string str = string.Format(msgGSVersionFalse, GSVersion);
      MessageBox.Show(str, msgWarning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
      return false;
    }
    #endregion


    #region public-Methoden
    /// <summary>
    /// Returns true only when SetGSVersion accepts GSVersion and the latest schema row's parsed
    /// version is at most GSVersionFrei, both as converted by Tools.StrToIntDef. An empty version
    /// table returns false without any message. A mismatch shows a warning and also returns false.
    /// </summary>
    public static bool CheckGSVersion(string connectionString)
    {
      if (SetGSVersion(GSVersion))
      {
        try
        {
          Cursor.Current = Cursors.WaitCursor;
          using (MySqlConnection connection = new MySqlConnection(connectionString))
          {
            connection.Open();
            // Ordering by the table's own _PK column descending with LIMIT 1 picks the most
            // recently inserted schema version row.
            string query = String.Format("SELECT Kommentar FROM {0} ORDER BY {1}_PK DESC LIMIT 1", TableGSVersion, TableGSVersion);
            using (MySqlCommand command = new MySqlCommand(query, connection))
            {
              using (MySqlDataReader reader = command.ExecuteReader())
              {
                if (reader.Read())
                {
                  string v = GetGSVersion(reader["Kommentar"].ToString());
                  if (Tools.StrToIntDef(v, 99999) <= Tools.StrToIntDef(GSVersionFrei, 0))
                  {
                    return true; // GSVersion/mandante Version stimmt überein
                  }
                  else
                  {
                    string str = string.Format(msgGSVersionError, GSVersionFrei, v);
                    MessageBox.Show(str, msgWarning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                  }
                }
                reader.Close();
              }
            }
          }
        }
        catch (Exception ex)
        {
          // Any database or parse failure surfaces as a new Exception carrying only the original
          // message, which CheckAll then shows to the user.
          throw new Exception(ex.Message);
        }
      }
      return false;
    }

    /// <summary>
    /// Order matters: the registration check runs before any database access. Each failure,
    /// including exceptions thrown from CheckGSVersion, ends in one error box that prefixes
    /// msgCheckError, and the method returns false.
    /// </summary>
    public static bool CheckAll(string connectionString)
    {
      try
      {
        if (!FormRegister.CheckRegister()) { throw new Exception(msgCodeError); }
        if (!CheckGSVersion(connectionString)) { throw new Exception("Versionen inkompatibel (Schnittstelle zu Sage50)"); }
        return true;
      }
      catch (Exception ex)
      {
        MessageBox.Show(msgCheckError + "\n\n" + ex.Message, msgError, MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
      return false;
    }

    /// <summary>
    /// Allocates the next number for tablename by first incrementing an existing counter row. If no
    /// row was updated, it inserts one starting at step. For example, with lastnumber 41 and step 1
    /// the UPDATE sets 42, the SELECT reads 42, and the method returns true. An unknown name
    /// inserts a row with lastnumber 1 and returns 1. A null name is stored as the empty string.
    /// </summary>
    public static bool GetNextNumber(MySqlConnection connection, string tablename, ref int number, int step = 1)
    {
      try
      {
        string queryUpdate = string.Format("UPDATE {0} SET lastnumber=lastnumber+@step WHERE tablename=@tablename", TableNewNumber);
        string querySelect = string.Format("SELECT lastnumber FROM {0} WHERE tablename=@tablename", TableNewNumber);
        string queryInsert = string.Format("INSERT INTO {0} (tablename,lastnumber) VALUES(@tablename,@step)", TableNewNumber);

        using (MySqlCommand cmd = new MySqlCommand(queryUpdate, connection))
        {
          cmd.Parameters.AddWithValue("@step", step);
          cmd.Parameters.AddWithValue("@tablename", tablename ?? "");
          if (cmd.ExecuteNonQuery() > 0)
          {
            using (MySqlCommand sCmd = new MySqlCommand(querySelect, connection))
            {
              sCmd.Parameters.AddWithValue("@tablename", tablename ?? "");
              // Reads back the value that was just written. A result of zero or less makes the
              // method return false, even though the counter row was changed.
              number = Convert.ToInt32(sCmd.ExecuteScalar());
              return (number > 0);
            }
          }
          else
          {
            using (MySqlCommand iCmd = new MySqlCommand(queryInsert, connection))
            {
              iCmd.Parameters.AddWithValue("@tablename", tablename ?? "");
              iCmd.Parameters.AddWithValue("@step", step);
              if (iCmd.ExecuteNonQuery() > 0)
              {
                number = step;
                return true;
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        throw new Exception(ex.Message);
      }
      // Reached only when the INSERT reports no affected row; number is left unchanged then.
      return false;
    }
    #endregion //public-Methoden


    #region public-Class
    /// <summary>
    /// Fixed table of eleven communication slots keyed by name. No member adds or removes keys, so
    /// Count always returns 11, and the indexer throws for any other key.
    /// </summary>
    public class KomDaten : IDisposable
    {
      public class KomWerte
      {
        public int Komdaten_PK
        {
          get;
          set;
        }
        public int KomArten_FK
        {
          get;
          set;
        }
        public int Adressen_FK
        {
          get;
          set;
        }
        public int OrdnungsNr
        {
          get;
          set;
        }
        public string Komwert
        {
          get;
          set;
        }
        public bool Aktiv
        {
          get;
          set;
        }
      }

      /// <summary>
      /// Each KomWerte starts with PK and address FK 0, an empty Komwert and Aktiv false. Callers
      /// fill the values through the indexer.
      /// </summary>
      private readonly Dictionary<string, KomWerte> _dict = new Dictionary<string, KomWerte>();

      public KomDaten()
      {
        _dict["TEL1"] = new KomWerte { Komdaten_PK = 0, KomArten_FK = 1, Adressen_FK = 0, OrdnungsNr = 1, Komwert = "", Aktiv = false };
        _dict["TEL2"] = new KomWerte { Komdaten_PK = 0, KomArten_FK = 1, Adressen_FK = 0, OrdnungsNr = 2, Komwert = "", Aktiv = false };
        _dict["FAX1"] = new KomWerte { Komdaten_PK = 0, KomArten_FK = 2, Adressen_FK = 0, OrdnungsNr = 3, Komwert = "", Aktiv = false };
        _dict["FAX2"] = new KomWerte { Komdaten_PK = 0, KomArten_FK = 2, Adressen_FK = 0, OrdnungsNr = 4, Komwert = "", Aktiv = false };
        _dict["MOBIL1"] = new KomWerte { Komdaten_PK = 0, KomArten_FK = 3, Adressen_FK = 0, OrdnungsNr = 5, Komwert = "", Aktiv = false };
        _dict["MOBIL2"] = new KomWerte { Komdaten_PK = 0, KomArten_FK = 3, Adressen_FK = 0, OrdnungsNr = 6, Komwert = "", Aktiv = false };
        _dict["EMAIL1"] = new KomWerte { Komdaten_PK = 0, KomArten_FK = 4, Adressen_FK = 0, OrdnungsNr = 7, Komwert = "", Aktiv = false };
        _dict["EMAIL2"] = new KomWerte { Komdaten_PK = 0, KomArten_FK = 4, Adressen_FK = 0, OrdnungsNr = 8, Komwert = "", Aktiv = false };
        // HOMEPAGE takes OrdnungsNr 11 while TELEX and VOIP take 9 and 10, so the sort order
        // differs from the order of insertion.
        _dict["HOMEPAGE"] = new KomWerte { Komdaten_PK = 0, KomArten_FK = 5, Adressen_FK = 0, OrdnungsNr = 11, Komwert = "", Aktiv = false };
        _dict["TELEX"] = new KomWerte { Komdaten_PK = 0, KomArten_FK = 6, Adressen_FK = 0, OrdnungsNr = 9, Komwert = "", Aktiv = false };
        _dict["VOIP"] = new KomWerte { Komdaten_PK = 0, KomArten_FK = 7, Adressen_FK = 0, OrdnungsNr = 10, Komwert = "", Aktiv = false };
      }

      /// <summary>
      /// Empty explicit implementation; it lets instances be used in a using block without
      /// releasing anything.
      /// </summary>
      void IDisposable.Dispose() { }
      public KomWerte this[string key]
      {
        get { return _dict[key]; }
      }

      public int Count
      {
        get { return _dict.Count; }
      }

      public string FieldNames
      {
        get
        {
          // Column order must stay aligned with the positional placeholders in Values, since the
          // two are joined into one INSERT.
          return "SG_Adr_Komdaten_PK, SG_Sys_Komarten_FK, SG_Adressen_FK, Ordnungsnr, Komwert, Herkunft";
        }
      }

      /// <summary>
      /// Builds one SQL value tuple in FieldNames order, with the key stored as Herkunft. Komwert
      /// goes in quoted as the caller escaped it, the key escaped and quoted, and customerNumber
      /// unquoted as given. Example: TEL1 with Komwert "0123" and customer "17" gives
      /// 0,1,17,1,'0123','TEL1'.
      /// </summary>
      public string Values(string key, string customerNumber)
      {
        return string.Format("{0},{1},{2},{3},'{4}','{5}'", _dict[key].Komdaten_PK, _dict[key].KomArten_FK, customerNumber, _dict[key].OrdnungsNr, _dict[key].Komwert ?? "", MySqlHelper.EscapeString(key));
      }
    }
    public class ArtikelData
    {
      public int id { get; set; }
      public string artikelnr { get; set; }
      public string suchbegriff { get; set; }
      public int col { get; set; }
    }
    #endregion //public-Class
  }
}
