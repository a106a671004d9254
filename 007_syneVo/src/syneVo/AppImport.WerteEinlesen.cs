/*
 * Loads one object's form values from the SQLite store and prepares the document records that
 * belong to it, for the import run in AppImport. Documentation templates from m_DokuVorlagen
 * become DokuDatensatz entries. Their text fields hold ^Name$ placeholders, which are filled in
 * several passes: date tokens and the object header row first, then each stored form value, and
 * then any leftover field placeholder is blanked. Records whose file-name column still holds an
 * unfilled placeholder are dropped, and the rest get their source path and prefixed target name. A
 * duplicate-id check decides whether the collected values are appended to m_Werte; the shared
 * SQLite reader is closed after each query before the next one runs.
 */
using SYVELIO;
using PRJ_MoRE_Vorverarbeitung;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Windows.Forms;


namespace syneVo
{
    public partial class AppImport : IDisposable
    {
        /// <summary>
        /// Fills m_Werte, m_DokuDatensaetze and the id bookkeeping for one object of table Tab;
        /// Quellverzeichnis is the folder that document file names are resolved against. Returns
        /// false if a query fails, a reference value cannot be resolved or a document path cannot
        /// be built. Returns true both after a normal load and when the record already exists; only
        /// m_fgDatensatzVorhanden tells these two cases apart.
        /// </summary>
        private bool WerteEinlesen(Tabelle Tab, UDVObjekt Obj, string Quellverzeichnis)
        {
            string fv_TabellenId = Tab.m_TabellenId;
            // A fresh object takes the id and type, so encrypting them for the queries never
            // changes the caller's Obj. Obj's plain id is still needed later for the FeldWert
            // entries and the document records.
            UDVObjekt fv_Obj = new UDVObjekt();
            fv_Obj.m_ObjektId = Obj.m_ObjektId;
            fv_Obj.m_ObjektTyp = Obj.m_ObjektTyp;

            // Fill value used in the SQL comparisons below. It goes through the same encryption as
            // the ids, so it is compared in the same form as the stored column values.
            string fv_fuellzeichen = "";

            // With m_fgVerschluesseln set, the database holds encrypted text, so the search keys
            // must be encrypted before they are placed into the SQL.
            if (m_fgVerschluesseln)
            {
                fv_TabellenId = Verschluesseln(fv_TabellenId);
                fv_Obj.m_ObjektId = Verschluesseln(fv_Obj.m_ObjektId);
                fv_Obj.m_ObjektTyp = Verschluesseln(fv_Obj.m_ObjektTyp);
                fv_fuellzeichen = Verschluesseln(fv_fuellzeichen);
            }

            // Single quotes are doubled for the SQL string literals after encryption, so the text
            // actually embedded is the one that gets escaped; for example a'b becomes a''b. The ?.
            // keeps a null result from Verschluesseln as null instead of throwing.
            fv_TabellenId = fv_TabellenId?.Replace("'", "''");
            fv_Obj.m_ObjektId = fv_Obj.m_ObjektId?.Replace("'", "''");
            fv_fuellzeichen = fv_fuellzeichen?.Replace("'", "''");

            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Verbose, $"  START:\t- WERTE EINLESEN -");

            // The lists are reused across calls and emptied here, so after the call they hold only
            // this object's data.
            if (m_Werte != null) m_Werte.Clear();
            else m_Werte = new List<FeldWert>();

            if (m_DokuDatensaetze != null) m_DokuDatensaetze.Clear();
            else m_DokuDatensaetze = new List<DokuDatensatz>();

            if (m_DokuDateien != null) m_DokuDateien.Clear();
            else m_DokuDateien = new List<DokuDatei>();

            // One document record is created per template; m_DokuVorlagen must be set, since
            // foreach over null throws.
            foreach (DokuVorlage DokuVorlage in m_DokuVorlagen)
            {
                // The generated prefix is written back into the template itself, so every later
                // object using this template gets the same GUID prefix.
                if (string.IsNullOrEmpty(DokuVorlage.m_DateiPraefix)) DokuVorlage.m_DateiPraefix = Guid.NewGuid().ToString() + "_";

                // The record starts with an empty first argument (filled later from the id field)
                // and the plain object id. Its text fields still contain the placeholders that the
                // passes below replace; the last argument is today's short date string.
                m_DokuDatensaetze.Add(new DokuDatensatz("", Obj.m_ObjektId, DokuVorlage.m_Spaltenname, DokuVorlage.m_Ordner, DokuVorlage.m_Bezeichnung, DokuVorlage.m_DateiPraefix, "", DokuVorlage.m_ErstelltAm, DokuVorlage.m_ErfasstAm, DokuVorlage.m_ErfasstVon, DokuVorlage.m_Bemerkung, "", DokuVorlage.m_UDVVerweis, DokuVorlage.m_UDVSchluesselFeld, DokuVorlage.m_UDVSchluesselWert, DokuVorlage.m_ObjektBezeichner, DokuVorlage.m_UDVTabId, DokuVorlage.m_UDVBezeichnerPfad, DateTime.Now.ToShortDateString()));
            }

            // Collects the FeldWert entries that are later checked for an existing id and, if the
            // record is new, appended to m_Werte.
            List<FeldWert> NichtLeerFeldwerte = new List<FeldWert>();

            // The first part gives the form's object field for this table, with its field
            // definition and the name, Textzusatz and bezeichner of the object with this id. The
            // second part gives the same field with ObjektName taken from the label field of
            // another table's form of the same object type. UNION drops duplicate rows. The ORDER
            // BY booleans sort false (0) first, so rows with a non-null, non-empty ObjektName come
            // first.
            string mySql = $@"
                    WITH V_GESAMT AS
                    (
                    SELECT
                      u.ObjektFeld,
                      f.FeldTyp,
                      f.Steuerelement,
                      f.Standardwert,
                      o.ObjektName,
                      o.Textzusatz,
                      o.ObjektBezeichner
                    FROM
                      UDVFormulare u
                      LEFT JOIN UDVFelder f ON f.TabellenId = u.TabellenId AND f.FeldName = u.ObjektFeld
                      LEFT JOIN UDVObjekte o ON o.ObjektTyp = u.ObjektTyp
                    WHERE
                      u.TabellenId = '{fv_TabellenId}'
                      AND o.ObjektId = '{fv_Obj.m_ObjektId}'

                    UNION
                    
                    SELECT
                      u.ObjektFeld,
                      f.FeldTyp,
                      f.Steuerelement,
                      f.Standardwert,
                      wm.FeldWert as ObjektName,
                      NULL as Textzusatz,
                      NULL as ObjektBezeichner
                    FROM
                      UDVFormulare u
                      LEFT JOIN UDVFelder f ON f.TabellenId = u.TabellenId AND f.FeldName = u.ObjektFeld
                      LEFT JOIN UDVFormulare um ON um.TabellenId <> u.TabellenId AND um.ObjektTyp = u.ObjektTyp AND (um.ObjektFeld IS NULL OR um.ObjektFeld = '{fv_fuellzeichen}') AND (um.ObjektBezeichnungFeld IS NOT NULL AND um.ObjektBezeichnungFeld <> '{fv_fuellzeichen}')
                      LEFT JOIN UDVFormularWerte wm ON wm.TabellenId = um.TabellenId AND wm.FeldName = um.ObjektBezeichnungFeld
                    WHERE
                      u.TabellenId = '{fv_TabellenId}'
                    )
                    
                    SELECT
                      *
                    FROM
                      V_GESAMT
                    ORDER BY
                      ObjektName IS NULL,
                      ObjektName = '{fv_fuellzeichen}'";

            // SQLAbfrage reports success as a bool and exposes the rows through m_SQLiteDB.Reader.
            // A failure is logged together with the full SQL text and ends the method.
            if (!m_SQLiteDB.SQLAbfrage(mySql))
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Error, $"      \t  Abfrage fehlgeschlagen! SQL:\r\n\r\n{mySql}\r\n");

                return false;
            }

            // Only the first row is read, so the ordering above decides which ObjektName is used;
            // with no rows, neither a header value nor header placeholders are produced.
            if (m_SQLiteDB.Reader.HasRows && m_SQLiteDB.Reader.Read())
            {
                // The object field's value is the object id itself, not a stored form value.
                string fv_FeldWert = Obj.m_ObjektId;
                string fv_Feldname = m_SQLiteDB.Reader["ObjektFeld"].ToString().Trim();
                string fv_FeldTyp = m_SQLiteDB.Reader["FeldTyp"].ToString().Trim();
                string fv_Steuerelement = m_SQLiteDB.Reader["Steuerelement"].ToString().Trim();
                string fv_ObjektName = m_SQLiteDB.Reader["ObjektName"].ToString().Trim();
                string fv_Textzusatz = m_SQLiteDB.Reader["Textzusatz"].ToString().Trim();
                string fv_ObjektBezeichner = m_SQLiteDB.Reader["ObjektBezeichner"].ToString().Trim();
                string fv_Standardwert = m_SQLiteDB.Reader["Standardwert"].ToString().Trim();

                // Every column read from the database is decrypted so that later comparisons and
                // placeholder replacements work on plain text.
                if (m_fgVerschluesseln)
                {
                    fv_Feldname = Entschluesseln(fv_Feldname);
                    fv_FeldTyp = Entschluesseln(fv_FeldTyp);
                    fv_Steuerelement = Entschluesseln(fv_Steuerelement);
                    fv_ObjektName = Entschluesseln(fv_ObjektName);
                    fv_Textzusatz = Entschluesseln(fv_Textzusatz);
                    fv_ObjektBezeichner = Entschluesseln(fv_ObjektBezeichner);
                    fv_Standardwert = Entschluesseln(fv_Standardwert);
                }

                FeldWert Feldwert = new FeldWert();
                Feldwert.m_TabellenId = Tab.m_TabellenId;
                Feldwert.m_ObjektId = Obj.m_ObjektId;
                Feldwert.m_FeldName = fv_Feldname;
                Feldwert.m_FeldWert = fv_FeldWert;
                // A field missing from UDVFelder leaves FeldTyp empty through the LEFT JOIN, and
                // the entry then defaults to "String"; the DateTime check below still uses the raw
                // fv_FeldTyp.
                Feldwert.m_FeldTyp = string.IsNullOrWhiteSpace(fv_FeldTyp) ? "String" : fv_FeldTyp;
                Feldwert.m_Steuerelement = fv_Steuerelement;
                Feldwert.m_ObjektName = fv_ObjektName;
                Feldwert.Textzusatz = fv_Textzusatz;
                Feldwert.m_ObjektBezeichner = fv_ObjektBezeichner;

                #region DateTime - Standardwert anwenden

                // For DateTime fields, Standardwert serves as a format string. If
                // DateTimeAusString returns DateTime.MinValue, the text is treated as unparsable
                // and left unchanged. Feldwert already holds the raw value, so only the
                // placeholder text gets the formatted form; for example the format "yyyyMMdd"
                // yields eight digits.
                if ((fv_FeldTyp == "DateTime") && !string.IsNullOrWhiteSpace(fv_Standardwert))
                {
                    DateTime fv_Zeitpunkt = DateTimeAusString(fv_FeldWert);
                    if (fv_Zeitpunkt != DateTime.MinValue) fv_FeldWert = fv_Zeitpunkt.ToString(fv_Standardwert);
                }

                #endregion DateTime - Standardwert anwenden

                // A header row without an object field name gives no value entry, but it is still
                // used to fill the placeholders.
                if (!string.IsNullOrWhiteSpace(fv_Feldname)) NichtLeerFeldwerte.Add(Feldwert);

                #region Verzeichnisstruktur - Ordner und Bezeichnung

                // DateTime.Now is read once so that all date tokens of all records come from the
                // same instant.
                DateTime fv_Jetzt = DateTime.Now;

                foreach (DokuDatensatz DokuDatensatz in m_DokuDatensaetze)
                {
                    // Date tokens are replaced in the folder, label, both date fields and remark.
                    // ^MM$ and ^DD$ are padded to two digits, while ^M$ and ^D$ are not; month 3
                    // gives "03" and "3".
                    DokuDatensatz.m_Ordner = DokuDatensatz.m_Ordner.Replace("^YYYY$", fv_Jetzt.Year.ToString("0000"));
                    DokuDatensatz.m_Ordner = DokuDatensatz.m_Ordner.Replace("^YY$", fv_Jetzt.Year.ToString());
                    DokuDatensatz.m_Ordner = DokuDatensatz.m_Ordner.Replace("^MM$", fv_Jetzt.Month.ToString("00"));
                    DokuDatensatz.m_Ordner = DokuDatensatz.m_Ordner.Replace("^M$", fv_Jetzt.Month.ToString());
                    DokuDatensatz.m_Ordner = DokuDatensatz.m_Ordner.Replace("^DD$", fv_Jetzt.Day.ToString("00"));
                    DokuDatensatz.m_Ordner = DokuDatensatz.m_Ordner.Replace("^D$", fv_Jetzt.Day.ToString());
                    DokuDatensatz.m_Bezeichnung = DokuDatensatz.m_Bezeichnung.Replace("^YYYY$", fv_Jetzt.Year.ToString("0000"));
                    DokuDatensatz.m_Bezeichnung = DokuDatensatz.m_Bezeichnung.Replace("^YY$", fv_Jetzt.Year.ToString());
                    DokuDatensatz.m_Bezeichnung = DokuDatensatz.m_Bezeichnung.Replace("^MM$", fv_Jetzt.Month.ToString("00"));
                    DokuDatensatz.m_Bezeichnung = DokuDatensatz.m_Bezeichnung.Replace("^M$", fv_Jetzt.Month.ToString());
                    DokuDatensatz.m_Bezeichnung = DokuDatensatz.m_Bezeichnung.Replace("^DD$", fv_Jetzt.Day.ToString("00"));
                    DokuDatensatz.m_Bezeichnung = DokuDatensatz.m_Bezeichnung.Replace("^D$", fv_Jetzt.Day.ToString());
                    DokuDatensatz.m_ErstelltAm = DokuDatensatz.m_ErstelltAm.Replace("^YYYY$", fv_Jetzt.Year.ToString("0000"));
                    DokuDatensatz.m_ErstelltAm = DokuDatensatz.m_ErstelltAm.Replace("^YY$", fv_Jetzt.Year.ToString());
                    DokuDatensatz.m_ErstelltAm = DokuDatensatz.m_ErstelltAm.Replace("^MM$", fv_Jetzt.Month.ToString("00"));
                    DokuDatensatz.m_ErstelltAm = DokuDatensatz.m_ErstelltAm.Replace("^M$", fv_Jetzt.Month.ToString());
                    DokuDatensatz.m_ErstelltAm = DokuDatensatz.m_ErstelltAm.Replace("^DD$", fv_Jetzt.Day.ToString("00"));
                    DokuDatensatz.m_ErstelltAm = DokuDatensatz.m_ErstelltAm.Replace("^D$", fv_Jetzt.Day.ToString());
                    DokuDatensatz.m_ErfasstAm = DokuDatensatz.m_ErfasstAm.Replace("^YYYY$", fv_Jetzt.Year.ToString("0000"));
                    DokuDatensatz.m_ErfasstAm = DokuDatensatz.m_ErfasstAm.Replace("^YY$", fv_Jetzt.Year.ToString());
                    DokuDatensatz.m_ErfasstAm = DokuDatensatz.m_ErfasstAm.Replace("^MM$", fv_Jetzt.Month.ToString("00"));
                    DokuDatensatz.m_ErfasstAm = DokuDatensatz.m_ErfasstAm.Replace("^M$", fv_Jetzt.Month.ToString());
                    DokuDatensatz.m_ErfasstAm = DokuDatensatz.m_ErfasstAm.Replace("^DD$", fv_Jetzt.Day.ToString("00"));
                    DokuDatensatz.m_ErfasstAm = DokuDatensatz.m_ErfasstAm.Replace("^D$", fv_Jetzt.Day.ToString());
                    DokuDatensatz.m_Bemerkung = DokuDatensatz.m_Bemerkung.Replace("^YYYY$", fv_Jetzt.Year.ToString("0000"));
                    DokuDatensatz.m_Bemerkung = DokuDatensatz.m_Bemerkung.Replace("^YY$", fv_Jetzt.Year.ToString());
                    DokuDatensatz.m_Bemerkung = DokuDatensatz.m_Bemerkung.Replace("^MM$", fv_Jetzt.Month.ToString("00"));
                    DokuDatensatz.m_Bemerkung = DokuDatensatz.m_Bemerkung.Replace("^M$", fv_Jetzt.Month.ToString());
                    DokuDatensatz.m_Bemerkung = DokuDatensatz.m_Bemerkung.Replace("^DD$", fv_Jetzt.Day.ToString("00"));
                    DokuDatensatz.m_Bemerkung = DokuDatensatz.m_Bemerkung.Replace("^D$", fv_Jetzt.Day.ToString());
                    // The object field token and the ^ObjektName$, ^Textzusatz$ and
                    // ^ObjektBezeichner$ tokens are filled in every text field of each record,
                    // including the file-name column.
                    DokuDatensatz.m_SpalteDateiname = DokuDatensatz.m_SpalteDateiname.Replace("^" + fv_Feldname + "$", fv_FeldWert);
                    DokuDatensatz.m_SpalteDateiname = DokuDatensatz.m_SpalteDateiname.Replace("^ObjektName$", fv_ObjektName);
                    DokuDatensatz.m_SpalteDateiname = DokuDatensatz.m_SpalteDateiname.Replace("^Textzusatz$", fv_Textzusatz);
                    DokuDatensatz.m_SpalteDateiname = DokuDatensatz.m_SpalteDateiname.Replace("^ObjektBezeichner$", fv_ObjektBezeichner);
                    DokuDatensatz.m_Ordner = DokuDatensatz.m_Ordner.Replace("^" + fv_Feldname + "$", fv_FeldWert);
                    DokuDatensatz.m_Ordner = DokuDatensatz.m_Ordner.Replace("^ObjektName$", fv_ObjektName);
                    DokuDatensatz.m_Ordner = DokuDatensatz.m_Ordner.Replace("^Textzusatz$", fv_Textzusatz);
                    DokuDatensatz.m_Ordner = DokuDatensatz.m_Ordner.Replace("^ObjektBezeichner$", fv_ObjektBezeichner);
                    DokuDatensatz.m_Bezeichnung = DokuDatensatz.m_Bezeichnung.Replace("^" + fv_Feldname + "$", fv_FeldWert);
                    DokuDatensatz.m_Bezeichnung = DokuDatensatz.m_Bezeichnung.Replace("^ObjektName$", fv_ObjektName);
                    DokuDatensatz.m_Bezeichnung = DokuDatensatz.m_Bezeichnung.Replace("^Textzusatz$", fv_Textzusatz);
                    DokuDatensatz.m_Bezeichnung = DokuDatensatz.m_Bezeichnung.Replace("^ObjektBezeichner$", fv_ObjektBezeichner);
                    DokuDatensatz.m_ErstelltAm = DokuDatensatz.m_ErstelltAm.Replace("^" + fv_Feldname + "$", fv_FeldWert);
                    DokuDatensatz.m_ErstelltAm = DokuDatensatz.m_ErstelltAm.Replace("^ObjektName$", fv_ObjektName);
                    DokuDatensatz.m_ErstelltAm = DokuDatensatz.m_ErstelltAm.Replace("^Textzusatz$", fv_Textzusatz);
                    DokuDatensatz.m_ErstelltAm = DokuDatensatz.m_ErstelltAm.Replace("^ObjektBezeichner$", fv_ObjektBezeichner);
                    DokuDatensatz.m_ErfasstAm = DokuDatensatz.m_ErfasstAm.Replace("^" + fv_Feldname + "$", fv_FeldWert);
                    DokuDatensatz.m_ErfasstAm = DokuDatensatz.m_ErfasstAm.Replace("^ObjektName$", fv_ObjektName);
                    DokuDatensatz.m_ErfasstAm = DokuDatensatz.m_ErfasstAm.Replace("^Textzusatz$", fv_Textzusatz);
                    DokuDatensatz.m_ErfasstAm = DokuDatensatz.m_ErfasstAm.Replace("^ObjektBezeichner$", fv_ObjektBezeichner);
                    DokuDatensatz.m_ErfasstVon = DokuDatensatz.m_ErfasstVon.Replace("^" + fv_Feldname + "$", fv_FeldWert);
                    DokuDatensatz.m_ErfasstVon = DokuDatensatz.m_ErfasstVon.Replace("^ObjektName$", fv_ObjektName);
                    DokuDatensatz.m_ErfasstVon = DokuDatensatz.m_ErfasstVon.Replace("^Textzusatz$", fv_Textzusatz);
                    DokuDatensatz.m_ErfasstVon = DokuDatensatz.m_ErfasstVon.Replace("^ObjektBezeichner$", fv_ObjektBezeichner);
                    DokuDatensatz.m_Bemerkung = DokuDatensatz.m_Bemerkung.Replace("^" + fv_Feldname + "$", fv_FeldWert);
                    DokuDatensatz.m_Bemerkung = DokuDatensatz.m_Bemerkung.Replace("^ObjektName$", fv_ObjektName);
                    DokuDatensatz.m_Bemerkung = DokuDatensatz.m_Bemerkung.Replace("^Textzusatz$", fv_Textzusatz);
                    DokuDatensatz.m_Bemerkung = DokuDatensatz.m_Bemerkung.Replace("^ObjektBezeichner$", fv_ObjektBezeichner);
                    DokuDatensatz.m_UDVVerweis = DokuDatensatz.m_UDVVerweis.Replace("^" + fv_Feldname + "$", fv_FeldWert);
                    DokuDatensatz.m_UDVVerweis = DokuDatensatz.m_UDVVerweis.Replace("^ObjektName$", fv_ObjektName);
                    DokuDatensatz.m_UDVVerweis = DokuDatensatz.m_UDVVerweis.Replace("^Textzusatz$", fv_Textzusatz);
                    DokuDatensatz.m_UDVVerweis = DokuDatensatz.m_UDVVerweis.Replace("^ObjektBezeichner$", fv_ObjektBezeichner);
                    DokuDatensatz.m_UDVSchluesselFeld = DokuDatensatz.m_UDVSchluesselFeld.Replace("^" + fv_Feldname + "$", fv_FeldWert);
                    DokuDatensatz.m_UDVSchluesselFeld = DokuDatensatz.m_UDVSchluesselFeld.Replace("^ObjektName$", fv_ObjektName);
                    DokuDatensatz.m_UDVSchluesselFeld = DokuDatensatz.m_UDVSchluesselFeld.Replace("^Textzusatz$", fv_Textzusatz);
                    DokuDatensatz.m_UDVSchluesselFeld = DokuDatensatz.m_UDVSchluesselFeld.Replace("^ObjektBezeichner$", fv_ObjektBezeichner);
                    DokuDatensatz.m_UDVSchluesselWert = DokuDatensatz.m_UDVSchluesselWert.Replace("^" + fv_Feldname + "$", fv_FeldWert);
                    DokuDatensatz.m_UDVSchluesselWert = DokuDatensatz.m_UDVSchluesselWert.Replace("^ObjektName$", fv_ObjektName);
                    DokuDatensatz.m_UDVSchluesselWert = DokuDatensatz.m_UDVSchluesselWert.Replace("^Textzusatz$", fv_Textzusatz);
                    DokuDatensatz.m_UDVSchluesselWert = DokuDatensatz.m_UDVSchluesselWert.Replace("^ObjektBezeichner$", fv_ObjektBezeichner);
                    DokuDatensatz.m_ObjektBezeichner = DokuDatensatz.m_ObjektBezeichner.Replace("^" + fv_Feldname + "$", fv_FeldWert);
                    DokuDatensatz.m_ObjektBezeichner = DokuDatensatz.m_ObjektBezeichner.Replace("^ObjektName$", fv_ObjektName);
                    DokuDatensatz.m_ObjektBezeichner = DokuDatensatz.m_ObjektBezeichner.Replace("^Textzusatz$", fv_Textzusatz);
                    DokuDatensatz.m_ObjektBezeichner = DokuDatensatz.m_ObjektBezeichner.Replace("^ObjektBezeichner$", fv_ObjektBezeichner);
                    DokuDatensatz.m_UDVTabId = DokuDatensatz.m_UDVTabId.Replace("^" + fv_Feldname + "$", fv_FeldWert);
                    DokuDatensatz.m_UDVTabId = DokuDatensatz.m_UDVTabId.Replace("^ObjektName$", fv_ObjektName);
                    DokuDatensatz.m_UDVTabId = DokuDatensatz.m_UDVTabId.Replace("^Textzusatz$", fv_Textzusatz);
                    DokuDatensatz.m_UDVTabId = DokuDatensatz.m_UDVTabId.Replace("^ObjektBezeichner$", fv_ObjektBezeichner);
                    DokuDatensatz.m_UDVBezeichnerPfad = DokuDatensatz.m_UDVBezeichnerPfad.Replace("^" + fv_Feldname + "$", fv_FeldWert);
                    DokuDatensatz.m_UDVBezeichnerPfad = DokuDatensatz.m_UDVBezeichnerPfad.Replace("^ObjektName$", fv_ObjektName);
                    DokuDatensatz.m_UDVBezeichnerPfad = DokuDatensatz.m_UDVBezeichnerPfad.Replace("^Textzusatz$", fv_Textzusatz);
                    DokuDatensatz.m_UDVBezeichnerPfad = DokuDatensatz.m_UDVBezeichnerPfad.Replace("^ObjektBezeichner$", fv_ObjektBezeichner);
                }

                #endregion Verzeichnisstruktur - Ordner und Bezeichnung
            }

            // Closes this query's reader before the next query is issued on the same m_SQLiteDB.
            m_SQLiteDB.Reader.Close();

            // Reads all stored values of this object in this table, together with their field
            // definitions, sorted by name, value and type.
            mySql = $@"
                    SELECT
                      w.FeldName,
                      w.FeldWert,
                      f.FeldTyp,
                      f.Steuerelement,
                      f.Werteliste,
                      f.Referenzwerte,
                      f.Standardwert
                    FROM
                      UDVFormularWerte w
                      LEFT JOIN UDVFelder f ON f.TabellenId = w.TabellenId AND f.FeldName = w.FeldName
                    WHERE
                      w.TabellenId = '{fv_TabellenId}'
                      AND w.ObjektId = '{fv_Obj.m_ObjektId}'
                    ORDER BY
                      1, 2, 3";
         
            if (!m_SQLiteDB.SQLAbfrage(mySql))
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Error, $"      \t  Abfrage fehlgeschlagen! SQL:\r\n\r\n{mySql}\r\n");

                return false;
            }

            // Each stored value becomes a FeldWert and is also used to fill that field's
            // ^FeldName$ placeholder in every document record.
            if (m_SQLiteDB.Reader.HasRows)
            {
                while (m_SQLiteDB.Reader.Read())
                {
                    string fv_Feldname = m_SQLiteDB.Reader["FeldName"].ToString().Trim();
                    string fv_FeldWert = m_SQLiteDB.Reader["FeldWert"].ToString().Trim();
                    string fv_FeldTyp = m_SQLiteDB.Reader["FeldTyp"].ToString().Trim();
                    string fv_Steuerelement = m_SQLiteDB.Reader["Steuerelement"].ToString().Trim();
                    string fv_Werteliste = m_SQLiteDB.Reader["Werteliste"].ToString();
                    string fv_Referenzwerte = m_SQLiteDB.Reader["Referenzwerte"].ToString();
                    string fv_Standardwert = m_SQLiteDB.Reader["Standardwert"].ToString().Trim();

                    if (m_fgVerschluesseln)
                    {
                        fv_Feldname = Entschluesseln(fv_Feldname);
                        fv_FeldWert = Entschluesseln(fv_FeldWert);
                        fv_FeldTyp = Entschluesseln(fv_FeldTyp);
                        fv_Steuerelement = Entschluesseln(fv_Steuerelement);
                        fv_Werteliste = Entschluesseln(fv_Werteliste);
                        fv_Referenzwerte = Entschluesseln(fv_Referenzwerte);
                        fv_Standardwert = Entschluesseln(fv_Standardwert);
                    }

                    FeldWert Feldwert = new FeldWert();
                    Feldwert.m_TabellenId = Tab.m_TabellenId;
                    Feldwert.m_ObjektId = Obj.m_ObjektId;
                    Feldwert.m_FeldName = fv_Feldname;
                    Feldwert.m_FeldWert = fv_FeldWert;
                    Feldwert.m_FeldTyp = fv_FeldTyp;
                    Feldwert.m_Steuerelement = fv_Steuerelement;
                    Feldwert.m_Werteliste = fv_Werteliste;
                    Feldwert.m_Referenzwerte = fv_Referenzwerte;

                    #region DateTime - Standardwert anwenden

                    // Same date formatting as for the header row: Feldwert keeps the raw text, and
                    // the formatted text is used only for the placeholders.
                    if ((fv_FeldTyp == "DateTime") && !string.IsNullOrWhiteSpace(fv_Standardwert))
                    {
                        DateTime fv_Zeitpunkt = DateTimeAusString(fv_FeldWert);
                        if (fv_Zeitpunkt != DateTime.MinValue) fv_FeldWert = fv_Zeitpunkt.ToString(fv_Standardwert);
                    }

                    #endregion DateTime - Standardwert anwenden

                    #region Referenzwert - NichtLeerFeldwerte bzw. Doku

                    // Reference values are resolved only when Referenzwerte is set and the control
                    // is not a checkbox, switch or button. ReferenzwertAufloesen may change
                    // Feldwert through ref, and a failure aborts the whole load with false.
                    if ((Feldwert.m_Steuerelement != "Checkboxfeld") && (Feldwert.m_Steuerelement != "Schalterfeld") && (Feldwert.m_Steuerelement != "Buttonfeld") && !string.IsNullOrWhiteSpace(Feldwert.m_Referenzwerte))
                    {
                        if (!ReferenzwertAufloesen(Tab, ref Feldwert))
                        {
                            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Error, $"      \t  Referenzwert konnte nicht aufgeloest werden!\r\n\r\nFeldwert: {Feldwert.m_FeldWert}\r\nReferenzwerte: {Feldwert.m_Referenzwerte}\r\n");

                            return false;
                        }
                    }

                    // Values of media, file-link, display, signature and virtual controls are not
                    // collected as values. They still fill placeholders in the loop below.
                    if ((Feldwert.m_Steuerelement != "Fotofeld") && (Feldwert.m_Steuerelement != "Skizzenfeld") && (Feldwert.m_Steuerelement != "FotoUndSkizze") && (Feldwert.m_Steuerelement != "FotofeldOhneMediathek") && (Feldwert.m_Steuerelement != "DateiVerknuepfung") && (Feldwert.m_Steuerelement != "Labelfeld") && (Feldwert.m_Steuerelement != "Datenfeld") && (Feldwert.m_Steuerelement != "DatenfeldOhneÜberschrift") && (Feldwert.m_Steuerelement != "Anzeigefeld") && (Feldwert.m_Steuerelement != "Unterschriftfeld") && (Feldwert.m_Steuerelement != "Videofeld") && (Feldwert.m_Steuerelement != "Virtuell")) NichtLeerFeldwerte.Add(Feldwert);

                    #endregion Referenzwert - NichtLeerFeldwerte bzw. Doku

                    #region Verzeichnisstruktur - Ordner und Bezeichnung

                    // This pass replaces only the current field's token. Date and header tokens
                    // were already filled in the passes above.
                    foreach (DokuDatensatz DokuDatensatz in m_DokuDatensaetze)
                    {
                        // The value of the table's id field becomes the record id, which the
                        // constructor left empty.
                        if (fv_Feldname == Tab.m_IdFeld) DokuDatensatz.m_Id = fv_FeldWert;
                        // The local fv_FeldWert is used, so placeholders get the stored or
                        // date-formatted text, not anything ReferenzwertAufloesen changed on
                        // Feldwert.
                        DokuDatensatz.m_SpalteDateiname = DokuDatensatz.m_SpalteDateiname.Replace("^" + fv_Feldname + "$", fv_FeldWert);
                        DokuDatensatz.m_Ordner = DokuDatensatz.m_Ordner.Replace("^" + fv_Feldname + "$", fv_FeldWert);
                        DokuDatensatz.m_Bezeichnung = DokuDatensatz.m_Bezeichnung.Replace("^" + fv_Feldname + "$", fv_FeldWert);
                        DokuDatensatz.m_ErstelltAm = DokuDatensatz.m_ErstelltAm.Replace("^" + fv_Feldname + "$", fv_FeldWert);
                        DokuDatensatz.m_ErfasstAm = DokuDatensatz.m_ErfasstAm.Replace("^" + fv_Feldname + "$", fv_FeldWert);
                        DokuDatensatz.m_ErfasstVon = DokuDatensatz.m_ErfasstVon.Replace("^" + fv_Feldname + "$", fv_FeldWert);
                        DokuDatensatz.m_Bemerkung = DokuDatensatz.m_Bemerkung.Replace("^" + fv_Feldname + "$", fv_FeldWert);
                        DokuDatensatz.m_UDVVerweis = DokuDatensatz.m_UDVVerweis.Replace("^" + fv_Feldname + "$", fv_FeldWert);
                        DokuDatensatz.m_UDVSchluesselFeld = DokuDatensatz.m_UDVSchluesselFeld.Replace("^" + fv_Feldname + "$", fv_FeldWert);
                        DokuDatensatz.m_UDVSchluesselWert = DokuDatensatz.m_UDVSchluesselWert.Replace("^" + fv_Feldname + "$", fv_FeldWert);
                        DokuDatensatz.m_ObjektBezeichner = DokuDatensatz.m_ObjektBezeichner.Replace("^" + fv_Feldname + "$", fv_FeldWert);
                        DokuDatensatz.m_UDVTabId = DokuDatensatz.m_UDVTabId.Replace("^" + fv_Feldname + "$", fv_FeldWert);
                        DokuDatensatz.m_UDVBezeichnerPfad = DokuDatensatz.m_UDVBezeichnerPfad.Replace("^" + fv_Feldname + "$", fv_FeldWert);

                        #region Warnungen - Meldung, falls Doku bei leerem Feldwert

                        // The warning is logged once for each document record, so an empty value
                        // with three records gives three log lines, and with no records none; it
                        // also sets m_fgWarnungenAufgetreten.
                        if (string.IsNullOrWhiteSpace(fv_FeldWert))
                        {
                            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Liste1, $"  DOKU: \t  Leeres Feld vorhanden! Tabelle: {Tab.m_ZielTabelle}\tFeld: {fv_Feldname}");

                            m_fgWarnungenAufgetreten = true;
                        }

                        #endregion Warnungen - Meldung, falls Doku bei leerem Feldwert
                    }

                    #endregion Verzeichnisstruktur - Ordner und Bezeichnung
                }
            }

            // Closes the value reader before the field-list query runs.
            m_SQLiteDB.Reader.Close();

            // Lists every field defined for this table, so that placeholders of fields without a
            // stored value can be found.
            mySql = $@"
                    SELECT
                      f.FeldName
                    FROM
                      UDVFelder f
                    WHERE
                      f.TabellenId = '{fv_TabellenId}'
                    ORDER BY
                      1";

            if (!m_SQLiteDB.SQLAbfrage(mySql))
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Error, $"      \t  Abfrage fehlgeschlagen! SQL:\r\n\r\n{mySql}\r\n");

                return false;
            }

            if (m_SQLiteDB.Reader.HasRows)
            {
                while (m_SQLiteDB.Reader.Read())
                {
                    string fv_Feldname = m_SQLiteDB.Reader["FeldName"].ToString().Trim();

                    if (m_fgVerschluesseln)
                    {
                        fv_Feldname = Entschluesseln(fv_Feldname);
                    }

                    #region Verzeichnisstruktur - Überbleibsel Leeren

                    // Any ^FeldName$ still present after the value pass is blanked.
                    // m_SpalteDateiname is not touched here, so an unfilled placeholder in the
                    // file-name column remains and is caught by the filter below.
                    foreach (DokuDatensatz DokuDatensatz in m_DokuDatensaetze)
                    {
                        DokuDatensatz.m_Ordner = DokuDatensatz.m_Ordner.Replace("^" + fv_Feldname + "$", "");
                        DokuDatensatz.m_Bezeichnung = DokuDatensatz.m_Bezeichnung.Replace("^" + fv_Feldname + "$", "");
                        DokuDatensatz.m_ErstelltAm = DokuDatensatz.m_ErstelltAm.Replace("^" + fv_Feldname + "$", "");
                        DokuDatensatz.m_ErfasstAm = DokuDatensatz.m_ErfasstAm.Replace("^" + fv_Feldname + "$", "");
                        DokuDatensatz.m_ErfasstVon = DokuDatensatz.m_ErfasstVon.Replace("^" + fv_Feldname + "$", "");
                        DokuDatensatz.m_Bemerkung = DokuDatensatz.m_Bemerkung.Replace("^" + fv_Feldname + "$", "");
                        DokuDatensatz.m_UDVVerweis = DokuDatensatz.m_UDVVerweis.Replace("^" + fv_Feldname + "$", "");
                        DokuDatensatz.m_UDVSchluesselFeld = DokuDatensatz.m_UDVSchluesselFeld.Replace("^" + fv_Feldname + "$", "");
                        DokuDatensatz.m_UDVSchluesselWert = DokuDatensatz.m_UDVSchluesselWert.Replace("^" + fv_Feldname + "$", "");
                        DokuDatensatz.m_ObjektBezeichner = DokuDatensatz.m_ObjektBezeichner.Replace("^" + fv_Feldname + "$", "");
                        DokuDatensatz.m_UDVTabId = DokuDatensatz.m_UDVTabId.Replace("^" + fv_Feldname + "$", "");
                        DokuDatensatz.m_UDVBezeichnerPfad = DokuDatensatz.m_UDVBezeichnerPfad.Replace("^" + fv_Feldname + "$", "");
                    }
                }

                #endregion Verzeichnisstruktur - Überbleibsel Leeren
            }

            m_SQLiteDB.Reader.Close();

            #region Doku - Datendateien vorhanden - DokuDatensaetze bereinigen

            // The field list is read a second time, into fv_FeldNamen, for the completeness
            // filter.
            List<string> fv_FeldNamen = new List<string>();
            List<DokuDatensatz> DokuDatensaetzeVollstaendig = new List<DokuDatensatz>();

            mySql = $@"
                    SELECT
                      f.FeldName
                    FROM
                      UDVFelder f
                    WHERE
                      f.TabellenId = '{fv_TabellenId}'
                    ORDER BY
                      1";

            if (!m_SQLiteDB.SQLAbfrage(mySql))
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Error, $"      \t  Abfrage fehlgeschlagen! SQL:\r\n\r\n{mySql}\r\n");

                return false;
            }

            if (m_SQLiteDB.Reader.HasRows)
            {
                while (m_SQLiteDB.Reader.Read())
                {
                    string fv_Feldname = m_SQLiteDB.Reader["FeldName"].ToString().Trim();

                    if (m_fgVerschluesseln)
                    {
                        fv_Feldname = Entschluesseln(fv_Feldname);
                    }

                    fv_FeldNamen.Add(fv_Feldname);
                }
            }

            m_SQLiteDB.Reader.Close();

            // A record is kept only if its file-name column contains no ^FeldName$ token of any
            // field in this table, despite the flag's name. Example: with fields Foto and Nr and a
            // file name of "^Foto$", a stored empty Foto value leaves "" and the record is kept.
            // If Foto has no stored value row at all, the token remains and the record is dropped.
            foreach (DokuDatensatz DokuDatensatz in m_DokuDatensaetze)
            {
                bool fv_Unvollstaendig = true;

                foreach (string FeldName in fv_FeldNamen)
                {
                    // Contains is an ordinal substring test, so the token must match exactly,
                    // including case.
                    if (DokuDatensatz.m_SpalteDateiname.Contains("^" + FeldName + "$"))
                    {
                        fv_Unvollstaendig = false;
                        break;
                    }
                }

                if (fv_Unvollstaendig)
                {
                    DokuDatensaetzeVollstaendig.Add(DokuDatensatz);
                }
            }

            // The list reference is replaced, so m_DokuDatensaetze now holds only the kept
            // records.
            m_DokuDatensaetze = DokuDatensaetzeVollstaendig;

            #endregion Doku - Datendateien vorhanden - DokuDatensaetze bereinigen

            #region Doku - Dateinamen, Dateipfade der Datendateien setzen

            // Records whose file-name column is empty after trimming keep no path or file name.
            foreach (DokuDatensatz DokuDatensatz in m_DokuDatensaetze)
            {
                try
                {
                    if(!string.IsNullOrEmpty(DokuDatensatz.m_SpalteDateiname.Trim()))
                    {
                        // FileInfo.Name keeps only the last path part, so "a\b\foto.jpg" becomes
                        // "foto.jpg". That part is combined with Quellverzeichnis for the source
                        // path and put after the record's prefix for the target name. FileInfo can
                        // throw on illegal path text, which is logged and ends the load with
                        // false.
                        FileInfo FileInfo = new FileInfo(DokuDatensatz.m_SpalteDateiname.Trim());
                        DokuDatensatz.m_SpalteDateiname = FileInfo.Name;
                        DokuDatensatz.m_DateiPfadOri = Path.Combine(Quellverzeichnis, DokuDatensatz.m_SpalteDateiname.Trim());
                        DokuDatensatz.m_DateiName = DokuDatensatz.m_DateiPraefix + DokuDatensatz.m_SpalteDateiname.Trim();
                    }
                }
                catch (Exception ex)
                {
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Error, "DOKU: \t  Fuer den aktuellen Datensatz konnte kein Dokumentenpfad ermittelt werden!");
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Error, "DOKU: \t  Datei: " + DokuDatensatz.m_SpalteDateiname);
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Error, "DOKU: \t  Ausgeloeste Ausnahme:\r\n" + ex.ToString());

                    return false;
                }
            }

            #endregion Doku - Dateinamen, Dateipfade der Datendateien setzen

            #region Datensatz vorhanden

            // The duplicate check runs only when existing ids are known and the table has an id
            // field; otherwise all values are appended without any id being recorded.
            if (m_VorhandeneIds != null && !string.IsNullOrWhiteSpace(Tab.m_IdFeld) && m_VorhandeneIds.Count > 0)
                                                                       {
                foreach (FeldWert Feldwert in NichtLeerFeldwerte)
                {
                    // Only the first collected value named like the id field is checked, because
                    // of the break after it.
                    if (Feldwert.m_FeldName.Trim() == Tab.m_IdFeld.Trim())
                    {
                        // A match logs the duplicate, sets both flags and returns true before
                        // m_Werte is filled. m_Werte then stays empty for this object, while
                        // m_DokuDatensaetze already holds its prepared records.
                        foreach (string VorhandeneId in m_VorhandeneIds)
                        {
                            if (VorhandeneId.Trim() == Feldwert.m_FeldWert.Trim())
                            {
                                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Liste1, $"        \t  Datensatz schon vorhanden! Tabelle: {Tab.m_ZielTabelle}\tId: {Feldwert.m_FeldWert}");

                                m_fgWarnungenAufgetreten = true;
                                m_fgDatensatzVorhanden = true;

                                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Verbose, $"  ENDE: \t- WERTE EINLESEN -");

                                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Verbose, $"        \t  Tabelle:     {Tab.m_TabellenId}");
                                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Verbose, $"        \t  Objekt Id:   {Obj.m_ObjektId}");
                                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Verbose, $"        \t  Objekt Name: {Obj.m_ObjektName}");

                                return true;
                            }
                        }

                        // New ids are recorded in m_Ids, not in m_VorhandeneIds, which this check
                        // reads.
                        m_Ids.Add(Feldwert.m_FeldWert.Trim());

                        break;
                    }
                }
            }

            #endregion Datensatz vorhanden

            // m_Werte was emptied at the start, so after this it holds exactly the collected
            // values of this object.
            m_Werte.AddRange(NichtLeerFeldwerte);

            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Verbose, $"  ENDE: \t- WERTE EINLESEN -");

            // Success: the values are in m_Werte and the document records are ready in
            // m_DokuDatensaetze.
            return true;
        }
    }
}
