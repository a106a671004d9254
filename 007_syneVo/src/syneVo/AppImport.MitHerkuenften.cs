/*
 * Imports the records of one configured table, grouped by data origin, and writes them to the
 * database inside one transaction per origin. MitHerkuenftenImportieren walks every entry of
 * m_Herkuenfte and hands each origin the objects whose origin name matches it.
 * MitTabellenHerkunftImportieren builds a single origin from the table's own m_Herkunft and hands
 * it every object. For each origin, both methods run the same steps in order: connect, read
 * configuration and objects, build insert SQL per object, execute everything in a transaction,
 * then collect PDF ids. The methods communicate almost entirely through shared instance fields
 * such as m_Werte, m_DokuDatensaetze, m_InsertSQLs and m_PDFs, so the order of calls matters.
 */
using SYVELIO;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using syneVo;
using Ionic.Zip;

namespace syneVo
{
    public partial class AppImport : IDisposable
    {

        /// <summary>
        /// Returns false only when the setup of an origin fails (reading the origin, its
        /// connections, the document configuration, the objects or the data source). That also
        /// stops all later origins, while earlier origins stay committed. Failures per object and
        /// failures in SQL building or execution only set m_fgFehlerAufgetreten and move on, and
        /// the method still returns true. Callers must therefore check the error flag as well as
        /// the return value.
        /// </summary>
        private Boolean MitHerkuenftenImportieren(Tabelle t, string Quellverzeichnis)
        {
            if (m_Log != null)
             m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "        \t  Import MIT Herkuenften.");

            // m_PDFs is reset once, before the origin loop, so it collects one PDFDatensaetze for
            // each origin that commits and feeds the single PDF run after the loop.
            if (m_PDFs != null)
                m_PDFs.Clear();
            else
                m_PDFs = new List<PDFDatensaetze>();

            foreach(KeyValuePair<String, ObjektHerkunft> HerkunftPair in m_Herkuenfte)
            {
                // The combined document record list is reset for each origin, so documents
                // gathered for one origin are not written again when the next origin's document
                // SQL is built.
                if (m_DokuDatensaetzeGesamt != null)
                    m_DokuDatensaetzeGesamt.Clear();
                else
                    m_DokuDatensaetzeGesamt = new List<DokuDatensatz>();

                ObjektHerkunft aktuelleHerkunft = HerkunftPair.Value;

                // Matching uses ordinal string equality on the origin name, so the comparison is
                // case-sensitive and exact. Objects with no matching origin get no list here and
                // are reported as errors after the loop.
                foreach (UDVObjekt PreUdvO in m_ObjektlisteGesamt)
                {
                    if(PreUdvO.m_ObjektHerkunft == aktuelleHerkunft.m_Name)
                    {
                        aktuelleHerkunft.m_Objektliste.Add(PreUdvO);
                    }
                }


                // The setup steps run in this order, and each depends on the one before. A failure
                // at any of them returns false at once and leaves the remaining origins
                // unprocessed.
                if (!HoleHerkunft(aktuelleHerkunft))
                {
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  Datenherkunft einlesen fehlgeschlagen!");
                    m_AktuellerTabellenImport.SetzeStatus(SYVELIO.Log.Wichtigkeit.Fehler, "Datenherkunft einlesen fehlgeschlagen!");
                    m_fgFehlerAufgetreten = true;
                    return false;
                }
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, String.Format("        \t  Herkunft: {0}", aktuelleHerkunft.m_Name));

                if (!ParaHerkunftDBVerbindungHerstellen(aktuelleHerkunft))
                {
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  Verbindung zur Herkunft-Parameterdatenbank fehlgeschlagen!");
                    m_AktuellerTabellenImport.SetzeStatus(SYVELIO.Log.Wichtigkeit.Fehler, "Verbindung zur Herkunft-Parameterdatenbank fehlgeschlagen!");
                    m_fgFehlerAufgetreten = true;
                    return false;
                }

                if (!DokuDBHerkunftVerbindungHerstellen(aktuelleHerkunft))
                {
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  Datenherkunft Dokumenten DB verbinden fehlgeschlagen!");
                    m_AktuellerTabellenImport.SetzeStatus(SYVELIO.Log.Wichtigkeit.Fehler, "Datenherkunft Dokumenten DB verbinden fehlgeschlagen!");
                    m_fgFehlerAufgetreten = true;
                    return false;
                }

                // The document import configuration depends only on the table, but it is read
                // again for every origin.
                if (!HoleDokuImportkonfiguration(t))
                {
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  Dokumentenimportkonfiguration einlesen fehlgeschlagen!");
                    m_AktuellerTabellenImport.SetzeStatus(SYVELIO.Log.Wichtigkeit.Fehler, "Dokumentenimportkonfiguration einlesen fehlgeschlagen!");
                    m_fgFehlerAufgetreten = true;
                    return false;
                }

                // ObjekteEinlesen receives the current origin, unlike the table-origin variant,
                // which passes null. The object loop below iterates m_ImportObjekte, so that list
                // has to reflect this origin by then.
                if (!ObjekteEinlesen(t, aktuelleHerkunft))
                {
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  Objekte einlesen fehlgeschlagen!");
                    m_AktuellerTabellenImport.SetzeStatus(SYVELIO.Log.Wichtigkeit.Fehler, "Objekte einlesen fehlgeschlagen!");
                    m_fgFehlerAufgetreten = true;
                    return false;
                }
                if (m_fgDebug && m_Log != null)
                    this.ObjekteAusgeben();

                // The variable starts as the table's data source and is passed by ref, so
                // DatenQuelleVerbinden can replace it. The error text logs whatever value it holds
                // after the call.
                string parameterDatenbankZugriff = t.m_Datenquelle;
                if (!DatenQuelleVerbinden(t.m_Datenquelle, aktuelleHerkunft, ref parameterDatenbankZugriff))
                {
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Verbindung mit Datenbank fehlgeschlagen! Datenquelle: {0}", parameterDatenbankZugriff));
                    m_AktuellerTabellenImport.SetzeStatus(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Verbindung mit Datenbank fehlgeschlagen! Datenquelle: {0}", parameterDatenbankZugriff));
                    m_fgFehlerAufgetreten = true;
                    return false;
                }
                // Existing ids are loaded only when an id field is configured. Without one,
                // nothing is loaded here for the duplicate check.
                if (!String.IsNullOrWhiteSpace(t.m_IdFeld))
                    this.HoleVorhandeneIds(t);

                // The three SQL lists are emptied per origin so statements from a previous origin,
                // committed or rolled back, are not executed again.
                if (m_InsertSQLs != null)
                    m_InsertSQLs.Clear();
                else
                    m_InsertSQLs = new List<string>();

                if (m_DokuSQLs != null)
                    m_DokuSQLs.Clear();
                else
                    m_DokuSQLs = new List<string>();

                if (m_DokuLoeschenSQLs != null)
                    m_DokuLoeschenSQLs.Clear();
                else
                    m_DokuLoeschenSQLs = new List<string>();



                // One PDF collection is created per origin, tagged with the table id and the
                // origin. It is filled with id values during the object loop and added to m_PDFs
                // only after the origin's transaction commits.
                PDFDatensaetze PDFe = new PDFDatensaetze();
                PDFe.m_TabellenId = t.m_TabellenId;
                PDFe.m_Herkunft = aktuelleHerkunft;

                // A failure for one object flags the error, marks the table import status and
                // continues with the next object. Because it continues, that object gets no
                // insert, no document records and no PDF id.
                foreach (UDVObjekt o in m_ImportObjekte)
                {
                    // The progress label falls back to the object id when the name is null, empty
                    // or whitespace.
                    LabelTextSetzen(!String.IsNullOrWhiteSpace(o.m_ObjektName) ? o.m_ObjektName : o.m_ObjektId);

                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, String.Format("  ------\t-------------"));
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, String.Format("  OBJ:  \t  {0}", o.m_ObjektId));
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, String.Format("        \t  ({0}) {1}", o.m_ObjektTyp, o.m_ObjektName));
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, String.Format("        \t  {0}", o.m_ObjektHerkunft));
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, String.Format("  ------\t-------------"));

                    // The flag is cleared before each object. Only WerteEinlesen and the optional
                    // debug output run before it is tested, so a true value must come from that
                    // reading step for this object.
                    m_fgDatensatzVorhanden = false;

                    if (!WerteEinlesen(t, o, Quellverzeichnis))
                    {
                        if (m_Log != null)
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Werte einlesen fehlgeschlagen! Tabelle {0}. Objekt: {1}", t.m_TabellenId, o.m_ObjektId));
                        m_fgFehlerAufgetreten = true;

                        m_AktuellerTabellenImport.m_fgFehlerBeiWerteEinlesen = true;
                        m_AktuellerTabellenImport.SetzeStatus(SYVELIO.Log.Wichtigkeit.Fehler);

                        continue;
                    }

                    if (m_fgDebug && m_Log != null)
                        this.WerteAusgeben();

                    // An already existing record is counted and raises a warning status but
                    // produces no insert. Its document records and PDF id are still collected
                    // below, because those steps sit outside this branch.
                    if (m_fgDatensatzVorhanden == true)
                    {
                        m_AnzahlVorhandeneDaten++;
                        m_AktuellerTabellenImport.m_fgVorhandeneDatensaetze = true;
                        m_AktuellerTabellenImport.SetzeStatus(SYVELIO.Log.Wichtigkeit.Warnung);
                    }
                    else
                    {
                        // The insert statement is built from m_Werte, which holds the values just
                        // read for this object. It is appended to m_InsertSQLs through the ref
                        // parameter, and nothing is executed yet.
                        if (!InsertSQLErzeugen(t, m_Werte, ref m_InsertSQLs))
                        {
                            if (m_Log != null)
                                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Insert SQLs erzeugen fehlgeschlagen! Tabelle {0}. Objekt: {1}", t.m_TabellenId, o.m_ObjektId));
                            m_fgFehlerAufgetreten = true;

                            m_AktuellerTabellenImport.m_fgFehlerBeiSQLsErzeugen = true;
                            m_AktuellerTabellenImport.SetzeStatus(SYVELIO.Log.Wichtigkeit.Fehler);

                            continue;
                        }
                        else
                            m_AnzahlNeueDaten++;
                    }

                    // The object's document records are copied into the per-origin list so that
                    // all documents are turned into SQL in one pass after the inserts run.
                    foreach (DokuDatensatz DDS in m_DokuDatensaetze)
                    {
                        m_DokuDatensaetzeGesamt.Add(DDS);
                    }

                    // Only the first value whose field name equals t.m_IdFeld is added, because of
                    // the break. If no field matches, this object contributes no id to the PDF
                    // list.
                    if(t.m_PDFErzeugen)
                    {
                        foreach(FeldWert fW in m_Werte)
                        {
                            if(fW.m_FeldName == t.m_IdFeld)
                            {
                                if (m_Log != null)
                                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "        \t  PDF erzeugen fuer: " + fW.m_FeldWert);
                                PDFe.m_Ids.Add(fW.m_FeldWert);
                                break;
                            }
                        }
                    }
                }

                // A failure here skips the whole execution phase for this origin and continues
                // with the next one. No transaction has been opened yet, so nothing of this origin
                // reaches the database.
                if (!SQLnachImportErzeugen(t.m_SQLnachImport))
                {
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  SQL nach Import konnte nicht erzeugt werden!");

                    m_fgFehlerAufgetreten = true;

                    m_AktuellerTabellenImport.m_fgFehlerBeiSQLsErzeugen = true;
                    m_AktuellerTabellenImport.SetzeStatus(SYVELIO.Log.Wichtigkeit.Fehler);

                    continue;
                }

                if (m_fgDebug && m_Log != null)
                    this.SQLsAusgeben();


                // The transaction covers the inserts, the optional identifier and value
                // replacements, document SQL building and document writing. Every failure below
                // rolls back m_DB's transaction and continues with the next origin.
                m_DB.TransaktionBeginnen();

                // The text argument is passed along with the statements, next to whatever
                // SQLsAusfuehren logs.
                if (!SQLsAusfuehren(m_InsertSQLs, "beim Import"))
                {
                    m_DB.TransaktionAbbrechen();

                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  Insert SQLs konnten nicht ausgefuehrt werden!");
                    m_fgFehlerAufgetreten = true;
                    m_AktuellerTabellenImport.m_fgFehlerBeiSQLsAusfuehren = true;
                    m_AktuellerTabellenImport.SetzeStatus(SYVELIO.Log.Wichtigkeit.Fehler);
                    continue;
                }

                // The identifier replacement runs only when a statement is configured. It runs
                // after the inserts and inside the same transaction, so a failure here also
                // discards the inserts.
                if (!String.IsNullOrWhiteSpace(t.m_BezeichnerSQL))
                {
                    if (!this.BezeichnerPerSQLErsetzen(t))
                    {
                        m_DB.TransaktionAbbrechen();

                        if (m_Log != null)
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Bezeichner per SQL ersetzen fehlgeschlagen! Tabelle {0}.", t.m_TabellenId));
                        m_fgFehlerAufgetreten = true;

                        m_AktuellerTabellenImport.m_fgFehlerBeiSQLsErzeugen = true;
                        m_AktuellerTabellenImport.SetzeStatus(SYVELIO.Log.Wichtigkeit.Fehler);

                        continue;
                    }
                }

                // The value replacement is optional in the same way and likewise runs after the
                // identifier replacement within the open transaction.
                if (!String.IsNullOrWhiteSpace(t.m_WerteSQL))
                {
                    if (!this.WertePerSQLErsetzen(t))
                    {
                        m_DB.TransaktionAbbrechen();

                        if (m_Log != null)
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Werte per SQL ersetzen fehlgeschlagen! Tabelle {0}.", t.m_TabellenId));
                        m_fgFehlerAufgetreten = true;

                        m_AktuellerTabellenImport.m_fgFehlerBeiSQLsErzeugen = true;
                        m_AktuellerTabellenImport.SetzeStatus(SYVELIO.Log.Wichtigkeit.Fehler);

                        continue;
                    }
                }

                // Builds insert and delete statements for the collected document records, using
                // the origin's document folder. The lists, the file list and m_AnzahlDokumente are
                // passed by ref, so the call can fill or replace them.
                if (!DokuimportSQLsErzeugen(m_DokuVwgHerkunftOrdner, ref m_DokuDatensaetzeGesamt, ref m_DokuSQLs, ref m_DokuLoeschenSQLs, ref m_DokuDateien, ref m_AnzahlDokumente))
                {
                    m_DB.TransaktionAbbrechen();

                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Dokumentenimport SQLs erzeugen fehlgeschlagen! Tabelle {0}.", t.m_TabellenId));
                    m_fgFehlerAufgetreten = true;

                    m_AktuellerTabellenImport.m_fgFehlerBeiSQLsErzeugen = true;
                    m_AktuellerTabellenImport.SetzeStatus(SYVELIO.Log.Wichtigkeit.Fehler);

                    continue;
                }

                // Executes the document statements and handles the document files.
                // m_fgDokuDateienUeberschreiben decides how existing files are treated, and the
                // entry count comes back through m_AnzahlDokumentEintraege.
                if (!DokuDBDatenSchreiben(ref m_DokuSQLs, ref m_DokuLoeschenSQLs, ref m_AnzahlDokumentEintraege, ref m_DokuDateien, m_fgDokuDateienUeberschreiben))
                {
                    m_DB.TransaktionAbbrechen();

                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Doku Daten konnten nicht geschrieben werden!"));
                    m_fgFehlerAufgetreten = true;
                    m_AktuellerTabellenImport.m_fgFehlerBeiSQLsAusfuehren = true;
                    m_AktuellerTabellenImport.SetzeStatus(SYVELIO.Log.Wichtigkeit.Fehler);

                    continue;
                }

                // The commit happens only after every step has succeeded. The PDF entry is added
                // afterwards, so origins that were rolled back never receive PDFs.
                m_DB.TransaktionBeenden();

                if (t.m_PDFErzeugen)
                    m_PDFs.Add(PDFe);
            }


            //Überprüfung, ob die Objekte zugeordnet wurden:
            //Fehler, wenn nicht
            this.AlleObjekteEinlesen(t);
            // The dataset total comes from m_AlleImportObjekte, which AlleObjekteEinlesen fills
            // just before. An object whose origin is null or whitespace is logged with id, name
            // and type and flags an error. It is not imported, because no origin list received it.
            m_AktuellerTabellenImport.m_AnzahlDatensaetze = m_AlleImportObjekte.Count;
            foreach (UDVObjekt o in m_AlleImportObjekte)
            {
                if(String.IsNullOrWhiteSpace(o.m_ObjektHerkunft))
                {
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Das Objekt konnte keiner Herkunft zugeordnet werden!"));

                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Die Daten können daher nicht importiert werden!"));

                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Objekt Id:   {0}", o.m_ObjektId));

                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Objekt Name: {0}", o.m_ObjektName));

                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Objekt Typ:  {0}", o.m_ObjektTyp));
                    m_fgFehlerAufgetreten = true;
                }
            }

            // PDFs are generated once, after all origins, from every collected entry. The run is
            // skipped when no origin committed. Failures here are logged and flagged, but they do
            // not change the return value.
            if (t.m_PDFErzeugen)
            {
                if (m_PDFs.Count > 0)
                {
                    PDFErzeugung PDFeErs = new PDFErzeugung(m_MDBParaPfad, m_PDFs, ref m_Log);

                    // Both flags are passed by ref, so the PDF run can raise warnings or errors
                    // itself in addition to its return value.
                    if (!PDFeErs.Ausfuehren(ref m_fgWarnungenAufgetreten, ref m_fgFehlerAufgetreten))
                    {
                        if (m_Log != null)
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  Fehler beim Erzeugen der PDFs!");
                        m_AktuellerTabellenImport.SetzeStatus(SYVELIO.Log.Wichtigkeit.Fehler, "Fehler beim Erzeugen der PDFs!");
                        m_fgFehlerAufgetreten = true;
                    }
                }
            }

            // Returns true even if objects, origins or the PDF run failed. Those failures are
            // reported only through m_fgFehlerAufgetreten and the table import status.
            return true;
        }

        /// <summary>
        /// Handles a table with one fixed origin. Every object in m_ObjektlisteGesamt is assigned
        /// to it, whatever its own origin field says. Unlike the per-origin variant, a failure
        /// after the object loop (SQL building, execution or document writing) returns false
        /// instead of continuing. It also records the message in the table import status.
        /// </summary>
        private Boolean MitTabellenHerkunftImportieren(Tabelle t, string Quellverzeichnis)
        {
            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "        \t  Import MIT Tabellenherkunft.");



            if (m_PDFs != null)
                m_PDFs.Clear();
            else
                m_PDFs = new List<PDFDatensaetze>();

            if (m_DokuDatensaetzeGesamt != null)
                m_DokuDatensaetzeGesamt.Clear();
            else
                m_DokuDatensaetzeGesamt = new List<DokuDatensatz>();

            // A fresh origin object is built from the table's origin setting on every call, so the
            // object list below starts from whatever the constructor provides.
            ObjektHerkunft aktuelleHerkunft = new ObjektHerkunft(t.m_Herkunft);

            foreach (UDVObjekt PreUdvO in m_ObjektlisteGesamt)
            {
                // Every object is added unfiltered. That is also why this variant needs no later
                // check for objects without an origin.
                aktuelleHerkunft.m_Objektliste.Add(PreUdvO);
            }



            if (!HoleHerkunft(aktuelleHerkunft))
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  Datenherkunft einlesen fehlgeschlagen!");
                m_AktuellerTabellenImport.SetzeStatus(SYVELIO.Log.Wichtigkeit.Fehler, "Datenherkunft einlesen fehlgeschlagen!");
                m_fgFehlerAufgetreten = true;
                return false;
            }
            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, String.Format("        \t  Herkunft: {0}", aktuelleHerkunft.m_Name));

            if (!ParaHerkunftDBVerbindungHerstellen(aktuelleHerkunft))
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  Verbindung zur Herkunft-Parameterdatenbank fehlgeschlagen!");
                m_AktuellerTabellenImport.SetzeStatus(SYVELIO.Log.Wichtigkeit.Fehler, "Verbindung zur Herkunft-Parameterdatenbank fehlgeschlagen!");
                m_fgFehlerAufgetreten = true;
                return false;
            }

            if (!DokuDBHerkunftVerbindungHerstellen(aktuelleHerkunft))
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  Datenherkunft Dokumenten DB verbinden fehlgeschlagen!");
                m_AktuellerTabellenImport.SetzeStatus(SYVELIO.Log.Wichtigkeit.Fehler, "Datenherkunft Dokumenten DB verbinden fehlgeschlagen!");
                m_fgFehlerAufgetreten = true;
                return false;
            }

            if (!HoleDokuImportkonfiguration(t))
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  Dokumentenimportkonfiguration einlesen fehlgeschlagen!");
                m_AktuellerTabellenImport.SetzeStatus(SYVELIO.Log.Wichtigkeit.Fehler, "Dokumentenimportkonfiguration einlesen fehlgeschlagen!");
                m_fgFehlerAufgetreten = true;
                return false;
            }

            // Passes null as the origin, so object reading is not limited to one origin here.
            if (!ObjekteEinlesen(t, null))
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  Objekte einlesen fehlgeschlagen!");
                m_AktuellerTabellenImport.SetzeStatus(SYVELIO.Log.Wichtigkeit.Fehler, "Objekte einlesen fehlgeschlagen!");
                m_fgFehlerAufgetreten = true;
                return false;
            }
            if (m_fgDebug && m_Log != null)
                this.ObjekteAusgeben();

            // As in the per-origin variant, the data source text may be replaced by
            // DatenQuelleVerbinden, and the message shows the value after the call.
            string parameterDatenbankZugriff = t.m_Datenquelle;
            if (!DatenQuelleVerbinden(t.m_Datenquelle, aktuelleHerkunft, ref parameterDatenbankZugriff))
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Verbindung mit Datenbank fehlgeschlagen! Datenquelle: {0}", parameterDatenbankZugriff));
                m_AktuellerTabellenImport.SetzeStatus(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Verbindung mit Datenbank fehlgeschlagen! Datenquelle: {0}", parameterDatenbankZugriff));
                m_fgFehlerAufgetreten = true;
                return false;
            }
            if (!String.IsNullOrWhiteSpace(t.m_IdFeld))
                this.HoleVorhandeneIds(t);

            if (m_InsertSQLs != null)
                m_InsertSQLs.Clear();
            else
                m_InsertSQLs = new List<string>();

            if (m_DokuSQLs != null)
                m_DokuSQLs.Clear();
            else
                m_DokuSQLs = new List<string>();

            if (m_DokuLoeschenSQLs != null)
                m_DokuLoeschenSQLs.Clear();
            else
                m_DokuLoeschenSQLs = new List<string>();



            PDFDatensaetze PDFe = new PDFDatensaetze();
            PDFe.m_TabellenId = t.m_TabellenId;
            PDFe.m_Herkunft = aktuelleHerkunft;

            foreach (UDVObjekt o in m_ImportObjekte)
            {
                LabelTextSetzen(!String.IsNullOrWhiteSpace(o.m_ObjektName) ? o.m_ObjektName : o.m_ObjektId);

                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, String.Format("  ------\t-------------"));
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, String.Format("  OBJ:  \t  {0}", o.m_ObjektId));
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, String.Format("        \t  ({0}) {1}", o.m_ObjektTyp, o.m_ObjektName));
                // The logged origin is the object's own field, which can differ from the table
                // origin every object was assigned to.
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, String.Format("        \t  {0}", o.m_ObjektHerkunft));
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, String.Format("  ------\t-------------"));

                // The flag is reset per object and read after WerteEinlesen decides whether the
                // record already exists.
                m_fgDatensatzVorhanden = false;

                if (!WerteEinlesen(t, o, Quellverzeichnis))
                {
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Werte einlesen fehlgeschlagen! Tabelle {0}. Objekt: {1}", t.m_TabellenId, o.m_ObjektId));
                    m_fgFehlerAufgetreten = true;

                    m_AktuellerTabellenImport.m_fgFehlerBeiWerteEinlesen = true;
                    m_AktuellerTabellenImport.SetzeStatus(SYVELIO.Log.Wichtigkeit.Fehler);

                    continue;
                }

                if (m_fgDebug && m_Log != null)
                    this.WerteAusgeben();

                // Existing records are only counted and raise a warning. Their documents and PDF
                // ids are still gathered below.
                if (m_fgDatensatzVorhanden == true)
                {
                    m_AnzahlVorhandeneDaten++;
                    m_AktuellerTabellenImport.m_fgVorhandeneDatensaetze = true;
                    m_AktuellerTabellenImport.SetzeStatus(SYVELIO.Log.Wichtigkeit.Warnung);
                }
                else
                {
                    if (!InsertSQLErzeugen(t, m_Werte, ref m_InsertSQLs))
                    {
                        if (m_Log != null)
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Insert SQLs erzeugen fehlgeschlagen! Tabelle {0}. Objekt: {1}", t.m_TabellenId, o.m_ObjektId));
                        m_fgFehlerAufgetreten = true;

                        m_AktuellerTabellenImport.m_fgFehlerBeiSQLsErzeugen = true;
                        m_AktuellerTabellenImport.SetzeStatus(SYVELIO.Log.Wichtigkeit.Fehler);

                        continue;
                    }
                    else
                        m_AnzahlNeueDaten++;
                }

                // Document records from every object accumulate in one list and are turned into
                // SQL once, after the inserts have run.
                foreach (DokuDatensatz DDS in m_DokuDatensaetze)
                {
                    m_DokuDatensaetzeGesamt.Add(DDS);
                }

                // Takes the first value of the configured id field, with the same break rule as
                // above. If nothing matches, the object adds no id.
                if (t.m_PDFErzeugen)
                {
                    foreach (FeldWert fW in m_Werte)
                    {
                        if (fW.m_FeldName == t.m_IdFeld)
                        {
                            if (m_Log != null)
                                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "        \t  PDF erzeugen fuer: " + fW.m_FeldWert);
                            PDFe.m_Ids.Add(fW.m_FeldWert);
                            break;
                        }
                    }
                }
            }


            // Returns false without touching the database, because the transaction is opened only
            // after this point.
            if (!SQLnachImportErzeugen(t.m_SQLnachImport))
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  SQL nach Import konnte nicht erzeugt werden!"));
                m_AktuellerTabellenImport.SetzeStatus(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  SQL nach Import konnte nicht erzeugt werden!"));
                m_fgFehlerAufgetreten = true;

                return false;
            }

            if (m_fgDebug && m_Log != null)
                this.SQLsAusgeben();


            // Everything from the inserts to the document writes runs in one transaction. Any
            // failure rolls it back and returns false, so the table's rows are committed together
            // or not at all.
            m_DB.TransaktionBeginnen();

            if (!SQLsAusfuehren(m_InsertSQLs, "beim Import"))
            {
                m_DB.TransaktionAbbrechen();

                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Insert SQLs konnten nicht ausgefuehrt werden!"));
                m_AktuellerTabellenImport.SetzeStatus(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Insert SQLs konnten nicht ausgefuehrt werden!"));
                m_fgFehlerAufgetreten = true;

                return false;
            }

            if (!String.IsNullOrWhiteSpace(t.m_BezeichnerSQL))
            {
                // Runs only when an identifier statement is configured. A failure also discards
                // the inserts, because the rollback undoes the whole transaction.
                if (!this.BezeichnerPerSQLErsetzen(t))
                {
                    m_DB.TransaktionAbbrechen();

                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Bezeichner per SQL ersetzen fehlgeschlagen! Tabelle {0}.", t.m_TabellenId));
                    m_AktuellerTabellenImport.SetzeStatus(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Bezeichner per SQL ersetzen fehlgeschlagen! Tabelle {0}.", t.m_TabellenId));
                    m_fgFehlerAufgetreten = true;

                    return false;
                }
            }

            if (!String.IsNullOrWhiteSpace(t.m_WerteSQL))
            {
                if (!this.WertePerSQLErsetzen(t))
                {
                    m_DB.TransaktionAbbrechen();

                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Werte per SQL ersetzen fehlgeschlagen! Tabelle {0}.", t.m_TabellenId));
                    m_AktuellerTabellenImport.SetzeStatus(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Werte per SQL ersetzen fehlgeschlagen! Tabelle {0}.", t.m_TabellenId));
                    m_fgFehlerAufgetreten = true;

                    return false;
                }
            }


            // The document lists and counters are passed by ref so the call can fill them for the
            // writing step that follows.
            if (!DokuimportSQLsErzeugen(m_DokuVwgHerkunftOrdner, ref m_DokuDatensaetzeGesamt, ref m_DokuSQLs, ref m_DokuLoeschenSQLs, ref m_DokuDateien, ref m_AnzahlDokumente))
            {
                m_DB.TransaktionAbbrechen();

                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Dokumentenimport SQLs erzeugen fehlgeschlagen! Tabelle {0}.", t.m_TabellenId));
                m_AktuellerTabellenImport.SetzeStatus(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Dokumentenimport SQLs erzeugen fehlgeschlagen! Tabelle {0}.", t.m_TabellenId));
                m_fgFehlerAufgetreten = true;

                return false;
            }



            // A write failure rolls back the database transaction. The message is logged and
            // stored in the table import status.
            if (!DokuDBDatenSchreiben(ref m_DokuSQLs, ref m_DokuLoeschenSQLs, ref m_AnzahlDokumentEintraege, ref m_DokuDateien, m_fgDokuDateienUeberschreiben))
            {
                m_DB.TransaktionAbbrechen();

                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Doku Daten konnten nicht geschrieben werden!"));
                m_AktuellerTabellenImport.SetzeStatus(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Doku Daten konnten nicht geschrieben werden!"));
                m_fgFehlerAufgetreten = true;

                return false;
            }

            // Commits the transaction only after the inserts, the optional replacements and the
            // document writes have all succeeded.
            m_DB.TransaktionBeenden();

            // m_PDFs was cleared at the start, so it holds at most this one entry. The PDF
            // collection is added even when it holds no ids.
            if (t.m_PDFErzeugen)
                m_PDFs.Add(PDFe);


            if (t.m_PDFErzeugen)
            {
                // When PDF generation is enabled and this point is reached, the list holds the
                // single entry just added, so the count check always passes here.
                if (m_PDFs.Count > 0)
                {
                    PDFErzeugung PDFeErs = new PDFErzeugung(m_MDBParaPfad, m_PDFs, ref m_Log);

                    if (!PDFeErs.Ausfuehren(ref m_fgWarnungenAufgetreten, ref m_fgFehlerAufgetreten))
                    {
                        if (m_Log != null)
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  Fehler beim Erzeugen der PDFs!");
                        m_AktuellerTabellenImport.SetzeStatus(SYVELIO.Log.Wichtigkeit.Fehler, "Fehler beim Erzeugen der PDFs!");
                        m_fgFehlerAufgetreten = true;
                    }
                }
            }

            // Returns true even if single objects or the PDF run failed. Those failures appear
            // only in m_fgFehlerAufgetreten and the status.
            return true;
        }
    }

}
