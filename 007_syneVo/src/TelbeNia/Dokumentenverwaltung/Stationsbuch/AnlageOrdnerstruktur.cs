/*
 * Creates a directory tree on disk from folder lists stored in the database. For each chosen grid
 * row, AnlageOrdnerstruktur builds a root name from two cell values and combines it with the
 * user-selected target folder. It then combines that with every folder path read once from
 * t_vwg_dokuvwg_ordner and creates each directory. Before creation, every full path goes through
 * PfadErsatzZeichen.GibBereinigtenPfad, which swaps characters Windows rejects for numbered
 * placeholders, and GibOriginalPfad reverses that mapping. The placeholder tables are static,
 * built lazily on first use and shared by all callers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SYVELIO;
using syneVo;
using DevExpress.Utils.Extensions;

using static TelbeNia.Dokumentenverwaltung.Stationsbuch.PfadErsatzZeichen;

namespace TelbeNia.Dokumentenverwaltung.Stationsbuch
{
    /// <summary>
    /// Replaces forbidden characters with placeholders so a path can be created on disk, and maps
    /// the placeholders back. Path-level characters become "[n]" and file-name characters become
    /// "{n}", where n is the character's position in its array.
    /// </summary>
    internal static class PfadErsatzZeichen
    {
        #region Pfadersatzzeichen
        // https://docs.microsoft.com/en-us/windows/win32/fileio/naming-a-file?redirectedfrom=MSDN#file-and-directory-names
        private static readonly char[] InvalidPathChars = { '"', '<', '>', '|', '*', '?' };

        /// <summary>
        /// Holds the same six characters as the path list in the same order, plus ':', '\\' and
        /// '/', so these three get the placeholders {6}, {7} and {8}; '?' becomes {5} here but [5]
        /// in the path map.
        /// </summary>
        private static readonly char[] InvalidFileNameChars = { '"', '<', '>', '|', '*', '?', ':', '\\', '/' };

        /// <summary>
        /// Lazily filled lookup tables: the Ersatz maps go from character to placeholder, and the
        /// Original maps are their inverses built from them, so both directions always use the same
        /// numbering.
        /// </summary>
        private static Dictionary<char, string> _ersatzPfadZeichen;
        private static Dictionary<string, char> _originalPfadZeichen;
        private static Dictionary<char, string> _ersatzDateinameZeichen;
        private static Dictionary<string, char> _originalDateinameZeichen;

        /// <summary>
        /// Ersetzt ungültige Ordner- und Dateinamenszeichen in einem Pfad mit die Zeichenkette '[i]', i = 0 .. Anzahl existierender Platzhalter.
        /// </summary>
        /// <param name="pfadAlt">der zu bereinigende Pfad</param>
        /// <returns>Vom System akzeptierter Pfad</returns>
        public static string GibBereinigtenPfad(string pfadAlt)
        {
            // Only the path map is built here; the file-name map is built inside
            // GibBereinigtenDateinamen on its first call.
            if(_ersatzPfadZeichen == null)
            {
                ErzeugeErsatzPfadZeichen();
            }
            var pfadNeu = new StringBuilder();

            // The first segment skips the file-name pass so a drive such as "C:" keeps its colon;
            // every later segment is cleaned as a file name, which also turns '/' into {8}.
            // Example: "C:\a?b\c:d" becomes "C:\a{5}b\c{6}d". An input with no backslash, such as
            // "abc", comes out as "abc\".
            var alleVerzeichnisse = pfadAlt.Split('\\');
            pfadAlt = alleVerzeichnisse[0] + "\\" + String.Join("\\", alleVerzeichnisse.Skip(1).Select(GibBereinigtenDateinamen));
            // After the segment pass, characters from InvalidPathChars can only remain in the
            // first segment, because that list is a subset of the file-name list. The braces
            // produced above are not in it and stay unchanged.
            pfadAlt.ForEach(c => pfadNeu.Append(_ersatzPfadZeichen.ContainsKey(c) ? _ersatzPfadZeichen[c] : c.ToString()));

            return pfadNeu.ToString();
        }

        /// <summary>
        /// Ermittelt den rohen Originalpfad aus dem zurückgelieferten Pfad von <seealso cref="GibBereinigtenPfad(string)"/>.
        /// </summary>
        /// <param name="pfadAlt">Pfad aus der Metatabelle</param>
        /// <returns>der rohe Originalpfad, der beim Import verwendet wurde</returns>
        public static string GibOriginalPfad(string pfadAlt)
        {
            // Both inverse maps are needed because a cleaned path can hold bracket placeholders
            // from its first segment and brace placeholders from the rest.
            if(_originalPfadZeichen == null)
            {
                ErzeugeOriginalPfadZeichen();
            }
            if(_originalDateinameZeichen == null)
            {
                ErzeugeOriginalDateinameZeichen();
            }

            // Bracket placeholders are resolved first through the indexer, so the input may only
            // contain "[0]" to "[5]". The brace pass leaves unknown numbers such as "{9}" as they
            // stand. Example: "C:\a{5}b" becomes "C:\a?b".
            var pfadNeu = Regex.Replace(pfadAlt, @"\[\d+]", m => _originalPfadZeichen[m.Value].ToString());
            return Regex.Replace(pfadNeu, @"\{\d+}", m => _originalDateinameZeichen.ContainsKey(m.Value) ? _originalDateinameZeichen[m.Value].ToString() : m.Value);
        }

        /// <summary>
        /// Replaces each character of one path segment that appears in InvalidFileNameChars with
        /// its brace placeholder and copies all other characters unchanged.
        /// </summary>
        private static string GibBereinigtenDateinamen(string dateinameAlt)
        {
            if(_ersatzDateinameZeichen == null)
            {
                ErzeugeErsatzDateinameZeichen();
            }

            var dateinameNeu = new StringBuilder();
            dateinameAlt.ForEach(c => dateinameNeu.Append(_ersatzDateinameZeichen.ContainsKey(c) ? _ersatzDateinameZeichen[c] : c.ToString()));

            return dateinameNeu.ToString();
        }
        private static void ErzeugeErsatzDateinameZeichen()
        {
            _ersatzDateinameZeichen = new Dictionary<char, string>();
            var index = 0;
            foreach (var c in InvalidFileNameChars)
            {
                // The doubled braces in the interpolated string are literal, so index 0 yields
                // "{0}".
                _ersatzDateinameZeichen.Add(c, $"{{{index++}}}");
            }
        }
        private static void ErzeugeOriginalDateinameZeichen()
        {
            _originalDateinameZeichen = new Dictionary<string, char>();
            // The forward map is built first if needed, since the inverse is derived from it.
            if (_ersatzDateinameZeichen == null)
            {
                ErzeugeErsatzDateinameZeichen();
            }
            foreach (KeyValuePair<char, string> kvp in _ersatzDateinameZeichen)
            {
                _originalDateinameZeichen.Add(kvp.Value, kvp.Key);
            }
        }

        
        private static void ErzeugeErsatzPfadZeichen()
        {
            _ersatzPfadZeichen = new Dictionary<char, string>();
            int i = 0;
            foreach (char c in InvalidPathChars)
            {
                // Produces "[0]" for '"' up to "[5]" for '?'.
                _ersatzPfadZeichen.Add(c, $"[{i++}]");
            }
        }

        private static void ErzeugeOriginalPfadZeichen()
        {
            _originalPfadZeichen = new Dictionary<string, char>();
            if (_ersatzPfadZeichen == null)
            {
                ErzeugeErsatzPfadZeichen();
            }
            foreach (KeyValuePair<char, string> kvp in _ersatzPfadZeichen)
            {
                _originalPfadZeichen.Add(kvp.Value, kvp.Key);
            }
        }
        #endregion // Pfadersatzzeichen
    }

    /// <summary>
    /// Creates one directory tree per grid row below a folder the user picks, named from the row's
    /// Nummer and Name values.
    /// </summary>
    public class AnlageOrdnerstruktur
    {
        private FormHaupt _formHaupt;
        /// <summary>
        /// Die Ordnerstruktur der DV aus t_vwg_dokuvwg_ordner
        /// </summary>
        private List<string> _ordnerDokumentenverwaltung;
        /// <summary>
        /// Ordner, in dem ein neuer Unterordner für alle ausgewählten Stationen erzeugt werden
        /// sollen. Ausgabebereich für die Ordnerstruktur
        /// </summary>
        private string _zielVerzeichnis;

        private const string Trenner = " - ";

        public AnlageOrdnerstruktur(FormHaupt formHaupt)
        {
            _formHaupt = formHaupt;
        }

        public bool Ausfuehren()
        {
            // A cancelled folder dialog ends the method with false before any row is read.
            using (var ordnerDialog = new FolderBrowserDialog())
            {
                ordnerDialog.ShowNewFolderButton = true;
                ordnerDialog.RootFolder = Environment.SpecialFolder.MyComputer;
                if (ordnerDialog.ShowDialog() != DialogResult.OK)
                {
                    return false;
                }
                _zielVerzeichnis = ordnerDialog.SelectedPath;
            }

            // Selected rows take precedence; with no selection, every grid row is processed.
            var aktuelleZeilen = new List<DataGridViewRow>();
            if (_formHaupt.m_DataGrid.SelectedRows.Count > 0)
            {
                aktuelleZeilen.AddRange(_formHaupt.m_DataGrid.SelectedRows.Cast<DataGridViewRow>());
            }
            else
            {
                aktuelleZeilen.AddRange(_formHaupt.m_DataGrid.Rows.Cast<DataGridViewRow>());
            }
            // idxName holds the index of the Nummer column and idxOrt that of the Name column; a
            // missing column aborts with a message before anything is created.
            var idxName = Sonderfunktionen.SpaltenIndex(_formHaupt, "Nummer", true);
            if(idxName == -1)
            {
                MeldungsFenster.Zeigen("Kann Spalte 'Nummer' nicht finden!");
                return false;
            }
            var idxOrt = Sonderfunktionen.SpaltenIndex(_formHaupt, "Name", true);
            if(idxOrt == -1)
            {
                MeldungsFenster.Zeigen("Kann Spalte 'Name' nicht finden!");
                return false;
            }
            try
            {
                if (_formHaupt.SplashScreenManager.IsSplashFormVisible)
                {
                    _formHaupt.SplashScreenManager.CloseWaitForm();
                }
                _formHaupt.SplashScreenManager.ShowWaitForm();
                _formHaupt.SplashScreenManager.SetWaitFormCaption("Lege Ordnerstruktur \"Stationsbuch\" an.");
                foreach (var zeile in aktuelleZeilen)
                {
                    // Rows reporting Index -1 are skipped.
                    if (zeile.Index != -1)
                    {
                        // A null cell value throws here; the catch below shows the message and
                        // returns false, and directories created for earlier rows stay in place.
                        var nummer = zeile.Cells[idxName].Value.ToString();
                        var name = zeile.Cells[idxOrt].Value.ToString();
                        _formHaupt.SplashScreenManager.SetWaitFormDescription($"{nummer + Trenner + name}".Trim());
                        // Trim only affects the outer ends, e.g. number "12" with an empty name
                        // gives "12 -".
                        LegeVerzeichnisAn($"{nummer + Trenner + name}".Trim());
                    }
                }
                return true;
            }
            catch(Exception ex)
            {
                // The wait form is closed before the message is shown; the finally block checks
                // again and finds it already closed.
                if (_formHaupt.SplashScreenManager.IsSplashFormVisible)
                {
                    _formHaupt.SplashScreenManager.CloseWaitForm();
                }
                MeldungsFenster.Zeigen(ex.Message);
                return false;
            }
            finally
            {
                if (_formHaupt.SplashScreenManager.IsSplashFormVisible)
                {
                    _formHaupt.SplashScreenManager.CloseWaitForm();
                }
            }
        }

        /// <summary>
        /// Creates every folder from the database list under target\root. Directory.CreateDirectory
        /// also creates missing parent folders and does nothing for existing ones, so a second run
        /// for the same row succeeds without changes.
        /// </summary>
        private void LegeVerzeichnisAn(string root)
        {
            var pfad = Path.Combine(_zielVerzeichnis, root);
            // The folder list is read on the first call and reused for every further row of this
            // instance.
            if (_ordnerDokumentenverwaltung == null)
            {
                ErmittleOrdnerDokumentenverwaltung();
            }
            foreach(var ordner in _ordnerDokumentenverwaltung)
            {
                // Cleaning applies to the complete combined path, so characters in the root name
                // and the folder names are replaced, not only those in the last part.
                Directory.CreateDirectory(GibBereinigtenPfad(Path.Combine(pfad, ordner)));
            }
        }

        /// <summary>
        /// Fills _ordnerDokumentenverwaltung with the trimmed, non-null folder entries for one
        /// fixed tabellenid, in alphabetical order.
        /// </summary>
        private void ErmittleOrdnerDokumentenverwaltung()
        {
            string strSQL = @"
SELECT
  ordner
FROM
  t_vwg_dokuvwg_ordner
WHERE
      tabellenid = 'Strom > Umspannstationen' 
  AND ordner IS NOT NULL
ORDER BY
  ordner ";

            // If the query fails, the method returns without creating the list, so the field stays
            // null.
            if (!_formHaupt.m_DBPara.SQLAbfrage(strSQL))
            {
                return;
            }
            using (var reader = _formHaupt.m_DBPara.Reader)
            {
                if (_ordnerDokumentenverwaltung == null)
                {
                    _ordnerDokumentenverwaltung = new List<string>();
                }
                while (reader.Read())
                {
                    _ordnerDokumentenverwaltung.Add(reader.GetString(0).Trim());
                }
            }
        }
    }

    public class DokumenteAusOrdnerstruktur
    {
        public DokumenteAusOrdnerstruktur()
        {
            
        }
    }
}
