-- Stand-in for the MySQL database of a Sage50 (GS-Office) Mandant. Sage50 is an ERP program that
-- cannot be had here: these are only the tables and columns that the plug-in's SQL names.

CREATE TABLE sg_sys_dbschemaversion (
  sg_sys_dbschemaversion_PK INT NOT NULL PRIMARY KEY,
  Kommentar VARCHAR(255) NULL
);
INSERT INTO sg_sys_dbschemaversion (sg_sys_dbschemaversion_PK, Kommentar) VALUES (1, 'Sage50 2023.0.1');

CREATE TABLE sg_adressen (
  SG_Adressen_PK INT NOT NULL PRIMARY KEY,
  SG_Kunden_FK INT NULL,
  Suchbegriff VARCHAR(100) NULL,
  Suchbegriff2 VARCHAR(100) NULL,
  Anrede VARCHAR(100) NULL,
  Titel VARCHAR(100) NULL,
  Name VARCHAR(100) NULL,
  Vorname VARCHAR(100) NULL,
  Kontakt VARCHAR(100) NULL,
  Zusatz VARCHAR(100) NULL,
  Strasse VARCHAR(100) NULL,
  Landkuerzel VARCHAR(100) NULL,
  Plz VARCHAR(100) NULL,
  Ortname VARCHAR(100) NULL,
  Postfach VARCHAR(100) NULL,
  Plzpostfach VARCHAR(100) NULL,
  Bundesland VARCHAR(100) NULL,
  Nielsen VARCHAR(100) NULL,
  Geburtstag DATETIME NULL,
  Erstkontakt DATETIME NULL,
  Letzterkontakt DATETIME NULL,
  Termin DATETIME NULL,
  Briefanrede VARCHAR(100) NULL,
  Briefanrede_2 VARCHAR(100) NULL,
  Post1 VARCHAR(100) NULL,
  Post2 VARCHAR(100) NULL,
  Post3 VARCHAR(100) NULL,
  Post4 VARCHAR(100) NULL,
  Post5 VARCHAR(100) NULL,
  Post6 VARCHAR(100) NULL,
  Post7 VARCHAR(100) NULL,
  Post8 VARCHAR(100) NULL,
  Bemerkung TEXT NULL,
  Telefon1 VARCHAR(100) NULL,
  Telefon1Ansprechpartner VARCHAR(100) NULL,
  Telefon2 VARCHAR(100) NULL,
  Telefon2Ansprechpartner VARCHAR(100) NULL,
  Telefax1 VARCHAR(100) NULL,
  Telefax1Ansprechpartner VARCHAR(100) NULL,
  Telefax2 VARCHAR(100) NULL,
  Telefax2Ansprechpartner VARCHAR(100) NULL,
  Mobiltelefon1 VARCHAR(100) NULL,
  Mobiltelefon1Ansprechpartner VARCHAR(100) NULL,
  Mobiltelefon2 VARCHAR(100) NULL,
  Mobiltelefon2Ansprechpartner VARCHAR(100) NULL,
  Email1 VARCHAR(100) NULL,
  EMail1Ansprechpartner VARCHAR(100) NULL,
  Email2 VARCHAR(100) NULL,
  EMail2Ansprechpartner VARCHAR(100) NULL,
  Homepage VARCHAR(100) NULL,
  HomepageAnsprechpartner VARCHAR(100) NULL,
  Telex VARCHAR(100) NULL,
  TelexAnsprechpartner VARCHAR(100) NULL,
  VoIp VARCHAR(100) NULL,
  VoIpAnsprechpartner VARCHAR(100) NULL,
  Notiz1 TEXT NULL,
  Notiz2 TEXT NULL,
  fld01 VARCHAR(100) NULL,
  fld02 VARCHAR(100) NULL,
  fld03 VARCHAR(100) NULL,
  fld04 VARCHAR(100) NULL,
  fld05 VARCHAR(100) NULL,
  fld06 VARCHAR(100) NULL,
  fld07 VARCHAR(100) NULL,
  fld08 VARCHAR(100) NULL,
  fld09 VARCHAR(100) NULL,
  fld10 VARCHAR(100) NULL,
  fld11 VARCHAR(100) NULL,
  fld12 VARCHAR(100) NULL
);

CREATE TABLE sg_kunden (
  SG_Kunden_PK INT NOT NULL PRIMARY KEY,
  KundNr VARCHAR(100) NULL,
  KundGr VARCHAR(100) NULL,
  Kreditlimit DOUBLE NULL,
  UStIDNr VARCHAR(100) NULL,
  Steuernummer VARCHAR(100) NULL,
  Gesamtrabatt_Proz DOUBLE NULL,
  Rabatt_Proz DOUBLE NULL,
  umsatz DOUBLE NULL,
  saldo DOUBLE NULL,
  zahlart VARCHAR(100) NULL,
  versart VARCHAR(100) NULL,
  fremdnr VARCHAR(100) NULL,
  letzterumsatz DATETIME NULL,
  preisgr INT NULL,
  rabattgr INT NULL,
  kennung1 VARCHAR(100) NULL,
  kennung2 VARCHAR(100) NULL,
  lmahnung DATETIME NULL,
  kumsatz DOUBLE NULL,
  VERTRETER VARCHAR(100) NULL,
  altumsatz DOUBLE NULL,
  altsaldo DOUBLE NULL,
  DebitorenNr VARCHAR(100) NULL
);

CREATE TABLE synewnumber (
  tablename VARCHAR(100) NOT NULL PRIMARY KEY,
  lastnumber INT NOT NULL
);

CREATE TABLE sg_adr_komdaten (
  SG_Adr_Komdaten_PK INT NOT NULL PRIMARY KEY,
  SG_Sys_Komarten_FK INT NOT NULL,
  SG_Adressen_FK INT NOT NULL,
  Ordnungsnr INT NOT NULL,
  Komwert VARCHAR(255) NULL,
  Herkunft VARCHAR(20) NULL
);

CREATE TABLE sg_fib_belegarchiv (
  SG_FIB_BelegArchiv_PK INT NOT NULL PRIMARY KEY,
  BelegGUID VARCHAR(38) NOT NULL,
  SG_Adressen_FK INT NULL,
  Belegnummer VARCHAR(30) NULL,
  Belegdatum DATETIME NULL,
  Bezeichnung VARCHAR(255) NULL
);
