/*
 * Adds a check entry, marked tight ('J'), for each joint of the pipe section that belongs to the
 * currently open parent check record and does not have an entry yet. It then reloads the grid and
 * reports how many rows were inserted.
 */
using System;
using System.Windows.Forms;
using syneVo;
using DBFactory = syneVo.DBFactory;
using SYVELIO;

namespace PrjKanal.Muffen
{
    public class BestandsmuffenHinzu : IDisposable
    {
        private FormHaupt m_FormHaupt;
        private DBFactory m_DB;

        public BestandsmuffenHinzu(FormHaupt FormHauptEin)
        {
            m_FormHaupt = FormHauptEin;
            m_DB = m_FormHaupt.m_DB;
        }

        /// <summary>
        /// Returns true without changes outside write mode, and false if the insert fails.
        /// </summary>
        public bool Ausfuehren()
        {
            bool istOk = false;

            if (m_FormHaupt.m_ModusAktuell != Modus.Schreiben)
            {
                MeldungsFenster.Zeigen("Funktion nur im Schreibmodus ausführbar!");
                return true;
            }

            // The parent ID is matched against id_guid of t_si_halt_muf_pruef; single quotes are
            // doubled before it goes into the SQL literal.
            string idHaltungsKontrolle = m_FormHaupt.m_TabellenInfo.MutterIdWert;
            string idHaltungsKontrolleSql = (idHaltungsKontrolle ?? "").Replace("'", "''");

            // The NOT IN filter makes a repeated run insert 0 rows. If no check record has this
            // id_guid, the join yields nothing and 0 rows are inserted; each new row gets its own
            // GUID from sys_guid, stored as hex.
            string sql = string.Format(@"
INSERT INTO t_si_halt_muf_pruef_muf
(

    id_pruef,
    muffen_nummer,
    id_guid,
    ist_dicht
)
SELECT
 '{0}',
 m.Nummer,
 RawToHex( sys_guid()),
 'J'
 
FROM
 T_SI_Haltung_Muffen m
  JOIN t_si_halt_muf_pruef p
   ON p.id_guid = '{0}'
    AND p.HaltungsNr = m.haltungsNr
    
    
WHERE
 m.Nummer NOT IN
 (
   SELECT
    muffen_nummer
   FROM
    t_si_halt_muf_pruef_muf
   WHERE
    id_pruef = '{0}'
 )
", idHaltungsKontrolleSql);

            istOk = m_DB.SQLAktion(sql);

            if (!istOk)
            {
                return false;
            }

            m_FormHaupt.DataGridFuellen("", true);

            // DatensaetzeBetroffen supplies the inserted row count shown to the user.
            MessageBox.Show(string.Format("{0} Bestandsmuffen hinzugefügt!", m_DB.DatensaetzeBetroffen),
                   "Meldung", MessageBoxButtons.OK, MessageBoxIcon.Information);

            return istOk;
        }

        private void Schliessen()
        {
        }

        public void Dispose()
        {
            Schliessen();
        }

        ~BestandsmuffenHinzu()
        {
            Dispose();
        }

    }
}
