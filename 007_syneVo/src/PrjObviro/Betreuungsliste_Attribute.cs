/*
 * Defines the fixed settings the care list works from: Excel row and sheet numbers, column-width
 * bounds, heading texts with fill colours, team and field colours, and two SQL texts that hold
 * only WITH definitions, so a main SELECT must follow each. m_SQLPersonen lists qualification keys
 * with display texts and sort numbers, then stacks one UNION branch per key that picks persons
 * whose flag column for that key is '1' and tags them with the key as SPALTE. BETREUER is the key,
 * a semicolon and the person's ID_GUID. UNION drops identical rows and fixes no order, so any
 * sorting has to use SORTIERUNG.
 */
using System;
using SYVELIO;
using System.Windows.Forms;
using System.Data.SQLite;
using System.Data.OleDb;
using System.Data.Odbc;
using System.Drawing;
using ClosedXML.Excel;

namespace PrjObviro
{
	public partial class Betreuungsliste
	{
		#region Attribute

        /// <summary>
        /// Starts as an empty string, and the constructor does not set it.
        /// </summary>
        private string m_VerbStr = "";
        /// <summary>
        /// m_fgChecked, m_fgBetreuerLoeschen and m_fgExcel start true through these initialisers,
        /// and the constructor leaves them as they are, unlike the flags it assigns explicitly.
        /// </summary>
        private bool m_fgChecked = true;
        private bool m_fgBetreuerLoeschen = true;
        private bool m_fgExcel = true;
		/// <summary>
		/// Starts empty, and the constructor leaves it that way, even though it fills m_ProgPfad
		/// and m_MDBParaPfad.
		/// </summary>
		private string m_BezeichnerPfad = "";

		// Konstante
		// - Excel-Blatt
		private int m_ZeileUeberschrift1 = 1;
        /// <summary>
        /// The heading rows are 1 (m_ZeileUeberschrift1), 4 and 5, and data starts at m_ZeileDaten
        /// = 6, directly under the last heading row; rows 2 and 3 get no constant here. ClosedXML
        /// counts rows from 1, so these numbers match the row numbers Excel shows.
        /// </summary>
        private int m_ZeileUeberschrift2 = 4;
		/// <summary>
		/// Moving this row means checking m_ZeileDaten too, since 5 + 1 = 6 is what keeps data
		/// directly below the headings.
		/// </summary>
		private int m_ZeileUeberschrift3 = 5;
        /// <summary>
        /// The width bounds are plain integers without the m_ prefix the other fields carry, and
        /// the upper bound, 45, has to stay at or above the lower bound, 20, for the pair to
        /// describe a range.
        /// </summary>
        private int MaximaleSpaltenbreite = 45;
        private int MinimaleSpaltenbreite = 20;

		// - Ueberschriftsnamen
        private string m_UeberschriftGebaeudeInfo = "Informationen zu den Gebäuden/Betrieben"; private System.Drawing.Color m_FarbeUeberschriftGebaeudeInfo = System.Drawing.Color.FromArgb(96, 74, 123);
        /// <summary>
        /// This is the only heading text in its group with no colour field beside it.
        /// </summary>
        private string m_UeberschriftStatus = "Status";
        /// <summary>
        /// Each line pairs a heading text with its fill colour. Color.FromArgb with three arguments
        /// builds an opaque colour from red, green and blue values, each from 0 to 255.
        /// </summary>
        private string m_UeberschriftTechnik = ""; private System.Drawing.Color m_FarbeUeberschriftTechnik = System.Drawing.Color.FromArgb(37, 64, 97);
        /// <summary>
        /// The Bau/FM heading uses (74, 69, 42), darker in every channel than the (148, 138, 84)
        /// held by m_FarbeUeberschriftBauFM and the FM colours further down.
        /// </summary>
        private string m_UeberschriftBau = "Bau/FM"; private System.Drawing.Color m_FarbeUeberschriftBau = System.Drawing.Color.FromArgb(74, 69, 42);
        /// <summary>
        /// (255, 0, 0) is the same value as m_FarbeTeamRot, but the two are separate fields, so
        /// changing one leaves the other as it is.
        /// </summary>
        private string m_UeberschriftFS = "F+S"; private System.Drawing.Color m_FarbeUeberschriftFS = System.Drawing.Color.FromArgb(255, 0, 0);
        /// <summary>
        /// This colour is declared with no text field next to it, unlike its neighbours.
        /// </summary>
        private System.Drawing.Color m_FarbeUeberschriftAppMan = System.Drawing.Color.FromArgb(0, 32, 96);
        /// <summary>
        /// The TGA and T1 headings hold the same colour, (85, 142, 213), in two independent fields,
        /// so a change has to be made in both.
        /// </summary>
        private string m_UeberschriftTGA = "TGA"; private System.Drawing.Color m_FarbeUeberschriftTGA = System.Drawing.Color.FromArgb(85, 142, 213);
        private string m_UeberschriftT1 = "T1"; private System.Drawing.Color m_FarbeUeberschriftT1 = System.Drawing.Color.FromArgb(85, 142, 213);
        /// <summary>
        /// (119, 147, 60) equals m_FarbeUeberschrift2Anlagendokumentation, while the field colour
        /// m_FarbeFelderAnlagendokumentation uses (195, 214, 155).
        /// </summary>
        private string m_UeberschriftAnlagenDoku = ""; private System.Drawing.Color m_FarbeUeberschriftAnlagenDoku = System.Drawing.Color.FromArgb(119, 147, 60);
        /// <summary>
        /// The Reinigung and VIP headings share (217, 150, 148) with m_FarbeUeberschrift2Reinigung,
        /// m_FarbeUeberschrift2VIP and m_FarbeFelderReinigung, whereas m_FarbeFelderVIP holds a
        /// different value.
        /// </summary>
        private string m_UeberschriftReinigung = ""; private System.Drawing.Color m_FarbeUeberschriftReinigung = System.Drawing.Color.FromArgb(217, 150, 148);
        private string m_UeberschriftVIP = ""; private System.Drawing.Color m_FarbeUeberschriftVIP = System.Drawing.Color.FromArgb(217, 150, 148);

        /// <summary>
        /// The second-level heading texts follow, each with its colour on the next line.
        /// Elektrosicherheit uses (127, 127, 127), the same grey as m_FarbeSchriftBearbeitung.
        /// </summary>
        private string m_Ueberschrift2Elektrosicherheit = "Elektrosicherheit";
        private System.Drawing.Color m_FarbeUeberschrift2Elektrosicherheit = System.Drawing.Color.FromArgb(127, 127, 127);
        private string m_Ueberschrift2Anlagenbetreuung = "Plant Maintenance Anlagenbetreuung";
        /// <summary>
        /// Four second-level colours share (49, 133, 156): Anlagenbetreuung, SAPGewerk,
        /// Elektrobetreuer and ElektroanlagenVerantwortlicher.
        /// </summary>
        private System.Drawing.Color m_FarbeUeberschrift2Anlagenbetreuung = System.Drawing.Color.FromArgb(49, 133, 156);
        private string m_Ueberschrift2SAPGewerk = "";
        private System.Drawing.Color m_FarbeUeberschrift2SAPGewerk = System.Drawing.Color.FromArgb(49, 133, 156);
        private string m_Ueberschrift2Elektrobetreuer = "Elektrobetreuer";
        private System.Drawing.Color m_FarbeUeberschrift2Elektrobetreuer = System.Drawing.Color.FromArgb(49, 133, 156);
        private string m_Ueberschrift2ElektroanlagenVerantwortlicher = "";
        private System.Drawing.Color m_FarbeUeberschrift2ElektroanlagenVerantwortlicher = System.Drawing.Color.FromArgb(49, 133, 156);
        private string m_Ueberschrift2BuildingTechnologies = "";
        /// <summary>
        /// BuildingTechnologies, EnergieraumPaten, Versorgungstechnik and Gebaeudeautomation share
        /// (228, 108, 10).
        /// </summary>
        private System.Drawing.Color m_FarbeUeberschrift2BuildingTechnologies = System.Drawing.Color.FromArgb(228, 108, 10);
        private string m_Ueberschrift2EnergieraumPaten = "";
        private System.Drawing.Color m_FarbeUeberschrift2EnergieraumPaten = System.Drawing.Color.FromArgb(228, 108, 10);
        /// <summary>
        /// The text contains a CR LF pair, so it holds two lines, 'Labor- und' and
        /// 'Versorgungstechnik'. An Excel cell only shows them on separate lines when text wrapping
        /// is on for that cell.
        /// </summary>
        private string m_Ueberschrift2Versorgungstechnik = "Labor- und\r\nVersorgungstechnik";
        private System.Drawing.Color m_FarbeUeberschrift2Versorgungstechnik = System.Drawing.Color.FromArgb(228, 108, 10);
        private string m_Ueberschrift2Gebaeudeautomation = "";
        private System.Drawing.Color m_FarbeUeberschrift2Gebaeudeautomation = System.Drawing.Color.FromArgb(228, 108, 10);
        private string m_Ueberschrift2Anlagendokumentation = "Anlagendokumentation";
        private System.Drawing.Color m_FarbeUeberschrift2Anlagendokumentation = System.Drawing.Color.FromArgb(119, 147, 60);
        private string m_Ueberschrift2Reinigung = "Reinigung";
        private System.Drawing.Color m_FarbeUeberschrift2Reinigung = System.Drawing.Color.FromArgb(217, 150, 148);
        private string m_Ueberschrift2VIP = "VIP?";
        private System.Drawing.Color m_FarbeUeberschrift2VIP = System.Drawing.Color.FromArgb(217, 150, 148);

        /// <summary>
        /// The team colours are written out as their own values rather than taken from the heading
        /// fields. m_FarbeTeamRot is pure red, and m_FarbeTeamGelb is (255, 255, 0), which is not
        /// the same as m_FarbeFelderBauFM's (255, 255, 106).
        /// </summary>
        private System.Drawing.Color m_FarbeTeamRot = System.Drawing.Color.FromArgb(255, 0, 0);
        private System.Drawing.Color m_FarbeTeamGruen = System.Drawing.Color.FromArgb(0, 176, 80);
        private System.Drawing.Color m_FarbeTeamBlau = System.Drawing.Color.FromArgb(0, 112, 192);
        private System.Drawing.Color m_FarbeTeamGelb = System.Drawing.Color.FromArgb(255, 255, 0);
        private System.Drawing.Color m_FarbeTeamIntraServ = System.Drawing.Color.FromArgb(255, 153, 255);
        /// <summary>
        /// (69, 253, 231) appears in no other field here.
        /// </summary>
        private System.Drawing.Color m_FarbeTeamZuKlaeren = System.Drawing.Color.FromArgb(69, 253, 231);
        /// <summary>
        /// m_FarbeBetreiberFM, m_FarbeUeberschriftBauFM and m_FarbeFelderGebaeudebetreiberFM all
        /// hold (148, 138, 84) as three independent fields.
        /// </summary>
        private System.Drawing.Color m_FarbeBetreiberFM = System.Drawing.Color.FromArgb(148, 138, 84);
        /// <summary>
        /// m_FarbeSO_EUB equals m_FarbeFelderSO_EUB and m_FarbeFelderBuildingTechnologies, all
        /// (255, 204, 102).
        /// </summary>
        private System.Drawing.Color m_FarbeSO_EUB = System.Drawing.Color.FromArgb(255, 204, 102);
        /// <summary>
        /// m_FarbeSO_EIP equals m_FarbeFelderSO_EIP and m_FarbeFelderAnlagenbetreuung, all (183,
        /// 222, 232).
        /// </summary>
        private System.Drawing.Color m_FarbeSO_EIP = System.Drawing.Color.FromArgb(183, 222, 232);
        /// <summary>
        /// This grey, (127, 127, 127), is the same value as the Elektrosicherheit second-level
        /// heading colour.
        /// </summary>
        private System.Drawing.Color m_FarbeSchriftBearbeitung = System.Drawing.Color.FromArgb(127, 127, 127);
        /// <summary>
        /// (179, 162, 199) is lighter in every channel than m_FarbeUeberschriftGebaeudeInfo, (96,
        /// 74, 123), and the two are separate fields.
        /// </summary>
        private System.Drawing.Color m_FarbeUeberschriftGebaeudeBetriebe = System.Drawing.Color.FromArgb(179, 162, 199);
        /// <summary>
        /// (255, 153, 51) differs from m_FarbeUeberschrift2BuildingTechnologies, (228, 108, 10), so
        /// the two BuildingTechnologies heading colours are set independently.
        /// </summary>
        private System.Drawing.Color m_FarbeUeberschriftBuildingTechnologies = System.Drawing.Color.FromArgb(255, 153, 51);
        private System.Drawing.Color m_FarbeUeberschriftBauFM = System.Drawing.Color.FromArgb(148, 138, 84);
        /// <summary>
        /// (230, 185, 184) appears in no other field.
        /// </summary>
        private System.Drawing.Color m_FarbeUeberschriftBrandschutzing = System.Drawing.Color.FromArgb(230, 185, 184);
        /// <summary>
        /// The m_FarbeFelder colours form their own set. For Elektrosicherheit, the field grey
        /// (217, 217, 217) is lighter than the heading grey (127, 127, 127).
        /// </summary>
        private System.Drawing.Color m_FarbeFelderElektrosicherheit = System.Drawing.Color.FromArgb(217, 217, 217);
        /// <summary>
        /// The field colour (183, 222, 232) differs from the Anlagenbetreuung heading colour, (49,
        /// 133, 156).
        /// </summary>
        private System.Drawing.Color m_FarbeFelderAnlagenbetreuung = System.Drawing.Color.FromArgb(183, 222, 232);
        private System.Drawing.Color m_FarbeFelderBuildingTechnologies = System.Drawing.Color.FromArgb(255, 204, 102);
        private System.Drawing.Color m_FarbeFelderBauFM = System.Drawing.Color.FromArgb(255, 255, 106);
        /// <summary>
        /// The Anlagendokumentation and VIP fields share (195, 214, 155).
        /// </summary>
        private System.Drawing.Color m_FarbeFelderAnlagendokumentation = System.Drawing.Color.FromArgb(195, 214, 155);
        /// <summary>
        /// The field and heading colours for Reinigung are the same value, (217, 150, 148).
        /// </summary>
        private System.Drawing.Color m_FarbeFelderReinigung = System.Drawing.Color.FromArgb(217, 150, 148);
        private System.Drawing.Color m_FarbeFelderVIP = System.Drawing.Color.FromArgb(195, 214, 155);
        private System.Drawing.Color m_FarbeFelderGebaeudebetreiberFM = System.Drawing.Color.FromArgb(148, 138, 84);
        private System.Drawing.Color m_FarbeFelderSO_EUB = System.Drawing.Color.FromArgb(255, 204, 102);
        private System.Drawing.Color m_FarbeFelderSO_EIP = System.Drawing.Color.FromArgb(183, 222, 232);
        /// <summary>
        /// This is the first data row, one below m_ZeileUeberschrift3.
        /// </summary>
        private int m_ZeileDaten = 6;
        /// <summary>
        /// The worksheet numbers are 1, 2 and 3 for data, version and legend. ClosedXML numbers
        /// worksheet positions from 1, so these are places in the workbook, not zero-based indexes.
        /// </summary>
        private int m_SheetDaten = 1;
        private int m_SheetVersion = 2;
        private int m_SheetLegende = 3;
        /// <summary>
        /// This light blue, (165, 190, 225), is named without the m_Farbe prefix the other colour
        /// fields use.
        /// </summary>
        private System.Drawing.Color m_HellBlau = System.Drawing.Color.FromArgb(165, 190, 225);

        // - SQL-Anweisungen
        private string m_SQLPersonen =
            string.Format(
            @"
            WITH V_QUALIFIKATIONEN AS
            (
	            SELECT 10 AS SORTIERUNG, 'BETRIEB_LEITER' AS SCHLUESSEL, 'Betriebsleiter' AS WERT FROM DUAL UNION
	            SELECT 20 AS SORTIERUNG, 'KOO_HKS' AS SCHLUESSEL, 'Technischer Koordinator des Betriebes' AS WERT FROM DUAL UNION
                SELECT 30 AS SORTIERUNG, 'BETRIEB_ING' AS SCHLUESSEL, 'Betriebsingenieur' AS WERT FROM DUAL UNION
	            SELECT 40 AS SORTIERUNG, 'SM_EAP' AS SCHLUESSEL, 'Betriebsingenieursassistenten' AS WERT FROM DUAL UNION
	            SELECT 50 AS SORTIERUNG, 'SM_ETE' AS SCHLUESSEL, 'Betriebl. Ansprechpartner für die Elektrosicherheit' AS WERT FROM DUAL UNION
                SELECT 60 AS SORTIERUNG, 'ELEKTR_ANLAG_VERANTW' AS SCHLUESSEL, 'Elektro-Anlagenverantwortliche' AS WERT FROM DUAL UNION
                SELECT 70 AS SORTIERUNG, 'SM_EAP_VERTR' AS SCHLUESSEL, 'Betriebsbetreuer' AS WERT FROM DUAL UNION
                SELECT 73 AS SORTIERUNG, 'EMR_WERK' AS SCHLUESSEL, 'EMR Werkstatt' AS WERT FROM DUAL UNION
                SELECT 77 AS SORTIERUNG, 'EUB_W' AS SCHLUESSEL, 'TGA-Werkstatt' AS WERT FROM DUAL UNION
                SELECT 80 AS SORTIERUNG, 'EMSR_FLK' AS SCHLUESSEL, 'EMSR-Koordinator' AS WERT FROM DUAL UNION
	            SELECT 90 AS SORTIERUNG, 'SM_EAA_VERTR' AS SCHLUESSEL, 'TGA-Koordinator' AS WERT FROM DUAL UNION
	            SELECT 100 AS SORTIERUNG, 'SM_EAA' AS SCHLUESSEL, 'Indu-Koordinator' AS WERT FROM DUAL UNION
                SELECT 110 AS SORTIERUNG, 'SM_EA' AS SCHLUESSEL, 'IH-Betreuer' AS WERT FROM DUAL UNION
                SELECT 120 AS SORTIERUNG, 'EMSR_PL' AS SCHLUESSEL, 'EMSR-Planer' AS WERT FROM DUAL UNION
                SELECT 130 AS SORTIERUNG, 'EBH' AS SCHLUESSEL, 'HKLS-Planer' AS WERT FROM DUAL UNION
                SELECT 140 AS SORTIERUNG, 'ELT_ENG' AS SCHLUESSEL, 'ELT-Planer' AS WERT FROM DUAL UNION
                SELECT 150 AS SORTIERUNG, 'GA_PL' AS SCHLUESSEL, 'GA-Planer' AS WERT FROM DUAL UNION
                SELECT 160 AS SORTIERUNG, 'HB_PL' AS SCHLUESSEL, 'Hochbau-Planer' AS WERT FROM DUAL UNION
                SELECT 170 AS SORTIERUNG, 'EBA_E' AS SCHLUESSEL, '***PLS-Betreuer' AS WERT FROM DUAL UNION
	            SELECT 180 AS SORTIERUNG, 'EBS' AS SCHLUESSEL, 'Sicherheitstechnik/Kommunikationstechnik Ingenieure' AS WERT FROM DUAL UNION
	            SELECT 190 AS SORTIERUNG, 'PORTFOLIO_MANAGER' AS SCHLUESSEL, 'Portfolio Manager' AS WERT FROM DUAL UNION
                SELECT 200 AS SORTIERUNG, 'OBJECT_MANAGER' AS SCHLUESSEL, 'Object Manager' AS WERT FROM DUAL UNION
	            SELECT 210 AS SORTIERUNG, 'SM_SPB' AS SCHLUESSEL, 'Baubetreuer' AS WERT FROM DUAL UNION
	            SELECT 220 AS SORTIERUNG, 'APP_MAN' AS SCHLUESSEL, 'Approval Management' AS WERT FROM DUAL UNION
	            SELECT 230 AS SORTIERUNG, 'BRANDSCHUTZ_ING' AS SCHLUESSEL, 'Brandschutzing.' AS WERT FROM DUAL UNION
	            SELECT 240 AS SORTIERUNG, 'DOKU_VT_APA' AS SCHLUESSEL, 'Ansprechpartner Dokumentation Verfahrenstechnik' AS WERT FROM DUAL UNION
	            SELECT 250 AS SORTIERUNG, 'DOKU_VT_VERTR' AS SCHLUESSEL, 'Vertreter Dokumentation Verfahrenstechnik' AS WERT FROM DUAL UNION
	            /*SELECT 260 AS SORTIERUNG, 'DOKU_VT_ANLAG' AS SCHLUESSEL, 'Anlage(n) Dokumentation Verfahrenstechnik' AS WERT FROM DUAL UNION*/
	            SELECT 270 AS SORTIERUNG, 'DOKU_ELEKTRO_APA' AS SCHLUESSEL, 'Ansprechpartner Dokumentation Elektro' AS WERT FROM DUAL UNION
	            SELECT 280 AS SORTIERUNG, 'DOKU_TGA_APA' AS SCHLUESSEL, 'Ansprechpartner Dokumentation TGA' AS WERT FROM DUAL UNION
	            SELECT 290 AS SORTIERUNG, 'MRE_KOORD' AS SCHLUESSEL, 'MRE Koordinator/Firma' AS WERT FROM DUAL
            ),

            V_PERSONEN AS
            (
            SELECT
                q.SCHLUESSEL AS SPALTE,
                p.ID_GUID AS ID_PERSON,
                q.WERT AS QUALIFIKATION,
	            q.SCHLUESSEL || ';' || ID_GUID AS BETREUER,
	            p.NACHNAME || CASE WHEN p.VORNAME IS NOT NULL THEN (', ' || p.VORNAME || CASE WHEN p.ZUSATZKENNUNG IS NOT NULL THEN ' (' || p.ZUSATZKENNUNG || ')' END) END AS NAME,
	            p.NACHNAME,
	            p.VORNAME,
	            p.ZUSATZKENNUNG,
	            q.SORTIERUNG
            FROM
	            T_GEBAEUDE_PERSONEN p
	            LEFT JOIN V_QUALIFIKATIONEN q ON q.SCHLUESSEL = 'BETRIEB_LEITER'
            WHERE
	            BETRIEB_LEITER = '1'
	
            UNION

            SELECT
                q.SCHLUESSEL AS SPALTE,
                p.ID_GUID AS ID_PERSON,
                q.WERT AS QUALIFIKATION,
	            q.SCHLUESSEL || ';' || ID_GUID AS BETREUER,
	            p.NACHNAME || CASE WHEN p.VORNAME IS NOT NULL THEN (', ' || p.VORNAME || CASE WHEN p.ZUSATZKENNUNG IS NOT NULL THEN ' (' || p.ZUSATZKENNUNG || ')' END) END AS NAME,
	            p.NACHNAME,
	            p.VORNAME,
	            p.ZUSATZKENNUNG,
	            q.SORTIERUNG
            FROM
	            T_GEBAEUDE_PERSONEN p
	            LEFT JOIN V_QUALIFIKATIONEN q ON q.SCHLUESSEL = 'BETRIEB_ING'
            WHERE
	            p.BETRIEB_ING = '1'
	
            UNION

            SELECT
                q.SCHLUESSEL AS SPALTE,
                p.ID_GUID AS ID_PERSON,
                q.WERT AS QUALIFIKATION,
	            q.SCHLUESSEL || ';' || ID_GUID AS BETREUER,
	            p.NACHNAME || CASE WHEN p.VORNAME IS NOT NULL THEN (', ' || p.VORNAME || CASE WHEN p.ZUSATZKENNUNG IS NOT NULL THEN ' (' || p.ZUSATZKENNUNG || ')' END) END AS NAME,
	            p.NACHNAME,
	            p.VORNAME,
	            p.ZUSATZKENNUNG,
	            q.SORTIERUNG
            FROM
	            T_GEBAEUDE_PERSONEN p
	            LEFT JOIN V_QUALIFIKATIONEN q ON q.SCHLUESSEL = 'KOO_HKS'
            WHERE
	            p.KOO_HKS = '1'
	
            UNION

            SELECT
                q.SCHLUESSEL AS SPALTE,
                p.ID_GUID AS ID_PERSON,
                q.WERT AS QUALIFIKATION,
	            q.SCHLUESSEL || ';' || ID_GUID AS BETREUER,
	            p.NACHNAME || CASE WHEN p.VORNAME IS NOT NULL THEN (', ' || p.VORNAME || CASE WHEN p.ZUSATZKENNUNG IS NOT NULL THEN ' (' || p.ZUSATZKENNUNG || ')' END) END AS NAME,
	            p.NACHNAME,
	            p.VORNAME,
	            p.ZUSATZKENNUNG,
	            q.SORTIERUNG
            FROM
	            T_GEBAEUDE_PERSONEN p
	            LEFT JOIN V_QUALIFIKATIONEN q ON q.SCHLUESSEL = 'SM_ETE'
            WHERE
	            p.SM_ETE = '1'
	
            UNION

            SELECT
                q.SCHLUESSEL AS SPALTE,
                p.ID_GUID AS ID_PERSON,
                q.WERT AS QUALIFIKATION,
	            q.SCHLUESSEL || ';' || ID_GUID AS BETREUER,
	            p.NACHNAME || CASE WHEN p.VORNAME IS NOT NULL THEN (', ' || p.VORNAME || CASE WHEN p.ZUSATZKENNUNG IS NOT NULL THEN ' (' || p.ZUSATZKENNUNG || ')' END) END AS NAME,
	            p.NACHNAME,
	            p.VORNAME,
	            p.ZUSATZKENNUNG,
	            q.SORTIERUNG
            FROM
	            T_GEBAEUDE_PERSONEN p
	            LEFT JOIN V_QUALIFIKATIONEN q ON q.SCHLUESSEL = 'SM_EAP'
            WHERE
	            p.SM_EAP = '1'
	
            UNION

            SELECT
                q.SCHLUESSEL AS SPALTE,
                p.ID_GUID AS ID_PERSON,
                q.WERT AS QUALIFIKATION,
	            q.SCHLUESSEL || ';' || ID_GUID AS BETREUER,
	            p.NACHNAME || CASE WHEN p.VORNAME IS NOT NULL THEN (', ' || p.VORNAME || CASE WHEN p.ZUSATZKENNUNG IS NOT NULL THEN ' (' || p.ZUSATZKENNUNG || ')' END) END AS NAME,
	            p.NACHNAME,
	            p.VORNAME,
	            p.ZUSATZKENNUNG,
	            q.SORTIERUNG
            FROM
	            T_GEBAEUDE_PERSONEN p
	            LEFT JOIN V_QUALIFIKATIONEN q ON q.SCHLUESSEL = 'SM_EAP_VERTR'
            WHERE
	            p.SM_EAP_VERTR = '1'

            UNION

            SELECT
                q.SCHLUESSEL AS SPALTE,
                p.ID_GUID AS ID_PERSON,
                q.WERT AS QUALIFIKATION,
	            q.SCHLUESSEL || ';' || ID_GUID AS BETREUER,
	            p.NACHNAME || CASE WHEN p.VORNAME IS NOT NULL THEN (', ' || p.VORNAME || CASE WHEN p.ZUSATZKENNUNG IS NOT NULL THEN ' (' || p.ZUSATZKENNUNG || ')' END) END AS NAME,
	            p.NACHNAME,
	            p.VORNAME,
	            p.ZUSATZKENNUNG,
	            q.SORTIERUNG
            FROM
	            T_GEBAEUDE_PERSONEN p
	            LEFT JOIN V_QUALIFIKATIONEN q ON q.SCHLUESSEL = 'SM_EAA'
            WHERE
	            p.SM_EAA = '1'
	
            UNION

            SELECT
                q.SCHLUESSEL AS SPALTE,
                p.ID_GUID AS ID_PERSON,
                q.WERT AS QUALIFIKATION,
	            q.SCHLUESSEL || ';' || ID_GUID AS BETREUER,
	            p.NACHNAME || CASE WHEN p.VORNAME IS NOT NULL THEN (', ' || p.VORNAME || CASE WHEN p.ZUSATZKENNUNG IS NOT NULL THEN ' (' || p.ZUSATZKENNUNG || ')' END) END AS NAME,
	            p.NACHNAME,
	            p.VORNAME,
	            p.ZUSATZKENNUNG,
	            q.SORTIERUNG
            FROM
	            T_GEBAEUDE_PERSONEN p
	            LEFT JOIN V_QUALIFIKATIONEN q ON q.SCHLUESSEL = 'SM_EAA_VERTR'
            WHERE
	            p.SM_EAA_VERTR = '1'
	
            UNION

            SELECT
                q.SCHLUESSEL AS SPALTE,
                p.ID_GUID AS ID_PERSON,
                q.WERT AS QUALIFIKATION,
	            q.SCHLUESSEL || ';' || ID_GUID AS BETREUER,
	            p.NACHNAME || CASE WHEN p.VORNAME IS NOT NULL THEN (', ' || p.VORNAME || CASE WHEN p.ZUSATZKENNUNG IS NOT NULL THEN ' (' || p.ZUSATZKENNUNG || ')' END) END AS NAME,
	            p.NACHNAME,
	            p.VORNAME,
	            p.ZUSATZKENNUNG,
	            q.SORTIERUNG
            FROM
	            T_GEBAEUDE_PERSONEN p
	            LEFT JOIN V_QUALIFIKATIONEN q ON q.SCHLUESSEL = 'EMSR_FLK'
            WHERE
	            p.EMSR_FLK = '1'
	
            UNION

            SELECT
                q.SCHLUESSEL AS SPALTE,
                p.ID_GUID AS ID_PERSON,
                q.WERT AS QUALIFIKATION,
	            q.SCHLUESSEL || ';' || ID_GUID AS BETREUER,
	            p.NACHNAME || CASE WHEN p.VORNAME IS NOT NULL THEN (', ' || p.VORNAME || CASE WHEN p.ZUSATZKENNUNG IS NOT NULL THEN ' (' || p.ZUSATZKENNUNG || ')' END) END AS NAME,
	            p.NACHNAME,
	            p.VORNAME,
	            p.ZUSATZKENNUNG,
	            q.SORTIERUNG
            FROM
	            T_GEBAEUDE_PERSONEN p
	            LEFT JOIN V_QUALIFIKATIONEN q ON q.SCHLUESSEL = 'SM_EA'
            WHERE
	            p.SM_EA = '1'
	
            UNION

            SELECT
                q.SCHLUESSEL AS SPALTE,
                p.ID_GUID AS ID_PERSON,
                q.WERT AS QUALIFIKATION,
	            q.SCHLUESSEL || ';' || ID_GUID AS BETREUER,
	            p.NACHNAME || CASE WHEN p.VORNAME IS NOT NULL THEN (', ' || p.VORNAME || CASE WHEN p.ZUSATZKENNUNG IS NOT NULL THEN ' (' || p.ZUSATZKENNUNG || ')' END) END AS NAME,
	            p.NACHNAME,
	            p.VORNAME,
	            p.ZUSATZKENNUNG,
	            q.SORTIERUNG
            FROM
	            T_GEBAEUDE_PERSONEN p
	            LEFT JOIN V_QUALIFIKATIONEN q ON q.SCHLUESSEL = 'ELEKTR_ANLAG_VERANTW'
            WHERE
	            p.ELEKTR_ANLAG_VERANTW = '1'
	
            UNION

            SELECT
                q.SCHLUESSEL AS SPALTE,
                p.ID_GUID AS ID_PERSON,
                q.WERT AS QUALIFIKATION,
	            q.SCHLUESSEL || ';' || ID_GUID AS BETREUER,
	            p.NACHNAME || CASE WHEN p.VORNAME IS NOT NULL THEN (', ' || p.VORNAME || CASE WHEN p.ZUSATZKENNUNG IS NOT NULL THEN ' (' || p.ZUSATZKENNUNG || ')' END) END AS NAME,
	            p.NACHNAME,
	            p.VORNAME,
	            p.ZUSATZKENNUNG,
	            q.SORTIERUNG
            FROM
	            T_GEBAEUDE_PERSONEN p
	            LEFT JOIN V_QUALIFIKATIONEN q ON q.SCHLUESSEL = 'EBS'
            WHERE
	            p.EBS = '1'
	
            UNION

            SELECT
                q.SCHLUESSEL AS SPALTE,
                p.ID_GUID AS ID_PERSON,
                q.WERT AS QUALIFIKATION,
	            q.SCHLUESSEL || ';' || ID_GUID AS BETREUER,
	            p.NACHNAME || CASE WHEN p.VORNAME IS NOT NULL THEN (', ' || p.VORNAME || CASE WHEN p.ZUSATZKENNUNG IS NOT NULL THEN ' (' || p.ZUSATZKENNUNG || ')' END) END AS NAME,
	            p.NACHNAME,
	            p.VORNAME,
	            p.ZUSATZKENNUNG,
	            q.SORTIERUNG
            FROM
	            T_GEBAEUDE_PERSONEN p
	            LEFT JOIN V_QUALIFIKATIONEN q ON q.SCHLUESSEL = 'EBH'
            WHERE
	            p.EBH = '1'

            UNION

            SELECT
                q.SCHLUESSEL AS SPALTE,
                p.ID_GUID AS ID_PERSON,
                q.WERT AS QUALIFIKATION,
	            q.SCHLUESSEL || ';' || ID_GUID AS BETREUER,
	            p.NACHNAME || CASE WHEN p.VORNAME IS NOT NULL THEN (', ' || p.VORNAME || CASE WHEN p.ZUSATZKENNUNG IS NOT NULL THEN ' (' || p.ZUSATZKENNUNG || ')' END) END AS NAME,
	            p.NACHNAME,
	            p.VORNAME,
	            p.ZUSATZKENNUNG,
	            q.SORTIERUNG
            FROM
	            T_GEBAEUDE_PERSONEN p
	            LEFT JOIN V_QUALIFIKATIONEN q ON q.SCHLUESSEL = 'EBA_E'
            WHERE
	            p.EBA_E = '1'
	
            UNION

            SELECT
                q.SCHLUESSEL AS SPALTE,
                p.ID_GUID AS ID_PERSON,
                q.WERT AS QUALIFIKATION,
	            q.SCHLUESSEL || ';' || ID_GUID AS BETREUER,
	            p.NACHNAME || CASE WHEN p.VORNAME IS NOT NULL THEN (', ' || p.VORNAME || CASE WHEN p.ZUSATZKENNUNG IS NOT NULL THEN ' (' || p.ZUSATZKENNUNG || ')' END) END AS NAME,
	            p.NACHNAME,
	            p.VORNAME,
	            p.ZUSATZKENNUNG,
	            q.SORTIERUNG
            FROM
	            T_GEBAEUDE_PERSONEN p
	            LEFT JOIN V_QUALIFIKATIONEN q ON q.SCHLUESSEL = 'ELT_ENG'
            WHERE
	            p.ELT_ENG = '1'
	
            UNION

            SELECT
                q.SCHLUESSEL AS SPALTE,
                p.ID_GUID AS ID_PERSON,
                q.WERT AS QUALIFIKATION,
	            q.SCHLUESSEL || ';' || ID_GUID AS BETREUER,
	            p.NACHNAME || CASE WHEN p.VORNAME IS NOT NULL THEN (', ' || p.VORNAME || CASE WHEN p.ZUSATZKENNUNG IS NOT NULL THEN ' (' || p.ZUSATZKENNUNG || ')' END) END AS NAME,
	            p.NACHNAME,
	            p.VORNAME,
	            p.ZUSATZKENNUNG,
	            q.SORTIERUNG
            FROM
	            T_GEBAEUDE_PERSONEN p
	            LEFT JOIN V_QUALIFIKATIONEN q ON q.SCHLUESSEL = 'PORTFOLIO_MANAGER'
            WHERE
	            p.PORTFOLIO_MANAGER = '1'
	
            UNION

            SELECT
                q.SCHLUESSEL AS SPALTE,
                p.ID_GUID AS ID_PERSON,
                q.WERT AS QUALIFIKATION,
	            q.SCHLUESSEL || ';' || ID_GUID AS BETREUER,
	            p.NACHNAME || CASE WHEN p.VORNAME IS NOT NULL THEN (', ' || p.VORNAME || CASE WHEN p.ZUSATZKENNUNG IS NOT NULL THEN ' (' || p.ZUSATZKENNUNG || ')' END) END AS NAME,
	            p.NACHNAME,
	            p.VORNAME,
	            p.ZUSATZKENNUNG,
	            q.SORTIERUNG
            FROM
	            T_GEBAEUDE_PERSONEN p
	            LEFT JOIN V_QUALIFIKATIONEN q ON q.SCHLUESSEL = 'OBJECT_MANAGER'
            WHERE
	            p.OBJECT_MANAGER = '1'
	
            UNION

            SELECT
                q.SCHLUESSEL AS SPALTE,
                p.ID_GUID AS ID_PERSON,
                q.WERT AS QUALIFIKATION,
	            q.SCHLUESSEL || ';' || ID_GUID AS BETREUER,
	            p.NACHNAME || CASE WHEN p.VORNAME IS NOT NULL THEN (', ' || p.VORNAME || CASE WHEN p.ZUSATZKENNUNG IS NOT NULL THEN ' (' || p.ZUSATZKENNUNG || ')' END) END AS NAME,
	            p.NACHNAME,
	            p.VORNAME,
	            p.ZUSATZKENNUNG,
	            q.SORTIERUNG
            FROM
	            T_GEBAEUDE_PERSONEN p
	            LEFT JOIN V_QUALIFIKATIONEN q ON q.SCHLUESSEL = 'SM_SPB'
            WHERE
	            p.SM_SPB = '1'
	
            UNION

            SELECT
                q.SCHLUESSEL AS SPALTE,
                p.ID_GUID AS ID_PERSON,
                q.WERT AS QUALIFIKATION,
	            q.SCHLUESSEL || ';' || ID_GUID AS BETREUER,
	            p.NACHNAME || CASE WHEN p.VORNAME IS NOT NULL THEN (', ' || p.VORNAME || CASE WHEN p.ZUSATZKENNUNG IS NOT NULL THEN ' (' || p.ZUSATZKENNUNG || ')' END) END AS NAME,
	            p.NACHNAME,
	            p.VORNAME,
	            p.ZUSATZKENNUNG,
	            q.SORTIERUNG
            FROM
	            T_GEBAEUDE_PERSONEN p
	            LEFT JOIN V_QUALIFIKATIONEN q ON q.SCHLUESSEL = 'APP_MAN'
            WHERE
	            p.APP_MAN = '1'
	
            UNION

            SELECT
                q.SCHLUESSEL AS SPALTE,
                p.ID_GUID AS ID_PERSON,
                q.WERT AS QUALIFIKATION,
	            q.SCHLUESSEL || ';' || ID_GUID AS BETREUER,
	            p.NACHNAME || CASE WHEN p.VORNAME IS NOT NULL THEN (', ' || p.VORNAME || CASE WHEN p.ZUSATZKENNUNG IS NOT NULL THEN ' (' || p.ZUSATZKENNUNG || ')' END) END AS NAME,
	            p.NACHNAME,
	            p.VORNAME,
	            p.ZUSATZKENNUNG,
	            q.SORTIERUNG
            FROM
	            T_GEBAEUDE_PERSONEN p
	            LEFT JOIN V_QUALIFIKATIONEN q ON q.SCHLUESSEL = 'BRANDSCHUTZ_ING'
            WHERE
	            p.BRANDSCHUTZ_ING = '1'
	
            UNION

            SELECT
                q.SCHLUESSEL AS SPALTE,
                p.ID_GUID AS ID_PERSON,
                q.WERT AS QUALIFIKATION,
	            q.SCHLUESSEL || ';' || ID_GUID AS BETREUER,
	            p.NACHNAME || CASE WHEN p.VORNAME IS NOT NULL THEN (', ' || p.VORNAME || CASE WHEN p.ZUSATZKENNUNG IS NOT NULL THEN ' (' || p.ZUSATZKENNUNG || ')' END) END AS NAME,
	            p.NACHNAME,
	            p.VORNAME,
	            p.ZUSATZKENNUNG,
	            q.SORTIERUNG
            FROM
	            T_GEBAEUDE_PERSONEN p
	            LEFT JOIN V_QUALIFIKATIONEN q ON q.SCHLUESSEL = 'DOKU_VT_APA'
            WHERE
	            p.DOKU_VT_APA = '1'
	
            UNION

            SELECT
                q.SCHLUESSEL AS SPALTE,
                p.ID_GUID AS ID_PERSON,
                q.WERT AS QUALIFIKATION,
	            q.SCHLUESSEL || ';' || ID_GUID AS BETREUER,
	            p.NACHNAME || CASE WHEN p.VORNAME IS NOT NULL THEN (', ' || p.VORNAME || CASE WHEN p.ZUSATZKENNUNG IS NOT NULL THEN ' (' || p.ZUSATZKENNUNG || ')' END) END AS NAME,
	            p.NACHNAME,
	            p.VORNAME,
	            p.ZUSATZKENNUNG,
	            q.SORTIERUNG
            FROM
	            T_GEBAEUDE_PERSONEN p
	            LEFT JOIN V_QUALIFIKATIONEN q ON q.SCHLUESSEL = 'DOKU_VT_VERTR'
            WHERE
	            p.DOKU_VT_VERTR = '1'

            /*
            UNION

            SELECT
                q.SCHLUESSEL AS SPALTE,
                p.ID_GUID AS ID_PERSON,
                q.WERT AS QUALIFIKATION,
	            q.SCHLUESSEL || ';' || ID_GUID AS BETREUER,
	            p.NACHNAME || CASE WHEN p.VORNAME IS NOT NULL THEN (', ' || p.VORNAME || CASE WHEN p.ZUSATZKENNUNG IS NOT NULL THEN ' (' || p.ZUSATZKENNUNG || ')' END) END AS NAME,
	            p.NACHNAME,
	            p.VORNAME,
	            p.ZUSATZKENNUNG,
	            q.SORTIERUNG
            FROM
	            T_GEBAEUDE_PERSONEN p
	            LEFT JOIN V_QUALIFIKATIONEN q ON q.SCHLUESSEL = 'DOKU_VT_ANLAG'
            WHERE
	            p.DOKU_VT_ANLAG = '1'
            */

            UNION

            SELECT
                q.SCHLUESSEL AS SPALTE,
                p.ID_GUID AS ID_PERSON,
                q.WERT AS QUALIFIKATION,
	            q.SCHLUESSEL || ';' || ID_GUID AS BETREUER,
	            p.NACHNAME || CASE WHEN p.VORNAME IS NOT NULL THEN (', ' || p.VORNAME || CASE WHEN p.ZUSATZKENNUNG IS NOT NULL THEN ' (' || p.ZUSATZKENNUNG || ')' END) END AS NAME,
	            p.NACHNAME,
	            p.VORNAME,
	            p.ZUSATZKENNUNG,
	            q.SORTIERUNG
            FROM
	            T_GEBAEUDE_PERSONEN p
	            LEFT JOIN V_QUALIFIKATIONEN q ON q.SCHLUESSEL = 'DOKU_ELEKTRO_APA'
            WHERE
	            p.DOKU_ELEKTRO_APA = '1'
	
            UNION

            SELECT
                q.SCHLUESSEL AS SPALTE,
                p.ID_GUID AS ID_PERSON,
                q.WERT AS QUALIFIKATION,
	            q.SCHLUESSEL || ';' || ID_GUID AS BETREUER,
	            p.NACHNAME || CASE WHEN p.VORNAME IS NOT NULL THEN (', ' || p.VORNAME || CASE WHEN p.ZUSATZKENNUNG IS NOT NULL THEN ' (' || p.ZUSATZKENNUNG || ')' END) END AS NAME,
	            p.NACHNAME,
	            p.VORNAME,
	            p.ZUSATZKENNUNG,
	            q.SORTIERUNG
            FROM
	            T_GEBAEUDE_PERSONEN p
	            LEFT JOIN V_QUALIFIKATIONEN q ON q.SCHLUESSEL = 'DOKU_TGA_APA'
            WHERE
	            p.DOKU_TGA_APA = '1'

            UNION

            SELECT
                q.SCHLUESSEL AS SPALTE,
                p.ID_GUID AS ID_PERSON,
                q.WERT AS QUALIFIKATION,
	            q.SCHLUESSEL || ';' || ID_GUID AS BETREUER,
	            p.NACHNAME || CASE WHEN p.VORNAME IS NOT NULL THEN (', ' || p.VORNAME || CASE WHEN p.ZUSATZKENNUNG IS NOT NULL THEN ' (' || p.ZUSATZKENNUNG || ')' END) END AS NAME,
	            p.NACHNAME,
	            p.VORNAME,
	            p.ZUSATZKENNUNG,
	            q.SORTIERUNG
            FROM
	            T_GEBAEUDE_PERSONEN p
	            LEFT JOIN V_QUALIFIKATIONEN q ON q.SCHLUESSEL = 'MRE_KOORD'
            WHERE
	            p.MRE_KOORD = '1'

            UNION

            /* Ab hier neue Qualifikationen */
            SELECT
                q.SCHLUESSEL AS SPALTE,
                p.ID_GUID AS ID_PERSON,
                q.WERT AS QUALIFIKATION,
	            q.SCHLUESSEL || ';' || ID_GUID AS BETREUER,
	            p.NACHNAME || CASE WHEN p.VORNAME IS NOT NULL THEN (', ' || p.VORNAME || CASE WHEN p.ZUSATZKENNUNG IS NOT NULL THEN ' (' || p.ZUSATZKENNUNG || ')' END) END AS NAME,
	            p.NACHNAME,
	            p.VORNAME,
	            p.ZUSATZKENNUNG,
	            q.SORTIERUNG
            FROM
	            T_GEBAEUDE_PERSONEN p
	            LEFT JOIN V_QUALIFIKATIONEN q ON q.SCHLUESSEL = 'EMSR_PL'
            WHERE
	            p.EMSR_PL = '1'

            UNION

            SELECT
                q.SCHLUESSEL AS SPALTE,
                p.ID_GUID AS ID_PERSON,
                q.WERT AS QUALIFIKATION,
	            q.SCHLUESSEL || ';' || ID_GUID AS BETREUER,
	            p.NACHNAME || CASE WHEN p.VORNAME IS NOT NULL THEN (', ' || p.VORNAME || CASE WHEN p.ZUSATZKENNUNG IS NOT NULL THEN ' (' || p.ZUSATZKENNUNG || ')' END) END AS NAME,
	            p.NACHNAME,
	            p.VORNAME,
	            p.ZUSATZKENNUNG,
	            q.SORTIERUNG
            FROM
	            T_GEBAEUDE_PERSONEN p
	            LEFT JOIN V_QUALIFIKATIONEN q ON q.SCHLUESSEL = 'GA_PL'
            WHERE
	            p.GA_PL = '1'

            UNION

            SELECT
                q.SCHLUESSEL AS SPALTE,
                p.ID_GUID AS ID_PERSON,
                q.WERT AS QUALIFIKATION,
	            q.SCHLUESSEL || ';' || ID_GUID AS BETREUER,
	            p.NACHNAME || CASE WHEN p.VORNAME IS NOT NULL THEN (', ' || p.VORNAME || CASE WHEN p.ZUSATZKENNUNG IS NOT NULL THEN ' (' || p.ZUSATZKENNUNG || ')' END) END AS NAME,
	            p.NACHNAME,
	            p.VORNAME,
	            p.ZUSATZKENNUNG,
	            q.SORTIERUNG
            FROM
	            T_GEBAEUDE_PERSONEN p
	            LEFT JOIN V_QUALIFIKATIONEN q ON q.SCHLUESSEL = 'HB_PL'
            WHERE
	            p.HB_PL = '1'

            UNION

            SELECT
                q.SCHLUESSEL AS SPALTE,
                p.ID_GUID AS ID_PERSON,
                q.WERT AS QUALIFIKATION,
	            q.SCHLUESSEL || ';' || ID_GUID AS BETREUER,
	            p.NACHNAME || CASE WHEN p.VORNAME IS NOT NULL THEN (', ' || p.VORNAME || CASE WHEN p.ZUSATZKENNUNG IS NOT NULL THEN ' (' || p.ZUSATZKENNUNG || ')' END) END AS NAME,
	            p.NACHNAME,
	            p.VORNAME,
	            p.ZUSATZKENNUNG,
	            q.SORTIERUNG
            FROM
	            T_GEBAEUDE_PERSONEN p
	            LEFT JOIN V_QUALIFIKATIONEN q ON q.SCHLUESSEL = 'EMR_WERK'
            WHERE
	            p.EMR_WERK = '1'

            UNION

            SELECT
                q.SCHLUESSEL AS SPALTE,
                p.ID_GUID AS ID_PERSON,
                q.WERT AS QUALIFIKATION,
	            q.SCHLUESSEL || ';' || ID_GUID AS BETREUER,
	            p.NACHNAME || CASE WHEN p.VORNAME IS NOT NULL THEN (', ' || p.VORNAME || CASE WHEN p.ZUSATZKENNUNG IS NOT NULL THEN ' (' || p.ZUSATZKENNUNG || ')' END) END AS NAME,
	            p.NACHNAME,
	            p.VORNAME,
	            p.ZUSATZKENNUNG,
	            q.SORTIERUNG
            FROM
	            T_GEBAEUDE_PERSONEN p
	            LEFT JOIN V_QUALIFIKATIONEN q ON q.SCHLUESSEL = 'EUB_W'
            WHERE
	            p.EUB_W = '1'
            )
            ");

        /// <summary>
        /// V_SPALTEN is a constant table of column names (SPALTE), display texts (ALIAS) and sort
        /// numbers, built as one SELECT from DUAL per row joined by UNION. The final row carries no
        /// UNION, so a row appended at the end needs one added to the row before it. Sort numbers
        /// run from 10 to 580 in steps of 10 with 35 inserted, and gaps remain where rows are
        /// commented out. Every qualification key from m_SQLPersonen appears here as SPALTE with
        /// the same text and in the same relative order. string.Format without arguments returns
        /// the text unchanged, but a single brace would throw FormatException.
        /// </summary>
        private string m_SQLSpalten =
            string.Format(
            @"
            WITH V_SPALTEN AS
            (
                SELECT  10 AS SORTIERUNG, 'LIEGENSCHAFT' AS SPALTE, 'Liegenschaft' AS ALIAS FROM DUAL UNION
                SELECT  20 AS SORTIERUNG, 'ID_GEBAEUDE' AS SPALTE, 'Gebäude' AS ALIAS FROM DUAL UNION
                SELECT  30 AS SORTIERUNG, 'GEBAEUDETEIL' AS SPALTE, 'Gebäudeteil' AS ALIAS FROM DUAL UNION
                SELECT  35 AS SORTIERUNG, 'HAUPTGEBAEUDETEIL' AS SPALTE, 'Hauptgebäudeteil' AS ALIAS FROM DUAL UNION
                SELECT  40 AS SORTIERUNG, 'GEBAEUDE_BETREUUNGSSCHWERPUNKT' AS SPALTE, 'Betreuungsschwerpunkt' AS ALIAS FROM DUAL UNION
                SELECT  50 AS SORTIERUNG, 'BETRIEB_BEZ' AS SPALTE, 'Betriebsbezeichnung' AS ALIAS FROM DUAL UNION
                SELECT  60 AS SORTIERUNG, 'BETRIEB_BEZ_BEMERKUNG' AS SPALTE, 'Bemerkung Betriebsbezeichnung' AS ALIAS FROM DUAL UNION
                SELECT  70 AS SORTIERUNG, 'GEBAEUDE_BETREIBER' AS SPALTE, 'Gebäude - Betreiber' AS ALIAS FROM DUAL UNION
                SELECT  80 AS SORTIERUNG, 'TYP' AS SPALTE, 'Typ' AS ALIAS FROM DUAL UNION 
                SELECT  90 AS SORTIERUNG, 'BETRIEB_LEITER' AS SPALTE, 'Betriebsleiter' AS ALIAS FROM DUAL UNION
                SELECT 100 AS SORTIERUNG, 'KOO_HKS' AS SPALTE, 'Technischer Koordinator des Betriebes' AS ALIAS FROM DUAL UNION
                SELECT 110 AS SORTIERUNG, 'BETRIEB_ING' AS SPALTE, 'Betriebsingenieur' AS ALIAS FROM DUAL UNION
                SELECT 120 AS SORTIERUNG, 'SM_EAP' AS SPALTE, 'Betriebsingenieursassistenten' AS ALIAS FROM DUAL UNION
                /*SELECT 130 AS SORTIERUNG, 'SORTIER' AS SPALTE, 'Sortierfeld' AS ALIAS FROM DUAL UNION*/
                SELECT 140 AS SORTIERUNG, 'BETRIEB_PLANGRUPPE_IH' AS SPALTE, 'IH-Planergruppe des Betriebes' AS ALIAS FROM DUAL UNION
                SELECT 150 AS SORTIERUNG, 'T3_MELDUNG_ANLEGEN' AS SPALTE, 'Fachgewerkbeauftragung SM-ER für Laborbereiche: T3-Meldung anlegen' AS ALIAS FROM DUAL UNION
                SELECT 160 AS SORTIERUNG, 'SPARTEN' AS SPALTE, 'Businessektor' AS ALIAS FROM DUAL UNION
                /*SELECT 170 AS SORTIERUNG, 'STATUS' AS SPALTE, 'Status' AS ALIAS FROM DUAL UNION*/
                SELECT 180 AS SORTIERUNG, 'SM_ETE' AS SPALTE, 'Betriebl. Ansprechpartner für die Elektrosicherheit' AS ALIAS FROM DUAL UNION
                SELECT 190 AS SORTIERUNG, 'ELEKTR_ANLAG_VERANTW' AS SPALTE, 'Elektro-Anlagenverantwortliche' AS ALIAS FROM DUAL UNION
                SELECT 200 AS SORTIERUNG, 'SM_EAP_VERTR' AS SPALTE, 'Betriebsbetreuer' AS ALIAS FROM DUAL UNION
                SELECT 210 AS SORTIERUNG, 'EMR_WERK' AS SPALTE, 'EMR Werkstatt' AS ALIAS FROM DUAL UNION
                SELECT 220 AS SORTIERUNG, 'EUB_W' AS SPALTE, 'TGA-Werkstatt' AS ALIAS FROM DUAL UNION
                SELECT 230 AS SORTIERUNG, 'EMSR_FLK' AS SPALTE, 'EMSR-Koordinator' AS ALIAS FROM DUAL UNION
                SELECT 240 AS SORTIERUNG, 'SM_EAA_VERTR' AS SPALTE, 'TGA-Koordinator' AS ALIAS FROM DUAL UNION
                SELECT 250 AS SORTIERUNG, 'SM_EAA' AS SPALTE, 'Indu-Koordinator' AS ALIAS FROM DUAL UNION
                SELECT 260 AS SORTIERUNG, 'SM_EA' AS SPALTE, 'IH-Betreuer' AS ALIAS FROM DUAL UNION
                SELECT 270 AS SORTIERUNG, 'EMSR_PL' AS SPALTE, 'EMSR-Planer' AS ALIAS FROM DUAL UNION
                SELECT 280 AS SORTIERUNG, 'EBH' AS SPALTE, 'HKLS-Planer' AS ALIAS FROM DUAL UNION
                SELECT 290 AS SORTIERUNG, 'ELT_ENG' AS SPALTE, 'ELT-Planer' AS ALIAS FROM DUAL UNION
                SELECT 300 AS SORTIERUNG, 'GA_PL' AS SPALTE, 'GA-Planer' AS ALIAS FROM DUAL UNION
                SELECT 310 AS SORTIERUNG, 'HB_PL' AS SPALTE, 'Hochbau-Planer' AS ALIAS FROM DUAL UNION
                SELECT 320 AS SORTIERUNG, 'EBA_E' AS SPALTE, '***PLS-Betreuer' AS ALIAS FROM DUAL UNION
                SELECT 330 AS SORTIERUNG, 'SAP_GEW' AS SPALTE, 'SAP-Gewerk' AS ALIAS FROM DUAL UNION
                /*SELECT 340 AS SORTIERUNG, 'ENERGIERAUM_PATEN' AS SPALTE, 'Energieraum Paten' AS ALIAS FROM DUAL UNION*/
                SELECT 350 AS SORTIERUNG, 'EBS' AS SPALTE, 'Sicherheitstechnik/Kommunikationstechnik Ingenieure' AS ALIAS FROM DUAL UNION
                SELECT 360 AS SORTIERUNG, 'KST' AS SPALTE, 'Kostenstelle' AS ALIAS FROM DUAL UNION
                SELECT 370 AS SORTIERUNG, 'PORTFOLIO_MANAGER' AS SPALTE, 'Portfolio Manager' AS ALIAS FROM DUAL UNION
                SELECT 380 AS SORTIERUNG, 'OBJECT_MANAGER' AS SPALTE, 'Object Manager' AS ALIAS FROM DUAL UNION
                SELECT 390 AS SORTIERUNG, 'SM_SPB' AS SPALTE, 'Baubetreuer' AS ALIAS FROM DUAL UNION
                SELECT 400 AS SORTIERUNG, 'APP_MAN' AS SPALTE, 'Approval Management' AS ALIAS FROM DUAL UNION
                SELECT 410 AS SORTIERUNG, 'SAP_KNOTEN' AS SPALTE, 'SAP Knoten' AS ALIAS FROM DUAL UNION
                SELECT 420 AS SORTIERUNG, 'CLUSTER' AS SPALTE, 'Cluster FS=Full Service SC=Shell ' || CHR(38) || ' Core LH=Leashold' AS ALIAS FROM DUAL UNION
                SELECT 430 AS SORTIERUNG, 'BETREIBERMODELL' AS SPALTE, 'Betreibermodell intern' AS ALIAS FROM DUAL UNION
                SELECT 440 AS SORTIERUNG, 'BETREIBERMODELL_EXTERN' AS SPALTE, 'Betreibermodell extern' AS ALIAS FROM DUAL UNION
                SELECT 450 AS SORTIERUNG, 'GEBAEUDEART' AS SPALTE, 'Gebäudeart' AS ALIAS FROM DUAL UNION
                SELECT 460 AS SORTIERUNG, 'KOMMENTAR1' AS SPALTE, 'Kommentar' AS ALIAS FROM DUAL UNION
                /*SELECT 470 AS SORTIERUNG, 'KOMMENTAR2' AS SPALTE, 'weitere Kommentare' AS ALIAS FROM DUAL UNION*/
                SELECT 480 AS SORTIERUNG, 'BRANDSCHUTZ_ING' AS SPALTE, 'Brandschutzing.' AS ALIAS FROM DUAL UNION
                SELECT 490 AS SORTIERUNG, 'EINTEILUNG_WERK' AS SPALTE, 'Einteilung des Werkes in 1, 2 oder Infra' AS ALIAS FROM DUAL UNION
                SELECT 500 AS SORTIERUNG, 'T1_RELEVANT' AS SPALTE, 'T1 Relevant' AS ALIAS FROM DUAL UNION
                SELECT 510 AS SORTIERUNG, 'DOKU_VT_APA' AS SPALTE, 'Ansprechpartner Dokumentation Verfahrenstechnik' AS ALIAS FROM DUAL UNION
                SELECT 520 AS SORTIERUNG, 'DOKU_VT_VERTR' AS SPALTE, 'Vertreter Dokumentation Verfahrenstechnik' AS ALIAS FROM DUAL UNION
                SELECT 530 AS SORTIERUNG, 'DOKU_VT_ANLAG' AS SPALTE, 'Anlage(n) Dokumentation Verfahrenstechnik' AS ALIAS FROM DUAL UNION
                SELECT 540 AS SORTIERUNG, 'DOKU_ELEKTRO_APA' AS SPALTE, 'Ansprechpartner Dokumentation Elektro' AS ALIAS FROM DUAL UNION
                SELECT 550 AS SORTIERUNG, 'DOKU_TGA_APA' AS SPALTE, 'Ansprechpartner Dokumentation TGA' AS ALIAS FROM DUAL UNION
                SELECT 560 AS SORTIERUNG, 'MRE_KOORD' AS SPALTE, 'MRE Koordinator/Firma' AS ALIAS FROM DUAL UNION
                SELECT 570 AS SORTIERUNG, 'VIP_RAEUME' AS SPALTE, 'Räume mit VIP-Status' AS ALIAS FROM DUAL UNION
                SELECT 580 AS SORTIERUNG, 'BEMERKUNGEN' AS SPALTE, 'Bemerkungen' AS ALIAS FROM DUAL
            )
            ");

		#endregion
	}
}
