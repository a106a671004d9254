/*
 * Duplicates the one selected visualisation parameter set in the main form's grid: its row in
 * t_si_hz_vis_para, plus its child rows in t_si_hz_vis_para_hzcodes and t_si_hz_vis_para_kannutz.
 * It runs only in write mode and with exactly one grid row selected. First it reads all existing
 * names to pick an unused one. Then it runs the three INSERT…SELECT statements in order inside one
 * transaction. Finally it refreshes the form using the new GUID.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using syneVo;
using DBFactory = syneVo.DBFactory;
using SYVELIO;

namespace PrjKanal
{
    /// <summary>
    /// Works as a one-shot command: construct it with the main form, then call Ausfuehren.
    /// </summary>
    public class HZVisParaKopieren
    {
        private FormHaupt m_FormHaupt;
        /// <summary>
        /// Taken from the form, so every query and transaction runs on the form's own database
        /// object.
        /// </summary>
        private DBFactory m_DB;

        public HZVisParaKopieren(FormHaupt FormHauptEin)
        {
            m_FormHaupt = FormHauptEin;
            m_DB = m_FormHaupt.m_DB;
        }

        public bool Ausfuehren()
        {
            // Outside write mode the method shows a message and returns true. Every other early
            // exit returns false.
            if (m_FormHaupt.m_ModusAktuell != Modus.Schreiben)
            {
                MeldungsFenster.Zeigen(
                    "Funktion ist nur im Schreibmodus ausführbar!");
                return true;
            }

            DataGridViewSelectedRowCollection selectedRows = m_FormHaupt.m_DataGrid.SelectedRows;
            if (selectedRows.Count != 1)
            {
                MeldungsFenster.Zeigen(
                    string.Format("Bitte wählen Sie genau einen Datensatz!"));
                return false;
            }

            int columnIndex = Sonderfunktionen.SpaltenIndex(m_FormHaupt, "ID_GUID", true);
            if (columnIndex == -1)
            {
                MeldungsFenster.Zeigen(
                    "kann Spalte 'ID_GUID' nicht finden!");
                return false;
            }

            // This GUID is what the child rows reference in id_para, so it selects which hzcodes
            // and kannutz rows get copied.
            string id_guid_original = selectedRows[0].Cells[columnIndex].Value.ToString().Trim();

            // The new GUID becomes the copy's id_guid and the id_para of every copied child row.
            // It is also handed to the grid refill at the end.
            string guid_neu = Guid.NewGuid().ToString();
            
            int columnIndexName = Sonderfunktionen.SpaltenIndex(m_FormHaupt, "Name", true);
            if (columnIndexName == -1)
            {
                MeldungsFenster.Zeigen(
                    "kann Spalte 'Name' nicht finden!");
                return false;
            }

            string name_basis = selectedRows[0].Cells[columnIndexName].Value.ToString().Trim();


            // einen neuen Namen finden, der nicht schon verwendet wird
            HashSet<string> hs = new HashSet<string>();

            // Reads every name in the table, not only related ones, so the generated name is
            // unique across the whole table.
            string sql = @"
   SELECT
    name
FROM
    t_si_hz_vis_para 
";
            if (!m_DB.SQLAbfrage(sql))
            {
                return false;
            }

            while (m_DB.Reader.Read())
            {
                hs.Add(m_DB.Reader[0].ToString());
            }
            // The reader is closed before the transaction and inserts start on the same database
            // object.
            m_DB.Reader.Close();

            string name_neu = "Kopie von " + name_basis;
            // zaehler is post-incremented, so the first retry is "Kopie1". For example, if "Kopie
            // von X" and "Kopie1 von X" both exist, the loop stops at "Kopie2 von X".
            int zaehler = 1;
            while ( hs.Contains(name_neu))
            {
                name_neu = $"Kopie{zaehler++} von {name_basis}";
            }

            // The values are spliced into SQL string literals, so single quotes are doubled. For
            // example, "Rohr's" becomes "Rohr''s".
            string name_neu_sql = name_neu.Replace("'", "''");
            string name_basis_sql = name_basis.Replace("'", "''");
            string id_guid_original_sql = id_guid_original.Replace("'", "''");

            m_DB.TransaktionBeginnen();

            // die Definition kopieren
            sql = $@"
INSERT INTO  t_si_hz_vis_para
(
    id_guid,
    name,
    kanal_symbolfaktor,
    kanal_texthoehe,
    ltg_symbolfaktor,
    ltg_texthoehe,
    text_inhalt,
    text_insp_ri,
    text_freistellen,
    kanal_text_achsabstand,
    station_dezimalstellen,
    kanal_layer,
    bemerkungen,
    text_stil,
    kanal_darstellen,
    ltg_darstellen,
    ltg_layer,
    station_anschreiben,
    station_leerzeichen,
    ltg_text_achsabstand,
    hz_undef_symbol,
    blockname_achse,
    blockname_links,
    blockname_rechts,
    blockname_oben,
    blockname_unten
)

SELECT
    '{guid_neu}',
    '{name_neu_sql}',
    kanal_symbolfaktor,
    kanal_texthoehe,
    ltg_symbolfaktor,
    ltg_texthoehe,
    text_inhalt,
    text_insp_ri,
    text_freistellen,
    kanal_text_achsabstand,
    station_dezimalstellen,
    kanal_layer,
    bemerkungen,
    text_stil,
    kanal_darstellen,
    ltg_darstellen,
    ltg_layer,
    station_anschreiben,
    station_leerzeichen,
    ltg_text_achsabstand,
    hz_undef_symbol,
    blockname_achse,
    blockname_links,
    blockname_rechts,
    blockname_oben,
    blockname_unten
FROM
    t_si_hz_vis_para
WHERE
    name = '{name_basis_sql}'

";
            // A failed insert ends the transaction that was begun above before returning;
            // nothing has been written at this point.
            if (!m_DB.SQLAktion(sql))
            {
                // The transaction is ended on this path as well, before returning false.
                m_DB.TransaktionBeenden();
                return false;
            }


            // die HZ-Symbole kopieren

            sql = $@"
INSERT INTO t_si_hz_vis_para_hzcodes
(
    id_guid,
    id_para,
    hz_code,
    hz_beschreibung,
    blockname,
    blockname_links,
    blockname_rechts,
    blockname_oben,
    blockname_unten,
    block_skalierfaktor_kanal,
    text_inhalt,
    text_hoehe_kanal,
    layersuffix,
    bemerkungen,
    darstellen,
    dwa,
    isybau,
    atv,
    block_skalierfaktor_ltg,
    text_hoehe_ltg
)

SELECT
    RawToHex(sys_guid()),
    '{guid_neu}',
    hz_code,
    hz_beschreibung,
    blockname,
    blockname_links,
    blockname_rechts,
    blockname_oben,
    blockname_unten,
    block_skalierfaktor_kanal,
    text_inhalt,
    text_hoehe_kanal,
    layersuffix,
    bemerkungen,
    darstellen,
    dwa,
    isybau,
    atv,
    block_skalierfaktor_ltg,
    text_hoehe_ltg
FROM
    t_si_hz_vis_para_hzcodes
WHERE
    id_para = '{id_guid_original_sql}'

";
            // The child-code rows get fresh ids from RawToHex(sys_guid()), one per row, and are
            // attached to the copy through id_para. If the original has no codes, zero rows are
            // inserted.
            if (!m_DB.SQLAktion(sql))
            {
                m_DB.TransaktionBeenden();
                return false;
            }

            // die Symbole für alle Nutzungen kopieren.

            sql = $@"

INSERT INTO t_si_hz_vis_para_kannutz
(
    id_guid,
    id_para,
    kanalnutzung,
    kanal_text_insp_ri,
    ltg_text_insp_ri,
    bemerkungen
)
SELECT
    RawToHex(sys_guid()),
    '{guid_neu}',
    kanalnutzung,
    kanal_text_insp_ri,
    ltg_text_insp_ri,
    bemerkungen
FROM
    t_si_hz_vis_para_kannutz
 WHERE
    id_para = '{id_guid_original_sql}'   

";
            // Same pattern as the codes: each usage row is copied with a new id and pointed at the
            // new parent.
            if (!m_DB.SQLAktion(sql))
            {
                m_DB.TransaktionBeenden();
                return false;
            }

            // The copy is only committed after all three inserts have succeeded.
            m_DB.TransaktionBeenden();

            // am Ende

            m_FormHaupt.m_BaumStrukturAufbauErzwingen = true;
            // The tree-rebuild flag is set first, then the grid is refilled with the new record's
            // GUID.
            m_FormHaupt.DataGridFuellen(guid_neu, true);

            return true;
        }
    }
}
