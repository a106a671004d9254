/*
 * Hands out the main form's two database connection strings and looks up one record's path value.
 * It does the lookup by running the main form's table query filtered to a single GUID.
 */
using System;
using System.Windows.Forms;

namespace PrjRückbau {
    public class Allgemeines {
        /// <summary>
        /// Every method reads its state through this main form.
        /// </summary>
        private syneVo.FormHaupt m_FormHaupt;
        /// <summary>
        /// Set only when the table defines no path field.
        /// </summary>
        public string AusStatus { get; set; }

        public Allgemeines( syneVo.FormHaupt frmHaupt) {
            this.m_FormHaupt = frmHaupt;
        }

        public string GibVerbindungsStringDb() {
            string VerbindungsString;

            VerbindungsString = m_FormHaupt.m_DB.VerbindungsString;

            return VerbindungsString;
        }

        public string GibVerbindungsStringDokumente() {

            string VerbindungsString;

            VerbindungsString = m_FormHaupt.m_DBDoku.VerbindungsString;

            return VerbindungsString;
        }

        public string GibUdvBezeichnerPfad( string IdGebEin) {
            string sBezeichnerPfadFeld = this.m_FormHaupt.m_TabellenInfo.BezeichnerPfadFeld;
            string SQL;
            if (sBezeichnerPfadFeld == "") {
                AusStatus = "kein Bezeichnerpfad für diese Tabelle definiert!";
                return string.Empty;
            }

            // Both clause placeholders are removed so the table query runs unfiltered as a
            // subquery. A null id becomes empty, and quotes are doubled, so O'x becomes O''x.
            SQL = string.Format("SELECT {0} FROM ( {1} ) WHERE ID_GUID = '{2}'", sBezeichnerPfadFeld, m_FormHaupt.m_TabellenInfo.SQL.Replace("^MutterIdKlausel", "").Replace("^IdKlausel", ""), (IdGebEin ?? "").Replace("'", "''"));

            // A failed query yields empty without touching AusStatus.
            if (!m_FormHaupt.m_DB.SQLAbfrage(SQL)) {
               return string.Empty;
            }

            // Only the first column of the first row is returned.
            if (m_FormHaupt.m_DB.Reader.Read()) {
                string sBezeichnerPfad = m_FormHaupt.m_DB.Reader[0].ToString();
                m_FormHaupt.m_DB.Reader.Close();

                return sBezeichnerPfad;
            }

            return string.Empty;
        }
    }
}
