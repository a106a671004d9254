/*
 * Releases (Freigabe) building applications selected in the main form's grid. FreigabeAusfuehren
 * reads the selected row's ID_GUID and loads that record through HoleDaten into m_Bauantraege. It
 * then asks the user to confirm each doubtful case before SchreibeFreigabe stamps date and user
 * name in T_BAUANTRAEGE. Pruefung and Reduktion only compare loaded string fields and decide which
 * confirmation dialogs appear. When fgPDFErstellen is set, each successful release is followed by
 * a PDF run for that record, and the main table is reloaded at the end. All database access goes
 * through the main form's connection m_DB.
 */
using System;
using System.Windows.Forms;
using System.Xml.XPath;
using System.Collections.Generic;
using SYVELIO;
using System.Runtime.InteropServices;
using DevExpress.XtraPrinting;

namespace MelreLix
{
    /// <summary>
    /// Funktionen für den Datenaustausch von Bauanträgen die das Hauptmodul nicht hergibt
    /// </summary>
	public class BauantragFunktionen
	{
        #region Klassendeklarationen

        /// <summary>
        /// Daten eines Bauantrags
        /// </summary>
        public class Bauantrag
        {
            /// <summary>
            /// One string per selected column of T_BAUANTRAEGE; HoleDaten fills each field with the
            /// column value's ToString(), so a database NULL arrives as an empty string and dates
            /// arrive in the reader's text form.
            /// </summary>
            public string ID_GUID = "";
            public string NUMMER = "";
            public string VORGANGSNUMMER = "";
            public string EINGANGSDATUM = "";
            public string GEMEINDE = "";
            public string STRASSE = "";
            public string HAUSNUMMER = "";
            public string FLURSTUECK = "";
            public string BAUVORHABEN = "";
            /// <summary>
            /// Compared by Pruefung against the exact text "keine Einwendungen"; any other spelling
            /// or casing skips that consistency rule.
            /// </summary>
            public string REDUKTION = "";
            public string ANSCHLUSS_GEMEINDE = "";
            public string ANSCHLUSS_STRASSE = "";
            /// <summary>
            /// TRINKWASSER and STROM are the only supply fields the checks read, and each counts as
            /// refused only when it equals "Nein" exactly.
            /// </summary>
            public string TRINKWASSER = "";
            public string STROM = "";
            public string ERDGAS = "";
            public string NAHWAERME = "";
            public string PRUEFUNG_LWLMP = "";
            public string KOMMUNALES_GLASFASER = "";
            public string VERSORGUNGSLEITUNG = "";
            public string ABRISS = "";
            public string HA_NICHT_AUSGEWIESEN = "";
            public string BEMERKUNGEN = "";
            /// <summary>
            /// Either PDF field being non-blank counts as a PDF already made, which suppresses the
            /// missing-PDF question in FreigabeAusfuehren.
            /// </summary>
            public string PDF_ERSTELLT_AM = "";
            public string PDF_ERSTELLT_DURCH = "";
            /// <summary>
            /// Either release field being non-blank marks the record as already released and
            /// triggers the question whether to renew the release.
            /// </summary>
            public string FREIGABE_AM = "";
            public string FREIGABE_DURCH = "";
        }

        #endregion

        /// <summary>
        /// Supplies the grid, the current mode, the connection m_DB and the parameter path used for
        /// PDF creation; set once in the constructor.
        /// </summary>
        private syneVo.FormHaupt m_FormHaupt;				//Referenz auf die Hauptform
        /// <summary>
        /// Recreated at the start of each FreigabeAusfuehren call and appended to by HoleDaten, so
        /// HoleDaten must not run before it exists.
        /// </summary>
        private List<Bauantrag> m_Bauantraege;				//Bauantrag
        /// <summary>
        /// When true, a PDF is generated right after each written release and the missing-PDF
        /// question is never asked; when false, records without PDF data trigger that question
        /// instead.
        /// </summary>
        private bool fgPDFErstellen = true;			        //Flag ob PDF automatisch erstellt werden soll

        /// <summary>
        /// Konstruktor für Klasse BauantragFunktionen
        /// </summary>
        /// <param name="FormHauptEin">Referenz auf die Hauptform</param>
        public BauantragFunktionen(syneVo.FormHaupt FormHauptEin)
        {
            m_FormHaupt = FormHauptEin;
        }

        /// <summary>
        /// Freigabe ausführen
        /// </summary>
        /// <returns>true wenn erfolgreich ansonsten false</returns>
        public bool FreigabeAusfuehren()
        {
            // Outside write mode a notice is shown and true is returned without loading or
            // changing any record.
            if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
            {
                MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                return true;
            }

            // Only a selection of exactly one row passes the check below, so the loops that follow
            // handle a single record even though they are written for a collection.
            DataGridViewSelectedRowCollection selectedRows = m_FormHaupt.m_DataGrid.SelectedRows;

            //Guid ermitteln
            if (selectedRows.Count != 1)
            {
                MeldungsFenster.Zeigen(String.Format("Bitte wählen Sie genau einen Datensatz!"));
                return false;
            }

            // Resolves the grid column holding ID_GUID; -1 means the column is absent, and nothing
            // is loaded.
            int nIndex = syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, "ID_GUID", true);	//Datenkapsel übergeben, welche Spalte, eindeutige Id ermitteln
            if (nIndex == -1)
            {
                MeldungsFenster.Zeigen(String.Format("kann Spalte 'ID_GUID' nicht finden!"));
                return false;
            }

            m_Bauantraege = new List<Bauantrag>();
            foreach (DataGridViewRow selectRow in selectedRows)
            {
                // The cell value is passed as text; if HoleDaten finds no row for it, the whole
                // run stops here before any release is written.
                string bauantragId = selectRow.Cells[nIndex].Value.ToString();
                //Bauanträge ermitteln
                if (!HoleDaten(bauantragId))
                {
                    MeldungsFenster.Zeigen(String.Format("Fehler beim Ermitteln der Daten der Bauanträge!"));
                    return false;
                }
            }

            // Set by a successful write only; it picks the closing message, not the return value.
            bool fgFreigegeben = false;

            foreach(Bauantrag bauantrag in m_Bauantraege)
            {
                // The already-released and missing-PDF questions are both asked independently;
                // from the consistency check on, a cleared flag skips every later question. Every
                // dialog defaults to No, so pressing Enter skips the record.
                bool fgWeiterbearbeiten = true;

                if (!String.IsNullOrWhiteSpace(bauantrag.FREIGABE_AM) || !String.IsNullOrWhiteSpace(bauantrag.FREIGABE_DURCH))
                {
                    if (MessageBox.Show(String.Format("Bauantrag {0} wurde schon freigegeben, soll die Freigabe aktualisiert werden?", bauantrag.NUMMER), "Freigabe", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
						fgWeiterbearbeiten = false;
                }

    
                // Reachable only when fgPDFErstellen is false.
                if (!fgPDFErstellen && String.IsNullOrWhiteSpace(bauantrag.PDF_ERSTELLT_AM) && String.IsNullOrWhiteSpace(bauantrag.PDF_ERSTELLT_DURCH))
                {
                    if (MessageBox.Show(String.Format("Für Bauantrag {0} wurde noch kein PDF erstellt, soll er trotzdem freigegeben werden?", bauantrag.NUMMER), "Freigabe", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
                        fgWeiterbearbeiten = false;
                }

                if (fgWeiterbearbeiten)
                {
                    // Example: REDUKTION "keine Einwendungen" with STROM "Nein" fails Pruefung and
                    // asks here; if the user answers Yes, Reduktion then fails as well and a
                    // second question follows.
                    if (!Pruefung(bauantrag))
                    {
                        if (MessageBox.Show(String.Format("Bauantrag {0} enthält inkonsistente Daten, soll er trotzdem freigegeben werden?", bauantrag.NUMMER), "Freigabe", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
							fgWeiterbearbeiten = false;
                    }

                    if (fgWeiterbearbeiten)
                    { 
						// Reduktion fails whenever TRINKWASSER or STROM is "Nein", whatever
						// REDUKTION holds, so every such record reaches this question.
						if (!Reduktion(bauantrag))
                        { 
							if (MessageBox.Show(String.Format("Bauantrag {0} wird die Zustimmung verweigert, soll er trotzdem freigegeben werden?", bauantrag.NUMMER), "Freigabe", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
								fgWeiterbearbeiten = false;
                        }

						if (fgWeiterbearbeiten)
						{ 

							// A failed write shows a message and the loop continues with the next
							// record; the PDF step runs only after a successful write.
							if (!SchreibeFreigabe(bauantrag.ID_GUID))
							{
								MeldungsFenster.Zeigen(String.Format("Fehler beim Schreiben der Freigabe für Bauantrag {0}!", bauantrag.NUMMER));
							}
							else
							{
								fgFreigegeben = true;

								if (fgPDFErstellen)
								{
									bool fgLoopStop = false;
									bool fgCancel = false;
									// The PDF job covers one table id and only the GUID of this
									// record.
									syneVo.PDFDatensaetze pdfDaten = new syneVo.PDFDatensaetze();
									pdfDaten.m_Herkunft = null;
									pdfDaten.m_TabellenId = "Bauanträge";
									pdfDaten.m_Ids.Add(bauantrag.ID_GUID);

									List<syneVo.PDFDatensaetze> listePDF = new List<syneVo.PDFDatensaetze>();
									listePDF.Add(pdfDaten);

									syneVo.PDFErzeugung pdfErstellung = new syneVo.PDFErzeugung(m_FormHaupt.m_MDBParaPfad, listePDF);
									// Both ref flags start false and are not read afterwards; a
									// failed PDF run only shows a message, and the release already
									// written stays in place.
									if (!pdfErstellung.Ausfuehren(ref fgLoopStop, ref fgCancel))
									{
										MeldungsFenster.Zeigen(String.Format("Fehler beim erstellen des PDF für Bauantrag {0}!", bauantrag.NUMMER));
									}
								}
							}

						} 

					}
                }
            }

            if (fgFreigegeben)
            {
                MeldungsFenster.Zeigen("Freigaben durchgeführt.");

            }
            else
            {
                MeldungsFenster.Zeigen("Es wurden keine Freigaben durchgeführt!");
            }

            // Reloads the main table after all records, whether or not anything was written.
            m_FormHaupt.cmTabelleNeuLaden(null, null);

            // Returns true even when no release was written; false only comes from selection,
            // column or load errors before the loop.
            return true;
        }

        /// <summary>
        /// Daten des Bauantrags holen
        /// </summary>
        /// <param name="Id">Id des Bauantrags</param>
        /// <returns>true wenn erfolgreich ansonsten false</returns>
        private bool HoleDaten(string Id)
        {
            string strMySql;

            // The query is built as text; the Id goes in as a quoted literal with single quotes
            // doubled, and a null Id becomes an empty literal.
            strMySql =  "\r\nSELECT\r\n";
            strMySql += "  NUMMER,\r\n";
            strMySql += "  VORGANGSNUMMER,\r\n";
            strMySql += "  EINGANGSDATUM,\r\n";
            strMySql += "  GEMEINDE,\r\n";
            strMySql += "  STRASSE,\r\n";
            strMySql += "  HAUSNUMMER,\r\n";
            strMySql += "  FLURSTUECK,\r\n";
            strMySql += "  BAUVORHABEN,\r\n";
            strMySql += "  REDUKTION,\r\n";
            strMySql += "  ANSCHLUSS_GEMEINDE,\r\n";
            strMySql += "  ANSCHLUSS_STRASSE,\r\n";
            strMySql += "  TRINKWASSER,\r\n";
            strMySql += "  ERDGAS,\r\n";
            strMySql += "  STROM,\r\n";
            strMySql += "  NAHWAERME,\r\n";
            strMySql += "  PRUEFUNG_LWLMP,\r\n";
            strMySql += "  KOMMUNALES_GLASFASER,\r\n";
            strMySql += "  VERSORGUNGSLEITUNG,\r\n";
            strMySql += "  ABRISS,\r\n";
            strMySql += "  HA_NICHT_AUSGEWIESEN,\r\n";
            strMySql += "  BEMERKUNGEN,\r\n";
            strMySql += "  PDF_ERSTELLT_AM,\r\n";
            strMySql += "  PDF_ERSTELLT_DURCH,\r\n";
            strMySql += "  FREIGABE_AM,\r\n";
            strMySql += "  FREIGABE_DURCH\r\n";
            strMySql += "FROM\r\n  T_BAUANTRAEGE\r\n";
            strMySql += "WHERE\r\n  ID_GUID = '" + (Id ?? "").Replace("'", "''") + "'";

            // On query failure the reader is closed if present and false is returned.
            if (!m_FormHaupt.m_DB.SQLAbfrage(strMySql))						//Datensätze holen
            {
                if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
                return false;
            }
            else
            {
                // A missing row also yields false, which FreigabeAusfuehren reports as a load
                // error.
                if (!m_FormHaupt.m_DB.Reader.HasRows)
                {
                    if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
                    return false;

                }
                else
                {
                    // Only the first row is read; the record keeps the Id exactly as passed rather
                    // than the stored value.
                    if (m_FormHaupt.m_DB.Reader.Read())
                    {
                        Bauantrag bauantrag = new Bauantrag();
                        bauantrag.ID_GUID = Id;
                        bauantrag.NUMMER = m_FormHaupt.m_DB.Reader["NUMMER"].ToString();
                        bauantrag.VORGANGSNUMMER = m_FormHaupt.m_DB.Reader["VORGANGSNUMMER"].ToString();
                        bauantrag.EINGANGSDATUM = m_FormHaupt.m_DB.Reader["EINGANGSDATUM"].ToString();
                        bauantrag.GEMEINDE = m_FormHaupt.m_DB.Reader["GEMEINDE"].ToString();
                        bauantrag.STRASSE = m_FormHaupt.m_DB.Reader["STRASSE"].ToString();
                        bauantrag.HAUSNUMMER = m_FormHaupt.m_DB.Reader["HAUSNUMMER"].ToString();
                        bauantrag.FLURSTUECK = m_FormHaupt.m_DB.Reader["FLURSTUECK"].ToString();
                        bauantrag.BAUVORHABEN = m_FormHaupt.m_DB.Reader["BAUVORHABEN"].ToString();
                        bauantrag.REDUKTION = m_FormHaupt.m_DB.Reader["REDUKTION"].ToString();
                        bauantrag.ANSCHLUSS_GEMEINDE = m_FormHaupt.m_DB.Reader["ANSCHLUSS_GEMEINDE"].ToString();
                        bauantrag.ANSCHLUSS_STRASSE = m_FormHaupt.m_DB.Reader["ANSCHLUSS_STRASSE"].ToString();
                        bauantrag.TRINKWASSER = m_FormHaupt.m_DB.Reader["TRINKWASSER"].ToString();
                        bauantrag.ERDGAS = m_FormHaupt.m_DB.Reader["ERDGAS"].ToString();
                        bauantrag.STROM = m_FormHaupt.m_DB.Reader["STROM"].ToString();
                        bauantrag.NAHWAERME = m_FormHaupt.m_DB.Reader["NAHWAERME"].ToString();
                        bauantrag.PRUEFUNG_LWLMP = m_FormHaupt.m_DB.Reader["PRUEFUNG_LWLMP"].ToString();
                        bauantrag.KOMMUNALES_GLASFASER = m_FormHaupt.m_DB.Reader["KOMMUNALES_GLASFASER"].ToString();
                        bauantrag.VERSORGUNGSLEITUNG = m_FormHaupt.m_DB.Reader["VERSORGUNGSLEITUNG"].ToString();
                        bauantrag.ABRISS = m_FormHaupt.m_DB.Reader["ABRISS"].ToString();
                        bauantrag.HA_NICHT_AUSGEWIESEN = m_FormHaupt.m_DB.Reader["HA_NICHT_AUSGEWIESEN"].ToString();
                        bauantrag.BEMERKUNGEN = m_FormHaupt.m_DB.Reader["BEMERKUNGEN"].ToString();
                        bauantrag.PDF_ERSTELLT_AM = m_FormHaupt.m_DB.Reader["PDF_ERSTELLT_AM"].ToString();
                        bauantrag.PDF_ERSTELLT_DURCH = m_FormHaupt.m_DB.Reader["PDF_ERSTELLT_DURCH"].ToString();
                        bauantrag.FREIGABE_AM = m_FormHaupt.m_DB.Reader["FREIGABE_AM"].ToString();
                        bauantrag.FREIGABE_DURCH = m_FormHaupt.m_DB.Reader["FREIGABE_DURCH"].ToString();
                        // Appends to the list created by FreigabeAusfuehren.
                        m_Bauantraege.Add(bauantrag);
                    }
                }

                // Closes the reader on the success path as well, matching both failure paths
                // above.
                if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
            }

            return true;
        }

        /// <summary>
        /// Freigabe schreiben
        /// </summary>
        /// <param name="Id">Id des Bauantrags</param>
        /// <returns>true wenn erfolgreich ansonsten false</returns>
        private bool SchreibeFreigabe(string Id)
        {
            // The single UPDATE runs in a transaction that is rolled back with false on failure
            // and committed otherwise.
            m_FormHaupt.m_DB.TransaktionBeginnen();

            // FREIGABE_AM gets today's date with the time part dropped by formatting SYSDATE to
            // day precision and parsing it back; FREIGABE_DURCH gets the Windows user name with
            // quotes doubled.
            if (!m_FormHaupt.m_DB.SQLAktion("UPDATE T_BAUANTRAEGE SET FREIGABE_AM = TO_DATE(TO_CHAR(SYSDATE, 'DD.MM.YYYY'), 'DD.MM.YYYY'), FREIGABE_DURCH = '" + (System.Environment.UserName ?? "").Replace("'", "''") + "' WHERE ID_GUID = '" + (Id ?? "").Replace("'", "''") + "'"))
            {
                m_FormHaupt.m_DB.TransaktionAbbrechen();
                return false;
            }

            m_FormHaupt.m_DB.TransaktionBeenden();

            return true;
        }

        /// <summary>
        /// Konsistenzprüfung des Bauantrags
        /// </summary>
        /// <param name="bauantrag">Bauantrag der zu prüfen ist</param>
        /// <returns>true wenn erfolgreich ansonsten false</returns>
        private bool Pruefung(Bauantrag bauantrag)
        {
            // Example: REDUKTION "keine Einwendungen", TRINKWASSER "Ja", STROM "Nein" returns
            // false; the same supply values with any other REDUKTION return true.
            if (bauantrag.REDUKTION == "keine Einwendungen")
            {
                if (bauantrag.TRINKWASSER == "Nein" || bauantrag.STROM == "Nein")
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Reduktion prüfen
        /// </summary>
        /// <param name="bauantrag">Bauantrag der zu prüfen ist</param>
        /// <returns>true wenn erfolgreich ansonsten false</returns>
        private bool Reduktion(Bauantrag bauantrag)
        {
            // Unlike Pruefung this ignores REDUKTION: TRINKWASSER "Nein" alone already returns
            // false.
            if (bauantrag.TRINKWASSER == "Nein" || bauantrag.STROM == "Nein")
                return false;

            return true;
        }
    }
}
