/*
 * Stores and restores per-user window settings in the table T_Form_Einstellungen of a DB object
 * that the caller passes in, with each row keyed by login name (Environment.UserName unless
 * another name is given), form name and parameter name. FormPositionSchreiben creates the table
 * when a probe query fails with a table-not-found message, then deletes and reinserts five
 * position rows; FormPositionLesen reads them back and keeps the window within reach of the
 * leftmost and rightmost screens. FormParaSchreiben and FormParaLesen do the same
 * delete-then-insert and select for a single named value. Around statements that may fail, the
 * code turns FehlerMeldungAusgeben off and then turns it back on; DatenbankBereinigen removes rows
 * that belong to other users.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using SYVELIO;

namespace syneVo
{
    class DiensteAllgemein
    {

        /// <summary>
        /// Schreibt Fensterposition in DB
        /// </summary>
        /// <param name="EinForm"></param>
        /// <param name="EinDBParaKunde"></param>
        public static void FormPositionSchreiben( Form EinForm, DB EinDBParaKunde )
        {

            // Ikonifiziert? -> Terminieren !
            if ( EinForm.WindowState == FormWindowState.Minimized ) return;


            // Parameter für neuen Eintrag in DB sammeln
            List<string> EinträgeNeu = new List<string>();

            string SQL;


            // ggf. Tabelle neu anlegen
            //   Aufruf kommt normalerweise von Schließen-Ereignis (zugleich Abmeldung vom System)
            SQL = "SELECT 1 FROM t_form_einstellungen ";
            // The probe runs with error display off, so a missing table shows no message; its
            // error text stays in AusStatus, where the regex below checks for the German or
            // English wording.
            EinDBParaKunde.FehlerMeldungAusgeben = false;
            if ( !EinDBParaKunde.SQLAktion( SQL ) )
            {
                // Only a table-not-found message leads to creating the table; any other probe
                // failure falls through to the delete and inserts below.
                if ( EinDBParaKunde.AusStatus != null && Regex.IsMatch( EinDBParaKunde.AusStatus, @"findet die Einga(be|ngs)tabelle oder Abfrage 't_form_einstellungen' nicht|cannot find the input table or query 't_form_einstellungen'" ) )
                {
                    SQL = "CREATE TABLE T_Form_Einstellungen \r\n" +
                           "( AnmeldeName TEXT(255), \r\n" +
                           "  FormName TEXT(255), \r\n" +
                           "  ParaName TEXT(255), \r\n" +
                           "  ParaWert TEXT(255) ) ";
                    EinDBParaKunde.FehlerMeldungAusgeben = false;
                    if ( EinDBParaKunde.SQLAktion( SQL, FehlerArten.Tabellennamenverletzung ) )
                    {
                        // The index is only created when the CREATE TABLE call reports success.
                        SQL = "CREATE INDEX Form on T_Form_Einstellungen ( AnmeldeName, FormName )";
                        EinDBParaKunde.SQLAktion( SQL, FehlerArten.Index_vorhanden );
                    }
                }
            }
            // Error display is switched back on here whatever the probe or creation returned, so
            // failures of the statements below are reported.
            EinDBParaKunde.FehlerMeldungAusgeben = true;

            // The delete removes only the five position keys for this user and form, so other
            // parameters stored by FormParaSchreiben for the same form survive.
            SQL = string.Format( "DELETE FROM T_Form_Einstellungen WHERE AnmeldeName = '{0}' AND FormName = '{1}' " +
                                 "AND ParaName IN ( 'WindowState', 'Location.X', 'Location.Y', 'Size.Height', 'Size.Width')",
                Environment.UserName.AlsTextFuerSql(), EinForm.Name.AlsTextFuerSql() );
            EinträgeNeu.Add( SQL );

            // This is a template with ^ParaName and ^ParaWert placeholders; user and form name are
            // already escaped, and each copy below receives one key and its value via Replace,
            // e.g. 'WindowState', 'Maximized'. The values are enum names or integers, so they are
            // not escaped.
            string StrukturEintragNeu = string.Format( "INSERT INTO T_Form_Einstellungen ( AnmeldeName, FormName, ParaName, ParaWert ) VALUES" +
                                                       "( '{0}', '{1}', '^ParaName', '^ParaWert' ) ",
                Environment.UserName.AlsTextFuerSql(), EinForm.Name.AlsTextFuerSql() );
            SQL = StrukturEintragNeu;
            SQL = SQL.Replace( "^ParaName", "WindowState" );
            SQL = SQL.Replace( "^ParaWert", EinForm.WindowState.ToString() );
            EinträgeNeu.Add( SQL );
            SQL = StrukturEintragNeu;
            SQL = SQL.Replace( "^ParaName", "Location.X" );
            SQL = SQL.Replace( "^ParaWert", EinForm.Location.X.ToString() );
            EinträgeNeu.Add( SQL );
            SQL = StrukturEintragNeu;
            SQL = SQL.Replace( "^ParaName", "Location.Y" );
            SQL = SQL.Replace( "^ParaWert", EinForm.Location.Y.ToString() );
            EinträgeNeu.Add( SQL );
            SQL = StrukturEintragNeu;
            SQL = SQL.Replace( "^ParaName", "Size.Height" );
            SQL = SQL.Replace( "^ParaWert", EinForm.Size.Height.ToString() );
            EinträgeNeu.Add( SQL );
            SQL = StrukturEintragNeu;
            SQL = SQL.Replace( "^ParaName", "Size.Width" );
            SQL = SQL.Replace( "^ParaWert", EinForm.Size.Width.ToString() );
            EinträgeNeu.Add( SQL );
            foreach ( string EinSQL in EinträgeNeu )
            {
                // The statements run in list order, delete first; the first failing statement ends
                // the method and the remaining inserts are skipped.
                if ( !EinDBParaKunde.SQLAktion( EinSQL, FehlerArten.keine_Zeilen_betroffen ) ) return;
            }

        }


        /// <summary>
        /// Lesen Fensterposition von DB
        /// </summary>
        /// <param name="EinForm"></param>
        /// <param name="EinDBParaKunde"></param>
        public static void FormPositionLesen( System.Windows.Forms.Form EinForm, SYVELIO.DB EinDBParaKunde )
        {

            // Vorbelegungen
            string FensterZustand = "Normal";
            // The current location and size serve as defaults, so keys missing from the table
            // leave them unchanged.
            Point Position = EinForm.Location;
            Size Groesse = EinForm.Size;


            string SQL = @"
SELECT 
  * 
FROM 
  T_Form_Einstellungen 
WHERE 
      AnmeldeName = '" + Environment.UserName.AlsTextFuerSql() + @"' 
  AND FormName = '" + EinForm.Name.AlsTextFuerSql() + "' ";
            EinDBParaKunde.FehlerMeldungAusgeben = false;
            // The query runs with error display off; if it fails, for example because the table
            // does not exist yet, the form keeps its current state.
            bool OK = EinDBParaKunde.SQLAbfrage( SQL );
            EinDBParaKunde.FehlerMeldungAusgeben = true;

            if ( !OK ) return;


            // Einträge da ?
            bool EintragVorhanden = false;
            string ParaName;
            string ParaWert;

            while ( EinDBParaKunde.Reader.Read() )
            {
                EintragVorhanden = true;
                ParaName = EinDBParaKunde.Reader["ParaName"].ToString();
                ParaWert = EinDBParaKunde.Reader["ParaWert"].ToString();
                // Rows with other parameter names are ignored, and a later row with the same key
                // overwrites an earlier one.
                switch ( ParaName )
                {
                    case "WindowState":
                        FensterZustand = ParaWert;
                        break;
                    case "Location.X":
                        // Values are parsed as Int16, so stored text that is not numeric or lies
                        // outside -32768..32767 throws out of this method.
                        Position.X = Convert.ToInt16( ParaWert );
                        break;
                    case "Location.Y":
                        Position.Y = Convert.ToInt16( ParaWert );
                        break;
                    case "Size.Height":
                        Groesse.Height = Convert.ToInt16( ParaWert );
                        break;
                    case "Size.Width":
                        Groesse.Width = Convert.ToInt16( ParaWert );
                        break;
                }
            }
            EinDBParaKunde.Reader.Close();


            // ggf. StartPosition ändern, damit Position auch gesetzt wird
            if ( EintragVorhanden ) EinForm.StartPosition = FormStartPosition.Manual;


            // einstellen
            // Position und Maximierung holen
            if ( FensterZustand == "Maximized" )
            {
                // Location is set before maximizing so the window maximizes where it was saved;
                // the stored size is not applied in this case.
                EinForm.Location = Position;
                EinForm.WindowState = FormWindowState.Maximized;
                return;
            }


            EinForm.WindowState = FormWindowState.Normal;
            bool gespeichertePositionGesetzt = false;

            // Position gespeichert ?
            // wenn Programm auf nur einem Bilschirm, dann führt ggf. Setzen der Position auf 1. Bildschirm zum Verlust des Programmfensters
            Screen linkerBildschirm = Screen.AllScreens
                .OrderBy( s => s.Bounds.Left )
                .First();

            // Example: the leftmost screen starts at 0 and the saved X is -15, so Abs(-15) - 0 =
            // 15 > 10 and the window moves to X 0, while X -8 gives 8 and is kept. With the screen
            // at -1920 and X -1935, 1935 - 1920 = 15 moves it to -1920. A width larger than that
            // screen's working area is reduced to it.
            if ( Position.X < linkerBildschirm.Bounds.Left )
            {
                // bis zu 10 Pixel links außerhalb werden hingenommen
                if ( Math.Abs( Position.X ) - Math.Abs( linkerBildschirm.Bounds.Left ) > 10 )
                {
                    EinForm.Location = new Point( linkerBildschirm.Bounds.Left, Position.Y );
                    gespeichertePositionGesetzt = true;
                    EinForm.Size = Groesse.Width <= linkerBildschirm.WorkingArea.Width
                        ? Groesse
                        : new Size( linkerBildschirm.WorkingArea.Size.Width, Groesse.Height );
                }
            }

            // rechte Bildschirmkannte ist ausschlaggebend, da sonst linker Fensterrand ausgeblendet ist
            Screen rechterBildschirm = Screen.AllScreens
                .OrderByDescending( s => s.Bounds.Right )
                .First();

            // Example: the rightmost edge is 1920 and the saved X is 1915, so 1925 > 1920 and the
            // window moves to 1920 minus its width, e.g. 1120 for width 800. A negative result is
            // clamped to 0. This check runs after the left one and can override it.
            if ( Position.X + 10 > rechterBildschirm.Bounds.Right )
            {
                EinForm.Location = new Point( rechterBildschirm.Bounds.Right - Groesse.Width, Position.Y );
                if ( EinForm.Location.X < 0 ) EinForm.Location = new Point( 0, EinForm.Location.Y );
                gespeichertePositionGesetzt = true;
                EinForm.Size = Groesse.Width <= rechterBildschirm.WorkingArea.Width
                    ? Groesse
                    : new Size( rechterBildschirm.WorkingArea.Size.Width, Groesse.Height );
            }

            // The saved position and size are used unchanged only when neither screen correction
            // applied.
            if ( !gespeichertePositionGesetzt )
            {
                EinForm.Location = Position;
                EinForm.Size = Groesse;
            }
        }


        /// <summary>
        /// Schreiben Parameter in DB
        /// </summary>
        /// <param name="EinForm"></param>
        /// <param name="ParaName"></param>
        /// <param name="ParaWert"></param>
        public static void FormParaSchreiben( Form EinForm, DB EinDBParaKunde, string ParaName, string ParaWert, string anmeldeName = null )
        {
            // Delegates with the form's Name as the form key.
            FormParaSchreiben(EinForm.Name, EinDBParaKunde, ParaName, ParaWert, anmeldeName);
        }
        public static void FormParaSchreiben( string KlassenName, DB EinDBParaKunde, string ParaName, string ParaWert, string anmeldeName = null)
        {
            // A null or empty name means the current Windows user; a given name is escaped once
            // here, which is why the ?? fallback below only escapes the default.
            if (!String.IsNullOrEmpty( anmeldeName )) anmeldeName = anmeldeName.AlsTextFuerSql();
            else anmeldeName = null;

            string SQL = string.Format( @"
DELETE FROM 
  t_form_einstellungen 
WHERE 
      anmeldename = '{0}' 
  AND formname = '{1}' 
  AND paraname = '{2}' ", anmeldeName ?? Environment.UserName.AlsTextFuerSql(), ( KlassenName ?? "" ).AlsTextFuerSql(), ParaName.AlsTextFuerSql() );

            EinDBParaKunde.FehlerMeldungAusgeben = false;
            // If the delete reports failure, the insert is skipped and error display is restored
            // before returning.
            if ( !EinDBParaKunde.SQLAktion( SQL, FehlerArten.keine_Zeilen_betroffen ) )
            {
                EinDBParaKunde.FehlerMeldungAusgeben = true;
                return;
            }
            SQL = string.Format( @"
INSERT INTO t_form_einstellungen 
  ( anmeldename, formname, paraname, parawert ) 
VALUES 
  ( '{0}', '{1}', '{2}', '{3}' ) ", anmeldeName ?? Environment.UserName.AlsTextFuerSql(), ( KlassenName ?? "" ).AlsTextFuerSql(), ParaName.AlsTextFuerSql(), ParaWert.AlsTextFuerSql() );
            // The insert's result is not checked; error display is restored on both paths.
            EinDBParaKunde.SQLAktion( SQL );
            EinDBParaKunde.FehlerMeldungAusgeben = true;
        }


        /// <summary>
        /// Lesen Parameter von DB
        /// </summary>
        /// <param name="EinForm"></param>
        /// <param name="ParaName"></param>
        public static string FormParaLesen( Form EinForm, DB EinDBParaKunde, string ParaName, string anmeldeName = null )
        {
            return FormParaLesen(EinForm.Name, EinDBParaKunde, ParaName, anmeldeName);
        }

        public static string FormParaLesen( string KlassenName, DB EinDBParaKunde, string ParaName, string anmeldeName = null )
        {
            if (!String.IsNullOrEmpty( anmeldeName )) anmeldeName = anmeldeName.AlsTextFuerSql();
            else anmeldeName = null;

            // An empty string is returned for a missing table, a failed query or a missing row.
            string rc = "";

            string SQL = string.Format( "SELECT ParaWert FROM T_Form_Einstellungen WHERE " +
                                        "AnmeldeName = '{0}' AND FormName = '{1}' AND ParaName = '{2}' ",
                anmeldeName ?? Environment.UserName.AlsTextFuerSql(), ( KlassenName ?? "" ).AlsTextFuerSql(), ParaName.AlsTextFuerSql() );

            EinDBParaKunde.FehlerMeldungAusgeben = false;
            bool OK = EinDBParaKunde.SQLAbfrage( SQL );
            EinDBParaKunde.FehlerMeldungAusgeben = true;
            if ( !OK && EinDBParaKunde.AusStatus != null )
            {
                // When one of these two OleDb error codes comes with a message that names the
                // table, the method returns empty at once without retrying.
                if ( EinDBParaKunde.OleDbExceptionFehlerCode == -2147217865 || EinDBParaKunde.OleDbExceptionFehlerCode == -2147217900 )
                {
                    if ( Regex.IsMatch( EinDBParaKunde.AusStatus, "t_form_einstellungen", RegexOptions.IgnoreCase ) )
                    {
                        // create des Tables erfolgt in Funktion FormPositionSchreiben()
                        return rc;
                    }
                }
            }

            // wiederhole Abfrage (ggf. für ConnectionReset ?)
            if ( !OK )
            {
                // Other failures repeat the query once, but its result is discarded and empty is
                // returned, so a stored value is only read on a later call.
                OK = EinDBParaKunde.SQLAbfrage( SQL );
                return rc;
            }

            // Only the first matching row is used.
            if ( EinDBParaKunde.Reader.Read() )
            {
                rc = EinDBParaKunde.Reader["ParaWert"].ToString();
                EinDBParaKunde.Reader.Close();
            }
            return rc;
        }


        /// <summary>
        /// Entfernt nicht mehr benötigte Datensätze aus Kundeneinstellungen
        /// </summary>
        /// <param name="kundeneinstellungen"></param>
        public static void DatenbankBereinigen( DB kundeneinstellungen )
        {
            // nur ausführen, wenn eine nutzbare Verbindung besteht
            if ( kundeneinstellungen.Verbindung.State != System.Data.ConnectionState.Open ) return;

            // Einstellungen von anderen Nutzern aus Einstellungsdb löschen
            string SQL = string.Format(@"
DELETE FROM 
  t_form_einstellungen 
WHERE 
  anmeldename <> '{0}' ", Environment.UserName.AlsTextFuerSql() );
            // Error display stays off for both deletes; only the first passes
            // keine_Zeilen_betroffen.
            kundeneinstellungen.FehlerMeldungAusgeben = false;
            kundeneinstellungen.SQLAktion( SQL, FehlerArten.keine_Zeilen_betroffen );

            SQL = string.Format(@"
DELETE FROM 
  t_vwg_datagrid_spalten 
WHERE 
  anmeldename <> '{0}' ", Environment.UserName.AlsTextFuerSql() );
            // This removes grid column settings of other users from t_vwg_datagrid_spalten; the
            // result is ignored.
            kundeneinstellungen.SQLAktion( SQL );
            // Error display is restored after both deletes, whatever they returned.
            kundeneinstellungen.FehlerMeldungAusgeben = true;
        }
    }
}
