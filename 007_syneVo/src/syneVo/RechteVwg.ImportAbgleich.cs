/*
 * Reads rights-administration data through a DB object that the caller passes in, and writes such
 * data back as generated SQL statements. Each Hole method runs one SELECT, copies every row into a
 * new entity object with all columns read as trimmed text, and closes the reader before each of
 * its return statements. HoleImportProjekte fills the m_Projekte field, while the other Hole
 * methods fill the list passed by ref and filter by project, directly or through a subquery. The
 * Abgleichen methods and ImportProjektEinfuegen rebuild the shared m_SQLs list from a list of
 * entities and then hand it to SQLsAusfuehren, so these calls must run one after another. Every
 * text value is quoted after doubling its single quotes, and SQLWertLiteral turns text read
 * earlier back into typed literals.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Globalization;



using SYVELIO;

namespace syneVo
{
    public partial class RechteVwg
    {
        /// <summary>
        /// Projekte holen.
        /// </summary>
        /// <param name="ProjektIds">Projekte.</param>
        /// <param name="DBMapGuideRechteImport">Datenbankklasse.</param>
        /// <returns>Erfolg.</returns>
        private bool HoleImportProjekte(ref List<string> ProjektIds, ref DB DBMapGuideRechteImport)
        {
            // The result of this method goes into the m_Projekte field, not into a parameter.
            // Clearing the field first keeps repeated calls from piling up projects from earlier
            // runs.
            if (m_Projekte != null)
                m_Projekte.Clear();
            else
                m_Projekte = new List<Projekt>();

            // The base query returns every column of T_Projekte. An optional WHERE clause and a
            // fixed ORDER BY are appended to it below.
            string strSQL = string.Format("SELECT * FROM T_Projekte");
            // An empty ProjektIds list adds no WHERE clause, so every project is loaded.
            if (ProjektIds.Count > 0)
            {
                // Each ID is upper-cased, has its single quotes doubled and is wrapped in braces,
                // then compared with the upper-cased stored ID. For example, ["a1", "b'2"] becomes
                // WHERE UCase(ProjektId) IN ('{A1}','{B''2}'). The IDs are therefore expected
                // without braces, and the stored values with them.
                string strWhere = string.Format(" WHERE UCase(ProjektId) IN ('{0}'", "{" + ProjektIds[0].ToUpper().Replace("'", "''") + "}");
                if (ProjektIds.Count > 1)
                {
                    // The first ID opens the IN list without a leading comma. Each later ID is
                    // added with a comma in front.
                    for (int i = 1; i < ProjektIds.Count; i++)
                        strWhere += string.Format(",'{0}'", "{" + ProjektIds[i].ToUpper().Replace("'", "''") + "}");
                }
                // The closing parenthesis ends the IN list opened for the first ID.
                strSQL += (strWhere + ")");
            }
            // Sorting by ProjektName sets the order of m_Projekte.
            strSQL += " ORDER BY ProjektName";
            // A failed query returns false. The reader is only closed if one exists, because a
            // failed SQLAbfrage may not have opened one.
            if (!DBMapGuideRechteImport.SQLAbfrage(strSQL))
            {
                if (DBMapGuideRechteImport.Reader != null)
                    DBMapGuideRechteImport.Reader.Close();
                return false;
            }

            // No matching rows still counts as success, and m_Projekte stays empty because it was
            // cleared above.
            if (!DBMapGuideRechteImport.Reader.HasRows)
            {
                if (DBMapGuideRechteImport.Reader != null)
                    DBMapGuideRechteImport.Reader.Close();
                return true;
            }

            // A NULL column gives an empty string here, because DBNull.ToString returns "", and
            // Trim then removes padding from every value.
            while (DBMapGuideRechteImport.Reader.Read())
            {
                Projekt projekt = new Projekt();
                // The ID is stored exactly as read, so any braces the database keeps are part of
                // m_ProjektId.
                projekt.m_ProjektId = DBMapGuideRechteImport.Reader["ProjektId"].ToString().Trim();
                projekt.m_ProjektName = DBMapGuideRechteImport.Reader["ProjektName"].ToString().Trim();
                projekt.m_Verzeichnis = DBMapGuideRechteImport.Reader["Verzeichnis"].ToString().Trim();
                projekt.m_Beschreibung = DBMapGuideRechteImport.Reader["Beschreibung"].ToString().Trim();
                
                m_Projekte.Add(projekt);
            }

            // The reader is closed after the loop so that the DB object's next SQLAbfrage starts
            // without a reader still open.
            if (DBMapGuideRechteImport.Reader != null)
                DBMapGuideRechteImport.Reader.Close();

            return true;
        }

        /// <summary>
        /// Rechtegruppen holen.
        /// </summary>
        /// <param name="ProjektId">Projekt.</param>
        /// <param name="RechteGruppen">Rechtegruppen.</param>
        /// <param name="DBMapGuideRechteImport">Datenklasse.</param>
        /// <returns>Erfolg.</returns>
        private bool HoleImportRechtegruppen(string ProjektId, ref List<Rechtegruppe> RechteGruppen, ref DB DBMapGuideRechteImport)
        {
            // Because the list is passed by ref, a null list is replaced by a new one that the
            // caller receives. An existing list is emptied and reused.
            if (RechteGruppen != null)
                RechteGruppen.Clear();
            else
                RechteGruppen = new List<Rechtegruppe>();

            // Unlike HoleImportProjekte, this query compares ProjektId as given, without braces or
            // UCase, so the caller must pass the form that is stored in T_Rechte_Gruppen. A null
            // ProjektId is formatted as an empty string, which gives ProjektId = ''.
            string strSQL = string.Format("SELECT * FROM T_Rechte_Gruppen WHERE ProjektId = '{0}'", ProjektId?.Replace("'", "''"));

            // A failed query returns false and leaves RechteGruppen empty.
            if (!DBMapGuideRechteImport.SQLAbfrage(strSQL))
            {
                DBMapGuideRechteImport.Reader.Close();
                return false;
            }

            // A project with no groups returns true with an empty list.
            if (!DBMapGuideRechteImport.Reader.HasRows)
            {
                DBMapGuideRechteImport.Reader.Close();
                return true;
            }


            while (DBMapGuideRechteImport.Reader.Read())
            {
                Rechtegruppe rechtegruppe = new Rechtegruppe();

                // The project ID comes from the argument, not from a column, so every group
                // carries exactly the caller's value. The Abgleichen step later writes that value
                // back as ProjektId.
                rechtegruppe.m_ProjektId = ProjektId;
                rechtegruppe.m_GruppenId = DBMapGuideRechteImport.Reader["GruppenId"].ToString().Trim();
                rechtegruppe.m_GruppenName = DBMapGuideRechteImport.Reader["GruppenName"].ToString().Trim();
                rechtegruppe.m_Bemerkung = DBMapGuideRechteImport.Reader["Bemerkung"].ToString().Trim();
                
                RechteGruppen.Add(rechtegruppe);
            }


            DBMapGuideRechteImport.Reader.Close();
            return true;
        }

        /// <summary>
        /// Rechtegruppenrechte holen.
        /// </summary>
        /// <param name="ProjektId">Projekt.</param>
        /// <param name="RechteGruppenRechte">Rechtegruppenrechte.</param>
        /// <param name="DBMapGuideRechteImport">Datenklasse.</param>
        /// <returns>Erfolg.</returns>
        private bool HoleImportRechtegruppenRechte(string ProjektId, ref List<RechtegruppenRecht> RechteGruppenRechte, ref DB DBMapGuideRechteImport)
        {
            if (RechteGruppenRechte != null)
                RechteGruppenRechte.Clear();
            else
                RechteGruppenRechte = new List<RechtegruppenRecht>();

            // The rights are selected through the project's groups: any row whose GruppenId
            // appears in T_Rechte_Gruppen for this project is loaded. Rights of groups that belong
            // to other projects are left out.
            string strSQL = string.Format("SELECT * FROM T_Rechte_Gruppen_Rechte WHERE GruppenId IN (SELECT DISTINCT GruppenId FROM T_Rechte_Gruppen WHERE ProjektId = '{0}')", ProjektId?.Replace("'", "''"));

            if (!DBMapGuideRechteImport.SQLAbfrage(strSQL))
            {
                DBMapGuideRechteImport.Reader.Close();
                return false;
            }

            // No rights for the project's groups yields true and an empty list.
            if (!DBMapGuideRechteImport.Reader.HasRows)
            {
                DBMapGuideRechteImport.Reader.Close();
                return true;
            }


            while (DBMapGuideRechteImport.Reader.Read())
            {
                RechtegruppenRecht rechtegruppenrecht = new RechtegruppenRecht();

                // The project ID is set from the argument, because each row is matched only
                // indirectly through its group.
                rechtegruppenrecht.m_ProjektId = ProjektId;
                rechtegruppenrecht.m_GruppenId = DBMapGuideRechteImport.Reader["GruppenId"].ToString().Trim();
                rechtegruppenrecht.m_RechteArt = DBMapGuideRechteImport.Reader["RechteArt"].ToString().Trim();
                rechtegruppenrecht.m_RechteId = DBMapGuideRechteImport.Reader["RechteId"].ToString().Trim();
                // Wert is kept as text here. ImportRechtegruppenRechteAbgleichen turns it back
                // into a boolean, number or text literal through SQLWertLiteral.
                rechtegruppenrecht.m_Wert = DBMapGuideRechteImport.Reader["Wert"].ToString().Trim();

                RechteGruppenRechte.Add(rechtegruppenrecht);
            }


            DBMapGuideRechteImport.Reader.Close();
            return true;
        }

        /// <summary>
        /// Anmerkungsgruppenzuweisungen holen.
        /// </summary>
        /// <param name="ProjektId">Projekt.</param>
        /// <param name="AnmerkungsgruppenZuweisungen">Zuweisungen.</param>
        /// <param name="DBMapGuideRechteImport">Datenklasse.</param>
        /// <returns>Erfolg.</returns>
        private bool HoleImportAnmerkungsgruppenZuweisung(string ProjektId, ref List<AnmerkungsgruppenZuweisung> AnmerkungsgruppenZuweisungen, ref DB DBMapGuideRechteImport)
        {
            if (AnmerkungsgruppenZuweisungen != null)
                AnmerkungsgruppenZuweisungen.Clear();
            else
                AnmerkungsgruppenZuweisungen = new List<AnmerkungsgruppenZuweisung>();

            // Only assignments whose Ebene is the literal 'Rechtegruppe' and whose ObjektId is one
            // of this project's group IDs are loaded. Assignments at any other Ebene are not read
            // by this method.
            string strSQL = string.Format("SELECT * FROM T_Anmerkung_Gruppen_Zuweisung WHERE Ebene = 'Rechtegruppe' AND ObjektId IN (SELECT DISTINCT GruppenId FROM T_Rechte_Gruppen WHERE ProjektId = '{0}')", ProjektId?.Replace("'", "''"));

            if (!DBMapGuideRechteImport.SQLAbfrage(strSQL))
            {
                DBMapGuideRechteImport.Reader.Close();
                return false;
            }

            if (!DBMapGuideRechteImport.Reader.HasRows)
            {
                DBMapGuideRechteImport.Reader.Close();
                return true;
            }


            while (DBMapGuideRechteImport.Reader.Read())
            {
                AnmerkungsgruppenZuweisung anmerkungsgruppenzuweisung = new AnmerkungsgruppenZuweisung();

                // The stored ProjektId is the caller's argument. GruppenId, ZuweisungId, Ebene and
                // ObjektId are copied from the row.
                anmerkungsgruppenzuweisung.m_ProjektId = ProjektId;
                anmerkungsgruppenzuweisung.m_GruppenId = DBMapGuideRechteImport.Reader["GruppenId"].ToString().Trim();
                anmerkungsgruppenzuweisung.m_ZuweisungId = DBMapGuideRechteImport.Reader["ZuweisungId"].ToString().Trim();
                anmerkungsgruppenzuweisung.m_Ebene = DBMapGuideRechteImport.Reader["Ebene"].ToString().Trim();
                anmerkungsgruppenzuweisung.m_ObjektId = DBMapGuideRechteImport.Reader["ObjektId"].ToString().Trim();
                
                AnmerkungsgruppenZuweisungen.Add(anmerkungsgruppenzuweisung);
            }


            DBMapGuideRechteImport.Reader.Close();
            return true;
        }

        /// <summary>
        /// Viewpfade holen.
        /// </summary>
        /// <param name="ProjektId">Projekt.</param>
        /// <param name="ViewPfade">Viewpfade.</param>
        /// <param name="DBMapGuideRechteImport">Datenklasse.</param>
        /// <returns>Erfolg.</returns>
        private bool HoleImportViewPfade(string ProjektId, ref List<ViewPfad> ViewPfade, ref DB DBMapGuideRechteImport)
        {
            if (ViewPfade != null)
                ViewPfade.Clear();
            else
                ViewPfade = new List<ViewPfad>();

            // View paths are filtered directly by ProjektId, compared as given, as in
            // HoleImportRechtegruppen.
            string strSQL = string.Format("SELECT * FROM T_ViewPfade WHERE ProjektId = '{0}'", ProjektId?.Replace("'", "''"));

            if (!DBMapGuideRechteImport.SQLAbfrage(strSQL))
            {
                DBMapGuideRechteImport.Reader.Close();
                return false;
            }

            if (!DBMapGuideRechteImport.Reader.HasRows)
            {
                DBMapGuideRechteImport.Reader.Close();
                return true;
            }


            while (DBMapGuideRechteImport.Reader.Read())
            {
                ViewPfad viewpfad = new ViewPfad();

                viewpfad.m_ProjektId = ProjektId;
                // The column ViewName is kept in m_View. ImportViewPfadeAbgleichen writes m_View
                // back into ViewName.
                viewpfad.m_View = DBMapGuideRechteImport.Reader["ViewName"].ToString().Trim();
                viewpfad.m_Pfad = DBMapGuideRechteImport.Reader["Pfad"].ToString().Trim();
                
                ViewPfade.Add(viewpfad);
            }


            DBMapGuideRechteImport.Reader.Close();
            return true;
        }

        /// <summary>
        /// Themenstruktur holen.
        /// </summary>
        /// <param name="ProjektId">Projekt.</param>
        /// <param name="Themenstukturen">Themenstruktur.</param>
        /// <param name="DBMapGuideRechteImport">Datenklasse.</param>
        /// <returns>Erfolg.</returns>
        private bool HoleImportThemen(string ProjektId, ref List<Themenstuktur> Themenstukturen, ref DB DBMapGuideRechteImport)
        {
            if (Themenstukturen != null)
                Themenstukturen.Clear();
            else
                Themenstukturen = new List<Themenstuktur>();

            // Topic rows are filtered directly by ProjektId. The Struktur, Pfad, Name, IstOrdner
            // and IstSichtbar columns are used below.
            string strSQL = string.Format("SELECT * FROM T_Themen WHERE ProjektId = '{0}'", ProjektId?.Replace("'", "''"));

            if (!DBMapGuideRechteImport.SQLAbfrage(strSQL))
            {
                DBMapGuideRechteImport.Reader.Close();
                return false;
            }

            if (!DBMapGuideRechteImport.Reader.HasRows)
            {
                DBMapGuideRechteImport.Reader.Close();
                return true;
            }


            while (DBMapGuideRechteImport.Reader.Read())
            {
                Themenstuktur thema = new Themenstuktur();

                thema.m_ProjektId = ProjektId;
                thema.m_Struktur = DBMapGuideRechteImport.Reader["Struktur"].ToString().Trim();
                thema.m_Pfad = DBMapGuideRechteImport.Reader["Pfad"].ToString().Trim();
                thema.m_Name = DBMapGuideRechteImport.Reader["Name"].ToString().Trim();
                // IstOrdner and IstSichtbar are kept as text, for example "True", or "" for NULL.
                // ImportThemenAbgleichen converts them back through SQLWertLiteral, where ""
                // becomes NULL.
                thema.m_IstOrdner = DBMapGuideRechteImport.Reader["IstOrdner"].ToString().Trim();
                thema.m_IstSichtbar = DBMapGuideRechteImport.Reader["IstSichtbar"].ToString().Trim();

                Themenstukturen.Add(thema);
            }


            DBMapGuideRechteImport.Reader.Close();
            return true;
        }

        /// <summary>
        /// Sichten holen.
        /// </summary>
        /// <param name="ProjektId">Projekt.</param>
        /// <param name="Sichten">Sichten.</param>
        /// <param name="DBMapGuideRechteImport">Datenklasse.</param>
        /// <returns>Erfolg.</returns>
        private bool HoleImportSichten(string ProjektId, ref List<Sicht> Sichten, ref DB DBMapGuideRechteImport)
        {
            if (Sichten != null)
                Sichten.Clear();
            else
                Sichten = new List<Sicht>();

            // Sorting by SichtName fixes the order in which the views appear in the list and are
            // later inserted.
            string strSQL = string.Format("SELECT * FROM T_Sichten WHERE ProjektId = '{0}' ORDER BY SichtName", ProjektId?.Replace("'", "''"));

            if (!DBMapGuideRechteImport.SQLAbfrage(strSQL))
            {
                DBMapGuideRechteImport.Reader.Close();
                return false;
            }

            if (!DBMapGuideRechteImport.Reader.HasRows)
            {
                DBMapGuideRechteImport.Reader.Close();
                return true;
            }


            while (DBMapGuideRechteImport.Reader.Read())
            {
                Sicht sicht = new Sicht();

                sicht.m_ProjektId = ProjektId;
                sicht.m_SichtId = DBMapGuideRechteImport.Reader["SichtId"].ToString().Trim();
                sicht.m_SichtName = DBMapGuideRechteImport.Reader["SichtName"].ToString().Trim();

                Sichten.Add(sicht);
            }


            DBMapGuideRechteImport.Reader.Close();
            return true;
        }

        /// <summary>
        /// Themenpfad holen.
        /// </summary>
        /// <param name="ProjektId">Projekt.</param>
        /// <param name="Themenpfade">Themenpfade.</param>
        /// <param name="DBMapGuideRechteImport">Datenklasse.</param>
        /// <returns>Erfolg.</returns>
        private bool HoleImportSichtenThemenpfade(string ProjektId, ref List<Themenpfad> Themenpfade, ref DB DBMapGuideRechteImport)
        {
            if (Themenpfade != null)
                Themenpfade.Clear();
            else
                Themenpfade = new List<Themenpfad>();

            // The paths are selected through the project's views: only rows whose SichtId belongs
            // to a view of this project in T_Sichten are loaded.
            string strSQL = string.Format("SELECT * FROM T_Sichten_Themenpfade WHERE SichtId IN (SELECT DISTINCT SichtId FROM T_Sichten WHERE ProjektId = '{0}')", ProjektId?.Replace("'", "''"));

            if (!DBMapGuideRechteImport.SQLAbfrage(strSQL))
            {
                DBMapGuideRechteImport.Reader.Close();
                return false;
            }

            if (!DBMapGuideRechteImport.Reader.HasRows)
            {
                DBMapGuideRechteImport.Reader.Close();
                return true;
            }


            while (DBMapGuideRechteImport.Reader.Read())
            {
                Themenpfad themenpfad = new Themenpfad();

                // PfadId, SichtId and Pfad come from the row. The project ID is the argument,
                // because T_Sichten_Themenpfade is reached only through T_Sichten.
                themenpfad.m_ProjektId = ProjektId;
                themenpfad.m_PfadId = DBMapGuideRechteImport.Reader["PfadId"].ToString().Trim();
                themenpfad.m_SichtId = DBMapGuideRechteImport.Reader["SichtId"].ToString().Trim();
                themenpfad.m_Pfad = DBMapGuideRechteImport.Reader["Pfad"].ToString().Trim();

                Themenpfade.Add(themenpfad);
            }


            DBMapGuideRechteImport.Reader.Close();
            return true;
        }

        /// <summary>
        /// Projektparameter holen
        /// </summary>
        /// <param name="ProjektId">Projekt.</param>
        /// <param name="projektParameter">Projektparameter.</param>
        /// <param name="DBMapGuideRechteImport">Datenklasse.</param>
        /// <returns>Erfolg.</returns>
        private bool HoleImportProjektParameter(string ProjektId, ref List<ProjektParameter> projektParameter, ref DB DBMapGuideRechteImport)
        {
            if (projektParameter != null)
                projektParameter.Clear();
            else
                projektParameter = new List<ProjektParameter>();

            // ProjektId must not be null here, because ToUpper is called on it directly; a null
            // value throws a NullReferenceException. As in HoleImportProjekte, the ID is
            // upper-cased and wrapped in braces, so an argument "ab" is compared as
            // UCase(ProjektId) = '{AB}'.
            string strSQL = string.Format("SELECT * FROM T_Projekte_Parameter WHERE UCase(ProjektId) = '{0}'", "{" + ProjektId.ToUpper().Replace("'", "''") + "}");

            if (!DBMapGuideRechteImport.SQLAbfrage(strSQL))
            {
                DBMapGuideRechteImport.Reader.Close();
                return false;
            }

            if (!DBMapGuideRechteImport.Reader.HasRows)
            {
                DBMapGuideRechteImport.Reader.Close();
                return true;
            }

            while (DBMapGuideRechteImport.Reader.Read())
            {
                ProjektParameter projektparameter = new ProjektParameter();

                // The stored ProjektId is the argument as passed, without the braces added for the
                // query.
                projektparameter.m_ProjektId = ProjektId;
                projektparameter.m_Id = DBMapGuideRechteImport.Reader["Id"].ToString().Trim();
                projektparameter.m_ParameterId = DBMapGuideRechteImport.Reader["ParameterId"].ToString().Trim();
                projektparameter.m_Wert = DBMapGuideRechteImport.Reader["Wert"].ToString().Trim();
                projektparameter.m_Beschreibung = DBMapGuideRechteImport.Reader["Beschreibung"].ToString().Trim();

                projektParameter.Add(projektparameter);
            }


            DBMapGuideRechteImport.Reader.Close();
            return true;
        }

        /// <summary>
        /// Projektbenutzer holen.
        /// </summary>
        /// <param name="ProjektId">Projekt.</param>
        /// <param name="projektBenutzer">Projektbenutzer.</param>
        /// <param name="DBMapGuideRechteImport">Datenklasse.</param>
        /// <returns>Erfolg.</returns>
        private bool HoleImportProjektBenutzer(string ProjektId, ref List<ProjektBenutzer> projektBenutzer, ref DB DBMapGuideRechteImport)
        {
            if (projektBenutzer != null)
                projektBenutzer.Clear();
            else
                projektBenutzer = new List<ProjektBenutzer>();

            // Project users are filtered by ProjektId compared as given, without braces or UCase.
            string strSQL = string.Format("SELECT * FROM T_Projekte_Benutzer WHERE ProjektId = '{0}'", ProjektId?.Replace("'", "''"));

            if (!DBMapGuideRechteImport.SQLAbfrage(strSQL))
            {
                DBMapGuideRechteImport.Reader.Close();
                return false;
            }

            if (!DBMapGuideRechteImport.Reader.HasRows)
            {
                DBMapGuideRechteImport.Reader.Close();
                return true;
            }

            while (DBMapGuideRechteImport.Reader.Read())
            {
                ProjektBenutzer projektbenutzer = new ProjektBenutzer();

                projektbenutzer.m_ProjektId = ProjektId;
                projektbenutzer.m_ProjektBenutzerId = DBMapGuideRechteImport.Reader["ProjektBenutzerId"].ToString().Trim();
                projektbenutzer.m_BenutzerId = DBMapGuideRechteImport.Reader["BenutzerId"].ToString().Trim();
                projektbenutzer.m_GruppenId = DBMapGuideRechteImport.Reader["GruppenId"].ToString().Trim();
                projektbenutzer.m_SichtId = DBMapGuideRechteImport.Reader["SichtId"].ToString().Trim();
                // The column text must read True or False in any case. An empty string from a NULL
                // column, or text such as 1, makes Convert.ToBoolean throw a FormatException, and
                // the method is then left by that exception.
                projektbenutzer.m_IstStandartprojekt = Convert.ToBoolean(DBMapGuideRechteImport.Reader["IstStandardprojekt"].ToString().Trim());

                projektBenutzer.Add(projektbenutzer);
            }


            DBMapGuideRechteImport.Reader.Close();
            return true;
        }

        /// <summary>
        /// Expressebene holen.
        /// </summary>
        /// <param name="ProjektId">Projekt.</param>
        /// <param name="ExpressEbenen">Express-Ebenen.</param>
        /// <param name="DBMapGuideRechteImport">Datenklasse.</param>
        /// <returns>Erfolg.</returns>
        private bool HoleImportExpressEbenen(string ProjektId, ref List<ExpressEbene> ExpressEbenen, ref DB DBMapGuideRechteImport)
        {
            if (ExpressEbenen != null)
                ExpressEbenen.Clear();
            else
                ExpressEbenen = new List<ExpressEbene>();

            // Express levels are filtered directly by ProjektId. Only EbeneId and EbeneName are
            // taken from each row.
            string strSQL = string.Format("SELECT * FROM T_Express_Ebene WHERE ProjektId = '{0}'", ProjektId?.Replace("'", "''"));

            if (!DBMapGuideRechteImport.SQLAbfrage(strSQL))
            {
                DBMapGuideRechteImport.Reader.Close();
                return false;
            }

            if (!DBMapGuideRechteImport.Reader.HasRows)
            {
                DBMapGuideRechteImport.Reader.Close();
                return true;
            }


            while (DBMapGuideRechteImport.Reader.Read())
            {
                ExpressEbene expressebene = new ExpressEbene();

                expressebene.m_ProjektId= ProjektId;
                expressebene.m_EbeneId = DBMapGuideRechteImport.Reader["EbeneId"].ToString().Trim();
                expressebene.m_EbeneName = DBMapGuideRechteImport.Reader["EbeneName"].ToString().Trim();

                ExpressEbenen.Add(expressebene);
            }


            DBMapGuideRechteImport.Reader.Close();
            return true;
        }

        /// <summary>
        /// Benutzer abgleichen.
        /// </summary>
        /// <param name="benutzer">Benutzer.</param>
        /// <returns>Erfolg.</returns>
        private bool ImportBenutzerAbgleichen(ref List<Benutzer> benutzer)
        {
            // m_SQLs is shared by every Abgleichen method and is reset on each call, so it holds
            // only this batch when SQLsAusfuehren runs.
            if (m_SQLs != null)
                m_SQLs.Clear();
            else
                m_SQLs = new List<string>();

            // Each user adds a DELETE followed by an INSERT. The existing row is removed first, so
            // the insert replaces it instead of adding a second row.
            foreach (Benutzer user in benutzer)
            {
                // The concatenation with & builds the comparison value inside the database. For ID
                // ab1 this gives UCase(BenutzerId) = '{' & UCase('ab1') & '}', which matches a
                // stored {AB1} in any case. The INSERT below stores m_BenutzerId exactly as given.
                m_SQLs.Add(string.Format("DELETE FROM T_Benutzer WHERE UCase(BenutzerId) = '{0}' & UCase('{1}') & '{2}'", "{", user.m_BenutzerId.Replace("'", "''"), "}"));

                // Every string field of the user must be non-null, because Replace is called on
                // each one. A date equal to DateTime.MinValue is written as NULL; any other date
                // is passed to CDATE as text in the current culture's short date pattern.
                m_SQLs.Add(string.Format("INSERT INTO T_Benutzer (BenutzerId,BenutzerName,PasswortTemp,Passwort,Nachname,Vorname,Geburtsdatum,Firma,Abteilung,EMail,AngelegtAm) VALUES({0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10})",
                                           "'" + user.m_BenutzerId.Replace("'", "''") + "'",
                                           "'" + user.m_BenutzerName.Replace("'", "''") + "'",
                                           "'" + user.m_PasswortTemp.Replace("'", "''") + "'",
                                           "'" + user.m_Passwort.Replace("'", "''") + "'",
                                           "'" + user.m_Nachname.Replace("'", "''") + "'",
                                           "'" + user.m_Vorname.Replace("'", "''") + "'",                                           
                                           (user.m_Geburtsdatum != DateTime.MinValue ? "CDATE('" + user.m_Geburtsdatum.ToShortDateString() + "')" : "NULL"),
                                           "'" + user.m_Firma.Replace("'", "''") + "'",
                                           "'" + user.m_Abteilung.Replace("'", "''") + "'",
                                           "'" + user.m_EMail.Replace("'", "''") + "'",
                                           (user.m_AngelegtAm != DateTime.MinValue ? "CDATE('" + user.m_AngelegtAm.ToShortDateString() + "')" : "NULL")));
            }

            //sqls in importdb ausführen
            if (!SQLsAusfuehren())
                return false;

            // True is returned only if SQLsAusfuehren reports success for the whole batch.
            return true;
        }

        /// <summary>
        /// Anmerkungsgruppen abgleichen.
        /// </summary>
        /// <param name="anmerkungsgruppen">Anmerkungsgruppen.</param>
        /// <returns>Erfolg.</returns>
        private bool ImportAnmerkungsgruppenAbgleichen(ref List<Anmerkungsgruppe> anmerkungsgruppen)
        {
            if (m_SQLs != null)
                m_SQLs.Clear();
            else
                m_SQLs = new List<string>();

            foreach (Anmerkungsgruppe anmerkungsgruppe in anmerkungsgruppen)
            {
                // As for users, a stored group ID of the form {ID} is matched in any case and
                // deleted before the group is inserted again.
                m_SQLs.Add(string.Format("DELETE FROM T_Anmerkung_Gruppen WHERE UCase(GruppenId) = '{0}' & UCase('{1}') & '{2}'", "{", anmerkungsgruppe.m_GruppenId.Replace("'", "''"), "}"));

                // GruppenId, GruppenName and Beschreibung must be non-null, because Replace is
                // called on each one.
                m_SQLs.Add(string.Format("INSERT INTO T_Anmerkung_Gruppen (GruppenId,GruppenName,Beschreibung) VALUES({0},{1},{2})",
                                           "'" + anmerkungsgruppe.m_GruppenId.Replace("'", "''") + "'",
                                           "'" + anmerkungsgruppe.m_GruppenName.Replace("'", "''") + "'",
                                           "'" + anmerkungsgruppe.m_Beschreibung.Replace("'", "''") + "'"));
            }

            //sqls in importdb ausführen
            if (!SQLsAusfuehren())
                return false;

            return true;
        }

        /// <summary>
        /// Allgemeine Rechte abgleichen.
        /// </summary>
        /// <param name="rechte">Rechte.</param>
        /// <returns>Erfolg.</returns>
        private bool ImportAllgemeineRechteAbgleichen(ref List<AllgemeinesRecht> rechte)
        {
            // The batch is rebuilt from scratch, so statements from an earlier Abgleichen call are
            // never run again.
            if (m_SQLs != null)
                m_SQLs.Clear();
            else
                m_SQLs = new List<string>();

            foreach (AllgemeinesRecht recht in rechte)
            {
                // A general right is matched by its braced RechteId in any case and removed, then
                // inserted with the fields below.
                m_SQLs.Add(string.Format("DELETE FROM T_Rechte WHERE UCase(RechteId) = '{0}' & UCase('{1}') & '{2}'", "{", recht.m_RechteId.Replace("'", "''"), "}"));

                // All four fields are written as quoted text. GruppenName is stored on the right
                // itself here, not taken from a link table.
                m_SQLs.Add(string.Format("INSERT INTO T_Rechte (RechteId,RechteName,Bemerkung,GruppenName) VALUES({0},{1},{2},{3})",
                                           "'" + recht.m_RechteId.Replace("'", "''") + "'",
                                           "'" + recht.m_RechteName.Replace("'", "''") + "'",
                                           "'" + recht.m_Bemerkung.Replace("'", "''") + "'",
                                           "'" + recht.m_GruppenName.Replace("'", "''") + "'"));  
            }

            //sqls in importdb ausführen
            if (!SQLsAusfuehren())
                return false;

            return true;
        }

        /// <summary>
        /// Neues Projekt importieren.
        /// </summary>
        /// <param name="p">Projekt.</param>
        /// <returns>Erfolg.</returns>
        private bool ImportProjektEinfuegen(Projekt p)
        {
            // Only one statement is queued: a plain INSERT, with no DELETE before it. If the
            // project row already exists, the result depends on how the database treats the
            // duplicate.
            if (m_SQLs != null)
                m_SQLs.Clear();
            else
                m_SQLs = new List<string>();

            // The ID is written exactly as held in p.m_ProjektId. If it came from
            // HoleImportProjekte, it keeps whatever braces were read.
            m_SQLs.Add(string.Format("INSERT INTO T_Projekte (ProjektId,ProjektName,Verzeichnis,Beschreibung) VALUES({0},{1},{2},{3})",
                                       "'" + p.m_ProjektId.Replace("'", "''") + "'",
                                       "'" + p.m_ProjektName.Replace("'", "''") + "'",
                                       "'" + p.m_Verzeichnis.Replace("'", "''") + "'",
                                       "'" + p.m_Beschreibung.Replace("'", "''") + "'"));

            //sqls in importdb ausführen
            if (!SQLsAusfuehren())
                return false;

            return true;
        }

        /// <summary>
        /// Rechtegruppen abgleichen.
        /// </summary>
        /// <param name="rechteGruppen">Rechtegruppen.</param>
        /// <returns>Erfolg.</returns>
        private bool ImportRechtegruppenAbgleichen(ref List<Rechtegruppe> rechteGruppen)
        {
            // Unlike the users, Anmerkungsgruppen and general rights, the methods from here on
            // queue only INSERT statements and remove no existing rows.
            if (m_SQLs != null)
                m_SQLs.Clear();
            else
                m_SQLs = new List<string>();

            foreach (Rechtegruppe gruppe in rechteGruppen)
            {
                // ProjektId is written from each group's m_ProjektId, which the Hole method filled
                // from its argument.
                m_SQLs.Add(string.Format("INSERT INTO T_Rechte_Gruppen (GruppenId,GruppenName,Bemerkung,ProjektId) VALUES({0},{1},{2},{3})",
                                           "'" + gruppe.m_GruppenId.Replace("'", "''") + "'",
                                           "'" + gruppe.m_GruppenName.Replace("'", "''") + "'",
                                           "'" + gruppe.m_Bemerkung.Replace("'", "''") + "'",
                                           "'" + gruppe.m_ProjektId.Replace("'", "''") + "'"));
            }

            //sqls in importdb ausführen
            if (!SQLsAusfuehren())
                return false;

            return true;
        }

        /// <summary>
        /// Rechtegruppenrechte abgleichen.
        /// </summary>
        /// <param name="rechteGruppenRecht">Rechtegruppenrecht.</param>
        /// <returns>Erfolg.</returns>
        private bool ImportRechtegruppenRechteAbgleichen(ref List<RechtegruppenRecht> rechteGruppenRecht)
        {
            // Each group right becomes one INSERT, in the order of the list.
            if (m_SQLs != null)
                m_SQLs.Clear();
            else
                m_SQLs = new List<string>();

            foreach (RechtegruppenRecht RechteGruppenRecht in rechteGruppenRecht)
            {
                // GruppenId, RechteArt and RechteId are always quoted. Wert goes through
                // SQLWertLiteral, so "True" is written as True, "5" as 5 and "" as NULL.
                m_SQLs.Add(string.Format("INSERT INTO T_Rechte_Gruppen_Rechte (GruppenId,RechteArt,RechteId,Wert) VALUES({0},{1},{2},{3})",
                                           "'" + RechteGruppenRecht.m_GruppenId.Replace("'", "''") + "'",
                                           "'" + RechteGruppenRecht.m_RechteArt.Replace("'", "''") + "'",
                                           "'" + RechteGruppenRecht.m_RechteId.Replace("'", "''") + "'",
                                           SQLWertLiteral(RechteGruppenRecht.m_Wert)));
            }

            //sqls in importdb ausführen
            if (!SQLsAusfuehren())
                return false;

            return true;
        }

        /// <summary>
        /// Anmerkungsgruppenzuweisungen abgleichen.
        /// </summary>
        /// <param name="AnmerkungsgruppenZuweisungen">Anmerkungsgruppenzuweisung.</param>
        /// <returns>Erfolg.</returns>
        private bool ImportAnmerkungsgruppenZuweisungAbgleichen(ref List<AnmerkungsgruppenZuweisung> AnmerkungsgruppenZuweisungen)
        {
            // Each assignment becomes one INSERT, in list order.
            if (m_SQLs != null)
                m_SQLs.Clear();
            else
                m_SQLs = new List<string>();

            foreach (AnmerkungsgruppenZuweisung AnmerkungsgruppenZuweisung in AnmerkungsgruppenZuweisungen)
            {
                // Ebene is written back as read. Loaded through
                // HoleImportAnmerkungsgruppenZuweisung, it is always 'Rechtegruppe'.
                m_SQLs.Add(string.Format("INSERT INTO T_Anmerkung_Gruppen_Zuweisung (ZuweisungId,GruppenId,Ebene,ObjektId) VALUES({0},{1},{2},{3})",
                                           "'" + AnmerkungsgruppenZuweisung.m_ZuweisungId.Replace("'", "''") + "'",
                                           "'" + AnmerkungsgruppenZuweisung.m_GruppenId.Replace("'", "''") + "'",
                                           "'" + AnmerkungsgruppenZuweisung.m_Ebene.Replace("'", "''") + "'",
                                           "'" + AnmerkungsgruppenZuweisung.m_ObjektId.Replace("'", "''") + "'"));
            }

            //sqls in importdb ausführen
            if (!SQLsAusfuehren())
                return false;

            return true;
        }

        /// <summary>
        /// Viewpfade abgleichen.
        /// </summary>
        /// <param name="ViewPfade">Viewpfade.</param>
        /// <returns>Erfolg.</returns>
        private bool ImportViewPfadeAbgleichen(ref List<ViewPfad> ViewPfade)
        {
            // Each view path becomes one INSERT into T_ViewPfade.
            if (m_SQLs != null)
                m_SQLs.Clear();
            else
                m_SQLs = new List<string>();

            foreach (ViewPfad viewpfad in ViewPfade)
            {
                // m_View is written into the ViewName column, the reverse of the mapping in
                // HoleImportViewPfade.
                m_SQLs.Add(string.Format("INSERT INTO T_ViewPfade (ViewName,Pfad,ProjektId) VALUES({0},{1},{2})",
                                           "'" + viewpfad.m_View.Replace("'", "''") + "'",
                                           "'" + viewpfad.m_Pfad.Replace("'", "''") + "'",
                                           "'" + viewpfad.m_ProjektId.Replace("'", "''") + "'"));
            }

            //sqls in importdb ausführen
            if (!SQLsAusfuehren())
                return false;

            return true;
        }

        /// <summary>
        /// Themenstruktur.
        /// </summary>
        /// <param name="Themenstukturen">Themenstrukturen.</param>
        /// <returns>Erfolg.</returns>
        private bool ImportThemenAbgleichen(ref List<Themenstuktur> Themenstukturen)
        {
            // Each topic entry becomes one INSERT, in list order.
            if (m_SQLs != null)
                m_SQLs.Clear();
            else
                m_SQLs = new List<string>();

            foreach (Themenstuktur themen in Themenstukturen)
            {
                // The four text columns are always quoted. IstOrdner and IstSichtbar go through
                // SQLWertLiteral, so "True" or "False" becomes a boolean literal and "" becomes
                // NULL.
                m_SQLs.Add(string.Format("INSERT INTO T_Themen (ProjektId,Struktur,Pfad,Name,IstOrdner,IstSichtbar) VALUES({0},{1},{2},{3},{4},{5})",
                                           "'" + themen.m_ProjektId.Replace("'", "''") + "'",
                                           "'" + themen.m_Struktur.Replace("'", "''") + "'",
                                           "'" + themen.m_Pfad.Replace("'", "''") + "'",
                                           "'" + themen.m_Name.Replace("'", "''") + "'",
                                           SQLWertLiteral(themen.m_IstOrdner),
                                           SQLWertLiteral(themen.m_IstSichtbar)));
            }

            //sqls in importdb ausführen
            if (!SQLsAusfuehren())
                return false;

            return true;
        }

        /// <summary>
        /// Sichten abgleichen.
        /// </summary>
        /// <param name="Sichten">Sichten.</param>
        /// <returns>Erfolg.</returns>
        private bool ImportSichtenAbgleichen(ref List<Sicht> Sichten)
        {
            // Views are inserted in list order, which is SichtName order when the list came from
            // HoleImportSichten.
            if (m_SQLs != null)
                m_SQLs.Clear();
            else
                m_SQLs = new List<string>();

            foreach (Sicht sicht in Sichten)
            {
                // SichtId must match the SichtId values used by the topic paths.
                // HoleImportSichtenThemenpfade selects its rows through these IDs.
                m_SQLs.Add(string.Format("INSERT INTO T_Sichten (SichtId,ProjektId,SichtName) VALUES({0},{1},{2})",
                                           "'" + sicht.m_SichtId.Replace("'", "''") + "'",
                                           "'" + sicht.m_ProjektId.Replace("'", "''") + "'",
                                           "'" + sicht.m_SichtName.Replace("'", "''") + "'"));
            }

            //sqls in importdb ausführen
            if (!SQLsAusfuehren())
                return false;

            return true;
        }

        /// <summary>
        /// Themenpfade abgleichen.
        /// </summary>
        /// <param name="Themenpfade">Themenpfade.</param>
        /// <returns>Erfolg.</returns>
        private bool ImportSichtenThemenpfadeAbgleichen(ref List<Themenpfad> Themenpfade)
        {
            // Each topic path becomes one INSERT.
            if (m_SQLs != null)
                m_SQLs.Clear();
            else
                m_SQLs = new List<string>();

            foreach (Themenpfad themenpfad in Themenpfade)
            {
                // All three fields are quoted text and must be non-null.
                m_SQLs.Add(string.Format("INSERT INTO T_Sichten_Themenpfade (PfadId,SichtId,Pfad) VALUES({0},{1},{2})",
                                           "'" + themenpfad.m_PfadId.Replace("'", "''") + "'",
                                           "'" + themenpfad.m_SichtId.Replace("'", "''") + "'",
                                           "'" + themenpfad.m_Pfad.Replace("'", "''") + "'"));
            }

            //sqls in importdb ausführen
            if (!SQLsAusfuehren())
                return false;

            return true;
        }

        /// <summary>
        /// Projektparameter abgleichen.
        /// </summary>
        /// <param name="projektParameter">Projektparameter.</param>
        /// <returns>Erfolg.</returns>
        private bool ImportProjektParameterAbgleichen(ref List<ProjektParameter> projektParameter)
        {
            // Each parameter becomes one INSERT.
            if (m_SQLs != null)
                m_SQLs.Clear();
            else
                m_SQLs = new List<string>();

            foreach (ProjektParameter projektparameter in projektParameter)
            {
                // Unlike the group rights, Wert is always written as quoted text here, even when
                // it holds a number. ProjektId is written as held in m_ProjektId, without braces
                // added.
                m_SQLs.Add(string.Format("INSERT INTO T_Projekte_Parameter (ParameterId,ProjektId,Wert,Beschreibung,Id) VALUES({0},{1},{2},{3},{4})",
                                           "'" + projektparameter.m_ParameterId.Replace("'", "''") + "'",
                                           "'" + projektparameter.m_ProjektId.Replace("'", "''") + "'",
                                           "'" + projektparameter.m_Wert.Replace("'", "''") + "'",
                                           "'" + projektparameter.m_Beschreibung.Replace("'", "''") + "'",
                                           "'" + projektparameter.m_Id.Replace("'", "''") + "'"));
            }

            //sqls in importdb ausführen
            if (!SQLsAusfuehren())
                return false;

            return true;
        }

        /// <summary>
        /// Projektbenutzer abgleichen.
        /// </summary>
        /// <param name="projektBenutzer">Projektbenutzer</param>
        /// <returns>Erfolg.</returns>
        private bool ImportProjektBenutzerAbgleichen(ref List<ProjektBenutzer> projektBenutzer)
        {
            // Each project user becomes one INSERT.
            if (m_SQLs != null)
                m_SQLs.Clear();
            else
                m_SQLs = new List<string>();

            foreach (ProjektBenutzer projektbenutzer in projektBenutzer)
            {
                // The five ID fields are quoted. m_IstStandartprojekt.ToString gives True or False
                // without quotes, which is written as a boolean literal.
                m_SQLs.Add(string.Format("INSERT INTO T_Projekte_Benutzer (ProjektBenutzerId,ProjektId,BenutzerId,GruppenId,SichtId,IstStandardprojekt) VALUES({0},{1},{2},{3},{4},{5})",
                                           "'" + projektbenutzer.m_ProjektBenutzerId.Replace("'", "''") + "'",
                                           "'" + projektbenutzer.m_ProjektId.Replace("'", "''") + "'",
                                           "'" + projektbenutzer.m_BenutzerId.Replace("'", "''") + "'",
                                           "'" + projektbenutzer.m_GruppenId.Replace("'", "''") + "'",
                                           "'" + projektbenutzer.m_SichtId.Replace("'", "''") + "'",
                                            projektbenutzer.m_IstStandartprojekt.ToString()));
            }

            //sqls in importdb ausführen
            if (!SQLsAusfuehren())
                return false;

            return true;
        }

        /// <summary>
        /// Wert als SQL-Literal (Wahrheitswert, Zahl oder Text) aufbereiten.
        /// </summary>
        /// <param name="wert">Wert.</param>
        /// <returns>SQL-Literal.</returns>
        private static string SQLWertLiteral(string wert)
        {
            // A null or empty value becomes NULL. This also covers the empty strings that the Hole
            // methods produce from NULL columns.
            if (string.IsNullOrEmpty(wert))
                return "NULL";

            bool b;
            // Booleans are tried first, so "true" or " FALSE " becomes True or False rather than
            // quoted text. bool.TryParse ignores case and surrounding whitespace.
            if (bool.TryParse(wert, out b))
                return b.ToString();

            long l;
            // Whole numbers are tried next, with the invariant culture. NumberStyles.Integer
            // allows surrounding whitespace and a sign but no decimal point or exponent, so " -7 "
            // becomes -7 and "1e3" falls through to the next test.
            if (long.TryParse(wert, NumberStyles.Integer, CultureInfo.InvariantCulture, out l))
                return l.ToString(CultureInfo.InvariantCulture);

            double d;
            // Decimals are tried with the invariant culture first and then with the current
            // culture. "3.5" parses directly; "3,5" parses only where the current culture uses a
            // comma as its decimal separator. The round-trip format with the invariant culture
            // always writes a dot, so "1e3" becomes 1000 and an integer too large for long, such
            // as twenty nines, becomes 1E+20.
            if (double.TryParse(wert, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ||
                double.TryParse(wert, NumberStyles.Float, CultureInfo.CurrentCulture, out d))
                return d.ToString("R", CultureInfo.InvariantCulture);

            // Anything that is neither boolean nor numeric is quoted with its single quotes
            // doubled, so O'Brien becomes 'O''Brien'.
            return "'" + wert.Replace("'", "''") + "'";
        }

    }
}
