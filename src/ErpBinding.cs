/*
 * Streams address rows, each joined with its customer row, out of a MySQL database for an import
 * host that talks to this class through IErpBinding. Bind runs a registration check and a
 * connection dialog and returns an ErpCompany. Login applies that company's connection info,
 * proves it with a one-row test query and stores the company, which CreateSession needs. Open
 * builds a WHERE clause for OpenEx, which counts the matching rows and then leaves a connection
 * and data reader open. Next then hands out one row per call until the rows run out. The
 * connection, reader, column list and value buffer are instance state shared by OpenEx, Next and
 * Dispose, so Open must come before Next.
 */
using Cobra.ErpConnectBL.Configuration;
using Cobra.ErpConnectBL.Helper;
using Cobra.ErpConnectBL.Interfaces;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace GSOfficeWawi
{
    /// <summary>
    /// One instance holds at most one open connection and reader at a time. Dispose releases both,
    /// and OpenEx calls Dispose first, so the same instance can be opened again without leaking the
    /// previous cursor.
    /// </summary>
    public class ErpBinding : IErpBinding, IDisposable
    {
        #region "interface"

        // für die Bindung an Cobra Datenbank
        public static FieldMetaInformation adressenKey = new FieldMetaInformation("Adressen Key", "SG_Adressen_PK", FieldType.Integer, true);
        public static FieldMetaInformation adressenKeyFK = new FieldMetaInformation("Adressen Key (FK)", "SG_Adressen_FK", FieldType.Integer, true);
        /// <summary>
        /// KundenKey names the primary key column of Cmds.TableKunden, and KundenKeyFK names the
        /// column in Cmds.TableAdressen that refers to it. selectSQL joins the two tables on
        /// exactly this pair, so renaming either Name changes the join condition.
        /// </summary>
        public static FieldMetaInformation KundenKey = new FieldMetaInformation("Kunden Key", "SG_Kunden_PK", FieldType.Integer, true);
        public static FieldMetaInformation KundenKeyFK = new FieldMetaInformation("Kunden Key (FK)", "SG_Kunden_FK", FieldType.Integer, true);
        public static FieldMetaInformation fschriftKey = new FieldMetaInformation("FSchrift Key", "SG_AUF_FSCHRIFT_PK", FieldType.Integer, true);
     	public static FieldMetaInformation fschriftKeyFK = new FieldMetaInformation("FSchrift Key (FK)", "SG_AUF_FSCHRIFT_FK", FieldType.Integer, true);
        public static FieldMetaInformation fschriftKeyFK1 = new FieldMetaInformation("FSchrift Key (FK1)", "SG_AUF_FSCHRIFT_1_FK", FieldType.Integer, true);
        public static FieldMetaInformation artikelKey = new FieldMetaInformation("Artikel Key", "SG_AUF_ARTIKEL_PK", FieldType.Integer, true);
        public static FieldMetaInformation artikelKeyFK = new FieldMetaInformation("Artikel Key (FK)", "SG_AUF_ARTIKEL_FK", FieldType.Integer, true);
        /// <summary>
        /// Its Name is the same column that Open(recordFields, from) filters on. The timestamp
        /// field reported to callers and the incremental date filter therefore refer to one column,
        /// and changing one without the other would split them.
        /// </summary>
        public static FieldMetaInformation timeStampFieldName = new FieldMetaInformation("TimeStampFieldName", "Letzterkontakt", FieldType.DateTime, false);

        // für Datenübernahme
        public static FieldMetaInformation belegeKeyPK = new FieldMetaInformation("Belege Key", "SG_FIB_BelegArchiv_PK", FieldType.Integer, true);
        public static FieldMetaInformation belegeGUID = new FieldMetaInformation("Belege GUID", "BelegGUID", FieldType.Integer, true);

        // für die Datenübernahme definierte Feldliste
        static FieldMetaInformation[] addressMetaInfo = new[]
        {
            new FieldMetaInformation("Kunden-Nr", "KundNr", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("Suchbegriff", "Suchbegriff", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("Suchbegriff 2", "Suchbegriff2", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("Anrede", "Anrede", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("Titel", "Titel", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("Name", "Name", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("Vorname", "Vorname", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("Kontakt", "Kontakt", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("Zusatz", "Zusatz", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("Straße", "Strasse", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("Land", "Landkuerzel", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("PLZ", "Plz", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("Ort", "Ortname", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("Postfach", "Postfach", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("Postfach Plz", "Plzpostfach", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("Bundesland", "Bundesland", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("Nielsengebiet", "Nielsen", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("Geburtstag", "Geburtstag", FieldType.DateTime, false),
            new FieldMetaInformation("Erstkontakt", "Erstkontakt", FieldType.DateTime, false),
            new FieldMetaInformation("Letztkontakt", "Letzterkontakt", FieldType.DateTime, false),
            new FieldMetaInformation("Termin", "Termin", FieldType.DateTime, false),
            new FieldMetaInformation("Briefanrede", "Briefanrede", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("Briefanrede 2", "Briefanrede_2", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("Postanschrift 1", "Post1", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("Postanschrift 2", "Post2", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("Postanschrift 3", "Post3", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("Postanschrift 4", "Post4", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("Postanschrift 5", "Post5", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("Postanschrift 6", "Post6", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("Postanschrift 7", "Post7", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("Postanschrift 8", "Post8", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("Bemerkung", "Bemerkung", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("Telefon 1", "Telefon1", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("Telefon 1 Ansprechpartner", "Telefon1Ansprechpartner", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("Telefon 2", "Telefon2", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("Telefon 2 Ansprechpartner", "Telefon2Ansprechpartner", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("Telefax 1", "Telefax1", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("Telefax 1 Ansprechpartner", "Telefax1Ansprechpartner", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("Telefax 2", "Telefax2", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("Telefax 2 Ansprechpartner", "Telefax2Ansprechpartner", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("Mobil 1", "Mobiltelefon1", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("Mobil 1 Ansprechpartner", "Mobiltelefon1Ansprechpartner", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("Mobiltelefon 2", "Mobiltelefon2", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("Mobil 2 Ansprechpartner", "Mobiltelefon2Ansprechpartner", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("EMail 1", "Email1", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("EMail 1 Ansprechpartner", "EMail1Ansprechpartner", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("EMail 2", "Email2", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("EMail 2 Ansprechpartner", "EMail2Ansprechpartner", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("Homepage", "Homepage", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("Homepage Ansprechpartner", "HomepageAnsprechpartner", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("Telex", "Telex", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("Telex Ansprechpartner", "TelexAnsprechpartner", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("VoIP", "VoIp", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("VoIP Ansprechpartner", "VoIpAnsprechpartner", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("Notiz 1", "Notiz1", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("Notiz 2", "Notiz2", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("Freifeld 1", "fld01", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("Freifeld 2", "fld02", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("Freifeld 3", "fld03", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("Freifeld 4", "fld04", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("Freifeld 5", "fld05", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("Freifeld 6", "fld06", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("Freifeld 7", "fld07", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("Freifeld 8", "fld08", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("Freifeld 9", "fld09", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("Freifeld 10", "fld10", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("Freifeld 11", "fld11", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("Freifeld 12", "fld12", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("(r) Kundengruppe", "KundGr", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("(r) Kreditlimit", "Kreditlimit", FieldType.Real, false),
            new FieldMetaInformation("(r) USt.Ident.Nr", "UStIDNr", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("(r) Steuernummer", "Steuernummer", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("(r) Gesamtrabatt", "Gesamtrabatt_Proz", FieldType.Real, false),
            new FieldMetaInformation("(r) Rabatt", "Rabatt_Proz", FieldType.Real, false),
            new FieldMetaInformation("(r) Umsatz", "umsatz", FieldType.Real, false),
            new FieldMetaInformation("(r) Saldo", "saldo", FieldType.Real, false),
            new FieldMetaInformation("(r) Zahlungsweise", "zahlart", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("(r) Versandart", "versart", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("(r) Fremde Nr", "fremdnr", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("(r) Letzter Umsatz", "letzterumsatz", FieldType.DateTime, false),
            new FieldMetaInformation("(r) Preisgruppe", "preisgr", FieldType.Integer, false),
            new FieldMetaInformation("(r) Rabattgruppe", "rabattgr", FieldType.Integer, false),
            new FieldMetaInformation("(r) Kennung1", "kennung1", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("(r) Kennung2", "kennung2", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("(r) Letzte Mahnung", "lmahnung", FieldType.DateTime, false),
            new FieldMetaInformation("(r) Kundenumsatz", "kumsatz", FieldType.Real, false),
            new FieldMetaInformation("(r) Vertreter", "VERTRETER", FieldType.AlphaNumeric, false),
            new FieldMetaInformation("(r) Umsatz (alt)", "altumsatz", FieldType.Real, false),
            new FieldMetaInformation("(r) Saldo (alt)", "altsaldo", FieldType.Real, false),
            new FieldMetaInformation("(r) Debitoren-Nr", "DebitorenNr", FieldType.AlphaNumeric, false),
        };

        /// <summary>
        /// Holds one FieldLink for every column in addressMetaInfo, in the same order, keyed by
        /// ErpFieldName. An empty CobraFieldName leaves that column without a suggested
        /// counterpart. Every entry has IsIdent false and Override true, so no column is proposed
        /// as the identifying field.
        /// </summary>
        private static FieldMapping fieldMapping = new FieldMapping
        {
            Mappings = new[]
            {
                new FieldLink{ CobraFieldName = "Kundennummer", ErpFieldName = "KundNr", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "Firma", ErpFieldName = "Suchbegriff", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "Suchbegriff2", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "Anrede", ErpFieldName = "Anrede", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "Titel", ErpFieldName = "Titel", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "Nachname", ErpFieldName = "Name", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "Vorname", ErpFieldName = "Vorname", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "Kontakt", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "Zusatz", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "Strasse", ErpFieldName = "Strasse", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "Land", ErpFieldName = "Landkuerzel", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "PLZ", ErpFieldName = "Plz", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "Ort", ErpFieldName = "Ortname", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "Postfach", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "Plzpostfach", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "Bundesland", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "Nielsen", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "Geburtstag", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "Erstkontakt", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "Letzterkontakt", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "Termin", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "Briefanrede", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "Briefanrede_2", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "Post1", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "Post2", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "Post3", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "Post4", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "Post5", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "Post6", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "Post7", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "Post8", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "Bemerkung", ErpFieldName = "Bemerkung", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "Tel", ErpFieldName = "Telefon1", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "Telefon1Ansprechpartner", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "Telefon2", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "Telefon2Ansprechpartner", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "Fax", ErpFieldName = "Telefax1", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "Telefax1Ansprechpartner", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "Telefax2", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "Telefax2Ansprechpartner", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "Mobiltelefon1", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "Mobiltelefon1Ansprechpartner", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "Mobiltelefon2", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "Mobiltelefon2Ansprechpartner", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "E-Mail", ErpFieldName = "Email1", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "EMail1Ansprechpartner", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "Email2", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "EMail2Ansprechpartner", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "Webseite", ErpFieldName = "Homepage", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "HomepageAnsprechpartner", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "Telex", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "TelexAnsprechpartner", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "VoIp", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "VoIpAnsprechpartner", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "Notizen", ErpFieldName = "Notiz1", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "Notiz2", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "fld01", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "fld02", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "fld03", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "fld04", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "fld05", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "fld06", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "fld07", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "fld08", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "fld09", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "fld10", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "fld11", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "fld12", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "Kundenart", ErpFieldName = "KundGr", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "Kreditlimit", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "UStIDNr", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "Steuernummer", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "Gesamtrabatt_Proz", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "Rabatt_Proz", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "umsatz", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "saldo", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "zahlart", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "versart", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "fremdnr", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "letzterumsatz", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "preisgr", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "rabattgr", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "kennung1", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "kennung2", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "lmahnung", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "kumsatz", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "VERTRETER", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "altumsatz", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "altsaldo", IsIdent = false, Override = true },
                new FieldLink{ CobraFieldName = "", ErpFieldName = "DebitorenNr", IsIdent = false, Override = true },
            }
        };

        // pseudo datasource, wird für die Datensaetze nach der Kunden Importierung verwendet
        private string[] adressTypes = new[] { "Sage50-Adressen" };

        /// <summary>
        /// The import host reads this to learn which column identifies a record.
        /// </summary>
        public IFieldMetaInformation PrimaryKeyFieldName
        {
            get
            {
                // Returns the same static adressenKey instance that OpenEx inserts at index 0 of
                // fieldMeta. Next recognises the key column by reference comparison against this
                // instance, so a separate descriptor with the same Name would not get the string
                // conversion.
                return adressenKey;
            }
        }

        public IFieldMetaInformation TimeStampFieldName
        {
            get
            {
                return timeStampFieldName;
            }
        }

        /// <summary>
        /// Exposes a single fixed entry. Both Open overloads that take an AdressTypes array throw
        /// NotSupportedException, so the entry is never used for filtering here.
        /// </summary>
        public string[] AdressTypes
        {
            get
            {
                return adressTypes;
            }
        }

        // anzahl zu importierenden Datensätze
        int adressCount = 0;
        /// <summary>
        /// Holds the result of the COUNT query from the most recent OpenEx. It is 0 before the
        /// first Open and when the count query returns no row. Dispose does not reset it, so it
        /// keeps the last value after the reader closes.
        /// </summary>
        public int Count
        {
            get
            {
                return adressCount;
            }
        }

        // anzuzeigen array von definierten Feldlisten
        public IEnumerable<IFieldMetaInformation> AdressMetaInfo
        {
            // Returns the static addressMetaInfo array directly, typed as IEnumerable. These
            // descriptors are what a caller is expected to pass back into Open as recordFields,
            // and their Name values become column names in selectSQL.
            get
            {
                return addressMetaInfo;
            }
        }

        public FieldMapping FieldMappingSuggestion
        {
            get
            {
                // Returns a shared static instance, so a change made through this reference
                // affects every ErpBinding in the process.
                return fieldMapping;
            }
        }

        // lizenz prüfen und dialog für die verbindung
        public ErpCompany Bind()
        {
            // If the registration check fails, Bind returns null before any dialog is shown.
            if (FormRegister.CheckRegister() == false)
                return null;
            using (var frm = new FormConnection())
            {
                // The dialog is modal, so control stays here until the user closes it.
                frm.ShowDialog();
                // Any result other than OK, including cancelling, returns null and creates no
                // company.
                if (frm.DialogResult != DialogResult.OK)
                    return null;
                // The company is built from Cmds.MandantName and Cmds.connectionSave, read after
                // the dialog has closed. Whatever the dialog left in those shared values ends up
                // in the returned ErpCompany.
                return new ErpCompany(Cmds.MandantName, Cmds.connectionSave);
            }
        }

        // nur für den login test SQLStatements
        private string loginSQL(string appendToSQL = "")
        {
            // Produces SELECT * FROM <address table> <append> LIMIT 1. With the default empty
            // append there are two spaces before LIMIT, which MySQL accepts. The query only proves
            // that the connection and the table are reachable.
            StringBuilder query = new StringBuilder("SELECT *");
            query.Append(String.Format(" FROM {0}", Cmds.TableAdressen));
            query.Append(" " + appendToSQL);
            query.Append(" LIMIT 1");
            return query.ToString();
        }

        // sql Statement - zählen reckords
        private string countSQL(string appendToSQL = "")
        {
            // The alias anz must match the column name OpenEx reads from the count reader.
            StringBuilder query = new StringBuilder("SELECT COUNT(*) AS anz");
            // The count query selects from the address table only, without the customer join that
            // selectSQL adds. appendToSQL must therefore only refer to columns reachable from the
            // address table.
            query.Append(String.Format(" FROM {0}", Cmds.TableAdressen));
            query.Append(" " + appendToSQL);
            return query.ToString();
        }

        // MyBinding - sql Statement - abfragen Daten
        private string selectSQL(string appendToSQL = "")
        {
            // Builds the data query from the column names in fieldMeta, so OpenEx must fill
            // fieldMeta before calling it. The select list order is the order Next relies on when
            // it pairs reader[i] with fieldMeta[i].
            StringBuilder query = new StringBuilder("SELECT ");
            // For example, fieldMeta names SG_Adressen_PK, Name and Ortname give SELECT
            // SG_Adressen_PK, Name, Ortname. The names are not qualified with a table, so a name
            // present in both joined tables would be ambiguous to MySQL.
            query.Append(String.Join(", ", fieldMeta.Select(meta => meta.Name)));

            query.Append(String.Format(" FROM {0}", Cmds.TableAdressen));
            // The LEFT OUTER JOIN keeps addresses that have no matching customer row; customer
            // columns for those rows come back as NULL. With tables A and K this reads LEFT OUTER
            // JOIN K ON K.SG_Kunden_PK = A.SG_Kunden_FK.
            query.Append(String.Format(" LEFT OUTER JOIN {0} ON {0}.{1} = {2}.{3}", Cmds.TableKunden, KundenKey.Name, Cmds.TableAdressen, KundenKeyFK.Name));
            // appendToSQL follows the join, so a WHERE clause from Open filters the joined result.
            query.Append(" " + appendToSQL);
            return query.ToString();
        }

        // login, sql login statement und sets company from param
        public void Login(ErpCompany companyToOpen, string cobraUser)
        {
            // Clearing company first means that a failed registration check or a failing test
            // query leaves CreateSession returning null.
            company = null;
            if (FormRegister.CheckRegister() == false) return;

            using (var frm = new FormConnection())
            {
                // The form is created only so that MakeConnectionInfos can be called with the
                // stored ConnectionInfo. It is disposed straight away and never shown. The
                // connection below then uses Cmds.connectionInfo.
                frm.MakeConnectionInfos(companyToOpen.ConnectionInfo);
            }

            using (MySqlConnection _connection = new MySqlConnection(Cmds.connectionInfo))
            {
                // If opening or the test query throws, the exception leaves Login before company
                // is assigned. The using block still disposes the connection.
                _connection.Open();
                var command = new MySqlCommand(loginSQL(""), _connection);
                // ExecuteNonQuery runs the LIMIT 1 select without reading its row. Only success or
                // an exception matters here.
                command.ExecuteNonQuery();
                _connection.Close();
            }
            // Assigned only after the test query succeeds, which is what lets CreateSession hand
            // out a session.
            company = companyToOpen;
        }
        
        // session object instanzierung
        public IErpSession CreateSession()
        {
            // Returns null until Login has completed successfully. The session receives this
            // binding together with the logged-in company.
            return (company == null) ? null : new ErpSession(this, company);
        }

        // unterstützte funktionen
        public bool Supports(ErpSupports support)
        {
            // Create, update and read are reported as supported; delete and attachments are not.
            switch (support)
            {
                case ErpSupports.CreateRecord: return true;
                case ErpSupports.DeleteRecord: return false;
                case ErpSupports.UpdateRecord: return true;
                case ErpSupports.Attachments: return false;
                case ErpSupports.ReadRecord: return true;
            }
            // Any ErpSupports value not listed above is treated as unsupported.
            return false;
        }

        // dieses bestimmt den öffnenden recondset,  appendToSQL = "" würde z.b. alle Kunden nehmen, appendToSQL = "LIMIT 100" würde die ersten 100 nehmen
        private bool OpenEx(IEnumerable<IFieldMetaInformation> recordFields, string appendToSQL = "")
        {
            // Closes the reader and connection from any earlier Open before new ones are created,
            // since the fields below are overwritten.
            Dispose(); // beim öffnen alte Werte aufräumen
            // If Cmds.CheckAll rejects the connection info, OpenEx returns false without
            // connecting, and the previous cursor has already been released.
            if (Cmds.CheckAll(Cmds.connectionInfo) == false) return false;
            // The info dialog is modal and is shown before any connection exists, so the import
            // waits until it is closed.
            FormAdressImportInfo.ShowModal();
            connection = new MySqlConnection(Cmds.connectionInfo);
            connection.Open();

            // set Timeout to maximu
            using (var command = new MySqlCommand("set net_write_timeout=99999; set net_read_timeout=99999", connection))
            {
                // Sets the session's net_write_timeout and net_read_timeout, which MySQL counts in
                // seconds. The reader stays open while the host processes rows one Next at a time,
                // and these values allow long pauses between reads before the server ends the
                // stream.
                command.ExecuteNonQuery();
            }

            //hole count
            adressCount = 0;
            // The count runs on the same connection before the data reader is opened. MySQL allows
            // only one open reader per connection, so this reader must be closed before the select
            // below.
            using (var command = new MySqlCommand(countSQL(appendToSQL), connection))
            using (var reader = command.ExecuteReader())
            {
                if (reader.Read())
                {
                    // The COUNT value is parsed through its string form into an int; a value above
                    // int.MaxValue would make int.Parse throw.
                    adressCount = int.Parse(reader["anz"].ToString());
                }
                reader.Close();
            }

            // The key descriptor always comes first, so column 0 of every row is the address
            // primary key. The caller's recordFields follow in the order given.
            fieldMeta = new List<IFieldMetaInformation>();
            fieldMeta.Add(adressenKey);
            // If recordFields also contains adressenKey, the key column is selected twice, and
            // both positions get the string conversion in Next.
            fieldMeta.AddRange(recordFields);

            //öffnen reckords im reader
            using (var command = new MySqlCommand(selectSQL(appendToSQL), connection))
            {
                // The reader is stored in a field and outlives this using block, because Next
                // reads from it on later calls. It stays open until Next reaches the end, Next
                // fails, or Dispose runs.
                reader = command.ExecuteReader();
                // The value buffer is sized from the reader's column count. Because selectSQL
                // lists exactly the fieldMeta names, this count equals fieldMeta.Count.
                fieldValues = new FieldValue[reader.FieldCount];

                // initialisieren (es passt NOT immer rein)
                for (int i = 0; i < fieldValues.Length; i++)
                {
                    // Caption, Name, Type and IsSystem are copied once here. Next afterwards only
                    // replaces Value, so each FieldValue keeps describing the column at the same
                    // position.
                    fieldValues[i] = new FieldValue { Caption = fieldMeta[i].Caption, Name = fieldMeta[i].Name, Type = fieldMeta[i].Type, IsSystem = fieldMeta[i].IsSystem };
                }
            }

            // A true result means the cursor is ready for Next. Adding no rows still returns true,
            // with Count at 0 and the first Next returning null.
            return true;
        }

        public bool Open(IEnumerable<IFieldMetaInformation> recordFields)
        {
            // The full import restricts rows only by the condition held in Cmds.noCobra.
            string where = string.Format("WHERE {0}", Cmds.noCobra);
            return OpenEx(recordFields, where);
        }

        public bool Open(IEnumerable<IFieldMetaInformation> recordFields, DateTime from)
        {
            // A NULL Letzterkontakt is replaced by the fallback timestamp in the code, so rows
            // never contacted count as very old and pass only an equally early from. The time part
            // of the bound is the literal 00:00:00 appended after the output of
            // Tools.MySQLFormatDateTime.
            string where = string.Format("WHERE (IFNULL(Letzterkontakt,'1899-01-01 00:00:00') >= '{0} 00:00:00')", Tools.MySQLFormatDateTime(from, false));
            where += string.Format(" AND {0}", Cmds.noCobra);
            // The date condition and Cmds.noCobra are combined with AND, so a row must meet both.
            return OpenEx(recordFields, where);
        }

        public bool Open(IEnumerable<IFieldMetaInformation> recordFields, string[] AdressTypes)
        {
            // Filtering by address type is not offered; callers must use the overloads without
            // AdressTypes.
            throw new NotSupportedException();
        }

        public bool Open(IEnumerable<IFieldMetaInformation> recordFields, DateTime from, string[] AdressTypes)
        {
            throw new NotSupportedException();
        }

        // next datarow
        public IFieldValue[] Next()
        {
            try
            {
                // Each call advances the reader by one row. Calling Next before any Open, or after
                // the cursor has been disposed, finds reader null; the resulting exception is
                // caught below and rethrown with the import error message.
                if (reader.Read())
                {
                    // befühlen values konsument
                    for (int i = 0; i < fieldValues.Length; i++)
                    {
                        // adressennr den key einfügen Anpassung / Änderung den key anschalten
                        fieldValues[i].Value = (fieldMeta[i] == adressenKey) ? reader[i].ToString() : reader[i];
                    }
                    // The same fieldValues array is returned on every call and overwritten by the
                    // next one, so a caller that keeps rows must copy them first. Column 0 holds
                    // the key as a string; other values are the reader's raw objects, with
                    // DBNull.Value for SQL NULL.
                    return fieldValues;
                }
                // When the rows run out, the reader and connection are released before null is
                // returned. After that, a new Open is needed before Next can return rows.
                Dispose();
            }
            catch (Exception ex)
			{
                // The cursor is released before rethrowing, so a failed read does not leave the
                // connection open.
                Dispose();
                // The new exception carries Cmds.msgDataImportError followed by a blank line and
                // the original message text.
                throw new Exception($"{Cmds.msgDataImportError}\n\n{ex.Message}");
            }
            // Reached only after the last row, so null is the host's end-of-data signal.
            return null;
        }

        public IFieldValue[][] GetCurrentSubRecords(IFieldValue[] mainRecordValues)
        {
            // Sub-records are not provided; every row from Next stands alone.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Dispose can be called repeatedly, because each member is set to null after it is closed.
        /// It does not reset company, fieldMeta, fieldValues or adressCount, so Login stays in
        /// effect and CreateSession still works afterwards.
        /// </summary>
        public void Dispose()
        {
            if (reader != null)
            {
                // The reader is closed before the connection, since it depends on that connection.
                reader.Close();
                reader.Dispose();
                reader = null;
            }

            if (connection != null)
            {
                connection.Close();
                connection.Dispose();
                connection = null;
            }
        }

        /// <summary>
        /// Set only by a successful Login and read by CreateSession.
        /// </summary>
        private ErpCompany company = null;
        /// <summary>
        /// Owned by the cursor: created in OpenEx and released by Dispose.
        /// </summary>
        private MySqlConnection connection = null;
        private MySqlDataReader reader = null;
        /// <summary>
        /// Column descriptors in select-list order, filled by OpenEx. Next reads them by position
        /// and compares them against adressenKey.
        /// </summary>
        private List<IFieldMetaInformation> fieldMeta = null;
        /// <summary>
        /// Buffer reused across Next calls, one entry per selected column.
        /// </summary>
        private FieldValue[] fieldValues = null;
        #endregion
    }
}
