/*
 * Removes a fibre plan's network objects from the database and builds or refreshes customer lists
 * for rows selected in the main form's grid. PlanungAufheben checks that the plan is not fixed and
 * holds no objects in the Bestand status. It then gathers a batch of SQL statements in m_SQLs,
 * from clearing slot references up to deleting the plan's assignments, and hands it to
 * SQLsAusfuehren. AbnehmerErmitteln, KundeErzeugen and KundeLoeschen require write mode, read ids
 * or numbers from the selected rows, and report the outcome in message windows. m_SQLs is shared
 * state that each batch-building method here empties or recreates before adding statements.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using syneVo;
using QuataNia;
using SYVELIO;
using syvaVio;
using Oracle.ManagedDataAccess.Client;
using Ionic.Zip;

namespace PrjLWLMP
{
    public partial class Faserplanung
    {
        /// <summary>
        /// Works on the plan in m_IdPlanung, which must be set before the call. It returns false on
        /// any failed check or failed batch. A failed refresh of the materialised views only raises
        /// the warning flags and still returns true.
        /// </summary>
        private bool PlanungAufheben()
        {
            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, string.Format("  START:	- PLANUNG LOESCHEN (ID: {0}) -", m_IdPlanung));

            //Planungsdaten löschen
            bool fgFixiert = false;
            // HoleFixiert reports through its return value whether the lookup itself worked; the
            // flag is filled by ref. A false return is therefore a lookup error, not a fixed plan.
            if (!HoleFixiert(ref fgFixiert))
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      	  Eigenschaft 'fixiert' konnte nicht ermittelt werden!"));
                return false;
            }

            // A fixed plan is never deleted, and nothing has been queued at this point.
            if (fgFixiert)
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      	  Planung ist fixiert! Sie kann daher nicht geloescht werden!"));
                return false;
            }

            // A null list signals a lookup error. An empty list passes the loop below and allows
            // deletion.
            List<string> lsStatus = HoleStatus();
            if (lsStatus == null)
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      	  Status der Planungsobjekte konnten nicht ermittelt werden!"));
                return false;
            }

            // A single object whose status equals m_StatusBestand is enough to refuse the whole
            // deletion.
            foreach (string s in lsStatus)
            {
                if (s == m_StatusBestand)
                {
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      	  Es sind Objekte mit Status = Bestand vorhanden!"));
                    return false;
                }
            }


            // The list is reused when it exists, so statements from an earlier batch never run
            // again.
            if (m_SQLs == null)
                m_SQLs = new List<string>();
            else
                m_SQLs.Clear();

            // A null id becomes an empty string. Single quotes are doubled so the id stays inside
            // the SQL literal, for example a'b becomes a''b.
            string sIdPlanung = (m_IdPlanung ?? "").Replace("'", "''");

            // Clears the left fibre reference on slots pointing to fibres of plan cables, to
            // directly assigned fibres, to outputs of plan splitters, or to directly assigned
            // outputs. Every object query in this batch carries the same COUNT(*) = 0 guard, which
            // keeps any object that another plan also references. For example, a cable assigned to
            // plans A and B gets a count of 1 when A is deleted, so its fibres stay linked. These
            // updates come before the deletes of fibres and outputs because the slots still refer
            // to them.
            m_SQLs.Add(string.Format(@"
UPDATE
  {0}.T_LWL_RANGIER_STECKPLAETZE
SET
  ID_FASER_LINKS = NULL
WHERE
  ID_GUID IN
  (
  SELECT
    s.ID_GUID
  FROM
    {0}.T_LWL_RANGIER_STECKPLAETZE s
  WHERE
    s.ID_FASER_LINKS IN
    (
      SELECT
        f.ID_GUID
      FROM
        {0}.T_LWL_ZUORDNUNG_FASERPLANUNGEN p
        LEFT JOIN {0}.T_LWL_KABEL k ON k.ID_GUID = p.ID_OBJEKT
        LEFT JOIN {0}.T_LWL_KABEL_FASERN f ON f.ID_KABEL = k.ID_GUID
      WHERE
        f.ID_GUID IS NOT NULL
        AND p.ID_PLANUNG = '{1}'
        AND (SELECT COUNT(*) FROM {0}.T_LWL_ZUORDNUNG_FASERPLANUNGEN pp WHERE pp.ID_PLANUNG <> '{1}' AND pp.ID_OBJEKT = k.ID_GUID) = 0
    )

  UNION

  SELECT
    s.ID_GUID
  FROM
    {0}.T_LWL_RANGIER_STECKPLAETZE s
  WHERE
    s.ID_FASER_LINKS IN
    (
      SELECT
        f.ID_GUID
      FROM
        {0}.T_LWL_ZUORDNUNG_FASERPLANUNGEN p
        LEFT JOIN {0}.T_LWL_KABEL_FASERN f ON f.ID_GUID = p.ID_OBJEKT
      WHERE
        f.ID_GUID IS NOT NULL
        AND p.ID_PLANUNG = '{1}'
        AND (SELECT COUNT(*) FROM {0}.T_LWL_ZUORDNUNG_FASERPLANUNGEN pp WHERE pp.ID_PLANUNG <> '{1}' AND pp.ID_OBJEKT = f.ID_GUID) = 0
    )

  UNION

  SELECT
    s.ID_GUID
  FROM
    {0}.T_LWL_RANGIER_STECKPLAETZE s
  WHERE
    s.ID_FASER_LINKS IN
    (
      SELECT
        a.ID_GUID
      FROM
        {0}.T_LWL_ZUORDNUNG_FASERPLANUNGEN p
        LEFT JOIN {0}.T_LWL_SPLITTER sp ON sp.ID_GUID = p.ID_OBJEKT
        LEFT JOIN {0}.T_LWL_SPLITTER_AUSGAENGE a ON a.ID_SPLITTER = sp.ID_GUID
      WHERE
        a.ID_GUID IS NOT NULL
        AND p.ID_PLANUNG = '{1}'
        AND (SELECT COUNT(*) FROM {0}.T_LWL_ZUORDNUNG_FASERPLANUNGEN pp WHERE pp.ID_PLANUNG <> '{1}' AND pp.ID_OBJEKT = sp.ID_GUID) = 0
    )

  UNION

  SELECT
    s.ID_GUID
  FROM
    {0}.T_LWL_RANGIER_STECKPLAETZE s
  WHERE
    s.ID_FASER_LINKS IN
    (
      SELECT
        a.ID_GUID
      FROM
        {0}.T_LWL_ZUORDNUNG_FASERPLANUNGEN p
        LEFT JOIN {0}.T_LWL_SPLITTER_AUSGAENGE a ON a.ID_GUID = p.ID_OBJEKT
      WHERE
        a.ID_GUID IS NOT NULL
        AND p.ID_PLANUNG = '{1}'
        AND (SELECT COUNT(*) FROM {0}.T_LWL_ZUORDNUNG_FASERPLANUNGEN pp WHERE pp.ID_PLANUNG <> '{1}' AND pp.ID_OBJEKT = a.ID_GUID) = 0
    )
  )", m_BenutzerSachinfo, sIdPlanung));

            // Only the right-hand side is cleared for whole cables and for the outputs of whole
            // splitters here. Fibres and splitter outputs assigned directly to the plan are
            // cleared only on the left-hand side.
            m_SQLs.Add(string.Format(@"
UPDATE
  {0}.T_LWL_RANGIER_STECKPLAETZE
SET
  ID_FASER_RECHTS = NULL
WHERE
  ID_GUID IN
  (
  SELECT
    s.ID_GUID
  FROM
    {0}.T_LWL_RANGIER_STECKPLAETZE s
  WHERE
    s.ID_FASER_RECHTS IN
    (
      SELECT
        f.ID_GUID
      FROM
        {0}.T_LWL_ZUORDNUNG_FASERPLANUNGEN p
        LEFT JOIN {0}.T_LWL_KABEL k ON k.ID_GUID = p.ID_OBJEKT
        LEFT JOIN {0}.T_LWL_KABEL_FASERN f ON f.ID_KABEL = k.ID_GUID
      WHERE
        f.ID_GUID IS NOT NULL
        AND p.ID_PLANUNG = '{1}'
        AND (SELECT COUNT(*) FROM {0}.T_LWL_ZUORDNUNG_FASERPLANUNGEN pp WHERE pp.ID_PLANUNG <> '{1}' AND pp.ID_OBJEKT = k.ID_GUID) = 0
    )

  UNION

  SELECT
    s.ID_GUID
  FROM
    {0}.T_LWL_RANGIER_STECKPLAETZE s
  WHERE
    s.ID_FASER_RECHTS IN
    (
      SELECT
        a.ID_GUID
      FROM
        {0}.T_LWL_ZUORDNUNG_FASERPLANUNGEN p
        LEFT JOIN {0}.T_LWL_SPLITTER sp ON sp.ID_GUID = p.ID_OBJEKT
        LEFT JOIN {0}.T_LWL_SPLITTER_AUSGAENGE a ON a.ID_SPLITTER = sp.ID_GUID
      WHERE
        a.ID_GUID IS NOT NULL
        AND p.ID_PLANUNG = '{1}'
        AND (SELECT COUNT(*) FROM {0}.T_LWL_ZUORDNUNG_FASERPLANUNGEN pp WHERE pp.ID_PLANUNG <> '{1}' AND pp.ID_OBJEKT = sp.ID_GUID) = 0
    )
  )", m_BenutzerSachinfo, sIdPlanung));


            // Detaches slots from splitters of this plan before those splitters are deleted
            // further down. Only splitters that no other plan references are affected.
            m_SQLs.Add(string.Format(@"
UPDATE
  {0}.T_LWL_RANGIER_STECKPLAETZE
SET
  ID_SPLITTER = NULL
WHERE
  ID_GUID IN
  (
  SELECT
    s.ID_GUID
  FROM
    {0}.T_LWL_RANGIER_STECKPLAETZE s
  WHERE
    s.ID_SPLITTER IN
    (
      SELECT
        sp.ID_GUID
      FROM
        {0}.T_LWL_ZUORDNUNG_FASERPLANUNGEN p
        LEFT JOIN {0}.T_LWL_SPLITTER sp ON sp.ID_GUID = p.ID_OBJEKT
      WHERE
        sp.ID_GUID IS NOT NULL
        AND p.ID_PLANUNG = '{1}'
        AND (SELECT COUNT(*) FROM {0}.T_LWL_ZUORDNUNG_FASERPLANUNGEN pp WHERE pp.ID_PLANUNG <> '{1}' AND pp.ID_OBJEKT = sp.ID_GUID) = 0
    )
  )", m_BenutzerSachinfo, sIdPlanung));


            // Links are deleted before their slots, since a link refers to slots on both ends. The
            // "from" side matches patch fields by their own id, while the "to" side matches patch
            // fields by their own id or whose node is the plan object.
            m_SQLs.Add(string.Format(@"
DELETE FROM {0}.T_LWL_RANGIER_STECKPLATZ_VERB
WHERE
  ID_GUID IN
  (
  SELECT
    ID_GUID
  FROM
    {0}.T_LWL_RANGIER_STECKPLATZ_VERB
  WHERE
    ID_RANGIER_STECKPLATZ_VON IN
    (
      SELECT
        s.ID_GUID
      FROM
        {0}.T_LWL_ZUORDNUNG_FASERPLANUNGEN p
        LEFT JOIN {0}.T_LWL_RANGIER_FELDER f ON f.ID_GUID = p.ID_OBJEKT
        LEFT JOIN {0}.T_LWL_RANGIER_STECKPLAETZE s ON s.ID_RANGIER_FELD = f.ID_GUID
      WHERE
        s.ID_GUID IS NOT NULL
        AND p.ID_PLANUNG = '{1}'
        AND (SELECT COUNT(*) FROM {0}.T_LWL_ZUORDNUNG_FASERPLANUNGEN pp WHERE pp.ID_PLANUNG <> '{1}' AND pp.ID_OBJEKT = f.ID_GUID) = 0
    )
    
    OR
    
    ID_RANGIER_STECKPLATZ_NACH IN
    (
      SELECT
        s.ID_GUID
      FROM
        {0}.T_LWL_ZUORDNUNG_FASERPLANUNGEN p
        LEFT JOIN {0}.T_LWL_RANGIER_FELDER f ON (f.ID_GUID = p.ID_OBJEKT OR f.ID_KNOTEN = p.ID_OBJEKT)
        LEFT JOIN {0}.T_LWL_RANGIER_STECKPLAETZE s ON s.ID_RANGIER_FELD = f.ID_GUID
      WHERE
        s.ID_GUID IS NOT NULL
        AND p.ID_PLANUNG = '{1}'
        AND (SELECT COUNT(*) FROM {0}.T_LWL_ZUORDNUNG_FASERPLANUNGEN pp WHERE pp.ID_PLANUNG <> '{1}' AND pp.ID_OBJEKT = f.ID_GUID) = 0
    )
  )", m_BenutzerSachinfo, sIdPlanung));


            // Slots are matched only through patch fields assigned by their own id, not through
            // the node as on the "to" side of the link delete. It must follow that delete, because
            // links still refer to these slots.
            m_SQLs.Add(string.Format(@"
DELETE FROM {0}.T_LWL_RANGIER_STECKPLAETZE
WHERE
  ID_GUID IN
  (
    SELECT
      s.ID_GUID
    FROM
      {0}.T_LWL_ZUORDNUNG_FASERPLANUNGEN p
      LEFT JOIN {0}.T_LWL_RANGIER_FELDER f ON f.ID_GUID = p.ID_OBJEKT
      LEFT JOIN {0}.T_LWL_RANGIER_STECKPLAETZE s ON s.ID_RANGIER_FELD = f.ID_GUID
    WHERE
      s.ID_GUID IS NOT NULL
      AND p.ID_PLANUNG = '{1}'
      AND (SELECT COUNT(*) FROM {0}.T_LWL_ZUORDNUNG_FASERPLANUNGEN pp WHERE pp.ID_PLANUNG <> '{1}' AND pp.ID_OBJEKT = f.ID_GUID) = 0
  )", m_BenutzerSachinfo, sIdPlanung));

            // Outputs of the plan's splitters are deleted before the splitters, since the join
            // goes from splitter to output. Once the splitter row is gone, its outputs could no
            // longer be found.
            m_SQLs.Add(string.Format(@"
DELETE FROM {0}.T_LWL_SPLITTER_AUSGAENGE
WHERE
  ID_GUID IN
  (
    SELECT
      a.ID_GUID
    FROM
      {0}.T_LWL_ZUORDNUNG_FASERPLANUNGEN p
      LEFT JOIN {0}.T_LWL_SPLITTER s ON s.ID_GUID = p.ID_OBJEKT
      LEFT JOIN {0}.T_LWL_SPLITTER_AUSGAENGE a ON a.ID_SPLITTER = s.ID_GUID
    WHERE
      a.ID_GUID IS NOT NULL
      AND p.ID_PLANUNG = '{1}'
      AND (SELECT COUNT(*) FROM {0}.T_LWL_ZUORDNUNG_FASERPLANUNGEN pp WHERE pp.ID_PLANUNG <> '{1}' AND pp.ID_OBJEKT = s.ID_GUID) = 0
  )", m_BenutzerSachinfo, sIdPlanung));


            // Fibres are found through their cable, so they must go before the cable delete that
            // follows.
            m_SQLs.Add(string.Format(@"
DELETE FROM {0}.T_LWL_KABEL_FASERN
WHERE
  ID_GUID IN
  (
    SELECT
      f.ID_GUID
    FROM
      {0}.T_LWL_ZUORDNUNG_FASERPLANUNGEN p
      LEFT JOIN {0}.T_LWL_KABEL k ON k.ID_GUID = p.ID_OBJEKT
      LEFT JOIN {0}.T_LWL_KABEL_FASERN f ON f.ID_KABEL = k.ID_GUID
    WHERE
      f.ID_GUID IS NOT NULL
      AND p.ID_PLANUNG = '{1}'
      AND (SELECT COUNT(*) FROM {0}.T_LWL_ZUORDNUNG_FASERPLANUNGEN pp WHERE pp.ID_PLANUNG <> '{1}' AND pp.ID_OBJEKT = k.ID_GUID) = 0
  )", m_BenutzerSachinfo, sIdPlanung));

            // Cables are deleted only after their fibres and after every slot reference to those
            // fibres has been cleared.
            m_SQLs.Add(string.Format(@"
DELETE FROM {0}.T_LWL_KABEL
WHERE
  ID_GUID IN
  (
    SELECT
      k.ID_GUID
    FROM
      {0}.T_LWL_ZUORDNUNG_FASERPLANUNGEN p
      LEFT JOIN {0}.T_LWL_KABEL k ON k.ID_GUID = p.ID_OBJEKT
    WHERE
      k.ID_GUID IS NOT NULL
      AND p.ID_PLANUNG = '{1}'
      AND (SELECT COUNT(*) FROM {0}.T_LWL_ZUORDNUNG_FASERPLANUNGEN pp WHERE pp.ID_PLANUNG <> '{1}' AND pp.ID_OBJEKT = k.ID_GUID) = 0
  )", m_BenutzerSachinfo, sIdPlanung));


            // Splitters go after their outputs and after the ID_SPLITTER references on slots have
            // been cleared.
            m_SQLs.Add(string.Format(@"
DELETE FROM {0}.T_LWL_SPLITTER
WHERE
  ID_GUID IN
  (
    SELECT
      s.ID_GUID
    FROM
      {0}.T_LWL_ZUORDNUNG_FASERPLANUNGEN p
      LEFT JOIN {0}.T_LWL_SPLITTER s ON s.ID_GUID = p.ID_OBJEKT
    WHERE
      s.ID_GUID IS NOT NULL
      AND p.ID_PLANUNG = '{1}'
      AND (SELECT COUNT(*) FROM {0}.T_LWL_ZUORDNUNG_FASERPLANUNGEN pp WHERE pp.ID_PLANUNG <> '{1}' AND pp.ID_OBJEKT = s.ID_GUID) = 0
  )", m_BenutzerSachinfo, sIdPlanung));


            // Patch fields go after their slots and links; the link delete above also reaches
            // fields through ID_KNOTEN.
            m_SQLs.Add(string.Format(@"
DELETE FROM {0}.T_LWL_RANGIER_FELDER
WHERE
  ID_GUID IN
  (
    SELECT
      f.ID_GUID
    FROM
      {0}.T_LWL_ZUORDNUNG_FASERPLANUNGEN p
      LEFT JOIN {0}.T_LWL_RANGIER_FELDER f ON f.ID_GUID = p.ID_OBJEKT
    WHERE
      f.ID_GUID IS NOT NULL
      AND p.ID_PLANUNG = '{1}'
      AND (SELECT COUNT(*) FROM {0}.T_LWL_ZUORDNUNG_FASERPLANUNGEN pp WHERE pp.ID_PLANUNG <> '{1}' AND pp.ID_OBJEKT = f.ID_GUID) = 0
  )", m_BenutzerSachinfo, sIdPlanung));

            // Nodes are the last objects deleted, after the patch fields, which the link query
            // also matched through their node.
            m_SQLs.Add(string.Format(@"
DELETE FROM {0}.T_LWL_KNOTEN
WHERE
  ID_GUID IN
  (
    SELECT
      k.ID_GUID
    FROM
      {0}.T_LWL_ZUORDNUNG_FASERPLANUNGEN p
      LEFT JOIN {0}.T_LWL_KNOTEN k ON k.ID_GUID = p.ID_OBJEKT
    WHERE
      k.ID_GUID IS NOT NULL
      AND p.ID_PLANUNG = '{1}'
      AND (SELECT COUNT(*) FROM {0}.T_LWL_ZUORDNUNG_FASERPLANUNGEN pp WHERE pp.ID_PLANUNG <> '{1}' AND pp.ID_OBJEKT = k.ID_GUID) = 0
  )", m_BenutzerSachinfo, sIdPlanung));


            // The customer rows of this plan are removed and its last-determination time reset.
            // Both live in the m_BenutzerLWLMPPlanung schema, not the m_BenutzerSachinfo schema
            // used for the network tables.
            m_SQLs.Add(string.Format("DELETE FROM {0}.T_SI_FASERPLANUNGEN_ABNEHMER WHERE ID_PLANUNG = '{1}'", m_BenutzerLWLMPPlanung, sIdPlanung));
            m_SQLs.Add(string.Format("UPDATE {0}.T_SI_FASERPLANUNGEN SET LETZTE_ABNEHMER_ERMITTLUNG = NULL WHERE ID_GUID = '{1}'", m_BenutzerLWLMPPlanung, sIdPlanung));
            // The assignments are deleted last because every earlier statement selects its objects
            // through them. Run earlier, the other statements would match nothing.
            m_SQLs.Add(string.Format("DELETE FROM {0}.T_LWL_ZUORDNUNG_FASERPLANUNGEN WHERE ID_PLANUNG = '{1}'", m_BenutzerSachinfo, sIdPlanung));

            // The whole batch is passed at once. On failure only the log flag is set and the views
            // are not refreshed.
            if (!SQLsAusfuehren(m_SQLs))
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      	  Fehler beim Ausfuehren der SQLs!"));
                m_fgZeigeLog = true;
                return false;
            }

            //Materialisierte Sichten aktualisieren
            QuataNia.MaterialisierteSichtenAktualisieren oSichten = new QuataNia.MaterialisierteSichtenAktualisieren(m_FormHaupt.m_MDBParaPfad, m_PlanungenSichtenThema);
            // The refresh is built from the parameter path of the main form and
            // m_PlanungenSichtenThema. A failure counts as a warning, because the data changes
            // have already run.
            if (!oSichten.Ausfuehren())
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("        	  Materialisierte Sichten konnten nicht aktualisiert werden!"));
                m_fgWarnungAufgetreten = true;
                m_fgZeigeLog = true;
            }

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, string.Format("  ENDE: 	- PLANUNG LOESCHEN (ID: {0}) -", m_IdPlanung));

            return true;
        }


        /// <summary>
        /// For each selected plan row, it queues three statements: delete the plan's customer rows,
        /// insert a freshly derived list, and stamp the determination time. The statements for all
        /// rows are then run as one batch.
        /// </summary>
        public bool AbnehmerErmitteln()
        {
            if (m_FormHaupt.m_ModusAktuell != Modus.Schreiben)
            {
                SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                return false;
            }

            #region Datensatz prüfen

            DataGridViewSelectedRowCollection rows = m_FormHaupt.m_DataGrid.SelectedRows;
            if (rows.Count < 1)
            {
                SYVELIO.MeldungsFenster.Zeigen("Bitte wählen Sie mindestens einen Datensatz!");
                return false;
            }

            #endregion

            //Spaltenindex holen
            string Spalte = "ID_GUID";
            // SpaltenIndex signals a missing column with -1. Nothing has been queued at this
            // point.
            int iIDGUID = SpaltenIndex(m_FormHaupt.m_DataGrid, Spalte, true);
            if (iIDGUID == -1)
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("kann Spalte '{0}' nicht finden!", Spalte));
                return false;
            }


            // m_SQLs starts empty, so only the statements of this batch run. m_IdPlanung ends up
            // holding the id of the last row.
            m_SQLs = new List<string>();
            for (int i = 0; i < rows.Count; i++)
            {
                // The cell value is read with ToString. m_IdPlanung is overwritten on each pass of
                // the loop.
                m_IdPlanung = rows[i].Cells[iIDGUID].Value.ToString();
                string sIdPlanung = m_IdPlanung.Replace("'", "''");

                // The table names in this delete, the insert target and the update below have no
                // schema prefix, so Oracle resolves them in the session's default schema. The
                // SELECT part reads from m_BenutzerLWLMPPlanung.
                m_SQLs.Add(string.Format("DELETE FROM T_SI_FASERPLANUNGEN_ABNEHMER WHERE ID_PLANUNG = '{0}'", sIdPlanung));
                // The CTE gathers customers from three sources. The first is POP areas of the
                // plan, matched through descriptor values and area intersection results. The
                // second is distribution areas, matched the same way. The third is customers
                // assigned directly. Only customers with a number and PLANEN = '1' count, and
                // UNION drops duplicate rows across the sources. The ORDER BY sorts by
                // municipality, street, the first run of digits in the house number, then the full
                // house number. So "10", "10a" and "2" come out as 2, 10, 10a, and a house number
                // with no digits gets a NULL key, which Oracle places last.
                m_SQLs.Add(string.Format(@"INSERT INTO T_SI_FASERPLANUNGEN_ABNEHMER (ID_PLANUNG,ID_ABNEHMER)
WITH V_ABNEHMER AS
(
SELECT DISTINCT
  zp.ID_PLANUNG,
  TO_CHAR(ab.NUMMER) AS ID_ABNEHMER,
  ab.GEMEINDE,
  ab.STRASSE,
  ab.HAUSNR
FROM
  {0}.T_SI_FASERPLANUNGEN_ZO_POP zp
  LEFT JOIN {0}.T_SI_POPBEREICHE pb ON pb.ID_GUID = zp.ID_POPBEREICH
  JOIN {0}.T_SI_POP pop ON pop.id_guid = pb.id_pop
  JOIN {0}.T_Deskriptor d ON d.Name = 'LWLMP_POPBEREICH_NR' AND d.Wert = to_char( pop.Nummer )
  JOIN {0}.T_FLAECHENVERSCHNEIDEN_ERG fv ON fv.parameter = 'LWLMP_POPBEREICHE' AND fv.quell_enum = d.enum
  LEFT JOIN {0}.T_Deskriptor dNr ON dNr.Name = 'LWLMP_ABNEHMER_NR' AND dNr.ENUM = fv.ziel_enum
  LEFT JOIN {0}.T_SI_ABNEHMER ab ON TO_CHAR(ab.NUMMER) =  dNr.Wert
WHERE
  TO_CHAR(ab.NUMMER) IS NOT NULL
  AND ab.PLANEN = '1'

UNION

SELECT DISTINCT
  zv.ID_PLANUNG,
  TO_CHAR(ab.NUMMER) AS ID_ABNEHMER,
  ab.GEMEINDE,
  ab.STRASSE,
  ab.HAUSNR
FROM
  {0}.T_SI_FASERPLANUNGEN_ZO_VERTEIL zv
  LEFT JOIN {0}.T_SI_VERTEILBEREICHE vb ON vb.ID_GUID = zv.ID_VERTEILBEREICH
  JOIN {0}.T_Deskriptor d ON d.Name = 'LWLMP_VERTEILBEREICH_NR' AND d.Wert = to_char( vb.Nummer )
  JOIN {0}.T_FLAECHENVERSCHNEIDEN_ERG fv ON fv.parameter = 'LWLMP_VERTEILBEREICHE' AND fv.quell_enum = d.enum
  LEFT JOIN {0}.T_Deskriptor dNr ON dNr.Name = 'LWLMP_ABNEHMER_NR' AND dNr.ENUM = fv.ziel_enum
  LEFT JOIN {0}.T_SI_ABNEHMER ab ON TO_CHAR(ab.NUMMER) =  dNr.Wert
WHERE
  TO_CHAR(ab.NUMMER) IS NOT NULL
  AND ab.PLANEN = '1'

UNION

SELECT DISTINCT
  za.ID_PLANUNG,
  TO_CHAR(za.ID_ABNEHMER) AS ID_ABNEHMER,
  ab.GEMEINDE,
  ab.STRASSE,
  ab.HAUSNR
FROM
  {0}.T_SI_FASERPLANUNGEN_ZO_ABN za
  LEFT JOIN {0}.T_SI_ABNEHMER ab ON TO_CHAR(ab.NUMMER) = TO_CHAR(za.ID_ABNEHMER)
WHERE
  TO_CHAR(ab.NUMMER) IS NOT NULL
  AND ab.PLANEN = '1'
)



SELECT
  v.ID_PLANUNG,
  v.ID_ABNEHMER
FROM
  V_ABNEHMER v
WHERE
  v.ID_PLANUNG = '{1}'
  AND v.ID_ABNEHMER IS NOT NULL
ORDER BY
  v.GEMEINDE,
  v.STRASSE,
  TO_NUMBER(REGEXP_SUBSTR( v.HAUSNR, '\d+' )),
  v.HAUSNR
", m_BenutzerLWLMPPlanung, sIdPlanung));
                // The SYSDATE stamp is written in the same batch as the insert, so it is only set
                // if the whole batch succeeds.
                m_SQLs.Add(string.Format("UPDATE T_SI_FASERPLANUNGEN SET LETZTE_ABNEHMER_ERMITTLUNG = SYSDATE WHERE ID_GUID = '{0}'", sIdPlanung));
            }

            // One failure aborts the run for all selected rows together, with a single message.
            if (!SQLsAusfuehren(m_SQLs))
            {
                SYVELIO.MeldungsFenster.Zeigen("Fehler beim Ermitteln der Abnehmer!");
                return false;
            }
            
            // The table is reloaded with null sender and arguments, both before and after the
            // confirmation message.
            m_FormHaupt.cmTabelleNeuLaden(null, null);

            SYVELIO.MeldungsFenster.Zeigen("Abnehmer ermittelt.");
            m_FormHaupt.cmTabelleNeuLaden(null, null);

            return true;
        }

        /// <summary>
        /// Customer numbers come from the NUMMER column of the selected rows. The status chosen
        /// here is stored in m_Status before the private overload runs.
        /// </summary>
        public bool KundeErzeugen(Status status)
        {
            if (m_FormHaupt.m_ModusAktuell != Modus.Schreiben)
            {
                SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                return false;
            }

            #region Datensatz prüfen

            DataGridViewSelectedRowCollection rows = m_FormHaupt.m_DataGrid.SelectedRows;
            if (rows.Count < 1)
            {
                SYVELIO.MeldungsFenster.Zeigen("Bitte wählen Sie mindestens einen Datensatz!");
                return false;
            }

            #endregion

            //Spaltenindex holen
            string Nummer = "NUMMER";
            int iKundenNummer = SpaltenIndex(m_FormHaupt.m_DataGrid, Nummer, true);
            if (iKundenNummer == -1)
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("kann Spalte '{0}' nicht finden!", Nummer));
                return false;
            }

            // Any value other than Status.Bestand maps to the planning status.
            if (status == Status.Bestand)
                m_Status = m_StatusBestand;
            else
                m_Status = m_StatusPlanung;

            // m_AbnehmerNummern is replaced on each call, so it holds only the numbers of the
            // current selection.
            m_AbnehmerNummern = new List<string>();
            for (int i = 0; i < rows.Count; i++)
            {
                m_AbnehmerNummern.Add(rows[i].Cells[iKundenNummer].Value.ToString());
            }

            if (!KundeErzeugen(m_AbnehmerNummern))
            {
                SYVELIO.MeldungsFenster.Zeigen("Fehler beim Erzeugen der Abnehmer!");
                return false;
            }
            SYVELIO.MeldungsFenster.Zeigen("Abnehmer erzeugt.");

            return true;
        }

        /// <summary>
        /// Follows the same checks as KundeErzeugen. It collects the NUMMER values of the selected
        /// rows and passes them to the overload that takes the list.
        /// </summary>
        public bool KundeLoeschen()
        {
            if (m_FormHaupt.m_ModusAktuell != Modus.Schreiben)
            {
                SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                return false;
            }

            #region Datensatz prüfen

            DataGridViewSelectedRowCollection rows = m_FormHaupt.m_DataGrid.SelectedRows;
            if (rows.Count < 1)
            {
                SYVELIO.MeldungsFenster.Zeigen("Bitte wählen Sie mindestens einen Datensatz!");
                return false;
            }

            #endregion

            //Spaltenindex holen
            string Nummer = "NUMMER";
            int iKundenNummer = SpaltenIndex(m_FormHaupt.m_DataGrid, Nummer, true);
            if (iKundenNummer == -1)
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("kann Spalte '{0}' nicht finden!", Nummer));
                return false;
            }

            // Numbers are taken as cell text in row selection order, without removing duplicates.
            m_AbnehmerNummern = new List<string>();
            for (int i = 0; i < rows.Count; i++)
            {
                m_AbnehmerNummern.Add(rows[i].Cells[iKundenNummer].Value.ToString());
            }

            if (!KundeLoeschen(m_AbnehmerNummern))
            {
                SYVELIO.MeldungsFenster.Zeigen("Fehler beim Löschen der Abnehmer!");
                return false;
            }
            SYVELIO.MeldungsFenster.Zeigen("Abnehmer gelöscht.");

            return true;
        }


        /// <summary>
        /// Needs a project id. m_ProjektId is emptied first so a failed HoleProjekt cannot leave an
        /// old value behind. Every number is looked up and validated before any statement is built,
        /// so a single bad customer stops the run without writing anything.
        /// </summary>
        private bool KundeErzeugen(List<string> Nummern)
        {
            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, string.Format("  START:	- ABNEHMER ERZEUGEN -"));


            m_ProjektId = "";
            if (!HoleProjekt())
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      	  Fehler beim Ermitteln der Projekt Id!"));
                m_fgZeigeLog = true;
                return false;
            }

            foreach (string s in Nummern)
            {
                // A null result and a missing master plan number are treated the same, with the
                // same log text and abort.
                Knoten k = HoleAbnehmer(s, true);
                if (k == null)
                {
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      	  Fehler beim Ermitteln der Abnehmer Daten!"));
                    m_fgZeigeLog = true;
                    return false;
                }
                if (string.IsNullOrWhiteSpace(k.m_MasterplanNummer))
                {
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      	  Fehler beim Ermitteln der Abnehmer Daten!"));
                    m_fgZeigeLog = true;
                    return false;
                }
            }

            // The batch is built from the m_Abnehmer dictionary, not from Nummern. It covers
            // whatever entries that dictionary holds after the lookups above.
            m_SQLs = new List<string>();
            foreach (KeyValuePair<string, Knoten> k in m_Abnehmer)
            {
                // Nodes flagged as already present get no node statement, but patch field
                // statements are added for every entry.
                if (!k.Value.m_fgVorhanden)
                    m_SQLs.Add(ErzeugeSQLKnoten(k.Value, true));

                m_SQLs.AddRange(ErzeugeSQLRangierfelder(k.Value));
            }


            // A failure ends the run before the end entry is logged and sets the flag that shows
            // the log.
            if (!SQLsAusfuehren(m_SQLs))
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      	  Fehler beim Ausfuehren der SQLs!"));
                m_fgZeigeLog = true;
                return false;
            }


            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, string.Format("  ENDE: 	- ABNEHMER ERZEUGEN -"));

            return true;
        }
    }
}
