/*
 * Carries out write operations on a patch-panel model stored in database tables: attaching cable
 * fibers and splitter outputs to slots, linking slots to each other, and fitting or removing
 * splitters in cassettes. Each public operation follows the same path. It refuses to run unless
 * the main form is in write mode, reads GUIDs from the rows selected in the main form's grid, and
 * optionally asks a dialog for the target. It then builds SQL text, runs it on the main form's
 * shared database object, refills the grid with the touched slots and reports a count. Every step
 * reads and closes that object's single shared reader, so the queries must run strictly one after
 * another. Copper networks reuse the same SQL with the table prefix swapped, and left or right
 * attachment is chosen by renaming the fiber column in the finished SQL text.
 */
using SYVELIO;
using syneVo.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace PrjLWL
{
    /// <summary>
    /// Holds no state of its own beyond the main form. All data come from that form's grid, mode
    /// and database object, so one instance can serve any number of operations in a row.
    /// </summary>
    public class TKNetz
    {
        /// <summary>
        /// Chooses the table family. In the code below only Kupfer switches the SQL to the _CU_
        /// tables; LWL and Metallkabel both use the _LWL_ tables.
        /// </summary>
        public enum Netzart
        {
            LWL,
            Kupfer,
            Metallkabel
        }
        /// <summary>
        /// Selects which of a slot's two fiber columns is written: links maps to ID_FASER_LINKS and
        /// rechts to ID_FASER_RECHTS, through text replacement in the finished SQL.
        /// </summary>
        public enum Anschluss
        {
            links,
            rechts
        }

        /// <summary>
        /// Main form that supplies the current mode, the selected grid rows, the database object
        /// and the grid refresh. Every operation dereferences it immediately, so it must be set
        /// before any call.
        /// </summary>
        public syneVo.FormHaupt m_FormHaupt;

        public TKNetz(syneVo.FormHaupt frmHauptEin)
        {
            m_FormHaupt = frmHauptEin;
        }
        #region Kabel
        /// <summary>
        /// legt ein Kabel auf eine Rangiereinheit auf. Es wird automatisch berechnet, um wie viele Fasern die ausgewählten Steckplätze von der Kabelfaser entfernt liegen
        /// </summary>
        /// <param name="NetzArt"></param>
        /// <param name="AnschlussPosEin"></param>
        /// <returns></returns>
        public bool Kabel_Rangiereinheit_Anschluss(Netzart NetzArt, Anschluss AnschlussPosEin)
        {
            // Outside write mode the method shows a notice and returns true, so the caller sees no
            // failure. False is used for errors and cancelled dialogs.
            if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
            {
                MeldungsFenster.Zeigen("Funktion nur im Schreibmodus ausführbar!");
                return true;
            }
            string sqlAbfrage;
            // The operation works on whole selected rows; selected single cells without a full row
            // do not count.
            DataGridViewSelectedRowCollection rows = m_FormHaupt.m_DataGrid.SelectedRows;

            if (rows.Count == 0)
            {
                MeldungsFenster.Zeigen("keine Steckplätze ausgewählt!");
                return false;
            }

            // Column positions are looked up by name in the current grid view. A result of -1
            // means the view lacks the column, and the operation stops before touching the
            // database.
            int indGuid = syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, "ID_GUID", false);
            if (indGuid == -1)
            {
                MeldungsFenster.Zeigen("kann Spalte 'ID_GUID' nicht finden!");
                return false;
            }
            int indRFeld = syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, "ID_RANGIER_FELD", false);
            if (indRFeld == -1)
            {
                MeldungsFenster.Zeigen("kann Spalte 'ID_RANGIER_FELD' nicht finden!");
                return false;
            }

            string faserGuid = "";
            string rFeldGuid = "";
            var faserGuids = new List<string>(rows.Count);
            var faserGuidsImSQL = new StringBuilder();
            // Collects every selected slot GUID as a quoted, comma-separated SQL list, e.g. 'a',
            // 'b', 'c'. After the loop, faserGuid and rFeldGuid hold the values of the last row
            // enumerated, and those values feed the project query and the dialog below. A null
            // cell makes ToString throw; the exception is shown and the method returns false.
            foreach (DataGridViewRow row in rows)
            {
                try
                {
                    faserGuid = row.Cells[indGuid].Value.ToString();
                    faserGuids.Add(faserGuid);
                    if (faserGuidsImSQL.Length != 0) { faserGuidsImSQL.Append(", "); }
                    faserGuidsImSQL.Append("'" + faserGuid + "'");
                    rFeldGuid = row.Cells[indRFeld].Value.ToString();
                }
                catch (Exception ex)
                {
                    MeldungsFenster.Zeigen(ex);
                    return false;
                }

            }

            //das Projekt des aktuell ausgewählten Steckplatzes herausfinden, damit dann das 
            //Kabel nur in diesem Projekt gesucht wird
            string aktProjekt = "";

            // Walks from the slot through its patch field to the owning node to read the node's
            // project. DISTINCT on a single slot gives at most one row, and only the first row is
            // read.
            sqlAbfrage = $@"
SELECT DISTINCT
  k.ID_PROJEKT

FROM
 T_LWL_KNOTEN k
  JOIN T_LWL_RANGIER_FELDER rf
   ON rf.id_knoten = k.id_guid
   
  JOIN T_LWL_RANGIER_STECKPLAETZE sp
   ON sp.ID_RANGIER_FELD = rf.id_guid
   
WHERE
 sp.id_guid = '{faserGuid}'";
            // Database error messages are switched off only for this lookup, because a failure
            // just leaves the project empty. The flag is restored right after, whether or not the
            // query succeeded.
            m_FormHaupt.m_DB.FehlerMeldungAusgeben = false;
            if (m_FormHaupt.m_DB.SQLAbfrage(sqlAbfrage))
            {
                if (m_FormHaupt.m_DB.Reader.Read())
                {
                    aktProjekt = m_FormHaupt.m_DB.Reader[0].ToString();
                    m_FormHaupt.m_DB.Reader.Close();
                }
            }
            m_FormHaupt.m_DB.FehlerMeldungAusgeben = true;


            // The dialog receives the patch field of the last enumerated row and the network type.
            // It returns the cable number, the first fiber number and the two flags that shape the
            // UPDATE below.
            syneVo.FormPrjLWLKabelRangiereinheitAnschluss frmAuswahl = new syneVo.FormPrjLWLKabelRangiereinheitAnschluss();

            frmAuswahl.EinFormHaupt = m_FormHaupt;

            frmAuswahl.EinRangiereinheitId = rFeldGuid;
            frmAuswahl.EinTKNetz = NetzArt;

            if (frmAuswahl.ShowDialog() != DialogResult.OK)
            { return false; }

            int betroffeneDS = 0;

            // The using block disposes the WarteMausZeiger on every exit from the block, including
            // the early returns inside it.
            using (new WarteMausZeiger(m_FormHaupt))
            {

                var DB = m_FormHaupt.m_DB;

                // Starts at 1 and is replaced by the smallest Nummer among the selected slots when
                // the query returns a row.
                int tmpAnzahl = 1;
                sqlAbfrage = $"SELECT MIN(Nummer) FROM T_LWL_RANGIER_STECKPLAETZE WHERE id_guid IN ( {faserGuidsImSQL.ToString()} )";
                // The copper variant of this query only differs in its table prefix, so the LWL
                // text is rewritten instead of being kept twice.
                if (NetzArt == Netzart.Kupfer) { sqlAbfrage = sqlAbfrage.Replace("_LWL_", "_CU_"); }

                if (!DB.SQLAbfrage(sqlAbfrage))
                { return false; }

                if (DB.Reader.Read())
                {
                    tmpAnzahl = Convert.ToInt32(DB.Reader[0]);
                    DB.Reader.Close();
                }
                // The offset maps slot numbers to fiber numbers. Example: slots 5, 6 and 7 are
                // selected, so the minimum is 5, and fiber 12 is chosen, which gives 12 - 5 = 7.
                // Slot 5 then gets fiber 12, slot 6 fiber 13 and slot 7 fiber 14. A negative
                // offset works the same way in the other direction.
                int versatzGeaendert = Convert.ToInt32(frmAuswahl.AusFaserNr) - tmpAnzahl;

                // The cable number is parsed to a long before it is written into the SQL text. A
                // non-numeric entry ends the method with a message and changes nothing.
                if (!long.TryParse(Convert.ToString(frmAuswahl.AusKabelNr), out long kabelNr))
                {
                    MeldungsFenster.Zeigen("ungültige Kabelnummer!");
                    return false;
                }


                var guidsDesRangierFeldes = new StringBuilder ();

                // Lists every patch field of the node that owns the chosen patch field, as a
                // quoted list. The optional "only unconnected fibers" condition uses this list to
                // see whether a fiber is already attached anywhere in that node.
                sqlAbfrage = $@"SELECT rf.id_guid
  FROM
   T_LWL_RANGIER_FELDER rf
  WHERE
   rf.id_knoten = 
   ( 
     SELECT
      id_knoten
     FROM
      T_LWL_RANGIER_FELDER   
     WHERE
      id_guid = '{rFeldGuid}'
   )";
                // Switches to the copper tables before running, since this query executes right
                // away rather than going through the replacements at the end.
                if (NetzArt == Netzart.Kupfer) { sqlAbfrage = sqlAbfrage.Replace("_LWL_", "_CU_"); }

                if (!DB.SQLAbfrage(sqlAbfrage))
                { return false; }

                while (DB.Reader.Read())
                {
                    if (guidsDesRangierFeldes.Length != 0) 
                    { 
                        guidsDesRangierFeldes.Append(", "); 
                    }

                    guidsDesRangierFeldes.Append("'" + DB.Reader[0].ToString() + "'");

                }
                // The reader is closed before the UPDATE is built, because the shared database
                // object serves the next statement with the same reader.
                DB.Reader.Close();

                // bei "aktProjekt == """ suchen wir in allen Projekten nach dem Kabel, sonst nur im aktuellen Projekt
                if (aktProjekt == "")
                {
                    // Sets the fiber column of each selected slot to the cable fiber whose number
                    // is the slot number plus the offset. The same subquery is repeated in the
                    // WHERE clause with IS NOT NULL. Slots without a matching fiber, for example
                    // slots beyond the cable's last fiber, therefore keep their value instead of
                    // being set to NULL.
                    sqlAbfrage = $@"UPDATE 
	T_LWL_RANGIER_STECKPLAETZE rs
	SET rs.ID_FASER = 
	( SELECT
	   kf.ID_GUID
	  FROM
	   T_LWL_KABEL_FASERN kf,
	   T_LWL_KABEL k
	  WHERE
	   k.Nummer = {kabelNr}
	   AND k.id_guid = kf.id_kabel
	   AND kf.Nummer = rs.Nummer + {versatzGeaendert}
	)   
	
	WHERE 
	 rs.ID_GUID IN ( {faserGuidsImSQL.ToString()} )
	 AND 
	  ( SELECT
	     kf.ID_GUID
	    FROM
	     T_LWL_KABEL_FASERN kf,
	     T_LWL_KABEL k
	    WHERE
	     k.Nummer = {kabelNr}
	     AND k.id_guid = kf.id_kabel
	     AND kf.Nummer = rs.Nummer + {versatzGeaendert}
	  ) IS NOT NULL ";
                    // Without the overwrite option, only slots whose fiber column is still empty
                    // are changed.
                    if (frmAuswahl.AusAnschlussUeberschreiben == false)
                    {

                        sqlAbfrage += @"
AND rs.ID_FASER is NULL";
                    }
                    // With this option a slot is skipped if the fiber it would receive already
                    // sits in the same column of any slot in the node's patch fields.
                    if (frmAuswahl.AusNurUnverbundeneFasern)
                    {

                        sqlAbfrage += $@"
AND NOT EXISTS 
( SELECT 1 
  FROM T_LWL_RANGIER_STECKPLAETZE 
  WHERE ID_FASER = 
  ( 
      SELECT 
         kf.ID_GUID 
        FROM 
         T_LWL_KABEL_FASERN kf, 
         T_LWL_KABEL k 
        WHERE 
         k.Nummer = {kabelNr} 
         AND k.id_guid = kf.id_kabel 
         AND kf.Nummer = rs.Nummer + {versatzGeaendert}  
  ) 
  AND id_rangier_feld IN ( {guidsDesRangierFeldes.ToString()} ) 
)";
                    }
                }
                else
                {
                    // Same statement as above, except that every cable lookup is also limited to
                    // the project found for the selected slot, so the same cable number in another
                    // project is not matched. The project text passes through SqlText, which
                    // doubles any quotes.
                    sqlAbfrage = $@"UPDATE 
	T_LWL_RANGIER_STECKPLAETZE rs
	SET rs.ID_FASER = 
	( SELECT
	   kf.ID_GUID
	  FROM
	   T_LWL_KABEL_FASERN kf,
	   T_LWL_KABEL k
	  WHERE
	   k.Nummer = {kabelNr}
	   AND k.id_guid = kf.id_kabel
	   AND kf.Nummer = rs.Nummer + {versatzGeaendert}
       AND k.Id_Projekt = '{SqlText(aktProjekt)}'
	)   
	
	WHERE 
	 rs.ID_GUID IN ( {faserGuidsImSQL.ToString()} )
	 AND 
	  ( SELECT
	     kf.ID_GUID
	    FROM
	     T_LWL_KABEL_FASERN kf,
	     T_LWL_KABEL k
	    WHERE
	     k.Nummer = {kabelNr}
	     AND k.id_guid = kf.id_kabel
	     AND kf.Nummer = rs.Nummer + {versatzGeaendert}
         AND k.Id_Projekt = '{SqlText(aktProjekt)}'
	  ) IS NOT NULL ";
                    if (frmAuswahl.AusAnschlussUeberschreiben == false)
                    {

                        sqlAbfrage += @"
AND rs.ID_FASER is NULL";
                    }
                    if (frmAuswahl.AusNurUnverbundeneFasern)
                    {

                        sqlAbfrage += $@"
AND NOT EXISTS 
( SELECT 1 
  FROM T_LWL_RANGIER_STECKPLAETZE 
  WHERE ID_FASER = 
  ( 
      SELECT 
         kf.ID_GUID 
        FROM 
         T_LWL_KABEL_FASERN kf, 
         T_LWL_KABEL k 
        WHERE 
         k.Nummer = {kabelNr} 
         AND k.id_guid = kf.id_kabel 
         AND kf.Nummer = rs.Nummer + {versatzGeaendert}  
         AND k.Id_Projekt = '{SqlText(aktProjekt)}' 
  ) 
  AND id_rangier_feld IN ( {guidsDesRangierFeldes.ToString()} ) 
)";
                    }
                }

                // The replacements run on the finished text, so every occurrence changes together,
                // including those in the optional conditions. Kupfer first swaps the table prefix.
                // Then ID_FASER becomes ID_FASER_LINKS or ID_FASER_RECHTS throughout, so
                // rs.ID_FASER = ... becomes, for example, rs.ID_FASER_LINKS = ...
                if (NetzArt == Netzart.Kupfer) { sqlAbfrage = sqlAbfrage.Replace("_LWL_", "_CU_"); }
                if (AnschlussPosEin == Anschluss.links)
                {
                    sqlAbfrage = sqlAbfrage.Replace("ID_FASER", "ID_FASER_LINKS");
                }
                else
                {
                    sqlAbfrage = sqlAbfrage.Replace("ID_FASER", "ID_FASER_RECHTS");
                }

                // DatensaetzeBetroffen is read right after the statement. It gives the number of
                // slots that actually received a fiber, which is the count the message reports.
                if (!DB.SQLAktion(sqlAbfrage))
                { return false; }
                betroffeneDS += DB.DatensaetzeBetroffen;
            }

            // Refills the grid with the selected slots. The quoted list loses its quotes and each
            // comma becomes the form's separator, so 'a', 'b' turns into a, b with the separator
            // in place of the comma.
            m_FormHaupt.DataGridFuellen(faserGuidsImSQL.ToString().Replace("'", "").Replace(",", m_FormHaupt.Trenner), true);

            // The message says Fasern for LWL and Adern for both other network types.
            MessageBox.Show($"{betroffeneDS} {(NetzArt == Netzart.LWL ? "Fasern" : "Adern")} an Rangiereinheit angeschlossen!", "Meldung", MessageBoxButtons.OK, MessageBoxIcon.Information);

            return true;
        }
        /// <summary>
        /// löst die Faser des gewählten Kabels vom Steckplatz
        /// </summary>
        /// <returns></returns>
        public bool Kabelfaser_Steckplatz_Loesen(Netzart NetzArt, Anschluss AnschlussPosEin)
        {
            // Clears one fiber column on the selected slots. No dialog is shown and no transaction
            // is opened, since the change is a single UPDATE.
            if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
            {
                MeldungsFenster.Zeigen("Funktion nur im Schreibmodus ausführbar!");
                return true;
            }
            string sqlAbfrage;
            DataGridViewSelectedRowCollection rows = m_FormHaupt.m_DataGrid.SelectedRows;

            if (rows.Count == 0)
            {
                MeldungsFenster.Zeigen("keine Steckplätze ausgewählt!");
                return false;
            }

            int indGuid = syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, "ID_GUID", false);
            if (indGuid == -1)
            {
                MeldungsFenster.Zeigen("kann Spalte 'ID_GUID' nicht finden!");
                return false;
            }
            int indRFeld = syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, "ID_RANGIER_FELD", false);
            if (indRFeld == -1)
            {
                MeldungsFenster.Zeigen("kann Spalte 'ID_RANGIER_FELD' nicht finden!");
                return false;
            }

            var faserGuidsImSQL = new StringBuilder();

            foreach (DataGridViewRow row in rows)
            {
                try
                {
                    if (faserGuidsImSQL.Length != 0) { faserGuidsImSQL.Append(", "); }
                    faserGuidsImSQL.Append("'" + row.Cells[indGuid].Value.ToString() + "'");
                }
                catch (Exception ex)
                {
                    MeldungsFenster.Zeigen(ex);
                    return false;
                }

            }

            var DB = m_FormHaupt.m_DB;

            // The condition IS NOT NULL limits the count to slots that actually lose a fiber. The
            // placeholder name ID_FASER is renamed below to the left or right column, after the
            // table prefix has been swapped for copper.
            sqlAbfrage = $@"UPDATE 
   T_LWL_RANGIER_STECKPLAETZE rs
 SET rs.ID_FASER = NULL
 WHERE
  rs.ID_GUID IN ( {faserGuidsImSQL.ToString()} )
  AND rs.ID_FASER IS NOT NULL";
            if (NetzArt == Netzart.Kupfer) { sqlAbfrage = sqlAbfrage.Replace("_LWL_", "_CU_"); }
            if (AnschlussPosEin == Anschluss.links)
            {
                sqlAbfrage = sqlAbfrage.Replace("ID_FASER", "ID_FASER_LINKS");
            }
            else
            {
                sqlAbfrage = sqlAbfrage.Replace("ID_FASER", "ID_FASER_RECHTS");
            }
            if (!DB.SQLAktion(sqlAbfrage))
            { return false; }

            // Read immediately after the statement, before any other call on the shared database
            // object can replace it.
            int betroffeneDS = DB.DatensaetzeBetroffen;

            m_FormHaupt.DataGridFuellen(faserGuidsImSQL.ToString().Replace("'", "").Replace(",", m_FormHaupt.Trenner), true);

            MessageBox.Show($"{betroffeneDS} Fasern von Steckplätzen gelöst!", "Meldung", MessageBoxButtons.OK, MessageBoxIcon.Information);

            return true;
        }
        #endregion
        #region Steckplätze (Kabel und Splitter)
        /// <summary>
        /// stellt Verbindungen von zwei Steckplätze in einer Richtung her (von beliebigen Verbindungspartnern eines Steckplatzes)
        /// </summary>
        /// <returns></returns>
        public bool Steckplaetze_Verbinden(Netzart NetzArt)
        {
            // Links each selected slot, in both directions, with a slot of a named patch field in
            // the same node. Targets are numbered consecutively from the slot number chosen in the
            // dialog.
            if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
            {
                MeldungsFenster.Zeigen("Funktion nur im Schreibmodus ausführbar!");
                return true;
            }
            string sqlAbfrage;
            DataGridViewSelectedRowCollection rows = m_FormHaupt.m_DataGrid.SelectedRows;

            if (rows.Count == 0)
            {
                MeldungsFenster.Zeigen("keine Steckplätze ausgewählt!");
                return false;
            }

            int indGuid = syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, "ID_GUID", false);
            if (indGuid == -1)
            {
                MeldungsFenster.Zeigen("kann Spalte 'ID_GUID' nicht finden!");
                return false;
            }

            int indRFeld = syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, "ID_RANGIER_FELD", false);
            if (indRFeld == -1)
            {
                MeldungsFenster.Zeigen("kann Spalte 'ID_RANGIER_FELD' nicht finden!");
                return false;
            }

            // As in the other methods, rFeldGuid ends up holding the patch field of the last row
            // enumerated; it identifies the node in which the targets are searched.
            string faserGuid = "";
            string rFeldGuid = "";
            var faserGuidsImSQL = new StringBuilder();

            foreach (DataGridViewRow row in rows)
            {
                try
                {
                    faserGuid = row.Cells[indGuid].Value.ToString();

                    if (faserGuidsImSQL.Length != 0) { faserGuidsImSQL.Append(", "); }
                    faserGuidsImSQL.Append("'" + faserGuid + "'");
                    rFeldGuid = row.Cells[indRFeld].Value.ToString();
                }
                catch (Exception ex)
                {
                    MeldungsFenster.Zeigen(ex);
                    return false;
                }

            }

            var faserGuids = new List<string>(rows.Count);
            var DB = m_FormHaupt.m_DB;

            //ok, ich denke Spleissart wird im cmTabelleNeuLaden-Event angezeigt auch wenn man es nicht ausgewählt hat, 
            //deswegen mach ich jetz mal keinen Abbruch falls in der View das Feld "Art" fehlt
            bool SpleissArtVorhanden = false;

            // WHERE 1 = 2 returns no rows but still exposes the column list. The loop below uses
            // it to check, case-insensitively, whether the slot table has an ART column.
            sqlAbfrage = $"SELECT * FROM T{(NetzArt == Netzart.Kupfer ? "_CU_" : "_LWL_")}Rangier_Steckplaetze WHERE 1 = 2";
            if (!DB.SQLAbfrage(sqlAbfrage))
            { 
                return false; 
            }

            for (int i = 0; i < DB.Reader.FieldCount; i++)
            {
                // Names are compared upper-cased, so Art, art and ART all match.
                if (DB.Reader.GetName(i).ToUpper() == "ART") 
                { 
                    SpleissArtVorhanden = true; 
                }
            }
            string ersterSteckplatzArt = "";
            SpleissArtVorhanden = false;

            // When the flag is set, the selected slots are read with their ART values in Nummer
            // order. The first non-blank ART becomes the reference, and any later slot with a
            // different non-blank ART stops the operation. Example: the values blank, X, blank, X
            // pass with X as reference, while X followed by Y fails.
            if (SpleissArtVorhanden)
            {
                sqlAbfrage = $"SELECT id_Guid, art FROM T{(NetzArt == Netzart.Kupfer ? "_CU_" : "_LWL_")}Rangier_Steckplaetze WHERE id_guid in ( {faserGuidsImSQL.ToString()} ) ORDER BY Nummer";

                if (!DB.SQLAbfrage(sqlAbfrage))
                { 
                    return false; 
                }
                while (DB.Reader.Read())
                {
                    string tmpTktGuid = DB.Reader[0].ToString();
                    string tmpTktArt = DB.Reader[1].ToString();

                    if (string.IsNullOrWhiteSpace(ersterSteckplatzArt))
                    {
                        ersterSteckplatzArt = tmpTktArt;
                    }
                    // wenn der erste Steckplatz keinen Wert hat, ist das egal, d.h. alles kann verbunden werden
                     // dann die abfrage, dass die Art des ersten Steckplatzes und der weiteren Steckplätze gleich sein muss
                    else if (string.IsNullOrWhiteSpace(tmpTktArt) == false)
                    {
                        if (ersterSteckplatzArt != tmpTktArt)
                        {
                            MeldungsFenster.Zeigen("Sie können keine Steckplätze unterschiedlichen Typs verbinden!");
                            DB.Reader.Close();
                            return false;
                        }
                    }
                    faserGuids.Add(tmpTktGuid);
                }
                DB.Reader.Close();
            }
            else
            {
                // Reads the selected GUIDs back from the database ordered by Nummer. The loop
                // below therefore pairs them with targets in slot-number order, not in the order
                // of the grid selection.
                sqlAbfrage = $"SELECT id_Guid FROM T{(NetzArt == Netzart.Kupfer ? "_CU_" : "_LWL_")}Rangier_Steckplaetze WHERE id_guid in ( {faserGuidsImSQL.ToString()} ) ORDER BY Nummer";

                if (!DB.SQLAbfrage(sqlAbfrage))
                { 
                    return false;
                }

                while (DB.Reader.Read())
                {
                    string tmpTktGuid = DB.Reader[0].ToString();

                    faserGuids.Add(tmpTktGuid);
                }
                DB.Reader.Close();
            }


            // The dialog gets the reference ART and the flag. It returns the name of the target
            // patch field and the first target slot number.
            syneVo.FormPrjLWLSteckplatzVerbinden frmFaserVerbinden = new syneVo.FormPrjLWLSteckplatzVerbinden(ersterSteckplatzArt, SpleissArtVorhanden);

            frmFaserVerbinden.EinFormHaupt = m_FormHaupt;

            frmFaserVerbinden.EinRangiereinheitId = rFeldGuid;
            frmFaserVerbinden.EinTKNetz = NetzArt;

            // Cancelling the dialog returns false before any transaction is opened.
            if (frmFaserVerbinden.ShowDialog() != DialogResult.OK)
            { return false; }

            int betroffeneDS = 0;

            using (new WarteMausZeiger(m_FormHaupt))
            {
                // All inserts run in one transaction, so a failed statement rolls back every link
                // already inserted by this call.
                var DB2 = m_FormHaupt.m_DB;

                DB2.TransaktionBeginnen();

                // counter starts at -1, so the first slot uses the chosen number itself: with
                // number 10 and three slots, the targets are 10, 11 and 12.
                int counter = -1;

                foreach (var tmpFaserGuid in faserGuids)
                {
                    counter++;

                    // This branch adds one condition on top of the general form: the target slot's
                    // Art must be empty or equal to the reference value.
                    if (SpleissArtVorhanden && !string.IsNullOrWhiteSpace(ersterSteckplatzArt))
                    {
                        // Each statement inserts up to two rows, one per direction, each with a
                        // new GUID from sys_guid. The target is the slot with the given Nummer in
                        // the patch field that has the given name and belongs to the same node.
                        // NOT EXISTS skips a direction that is already stored, so calling this
                        // again adds no duplicates.
                        sqlAbfrage = $"INSERT INTO T{(NetzArt == Netzart.Kupfer ? "_CU_" : "_LWL_")}RANGIER_STECKPLATZ_VERB" +
@"( ID_GUID, ID_RANGIER_STECKPLATZ_VON, ID_RANGIER_STECKPLATZ_NACH )

SELECT
  RawToHex( sys_guid() ), '{0}', rsNach.id_guid

FROM
  T{4}Rangier_Felder rfVon,
  T{4}Rangier_Felder rfNach,
  T{4}Rangier_Steckplaetze rsNach
  
  WHERE
   rfVon.id_guid = '{3}'
   AND rfNach.id_knoten = rfVon.id_knoten
   AND rsNach.id_rangier_feld = rfNach.id_guid
   AND rfNach.Name = '{1}'
   AND rsNach.Nummer = {2}
   AND (rsNach.Art IS NULL OR rsNach.Art = {5})
   AND NOT EXISTS
   (
     SELECT 1
     FROM T{4}RANGIER_STECKPLATZ_VERB
     WHERE ID_RANGIER_STECKPLATZ_VON = '{0}'
     AND ID_RANGIER_STECKPLATZ_NACH = rsNach.id_guid
   )
   
UNION ALL

SELECT
  RawToHex( sys_guid() ), rsNach.id_guid, '{0}'

FROM
  T{4}Rangier_Felder rfVon,
  T{4}Rangier_Felder rfNach,
  T{4}Rangier_Steckplaetze rsNach
  
  WHERE
   rfVon.id_guid = '{3}'
   AND rfNach.id_knoten = rfVon.id_knoten
   AND rsNach.id_rangier_feld = rfNach.id_guid
   AND rfNach.Name = '{1}'
   AND rsNach.Nummer = {2}
   AND (rsNach.Art IS NULL OR rsNach.Art = {5})
   AND NOT EXISTS
   (
     SELECT 1
     FROM T{4}RANGIER_STECKPLATZ_VERB
     WHERE ID_RANGIER_STECKPLATZ_VON = rsNach.id_guid
     AND ID_RANGIER_STECKPLATZ_NACH = '{0}'
   )";
                        // Placeholder meanings: {0} is the selected slot, {1} the target field
                        // name with quotes doubled, {2} the target number, {3} the patch field
                        // that identifies the node, {4} the table prefix and {5} the reference
                        // ART.
                        sqlAbfrage = string.Format(sqlAbfrage, tmpFaserGuid, SqlText(frmFaserVerbinden.AusRangierEinheitName), 
                            Convert.ToInt32(frmFaserVerbinden.AusSteckplatzNr) + counter, rFeldGuid, 
                            (NetzArt == Netzart.Kupfer ? "_CU_" : "_LWL_"), ersterSteckplatzArt);
                    }
                    else
                    {
                        sqlAbfrage = $"INSERT INTO T{(NetzArt == Netzart.Kupfer ? "_CU_" : "_LWL_")}RANGIER_STECKPLATZ_VERB" +
@"( ID_GUID, ID_RANGIER_STECKPLATZ_VON, ID_RANGIER_STECKPLATZ_NACH )

SELECT
  RawToHex( sys_guid() ), '{0}', rsNach.id_guid

FROM
  T{4}Rangier_Felder rfVon,
  T{4}Rangier_Felder rfNach,
  T{4}Rangier_Steckplaetze rsNach
  
  WHERE
   rfVon.id_guid = '{3}'
   AND rfNach.id_knoten = rfVon.id_knoten
   AND rsNach.id_rangier_feld = rfNach.id_guid
   AND rfNach.Name = '{1}'
   AND rsNach.Nummer = {2}
   AND NOT EXISTS
   (
     SELECT 1
     FROM T{4}RANGIER_STECKPLATZ_VERB
     WHERE ID_RANGIER_STECKPLATZ_VON = '{0}'
     AND ID_RANGIER_STECKPLATZ_NACH = rsNach.id_guid
   )
   
UNION ALL

SELECT
  RawToHex( sys_guid() ), rsNach.id_guid, '{0}'

FROM
  T{4}Rangier_Felder rfVon,
  T{4}Rangier_Felder rfNach,
  T{4}Rangier_Steckplaetze rsNach
  
  WHERE
   rfVon.id_guid = '{3}'
   AND rfNach.id_knoten = rfVon.id_knoten
   AND rsNach.id_rangier_feld = rfNach.id_guid
   AND rfNach.Name = '{1}'
   AND rsNach.Nummer = {2}
   AND NOT EXISTS
   (
     SELECT 1
     FROM T{4}RANGIER_STECKPLATZ_VERB
     WHERE ID_RANGIER_STECKPLATZ_VON = rsNach.id_guid
     AND ID_RANGIER_STECKPLATZ_NACH = '{0}'
   )";

                        sqlAbfrage = string.Format(sqlAbfrage, tmpFaserGuid, SqlText(frmFaserVerbinden.AusRangierEinheitName), 
                            Convert.ToInt32(frmFaserVerbinden.AusSteckplatzNr) + counter, rFeldGuid, 
                            (NetzArt == Netzart.Kupfer ? "_CU_" : "_LWL_"));
                    }

                    // A failing insert rolls back the whole loop, so a partial set of links is
                    // never kept.
                    if (!DB2.SQLAktion(sqlAbfrage))
                    { 
                        DB2.TransaktionAbbrechen(); 
                        return false; 
                    }
                    // Dividing by two counts one link per pair of directions. Two inserted rows
                    // count as 1, and because of integer division a single inserted direction
                    // counts as 0.
                    betroffeneDS += DB2.DatensaetzeBetroffen / 2;
                }

                DB2.TransaktionBeenden();
            }


            m_FormHaupt.DataGridFuellen(faserGuidsImSQL.ToString().Replace("'", "").Replace(",", m_FormHaupt.Trenner), true);

            MessageBox.Show($"{betroffeneDS} Verbindungen hergestellt!", "Meldung", MessageBoxButtons.OK, MessageBoxIcon.Information);

            return true;

        }

        /// <summary>
        /// löst eine Faser eines Steckplatzes von anderen Steckplätzen (in beliebiger Richtung der Verbindung)
        /// </summary>
        /// <param name="NetzArt"></param>
        /// <returns></returns>
        public bool Steckplatz_Verbindung_Loesen(Netzart NetzArt)
        {
            // Deletes every link row that starts or ends at any selected slot, whatever the
            // partner, in one transaction.
            if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
            {
                MeldungsFenster.Zeigen("Funktion nur im Schreibmodus ausführbar!");
                return true;
            }
            string sqlAbfrage;
            DataGridViewSelectedRowCollection rows = m_FormHaupt.m_DataGrid.SelectedRows;

            if (rows.Count == 0)
            {
                MeldungsFenster.Zeigen("keine Steckplätze ausgewählt!");
                return false;
            }

            int indGuid = syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, "ID_GUID", false);
            if (indGuid == -1)
            {
                MeldungsFenster.Zeigen("kann Spalte 'ID_GUID' nicht finden!");
                return false;
            }
            int indRFeld = syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, "ID_RANGIER_FELD", false);
            if (indRFeld == -1)
            {
                MeldungsFenster.Zeigen("kann Spalte 'ID_RANGIER_FELD' nicht finden!");
                return false;
            }

            var faserGuidsImSQL = new StringBuilder();

            foreach (DataGridViewRow row in rows)
            {
                try
                {
                    if (faserGuidsImSQL.Length != 0) { faserGuidsImSQL.Append(", "); }
                    faserGuidsImSQL.Append("'" + row.Cells[indGuid].Value.ToString() + "'");
                    // Reading the patch field cell makes a null value throw here, which stops the
                    // method before any change.
                    row.Cells[indRFeld].Value.ToString();
                }
                catch (Exception ex)
                {
                    MeldungsFenster.Zeigen(ex);
                    return false;
                }

            }

            var faserGuids = new List<string>(rows.Count);
            var DB = m_FormHaupt.m_DB;

            // Collects the selected GUIDs that exist in the slot table, ordered by Nummer; copper
            // switches the table prefix first.
            sqlAbfrage = $@"
SELECT id_Guid
FROM T_LWL_Rangier_Steckplaetze
WHERE id_guid in ( {faserGuidsImSQL.ToString()} )
ORDER BY Nummer";
            if (NetzArt == Netzart.Kupfer) { sqlAbfrage = sqlAbfrage.Replace("_LWL_", "_CU_"); }

            if (!DB.SQLAbfrage(sqlAbfrage))
            { return false; }
            while (DB.Reader.Read())
            {
                string TKTGuid = DB.Reader[0].ToString();
                faserGuids.Add(TKTGuid);
            }
            DB.Reader.Close();


            int betroffeneDS = 0;

            using (new WarteMausZeiger(m_FormHaupt))
            {
                var DB2 = m_FormHaupt.m_DB;

                DB2.TransaktionBeginnen();

                // Both directions are matched, so a link stored as two rows is removed entirely,
                // and a link between two selected slots is deleted only once.
                sqlAbfrage = $@"DELETE FROM 
 T_LWL_RANGIER_STECKPLATZ_VERB
WHERE
 ID_RANGIER_STECKPLATZ_VON IN ( {faserGuidsImSQL.ToString()} )
OR ID_RANGIER_STECKPLATZ_NACH IN ( {faserGuidsImSQL.ToString()} )";
                if (NetzArt == Netzart.Kupfer) { sqlAbfrage = sqlAbfrage.Replace("_LWL_", "_CU_"); }

                if (!DB2.SQLAktion(sqlAbfrage))
                { 
                    DB2.TransaktionAbbrechen(); 
                    return false; 
                }
                // Halving the deleted row count turns pairs of directions into links: 6 rows give
                // 3, and 5 rows give 2 under integer division.
                betroffeneDS += DB2.DatensaetzeBetroffen / 2;

                DB2.TransaktionBeenden();
            }

            m_FormHaupt.DataGridFuellen(faserGuidsImSQL.ToString().Replace("'", "").Replace(",", m_FormHaupt.Trenner), true);

            MessageBox.Show($"{betroffeneDS} Verbindungen gelöst!", "Meldung", MessageBoxButtons.OK, MessageBoxIcon.Information);

            return true;

        }
        #endregion Steckplätze
        #region Splitterboxen
        /// <summary>
        /// Verbindet zwei oder mehrere Splitterausgänge in eine Reihenfolge (Ausgänge von
        /// Splitterbox)
        /// </summary>
        /// <returns></returns>
        public bool SplitterboxAusgänge_Verbinden()
        {
            // Pairs the selected slots, in Nummer order, with fiber IDs returned by the dialog and
            // stores a link in both directions for each pair. Only slots without any existing link
            // are accepted.
            if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
            {
                MeldungsFenster.Zeigen("Funktion nur im Schreibmodus ausführbar!");
                return true;
            }
            string sqlAbfrage;
            DataGridViewSelectedRowCollection rows = m_FormHaupt.m_DataGrid.SelectedRows;

            if (rows.Count == 0)
            {
                MeldungsFenster.Zeigen("keine Steckplätze ausgewählt!");
                return false;
            }

            int indGuid = syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, "ID_GUID", false);
            if (indGuid == -1)
            {
                MeldungsFenster.Zeigen("kann Spalte 'ID_GUID' nicht finden!");
                return false;
            }
            int indRFeld = syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, "ID_RANGIER_FELD", false);
            if (indRFeld == -1)
            {
                MeldungsFenster.Zeigen("kann Spalte 'ID_RANGIER_FELD' nicht finden!");
                return false;
            }

            //anzahl der Verbingungen des Steckplatzes 
            int indAnzahlVerb = syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, "Verbindung: Anzahl", false);
            if (indAnzahlVerb == -1)
            {
                MeldungsFenster.Zeigen("kann Spalte 'Verbindung: Anzahl' nicht finden!");
                return false;
            }

            string faserGuid = "";
            string rFeldGuid = "";
            var faserGuidsImSQL = new StringBuilder();

            foreach (DataGridViewRow row in rows)
            {
                try
                {
                    faserGuid = row.Cells[indGuid].Value.ToString();

                    if (faserGuidsImSQL.Length != 0) { faserGuidsImSQL.Append(", "); }
                    faserGuidsImSQL.Append("'" + faserGuid + "'");
                    rFeldGuid = row.Cells[indRFeld].Value.ToString();
                    // Any text other than 0 in the link-count column rejects the whole selection
                    // before the dialog opens.
                    if (row.Cells[indAnzahlVerb].Value.ToString() !="0")
                    {
                        MeldungsFenster.Zeigen("die Auswahl enthält bereits verbundene Steckplätze");
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    MeldungsFenster.Zeigen(ex);
                    return false;
                }

            }

            var splitterAusgangIds = new List<string>();
            var DB = m_FormHaupt.m_DB;
            // Unlike the methods that take a network type, this query and the inserts below always
            // use the _LWL_ tables.
            sqlAbfrage = $@"
SELECT id_Guid
FROM T_LWL_Rangier_Steckplaetze
WHERE id_guid in ( {faserGuidsImSQL.ToString()} )
ORDER BY Nummer";

            if (!DB.SQLAbfrage(sqlAbfrage))
            { return false; }
            while (DB.Reader.Read())
            {
                string tmpTktGuid = DB.Reader[0].ToString();

                splitterAusgangIds.Add(tmpTktGuid);

            }
            DB.Reader.Close();



            // The dialog receives the patch field of the last enumerated row and returns the list
            // of IDs to pair with the slots.
            syneVo.FormPrjLWLSplitterboxAusgangVerbinden frmAusgangVerbinden = new syneVo.FormPrjLWLSplitterboxAusgangVerbinden();

            frmAusgangVerbinden.EinFormHaupt = m_FormHaupt;

            frmAusgangVerbinden.EinPatchfeld = rFeldGuid;

            if (frmAusgangVerbinden.ShowDialog() != DialogResult.OK)
            { return false; }

            int betroffeneDS = 0;

            using (new WarteMausZeiger(m_FormHaupt))
            {

               
                var DB2 = m_FormHaupt.m_DB;

                DB2.TransaktionBeginnen();

                // Template that inserts two rows from DUAL, {0} to {1} and {2} to {3}. It is
                // filled with the dialog ID and the slot GUID in both orders, giving one row per
                // direction.
                var sqlVorlage = @"INSERT INTO T_LWL_RANGIER_STECKPLATZ_VERB
( ID_GUID, ID_RANGIER_STECKPLATZ_VON, ID_RANGIER_STECKPLATZ_NACH )
SELECT 
 RawToHex( sys_guid() ), '{0}', '{1}'
FROM
 DUAL

UNION ALL

SELECT 
 RawToHex( sys_guid() ), '{2}', '{3}'
FROM
 DUAL
";
                // counter is one-based. With 5 slots and 3 dialog IDs, only the first three slots
                // by Nummer are linked and the loop stops. With fewer slots than IDs, the extra
                // IDs are ignored.
                var counter = 0;

                foreach (var tmpFaserGuid in splitterAusgangIds)
                {
                    counter++;

                    if (counter > frmAusgangVerbinden.AusFaserIds.Count) 
                    { 
                        break; 
                    }

                    sqlAbfrage = string.Format(sqlVorlage, frmAusgangVerbinden.AusFaserIds[counter - 1], tmpFaserGuid, tmpFaserGuid, frmAusgangVerbinden.AusFaserIds[counter - 1]);

                    if (!DB2.SQLAktion(sqlAbfrage))
                    { DB2.TransaktionAbbrechen(); return false; }
                    // Counts one per pair, not one per inserted row.
                    betroffeneDS += 1;
                }

                DB2.TransaktionBeenden();
            }


            m_FormHaupt.DataGridFuellen(faserGuidsImSQL.ToString().Replace("'", "").Replace(",", m_FormHaupt.Trenner), true);

            MessageBox.Show($"{betroffeneDS} Verbindungen hergestellt!", "Meldung", MessageBoxButtons.OK, MessageBoxIcon.Information);

            return true;

        }
        /// <summary>
        /// Verbinden eines Splitters an der Splitterbox mit einem Nachfolger dort (Ausgang)
        /// </summary>
        public bool SplitterboxEingang_Verbinden()
        {
            // Links exactly one free slot with the splitter box entry chosen in the dialog,
            // writing one row per direction inside a transaction.
            if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
            {
                MeldungsFenster.Zeigen("Funktion nur im Schreibmodus ausführbar!");
                return true;
            }
            string sqlAbfrage;
            DataGridViewSelectedRowCollection rows = m_FormHaupt.m_DataGrid.SelectedRows;

            if (rows.Count != 1)
            {
                MeldungsFenster.Zeigen("Wählen Sie genaue einen Steckplatz!");
                return false;
            }

            int indGuid = syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, "ID_GUID", false);
            if (indGuid == -1)
            {
                MeldungsFenster.Zeigen("kann Spalte 'ID_GUID' nicht finden!");
                return false;
            }
            int indRFeld = syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, "ID_RANGIER_FELD", false);
            if (indRFeld == -1)
            {
                MeldungsFenster.Zeigen("kann Spalte 'ID_RANGIER_FELD' nicht finden!");
                return false;
            }
            //anzahl der Verbingungen des Steckplatzes 
            int indAnzahlVerb = syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, "Verbindung: Anzahl", false);
            if (indAnzahlVerb == -1)
            {
                MeldungsFenster.Zeigen("kann Spalte 'Verbindung: Anzahl' nicht finden!");
                return false;
            }

      
            string rFeldGuid = "";
            DataGridViewRow row = rows[0];

            // These cells are read outside any try block, so a null GUID, patch field or count
            // cell raises an exception to the caller.
            string faserGuid = row.Cells[indGuid].Value.ToString();

            rFeldGuid = row.Cells[indRFeld].Value.ToString();
            if (row.Cells[indAnzahlVerb].Value.ToString() != "0")
            {
                MeldungsFenster.Zeigen("gewählter Steckplatz bereits verbunden");
                return false;
            }

            // The dialog receives the patch field of the selected slot and returns the ID that is
            // linked with it.
            syneVo.FormPrjLWLSplitterboxEingangVerbinden frmSBEingangVerbinden = new syneVo.FormPrjLWLSplitterboxEingangVerbinden();

            frmSBEingangVerbinden.EinFormHaupt = m_FormHaupt;
            frmSBEingangVerbinden.EinPatchfeld = rFeldGuid;

            if (frmSBEingangVerbinden.ShowDialog() != DialogResult.OK)
            { 
                return false; 
            }

           
            using (new WarteMausZeiger(m_FormHaupt))
            {
                var DB2 = m_FormHaupt.m_DB;

                DB2.TransaktionBeginnen();

                sqlAbfrage = @"INSERT INTO T_LWL_RANGIER_STECKPLATZ_VERB
( ID_GUID, ID_RANGIER_STECKPLATZ_VON, ID_RANGIER_STECKPLATZ_NACH )
SELECT 
 RawToHex( sys_guid() ), '{0}', '{1}'
FROM
 DUAL

UNION ALL

SELECT 
 RawToHex( sys_guid() ), '{2}', '{3}'
FROM
 DUAL
";

                    // Fills the template with the box ID and the slot in both orders: box to slot,
                    // then slot to box.
                    sqlAbfrage = string.Format(sqlAbfrage, frmSBEingangVerbinden.AusSplitterboxId,
                        faserGuid, faserGuid, frmSBEingangVerbinden.AusSplitterboxId);

                    if (!DB2.SQLAktion(sqlAbfrage))
                    { DB2.TransaktionAbbrechen(); return false; }

                DB2.TransaktionBeenden();
            }


            m_FormHaupt.DataGridFuellen(faserGuid.ToString().Replace("'", "").Replace(",", m_FormHaupt.Trenner), true);

            MessageBox.Show($"Verbindung hergestellt!", "Meldung", MessageBoxButtons.OK, MessageBoxIcon.Information);

            return true;

        }
        #endregion Splitterboxen

        #region Splitter

        /// <summary>
        /// Hole Liste der Splitter Gleicher Spleisskassettenbreite
        /// </summary>
        /// <returns></returns>
        public bool Splitter_einbauen()
        {
            // Builds a small dialog in code to fit a splitter into consecutive cassettes, starting
            // at the cassette of the selected slot. All checks and updates run inside the OK
            // handler, and the dialog's result decides what the method returns.
            if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
            {
                MeldungsFenster.Zeigen("Funktion nur im Schreibmodus ausführbar!");
                return true;
            }

            DataGridViewSelectedRowCollection rows = m_FormHaupt.m_DataGrid.SelectedRows;

            if (rows.Count == 0)
            {
                MeldungsFenster.Zeigen("kein Steckplatz ausgewählt!");
                return false;
            }

            int indGuid = syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, "ID_GUID", false);
            if (indGuid == -1)
            {
                MeldungsFenster.Zeigen("kann Spalte 'ID_GUID' nicht finden!");
                return false;
            }

            int indRFeld = syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, "ID_RANGIER_FELD", false);
            if (indRFeld == -1)
            {
                MeldungsFenster.Zeigen("kann Spalte 'ID_RANGIER_FELD' nicht finden!");
                return false;
            }

           

            // With several rows selected, only the last entry of the selection collection is used;
            // its slot and patch field drive everything below.
            var SteckPlatzId = rows[rows.Count - 1].Cells[indGuid].Value.ToString();
            var ID_RANGIER_EINHEIT = rows[rows.Count - 1].Cells[indRFeld].Value.ToString();


            // Offers splitters of the node that owns the patch field and that are not yet fitted
            // anywhere in this field. Missing height units read as 0.
            var sqlAbfrage = $@"
SELECT
  s.ID_GUID,
  s.NAME,
  NVL(s.HOEHEN_EINHEITEN, 0) AS HOEHEN_EINHEITEN
FROM
  T_LWL_SPLITTER s
  LEFT JOIN T_LWL_RANGIER_FELDER rf ON rf.ID_KNOTEN = s.ID_KNOTEN
WHERE
  rf.ID_GUID = '{ID_RANGIER_EINHEIT}'
  AND s.ID_GUID NOT IN (SELECT DISTINCT ID_SPLITTER FROM T_LWL_RANGIER_STECKPLAETZE WHERE ID_RANGIER_FELD = '{ID_RANGIER_EINHEIT}' AND ID_SPLITTER IS NOT NULL)
ORDER BY
  s.NAME";
            if (!m_FormHaupt.m_DB.SQLAbfrage(sqlAbfrage))
            {
                m_FormHaupt.m_DB.Reader.Close();
                MeldungsFenster.Zeigen("Fehler beim Ermitteln der Splitter!");
                return false;
            }
            // An empty list returns true with a notice. This also guarantees that the combo box
            // below has an item at index 0.
            if (m_FormHaupt.m_DB.Reader.HasRows == false)
            {
                m_FormHaupt.m_DB.Reader.Close();
                MeldungsFenster.Zeigen("Keine freien Splitter zum Einbauen vorhanden.");
                return true;
            }

            var VorhandeneSplitter = new List<Splitter>();

            while (m_FormHaupt.m_DB.Reader.Read())
            {
                var tmpSplitter = new Splitter();

                tmpSplitter.m_IdGuid = m_FormHaupt.m_DB.Reader["ID_GUID"].ToString();
                tmpSplitter.m_Name = m_FormHaupt.m_DB.Reader["NAME"].ToString();
                tmpSplitter.m_HoehenEinheiten = Convert.ToInt32(m_FormHaupt.m_DB.Reader["HOEHEN_EINHEITEN"]);

                VorhandeneSplitter.Add(tmpSplitter);
            }
            m_FormHaupt.m_DB.Reader.Close();


            var frmSplitter = new Form();

            frmSplitter.Name = "FormSplitterEinbauen";
            frmSplitter.ShowIcon = false;
            frmSplitter.MaximizeBox = false;
            frmSplitter.StartPosition = FormStartPosition.CenterScreen;
            frmSplitter.FormBorderStyle = FormBorderStyle.FixedSingle;
            frmSplitter.Text = "Splitter einbauen";
            frmSplitter.Show();
            frmSplitter.MaximumSize = new Size(444, 200);
            frmSplitter.MinimumSize = new Size(444, 200);
            frmSplitter.Size = new Size(444, 200);

            // The braces after each control only group its setup; they add no scope to the
            // variable declared before them.
            GroupBox gbSplitter = new GroupBox();
            {
                gbSplitter.Location = new Point(12, 12);
                gbSplitter.Size = new Size(312, 140);
                frmSplitter.Controls.Add(gbSplitter);
            }

            Panel pnlPanel = new Panel();
            {
                pnlPanel.Location = new Point(328, 0);
                pnlPanel.Size = new Size(98, 153);
                pnlPanel.Dock = DockStyle.Right;
                frmSplitter.Controls.Add(pnlPanel);
            }

            Label lbl = new Label();
            {
                lbl.Text = "Splitter";
                lbl.Location = new Point(12, 24);
                lbl.AutoSize = true;
                gbSplitter.Controls.Add(lbl);
            }

            ComboBox cb = new ComboBox();
            {
                cb.DropDownStyle = ComboBoxStyle.DropDownList;
                cb.Location = new Point(55, 21);
                cb.Size = new Size(245, 21);
                // The items are names only. The OK handler maps the chosen name back to its
                // Splitter through the first entry with an equal name, so two splitters with the
                // same name both resolve to the first one.
                foreach (var tmpSplitter in VorhandeneSplitter)
                {
                    cb.Items.Add(tmpSplitter.m_Name);
                }
                // Index 0 exists because an empty splitter list returned earlier.
                cb.SelectedIndex = 0;
                cb.Text = cb.Items[cb.SelectedIndex].ToString();
                gbSplitter.Controls.Add(cb);
            }

            Button cmdOK = new Button();
            {
                cmdOK.Text = "OK";
                cmdOK.Location = new Point(11, 12);
                cmdOK.Size = new Size(75, 23);
                cmdOK.Click += (b, c) =>
                {
                    var blnVorhanden = false;
                    var tmpSplitter = VorhandeneSplitter[0];

                    foreach (var TmpSplitter in VorhandeneSplitter)
                    {
                        if (TmpSplitter.m_Name == cb.Items[cb.SelectedIndex].ToString())
                        {
                            tmpSplitter = TmpSplitter;
                            blnVorhanden = true;
                            break;
                        }
                    }

                    // A name without a match closes with Abort, which the caller reports as an
                    // error.
                    if (blnVorhanden == false)
                    {
                        frmSplitter.DialogResult = DialogResult.Abort;
                        frmSplitter.Close();
                        return;
                    }


                    // A splitter needs at least one height unit, because that count sets how many
                    // cassettes are checked and filled below.
                    if (tmpSplitter.m_HoehenEinheiten < 1) 
                    { 
                        MeldungsFenster.Zeigen("Der ausgewählte Splitter hat keine Höheneinheiten!"); 
                        frmSplitter.DialogResult = DialogResult.Cancel; 
                        frmSplitter.Close(); 
                        return; 
                    }
                    
                    // The selected slot's cassette number is the first cassette. NULL reads as 0
                    // and is rejected below.
                    var sqlAbfrage = $@"SELECT NVL(NR_KASSETTE, 0) AS NR_KASSETTE FROM T_LWL_RANGIER_STECKPLAETZE WHERE ID_GUID = '{SteckPlatzId}'";

                    if (m_FormHaupt.m_DB.SQLAbfrage(sqlAbfrage) == false)
                    {
                        m_FormHaupt.m_DB.Reader.Close();
                        frmSplitter.DialogResult = DialogResult.Abort;
                        frmSplitter.Close();
                        return;
                    }

                    if (m_FormHaupt.m_DB.Reader.HasRows == false)
                    {
                        m_FormHaupt.m_DB.Reader.Close();
                        frmSplitter.DialogResult = DialogResult.Abort;
                        frmSplitter.Close();
                        return;
                    }

                    var tmpNummer = 0;
                    if (m_FormHaupt.m_DB.Reader.Read()) { tmpNummer = Convert.ToInt32(m_FormHaupt.m_DB.Reader["NR_KASSETTE"]); }
                    m_FormHaupt.m_DB.Reader.Close();

                    if (tmpNummer < 1)
                    {
                        MeldungsFenster.Zeigen("Nummer der Spleisskassette ist nicht gesetzt!"); 
                        frmSplitter.DialogResult = DialogResult.Cancel; 
                        frmSplitter.Close(); 
                        return;
                    }

                    var SqlUpdate = new List<string>();

                    // Checks each cassette from the start cassette on; with start 3 and 2 height
                    // units these are cassettes 3 and 4. A cassette with no slots in this field
                    // stops the operation with Cancel.
                    for (var i = 0; i < tmpSplitter.m_HoehenEinheiten; i++)
                    {

                        sqlAbfrage = $@"
SELECT
  s.NR_KASSETTE,
  NVL(s.NR_KASSETTE_FASER, 0) AS NR_KASSETTE_FASER,
  s.ID_FASER_LINKS,
  s.ID_FASER_RECHTS,
  s.ID_SPLITTER
FROM
  T_LWL_RANGIER_STECKPLAETZE s
WHERE
  s.ID_RANGIER_FELD = '{ID_RANGIER_EINHEIT}'
  AND s.NR_KASSETTE = {(tmpNummer + i).ToString()}
ORDER BY
  s.NR_KASSETTE_FASER";
                        if (!m_FormHaupt.m_DB.SQLAbfrage(sqlAbfrage))
                        {
                            m_FormHaupt.m_DB.Reader.Close();
                            frmSplitter.DialogResult = DialogResult.Abort;
                            frmSplitter.Close();
                            return;
                        }

                        if (m_FormHaupt.m_DB.Reader.HasRows == false)
                        {
                            MeldungsFenster.Zeigen("Nicht genügend freie Kassetten vorhanden!");
                            frmSplitter.DialogResult = DialogResult.Cancel;
                            frmSplitter.Close();
                            return;
                        }

                        // Within a cassette, any slot that already has a splitter or a right fiber
                        // fails. A left fiber fails on every slot except fiber 1 of the cassette,
                        // where it is allowed.
                        while (m_FormHaupt.m_DB.Reader.Read())
                        {
                            if (string.IsNullOrWhiteSpace(m_FormHaupt.m_DB.Reader["ID_SPLITTER"].ToString()) == false) { m_FormHaupt.m_DB.Reader.Close(); MeldungsFenster.Zeigen("In den entsprechenden Kassetten ist schon ein Splitter eingebaut!"); frmSplitter.DialogResult = DialogResult.Cancel; frmSplitter.Close(); return; }
                            if (string.IsNullOrWhiteSpace(m_FormHaupt.m_DB.Reader["ID_FASER_RECHTS"].ToString()) == false) { m_FormHaupt.m_DB.Reader.Close(); MeldungsFenster.Zeigen("An den entsprechenden Kassetten ist schon ein Kabel oder Splitterausgänge angeschlossen!"); frmSplitter.DialogResult = DialogResult.Cancel; frmSplitter.Close(); return; }
                            if (Convert.ToInt32(m_FormHaupt.m_DB.Reader["NR_KASSETTE_FASER"]) != 1)
                            { 
                                if (string.IsNullOrWhiteSpace(m_FormHaupt.m_DB.Reader["ID_FASER_LINKS"].ToString()) == false) 
                                { 
                                    m_FormHaupt.m_DB.Reader.Close(); 
                                    MeldungsFenster.Zeigen("An den entsprechenden Kassetten ist schon ein Kabel oder Splitterausgänge angeschlossen!"); 
                                    frmSplitter.DialogResult = DialogResult.Cancel; 
                                    frmSplitter.Close(); 
                                    return; 
                                }
                            }
                        }
                        
                        m_FormHaupt.m_DB.Reader.Close();

                        // Updates are only collected during the checks, so nothing is written
                        // unless every cassette passes. Each update marks all slots of its
                        // cassette with the splitter and sets FASER_VERBUNDEN to 0.
                        SqlUpdate.Add($@"UPDATE T_LWL_RANGIER_STECKPLAETZE SET ID_SPLITTER = '{tmpSplitter.m_IdGuid}', FASER_VERBUNDEN = '0' WHERE ID_RANGIER_FELD = '{ID_RANGIER_EINHEIT}' AND NR_KASSETTE = {(tmpNummer + i).ToString()}");

                    }

                    // Added last so it runs after the cassette updates: fiber 1 of the start
                    // cassette ends with FASER_VERBUNDEN 1, overriding the 0 written just before
                    // it.
                    SqlUpdate.Add($@"UPDATE T_LWL_RANGIER_STECKPLAETZE SET FASER_VERBUNDEN = '1' WHERE ID_RANGIER_FELD = '{ID_RANGIER_EINHEIT}' AND NR_KASSETTE = {tmpNummer.ToString()} AND NR_KASSETTE_FASER = 1");


                    // The collected updates run in one transaction. The first failure rolls back
                    // and closes the dialog with Abort.
                    m_FormHaupt.m_DB.TransaktionBeginnen();
                    foreach (var tmpSql in SqlUpdate)
                    {
                        if (!m_FormHaupt.m_DB.SQLAktion(tmpSql))
                        {
                            m_FormHaupt.m_DB.TransaktionAbbrechen();
                            frmSplitter.DialogResult = DialogResult.Abort;
                            frmSplitter.Close();
                            return;
                        }
                    }

                    m_FormHaupt.m_DB.TransaktionBeenden();

                    // Setting DialogResult on the modal form ends ShowDialog with that value.
                    frmSplitter.DialogResult = DialogResult.OK;
                    frmSplitter.Close();
                };
                pnlPanel.Controls.Add(cmdOK);
            }

            Button cmdCANCEL = new Button();
            {
                cmdCANCEL.Text = "Abbrechen";
                cmdCANCEL.Location = new Point(11, 51);
                cmdCANCEL.Size = new Size(75, 23);
                cmdCANCEL.Click += (b, c) =>
                {
                    frmSplitter.DialogResult = DialogResult.Cancel;
                    frmSplitter.Close();
                    return;
                };
                pnlPanel.Controls.Add(cmdCANCEL);
            }

            PictureBox pbImage = new PictureBox();
            {
                pbImage.Image = Resources.Cosl_Sys3;
                pbImage.Location = new Point(0, 69);
                pbImage.Size = new Size(98, 84);
                pbImage.SizeMode = PictureBoxSizeMode.CenterImage;
                pbImage.Dock = DockStyle.Bottom;
                pnlPanel.Controls.Add(pbImage);
            }

            // The form was already shown with Show above, and ShowDialog throws for a form that is
            // already visible, so it is hidden first.
            frmSplitter.Visible = false;
            // Mono sperrt beim ShowDialog alle offenen Fenster, auch dieses schon einmal gezeigte: beim Anzeigen freigeben
            frmSplitter.VisibleChanged += (s, e) => { if (frmSplitter.Visible) frmSplitter.Enabled = true; };
            // OK reloads the main table and reports success. Abort means a query or lookup failed
            // and returns false. Cancel, from a failed check, the Abbrechen button or closing the
            // window, returns true without a reload.
            DialogResult result = frmSplitter.ShowDialog();

            if (result == DialogResult.OK)
            {
                frmSplitter = null;
                m_FormHaupt.cmTabelleNeuLaden(null, null);
                MessageBox.Show("Splitter eingebaut!", "Splitter einbauen", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return true;
            }
            else if (result == DialogResult.Abort)
            {
                frmSplitter = null;
                MeldungsFenster.Zeigen("Beim Einbauen des Splitters ist ein Fehler aufgetreten!");
                return false;
            }
            else
            {
                frmSplitter = null;
                return true;
            }
        }


        /// <summary>
        /// Plain record for one row of the splitter query. The constructor starts with empty
        /// strings and zero height units, and the OK handler rejects any value below 1.
        /// </summary>
        public class Splitter
        {
            public string m_IdGuid;
            public string m_Name;
            public int m_HoehenEinheiten;

            public Splitter()
            {
                m_IdGuid = "";
                m_Name = "";
                m_HoehenEinheiten = 0;
            }

        }



        #endregion Splitter

        /// <summary>
        /// legt einen Splitterausgang auf einen (Kabelfaser-)Steckplatz auf.
        /// </summary>
        /// <param name="AnschlussPosEin"></param>
        /// <returns></returns>
        public bool Splitter_Ausgang_Auflegen(Anschluss AnschlussPosEin = Anschluss.links)
        {
            // Attaches outputs of the splitter named in the dialog to the selected slots, writing
            // ID_FASER_LINKS inside one transaction. Outputs are taken in output-number order from
            // the chosen number, and slots in slot-number order.
            string sqlAbfrage;
            bool ergebnis = true;

            if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
            {
                MeldungsFenster.Zeigen("Funktion nur im Schreibmodus ausführbar!");
                return true;
            }
            DataGridViewSelectedRowCollection rows = m_FormHaupt.m_DataGrid.SelectedRows;

            if (rows.Count == 0)
            {
                MeldungsFenster.Zeigen("keine Steckplätze ausgewählt!");
                return false;
            }

            int indGuid = syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, "ID_GUID", false);
            if (indGuid == -1)
            {
                MeldungsFenster.Zeigen("kann Spalte 'ID_GUID' nicht finden!");
                return false;
            }
            int indRFeld = syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, "ID_RANGIER_FELD", false);
            if (indRFeld == -1)
            {
                MeldungsFenster.Zeigen("kann Spalte 'ID_RANGIER_FELD' nicht finden!");
                return false;
            }
            int indSTKTNummer = syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, "Steckplatz: Nummer", false);
            if (indSTKTNummer == -1)
            {
                MeldungsFenster.Zeigen("kann Spalte 'Nummer' nicht finden!");
                return false;
            }


            string faserGuid = "";
            string rFeldGuid = "";
            // Keyed by the grid's slot number, so the iteration below runs in ascending number
            // order. Two rows with the same number keep only the GUID of the later row.
            var STKTNrAndGUID = new SortedDictionary<int, string>();
            var splitterAusgangIds = new List<string>();
            var faserGuidsImSQL = new StringBuilder();
            
            
            foreach (DataGridViewRow row in rows)
            {
                try
                {
                    int STKTNRIn = Convert.ToInt32(row.Cells[indSTKTNummer].Value);

                    faserGuid = row.Cells[indGuid].Value.ToString();
                    STKTNrAndGUID[STKTNRIn] = faserGuid;
                    if (faserGuidsImSQL.Length != 0) { faserGuidsImSQL.Append(", "); }
                    faserGuidsImSQL.Append("'" + faserGuid + "'");

                    rFeldGuid = row.Cells[indRFeld].Value.ToString();
                }
                catch (Exception ex)
                {
                    MeldungsFenster.Zeigen(ex);
                    return false;
                }

            }
            // Example: with slots 8, 3 and 5 selected, the list becomes 3, 5, 8.
            foreach (KeyValuePair<int, string> item in STKTNrAndGUID)
            {
                splitterAusgangIds.Add(item.Value);
            }


            syneVo.FormPrjLWLSplitterAusgangAnschluss frmAuswahl = new syneVo.FormPrjLWLSplitterAusgangAnschluss();

            frmAuswahl.EinFormHaupt = m_FormHaupt;

            frmAuswahl.EinRangiereinheitId = rFeldGuid;

            if (frmAuswahl.ShowDialog() != DialogResult.OK)
            { 
                return false; 
            }

            int betroffeneDS = 0;

            // The output number is parsed to a long before it is placed in the SQL, and a
            // non-numeric entry stops the method before the transaction opens.
            if (!long.TryParse(Convert.ToString(frmAuswahl.AusAusgangNr), out long ausgangNr))
            {
                MeldungsFenster.Zeigen("ungültige Ausgangsnummer!");
                return false;
            }

            using (new WarteMausZeiger(m_FormHaupt))
            {
                var DB = m_FormHaupt.m_DB;
                DB.TransaktionBeginnen();


                //Guids der Rangierfelder desselben Knotens
                var RFeldGuidsStr = new StringBuilder();
                sqlAbfrage = $@"SELECT rf.id_guid
  FROM
   T_LWL_RANGIER_FELDER rf
  WHERE
   rf.id_knoten = 
   ( 
     SELECT
      id_knoten
     FROM
      T_LWL_RANGIER_FELDER   
     WHERE
      id_guid = '{rFeldGuid}'
   )";
                // A failed query rolls back the transaction opened just above before returning.
                if (DB.SQLAbfrage(sqlAbfrage) == false) { DB.TransaktionAbbrechen(); return false; }
                while (DB.Reader.Read())
                {
                    if (RFeldGuidsStr.Length != 0) { RFeldGuidsStr.Append(", "); }
                    RFeldGuidsStr.Append("'" + DB.Reader[0].ToString() + "'");
                }
                DB.Reader.Close();

                
                var AusgangIdsStr = new List<string>();
                var AusgangIdsStr2 = new StringBuilder();

                // Selects outputs of the named splitter with Nummer at least the start number, in
                // ascending order, and only if that splitter is fitted somewhere in this patch
                // field. The name passes through SqlText.
                sqlAbfrage = $@"
SELECT
 sa.nummer, sa.id_guid
FROM
 T_LWL_Splitter sp
 
  JOIN T_LWL_Splitter_Ausgaenge sa
   ON sa.id_splitter = sp.id_guid
   

    
WHERE
 sp.Name = '{SqlText(frmAuswahl.AusSplitterName)}'
 AND sa.Nummer >= {ausgangNr}
 AND EXISTS
 (
   SELECT
    1
   FROM 
    T_LWL_Rangier_Steckplaetze rsp
    WHERE
     rsp.id_splitter = sp.id_guid
     AND rsp.id_rangier_feld = '{rFeldGuid}'
 )
 
ORDER BY
 sa.Nummer
";
                if (!DB.SQLAbfrage(sqlAbfrage))
                { DB.TransaktionAbbrechen(); return false; }
                while (DB.Reader.Read())
                {
                    string tmpTktGuid = DB.Reader["id_guid"].ToString();

                    if (AusgangIdsStr2.Length != 0) 
                    { 
                        AusgangIdsStr2.Append(", "); 
                    }

                    AusgangIdsStr2.Append("'" + tmpTktGuid + "'");
                    AusgangIdsStr.Add(tmpTktGuid);

                }
                DB.Reader.Close();

                // Without the overwrite option, any selected slot that already has a left fiber
                // rejects the whole operation, and the transaction is rolled back.
                if (frmAuswahl.AusAnschlussUeberschreiben == false)
                {
                    var faserGuids = faserGuidsImSQL.ToString();

                    sqlAbfrage = $@"
SELECT
 count(*) as Anzahl
FROM
T_LWL_Rangier_Steckplaetze
WHERE
 id_guid IN ( {faserGuids} )
 AND id_faser_links IS NOT NULL";
                    if (!DB.SQLAbfrage(sqlAbfrage))
                    { DB.TransaktionAbbrechen(); return false; }
                    if (DB.Reader.Read())
                    {
                        int tmpAnzahl = Convert.ToInt32(DB.Reader["Anzahl"]);
                        DB.Reader.Close();

                        if (tmpAnzahl > 0)
                        {
                            DB.TransaktionAbbrechen();
                            MeldungsFenster.Zeigen($"Sie haben {tmpAnzahl} Steckplätze gewählt, die bereits einen linken Anschluss besitzen!");
                            return false;
                        }
                    }
                }

                

                // Rejects the operation if any of the found outputs already sits in the left
                // column of a slot in this node's patch fields.
                if (ergebnis)
                {
                    sqlAbfrage = $@"
SELECT
 count(*) as Anzahl
FROM 
T_LWL_Rangier_Steckplaetze rsp
WHERE
 id_rangier_feld IN ( {RFeldGuidsStr.ToString()} )
 AND id_faser_links IN ( {AusgangIdsStr2.ToString()} )
";
                    if (!DB.SQLAbfrage(sqlAbfrage))
                    { DB.TransaktionAbbrechen(); return false; }
                    if (DB.Reader.Read())
                    {
                        int tmpAnzahl = Convert.ToInt32(DB.Reader["Anzahl"]);
                        DB.Reader.Close();

                        if (tmpAnzahl > 0)
                        {
                            DB.TransaktionAbbrechen();
                            MeldungsFenster.Zeigen($"Sie haben {tmpAnzahl} Splitterausgänge gewählt, die bereits aufgelegt sind!");
                            return false;

                        }
                    }

                }

                // Pairs slots and outputs by position and stops at the shorter list. Slots 3, 5
                // and 8 with outputs 4, 5, 6 and 7 give 3 to 4, 5 to 5 and 8 to 6, and output 7
                // stays free.
                for (int counter = 0; counter < splitterAusgangIds.Count && counter < AusgangIdsStr.Count; counter++)
                {
                    faserGuid = splitterAusgangIds[counter];

                    var tmpOutputSplitteranschlussGuid = AusgangIdsStr[counter];

                    sqlAbfrage = $@"
UPDATE T_LWL_Rangier_Steckplaetze
SET id_faser_links = '{tmpOutputSplitteranschlussGuid}'
WHERE id_guid = '{faserGuid}'
";
                    if (!DB.SQLAktion(sqlAbfrage))
                    { 
                        DB.TransaktionAbbrechen();
                        return false; 
                    }

                    betroffeneDS += 1;
                }


                DB.TransaktionBeenden();
            }

            // The grid is refilled after the commit, so it shows the stored values.
            m_FormHaupt.DataGridFuellen(faserGuidsImSQL.ToString().Replace("'", "").Replace(",", m_FormHaupt.Trenner), true);

            MessageBox.Show($"{betroffeneDS} {(betroffeneDS == 1 ? "Ausgang" : "Ausgänge")} aufgelegt!", "Meldung", MessageBoxButtons.OK, MessageBoxIcon.Information);

            return true;
        }

        public bool Splitter_Ausgang_Loesen(Anschluss AnschlussPosEin = Anschluss.links)
        {
            // Runs the same UPDATE as for cable fibers, always on the _LWL_ table. The column
            // defaults to ID_FASER_LINKS, and only slots that had a value are counted.
            if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
            {
                MeldungsFenster.Zeigen("Funktion nur im Schreibmodus ausführbar!");
                return true;
            }
            string sqlAbfrage;
            DataGridViewSelectedRowCollection rows = m_FormHaupt.m_DataGrid.SelectedRows;

            if (rows.Count == 0)
            {
                MeldungsFenster.Zeigen("keine Steckplätze ausgewählt!");
                return false;
            }

            int indGuid = syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, "ID_GUID", false);
            if (indGuid == -1)
            {
                MeldungsFenster.Zeigen("kann Spalte 'ID_GUID' nicht finden!");
                return false;
            }
            int indRFeld = syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, "ID_RANGIER_FELD", false);
            if (indRFeld == -1)
            {
                MeldungsFenster.Zeigen("kann Spalte 'ID_RANGIER_FELD' nicht finden!");
                return false;
            }

            var faserGuidsImSQL = new StringBuilder();

            foreach (DataGridViewRow row in rows)
            {
                try
                {
                    if (faserGuidsImSQL.Length != 0) { faserGuidsImSQL.Append(", "); }
                    faserGuidsImSQL.Append("'" + row.Cells[indGuid].Value.ToString() + "'");
                }
                catch (Exception ex)
                {
                    MeldungsFenster.Zeigen(ex);
                    return false;
                }

            }

            var DB = m_FormHaupt.m_DB;

            sqlAbfrage = $@"UPDATE 
   T_LWL_RANGIER_STECKPLAETZE rs
 SET
   rs.ID_FASER = NULL
 WHERE
  rs.ID_GUID IN ( {faserGuidsImSQL.ToString()} )
  AND rs.ID_FASER IS NOT NULL";
            // The column placeholder is renamed on the finished text, as in the cable methods.
            if (AnschlussPosEin == Anschluss.links)
            {
                sqlAbfrage = sqlAbfrage.Replace("ID_FASER", "ID_FASER_LINKS");
            }
            else
            {
                sqlAbfrage = sqlAbfrage.Replace("ID_FASER", "ID_FASER_RECHTS");
            }
            if (!DB.SQLAktion(sqlAbfrage))
            { return false; }

            int betroffeneDS = DB.DatensaetzeBetroffen;

            m_FormHaupt.DataGridFuellen(faserGuidsImSQL.ToString().Replace("'", "").Replace(",", m_FormHaupt.Trenner), true);

            MessageBox.Show($"{betroffeneDS} Splitterausgänge von Steckplätzen gelöst!", "Meldung", MessageBoxButtons.OK, MessageBoxIcon.Information);

            return true;
        }

        /// <summary>
        /// Removes the splitter fitted at the one selected slot from this patch field. It does so
        /// only when none of the splitter's outputs is attached to any slot's left or right column.
        /// </summary>
        public bool Splitter_ausbauen()
        {
            if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
            {
                MeldungsFenster.Zeigen("Funktion nur im Schreibmodus ausführbar!");
                return true;
            }

            DataGridViewSelectedRowCollection rows = m_FormHaupt.m_DataGrid.SelectedRows;

            if (rows.Count != 1)
            {
                MeldungsFenster.Zeigen("bitte wählen Sie genau einen Steckplatz!");
                return false;
            }

            int indGuid = syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, "ID_GUID", false);
            if (indGuid == -1)
            {
                MeldungsFenster.Zeigen("kann Spalte 'ID_GUID' nicht finden!");
                return false;
            }

            int indRFeld = syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, "ID_RANGIER_FELD", false);
            if (indRFeld == -1)
            {
                MeldungsFenster.Zeigen("kann Spalte 'ID_RANGIER_FELD' nicht finden!");
                return false;
            }

            var SteckPlatzId = rows[rows.Count - 1].Cells[indGuid].Value.ToString();
            var ID_RANGIER_EINHEIT = rows[rows.Count - 1].Cells[indRFeld].Value.ToString();



            var sqlAbfrage = $@"SELECT ID_SPLITTER FROM T_LWL_RANGIER_STECKPLAETZE WHERE ID_GUID = '{SteckPlatzId}'";
            if (m_FormHaupt.m_DB.SQLAbfrage(sqlAbfrage) == false)
            {
                m_FormHaupt.m_DB.Reader.Close();
                MeldungsFenster.Zeigen("Fehler beim Ermitteln des Splitters!");
                return false;
            }
            if (m_FormHaupt.m_DB.Reader.HasRows == false)
            {
                m_FormHaupt.m_DB.Reader.Close();
                MeldungsFenster.Zeigen("Kein Splitter zum Ausbauen vorhanden.");
                return true;
            }
            var tmpSplitterGuid = "";
            if (m_FormHaupt.m_DB.Reader.Read()) { tmpSplitterGuid = m_FormHaupt.m_DB.Reader["ID_SPLITTER"].ToString(); }
            m_FormHaupt.m_DB.Reader.Close();
            // A slot without a splitter yields a row with DBNull, which ToString turns into an
            // empty string. That case, like a missing row, ends with a notice and true.
            if (string.IsNullOrWhiteSpace(tmpSplitterGuid))
            {
                m_FormHaupt.m_DB.Reader.Close();
                MeldungsFenster.Zeigen("Kein Splitter zum Ausbauen vorhanden.");
                return true;
            }

            // Checks all slots in the database, not only this patch field, for outputs of this
            // splitter on either side.
            sqlAbfrage = $@"
SELECT
  ID_GUID
FROM
  T_LWL_RANGIER_STECKPLAETZE
WHERE
  ID_FASER_LINKS IN (SELECT ID_GUID FROM T_LWL_SPLITTER_AUSGAENGE WHERE ID_SPLITTER = '{tmpSplitterGuid}' AND ID_GUID IS NOT NULL)
  OR ID_FASER_RECHTS IN (SELECT ID_GUID FROM T_LWL_SPLITTER_AUSGAENGE WHERE ID_SPLITTER = '{tmpSplitterGuid}' AND ID_GUID IS NOT NULL)
";
            if (m_FormHaupt.m_DB.SQLAbfrage(sqlAbfrage) == false)
            {
                m_FormHaupt.m_DB.Reader.Close();
                MeldungsFenster.Zeigen("Fehler beim Ermitteln der Splitterausgänge!");
                return false;
            }
            // If outputs are still attached, nothing is changed and the user is told to detach
            // them first; the method returns true.
            if (m_FormHaupt.m_DB.Reader.HasRows == true)
            {
                m_FormHaupt.m_DB.Reader.Close();
                MeldungsFenster.Zeigen("Es sind noch Ausgänge aufgelegt. Sie müssen zuerst alle Splitterausgänge lösen, bevor der Splitter ausgebaut werden kann!");
                return true;
            }
            else
            {
                m_FormHaupt.m_DB.TransaktionBeginnen();
                // Clears the splitter only in this patch field, across all slots that carry it,
                // inside a transaction.
                var strSql = $"UPDATE T_LWL_RANGIER_STECKPLAETZE SET ID_SPLITTER = NULL WHERE ID_SPLITTER = '{tmpSplitterGuid}' AND ID_RANGIER_FELD = '{ID_RANGIER_EINHEIT}'";
                if (m_FormHaupt.m_DB.SQLAktion(strSql) == false)
                {
                    m_FormHaupt.m_DB.TransaktionAbbrechen();
                    MeldungsFenster.Zeigen("Fehler beim Ausbauen des Splitters!");
                    return false;
                }
                m_FormHaupt.m_DB.TransaktionBeenden();
                // Reloads the main table so the grid shows the slots without the splitter.
                m_FormHaupt.cmTabelleNeuLaden(null, null);
                MeldungsFenster.Zeigen("Splitter erfolgreich ausgebaut.");
                return true;
            }
        } 

        /// <summary>
        /// bereitet einen Text für ein SQL-Stringliteral vor (Hochkommas verdoppeln)
        /// </summary>
        private static string SqlText(object wert)
        {
            // Doubles single quotes so the value can sit inside a quoted SQL literal: a'b becomes
            // a''b. A null value becomes an empty string through Convert.ToString.
            return Convert.ToString(wert).Replace("'", "''");
        }
    }
}
