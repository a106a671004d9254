/*
 * Holds the fixed layout settings and SQL text for building a ClosedXML workbook, then prepares
 * the per-run state in the constructor. The settings are heading texts, RGB colours, row and sheet
 * positions and column-width bounds. The two SQL strings are WITH-clause prefixes: one turns role
 * flags on person rows into one row per role and person, the other lists report columns with
 * display names and order. The constructor checks drive X for a marker file, takes the target
 * database from the main form and creates a timestamped log file in the temp folder. It also picks
 * the cvUDV.mdb parameter path and derives create and rights flags from the main form's table
 * rights.
 */
using System;
using System.Data.OleDb;
using System.Drawing;
using System.Linq;
using System.IO;
using System.Reflection;
using ClosedXML.Excel;
using syneVo;
using SYVELIO;
using MelleLor;
using System.Net.Http;

namespace PrjObviro

{
    public partial class Betreuungsliste_Sicherug
    {
        /// <summary>
        /// Starts empty, and the constructor below does not set it.
        /// </summary>
        private string m_VerbStr = "";

        /// <summary>
        /// Starts true. The constructor never resets it, so every new instance begins with it set.
        /// The same holds for m_fgBetreuerLoeschen and m_fgExcel below.
        /// </summary>
        private bool m_fgChecked = true;


        private bool m_fgBetreuerLoeschen = true;

        private bool m_fgExcel = true;

        /// <summary>
        /// Starts empty. The constructor leaves it as is, so any path has to be assigned after
        /// construction.
        /// </summary>
        private string m_BezeichnerPfad = "";
        /// <summary>
        /// The three heading rows are 1, 4 and 5, and m_ZeileDaten is 6. The values rise in that
        /// order, with data one row below the third heading. Rows 2 and 3 get no constant of their
        /// own.
        /// </summary>
        private int m_ZeileUeberschrift1 = 1;
        private int m_ZeileUeberschrift2 = 4;
        private int m_ZeileUeberschrift3 = 5;
        private string m_UeberschriftGebaeudeInfo = "Informationen zu den Gebäuden/Betrieben";
        /// <summary>
        /// Color.FromArgb with three arguments builds a fully opaque colour (alpha 255) from red,
        /// green and blue values in 0..255. Every colour field in this class is built that way, so
        /// no colour here carries transparency.
        /// </summary>
        private Color m_FarbeUeberschriftGebaeudeInfo = Color.FromArgb(96, 74, 123);
        private string m_UeberschriftStatus = "Status";
        private string m_UeberschriftTechnik = "Technik";
        private Color m_FarbeUeberschriftTechnik = Color.FromArgb(37, 64, 97);
        private string m_UeberschriftBau = "Bau/FM";
        private Color m_FarbeUeberschriftBau = Color.FromArgb(74, 69, 42);
        private string m_UeberschriftFS = "F+S";
        /// <summary>
        /// Same RGB value as m_FarbeTeamRot. Each field is its own value, so changing one leaves
        /// the other as it is.
        /// </summary>
        private Color m_FarbeUeberschriftFS = Color.FromArgb(255, 0, 0);
        private Color m_FarbeUeberschriftAppMan = Color.FromArgb(0, 32, 96);
        private string m_UeberschriftTGA = "TGA";
        /// <summary>
        /// TGA and T1 headings share this RGB value but live in separate fields, so they can be
        /// recoloured independently.
        /// </summary>
        private Color m_FarbeUeberschriftTGA = Color.FromArgb(85, 142, 213);
        private string m_UeberschriftT1 = "T1";
        private Color m_FarbeUeberschriftT1 = Color.FromArgb(85, 142, 213);
        private string m_UeberschriftAnlagenDoku = "";
        private Color m_FarbeUeberschriftAnlagenDoku = Color.FromArgb(119, 147, 60);
        private string m_UeberschriftReinigung = "";
        private Color m_FarbeUeberschriftReinigung = Color.FromArgb(217, 150, 148);
        private string m_UeberschriftVIP = "";
        private Color m_FarbeUeberschriftVIP = Color.FromArgb(217, 150, 148);
        private string m_Ueberschrift2Elektrosicherheit = "Elektrosicherheit";
        private Color m_FarbeUeberschrift2Elektrosicherheit = Color.FromArgb(127, 127, 127);
        private string m_Ueberschrift2Anlagenbetreuung = "MSR-Anlagenbetreuung";
        /// <summary>
        /// The value (49, 133, 156) appears in four second-level colour fields here and below:
        /// Anlagenbetreuung, SAPGewerk, Elektrobetreuer and ElektroanlagenVerantwortlicher.
        /// Changing the shared look means editing all four.
        /// </summary>
        private Color m_FarbeUeberschrift2Anlagenbetreuung = Color.FromArgb(49, 133, 156);
        private string m_Ueberschrift2SAPGewerk = "";
        private Color m_FarbeUeberschrift2SAPGewerk = Color.FromArgb(49, 133, 156);
        private string m_Ueberschrift2Elektrobetreuer = "Elektrobetreuer";
        private Color m_FarbeUeberschrift2Elektrobetreuer = Color.FromArgb(49, 133, 156);
        private string m_Ueberschrift2ElektroanlagenVerantwortlicher = "";
        private Color m_FarbeUeberschrift2ElektroanlagenVerantwortlicher = Color.FromArgb(49, 133, 156);
        private string m_Ueberschrift2BuildingTechnologies = "Building Technologies";
        /// <summary>
        /// The value (228, 108, 10) is shared by four second-level colour fields:
        /// BuildingTechnologies, EnergieraumPaten, Versorgungstechnik and Gebaeudeautomation.
        /// </summary>
        private Color m_FarbeUeberschrift2BuildingTechnologies = Color.FromArgb(228, 108, 10);
        private string m_Ueberschrift2EnergieraumPaten = "";
        private Color m_FarbeUeberschrift2EnergieraumPaten = Color.FromArgb(228, 108, 10);
        /// <summary>
        /// The escape sequence \r\n puts a CR LF pair in the text, so this heading is two lines:
        /// "Labor- und" and "Versorgungstechnik".
        /// </summary>
        private string m_Ueberschrift2Versorgungstechnik = "Labor- und\r\nVersorgungstechnik";
        private Color m_FarbeUeberschrift2Versorgungstechnik = Color.FromArgb(228, 108, 10);
        /// <summary>
        /// Same text and colour as m_Ueberschrift2BuildingTechnologies, but held in separate
        /// fields. Editing one leaves the other unchanged.
        /// </summary>
        private string m_Ueberschrift2Gebaeudeautomation = "Building Technologies";
        private Color m_FarbeUeberschrift2Gebaeudeautomation = Color.FromArgb(228, 108, 10);
        private string m_Ueberschrift2Anlagendokumentation = "Anlagendokumentation";
        private Color m_FarbeUeberschrift2Anlagendokumentation = Color.FromArgb(119, 147, 60);
        private string m_Ueberschrift2Reinigung = "Reinigung";
        private Color m_FarbeUeberschrift2Reinigung = Color.FromArgb(217, 150, 148);
        /// <summary>
        /// The question mark is part of the literal heading text.
        /// </summary>
        private string m_Ueberschrift2VIP = "VIP?";
        private Color m_FarbeUeberschrift2VIP = Color.FromArgb(217, 150, 148);
        /// <summary>
        /// Six team colours. Red matches the F+S heading colour, and none of the six repeats
        /// another within this group.
        /// </summary>
        private Color m_FarbeTeamRot = Color.FromArgb(255, 0, 0);
        private Color m_FarbeTeamGruen = Color.FromArgb(0, 176, 80);
        private Color m_FarbeTeamBlau = Color.FromArgb(0, 112, 192);
        private Color m_FarbeTeamGelb = Color.FromArgb(255, 255, 0);
        private Color m_FarbeTeamIntraServ = Color.FromArgb(255, 153, 255);
        private Color m_FarbeTeamZuKlaeren = Color.FromArgb(69, 253, 231);
        private Color m_FarbeBetreiberFM = Color.FromArgb(148, 138, 84);
        /// <summary>
        /// m_FarbeSO_EUB equals m_FarbeFelderSO_EUB and m_FarbeFelderBuildingTechnologies, all
        /// (255, 204, 102). m_FarbeSO_EIP equals m_FarbeFelderSO_EIP and
        /// m_FarbeFelderAnlagenbetreuung, all (183, 222, 232).
        /// </summary>
        private Color m_FarbeSO_EUB = Color.FromArgb(255, 204, 102);
        private Color m_FarbeSO_EIP = Color.FromArgb(183, 222, 232);
        private Color m_FarbeSchriftBearbeitung = Color.FromArgb(127, 127, 127);
        private Color m_FarbeUeberschriftGebaeudeBetriebe = Color.FromArgb(179, 162, 199);
        private Color m_FarbeUeberschriftBuildingTechnologies = Color.FromArgb(255, 153, 51);
        private Color m_FarbeUeberschriftBauFM = Color.FromArgb(148, 138, 84);
        private Color m_FarbeUeberschriftBrandschutzing = Color.FromArgb(230, 185, 184);
        private Color m_FarbeFelderElektrosicherheit = Color.FromArgb(217, 217, 217);
        private Color m_FarbeFelderAnlagenbetreuung = Color.FromArgb(183, 222, 232);
        private Color m_FarbeFelderBuildingTechnologies = Color.FromArgb(255, 204, 102);
        private Color m_FarbeFelderBauFM = Color.FromArgb(255, 255, 106);
        private Color m_FarbeFelderAnlagendokumentation = Color.FromArgb(195, 214, 155);
        /// <summary>
        /// Reinigung cells use (217, 150, 148), the same as the Reinigung and VIP headings. VIP
        /// cells differ: they use (195, 214, 155), the Anlagendokumentation cell colour.
        /// </summary>
        private Color m_FarbeFelderReinigung = Color.FromArgb(217, 150, 148);
        private Color m_FarbeFelderVIP = Color.FromArgb(195, 214, 155);
        private Color m_FarbeFelderGebaeudebetreiberFM = Color.FromArgb(148, 138, 84);
        private Color m_FarbeFelderSO_EUB = Color.FromArgb(255, 204, 102);
        private Color m_FarbeFelderSO_EIP = Color.FromArgb(183, 222, 232);
        /// <summary>
        /// A bounds pair, 45 above and 20 below. Keep the minimum no larger than the maximum, or no
        /// width can satisfy both.
        /// </summary>
        private int MaximaleSpaltenbreite = 45;
        private int MinimaleSpaltenbreite = 20;

        /// <summary>
        /// First data row. It is one row below the third heading row (5).
        /// </summary>
        private int m_ZeileDaten = 6;

        #region REVIEWANPASSUNG 13.03.2025 - sheets im workbook
        /// <summary>
        /// Worksheet positions 1, 2 and 3, one per sheet. They must stay distinct, or two names
        /// would address the same sheet.
        /// </summary>
        private int m_SheetDaten = 1;
        private int m_SheetVersion = 2;
        private int m_SheetLegende = 3;
        #endregion

        private Color m_HellBlau = Color.FromArgb(165, 190, 225);

        /// <summary>
        /// The text is only a WITH prefix ending after V_PERSONEN, so a main SELECT must follow.
        /// string.Format has no placeholders, so the text passes unchanged; literal braces would
        /// need doubling. V_QUALIFIKATIONEN has 25 role keys, with 23 commented out. V_PERSONEN
        /// unions one branch per key, taking persons whose flag column is '1'. A person with three
        /// flags gives three rows. Each LEFT JOIN has a constant key, so a key missing from
        /// V_QUALIFIKATIONEN gives null SPALTE and SORTIERUNG. BETREUER is key;ID_GUID. NAME from
        /// N, V, Z reads 'N, V (Z)'; Z is appended only when V is present.
        /// </summary>
        private string m_SQLPersonen = string.Format(@"
WITH V_QUALIFIKATIONEN AS
(
  SELECT 1 AS SORTIERUNG, 'BETRIEB_LEITER' AS SCHLUESSEL, 'Betriebsleiter' AS WERT FROM DUAL UNION
  SELECT 2 AS SORTIERUNG, 'BETRIEB_ING' AS SCHLUESSEL, 'Betriebsingenieur' AS WERT FROM DUAL UNION
  SELECT 3 AS SORTIERUNG, 'KOO_HKS' AS SCHLUESSEL, 'Koordinatoren HKLS' AS WERT FROM DUAL UNION
  SELECT 4 AS SORTIERUNG, 'SM_ETE' AS SCHLUESSEL, 'Betriebl. Ansprechpartner für die Elektrosicherheit' AS WERT FROM DUAL UNION
  SELECT 5 AS SORTIERUNG, 'SM_EAP' AS SCHLUESSEL, 'Chemie' AS WERT FROM DUAL UNION
  SELECT 6 AS SORTIERUNG, 'SM_EAP_VERTR' AS SCHLUESSEL, 'SM-EAP-Vertreter' AS WERT FROM DUAL UNION
  SELECT 7 AS SORTIERUNG, 'SM_EAA' AS SCHLUESSEL, 'Pharma/Dist/Technika' AS WERT FROM DUAL UNION
  SELECT 8 AS SORTIERUNG, 'SM_EAA_VERTR' AS SCHLUESSEL, 'SM-EAA-Vertreter' AS WERT FROM DUAL UNION
  SELECT 9 AS SORTIERUNG, 'EMSR_FLK' AS SCHLUESSEL, 'EMSR-Fremd-Leistungs-Koordinator' AS WERT FROM DUAL UNION
  SELECT 10 AS SORTIERUNG, 'SM_EA' AS SCHLUESSEL, 'Elektrobetreuer Ingenieure' AS WERT FROM DUAL UNION
  SELECT 11 AS SORTIERUNG, 'ELEKTR_ANLAG_VERANTW' AS SCHLUESSEL, 'Elektro-Anlagenverantwortliche' AS WERT FROM DUAL UNION
  SELECT 12 AS SORTIERUNG, 'EBS' AS SCHLUESSEL, 'Sicherheitstechnik/Kommunikationstechnik Ingenieure' AS WERT FROM DUAL UNION
  SELECT 13 AS SORTIERUNG, 'EBH' AS SCHLUESSEL, 'HKLS-Ingenieure' AS WERT FROM DUAL UNION
  SELECT 14 AS SORTIERUNG, 'EBA_E' AS SCHLUESSEL, 'Objektbetreuer' AS WERT FROM DUAL UNION
  SELECT 15 AS SORTIERUNG, 'ELT_ENG' AS SCHLUESSEL, 'Gebäudeautomation' AS WERT FROM DUAL UNION
  SELECT 16 AS SORTIERUNG, 'PORTFOLIO_MANAGER' AS SCHLUESSEL, 'Portfolio Manager' AS WERT FROM DUAL UNION
  SELECT 17 AS SORTIERUNG, 'OBJECT_MANAGER' AS SCHLUESSEL, 'Object Manager' AS WERT FROM DUAL UNION
  SELECT 18 AS SORTIERUNG, 'SM_SPB' AS SCHLUESSEL, 'Baubetreuer' AS WERT FROM DUAL UNION
  SELECT 19 AS SORTIERUNG, 'APP_MAN' AS SCHLUESSEL, 'Approval Management' AS WERT FROM DUAL UNION
  SELECT 20 AS SORTIERUNG, 'BRANDSCHUTZ_ING' AS SCHLUESSEL, 'Brandschutzing.' AS WERT FROM DUAL UNION
  SELECT 21 AS SORTIERUNG, 'DOKU_VT_APA' AS SCHLUESSEL, 'Ansprechpartner Dokumentation Verfahrenstechnik' AS WERT FROM DUAL UNION
  SELECT 22 AS SORTIERUNG, 'DOKU_VT_VERTR' AS SCHLUESSEL, 'Vertreter Dokumentation Verfahrenstechnik' AS WERT FROM DUAL UNION
  /*SELECT 23 AS SORTIERUNG, 'DOKU_VT_ANLAG' AS SCHLUESSEL, 'Anlage(n) Dokumentation Verfahrenstechnik' AS WERT FROM DUAL UNION*/
  SELECT 24 AS SORTIERUNG, 'DOKU_ELEKTRO_APA' AS SCHLUESSEL, 'Ansprechpartner Dokumentation Elektro' AS WERT FROM DUAL UNION
  SELECT 25 AS SORTIERUNG, 'DOKU_TGA_APA' AS SCHLUESSEL, 'Ansprechpartner Dokumentation TGA' AS WERT FROM DUAL UNION
  SELECT 26 AS SORTIERUNG, 'MRE_KOORD' AS SCHLUESSEL, 'MRE Koordinator/Firma' AS WERT FROM DUAL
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
)
");

        /// <summary>
        /// Another WITH prefix without a main query, passed through string.Format without
        /// placeholders. V_SPALTEN maps a column key to its display alias and an order value in
        /// steps of 10, with 35 inserted between 30 and 40; 110, 160 and 440 are commented out.
        /// Keys shared with V_QUALIFIKATIONEN carry the same display text there but different order
        /// numbers, for example SM_EA at 250 here and 10 there. DOKU_VT_ANLAG is listed here (500)
        /// although its person branch is commented out. CHR(38) yields the ampersand in the CLUSTER
        /// alias.
        /// </summary>
        private string m_SQLSpalten = string.Format(@"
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
  SELECT 100 AS SORTIERUNG, 'BETRIEB_ING' AS SPALTE, 'Betriebsingenieur' AS ALIAS FROM DUAL UNION
  /*SELECT 110 AS SORTIERUNG, 'SORTIER' AS SPALTE, 'Sortierfeld' AS ALIAS FROM DUAL UNION*/
  SELECT 120 AS SORTIERUNG, 'BETRIEB_PLANGRUPPE_IH' AS SPALTE, 'IH-Planergruppe des Betriebes' AS ALIAS FROM DUAL UNION
  SELECT 130 AS SORTIERUNG, 'T3_MELDUNG_ANLEGEN' AS SPALTE, 'Fachgewerkbeauftragung SM-ER für Laborbereiche: T3-Meldung anlegen' AS ALIAS FROM DUAL UNION
  SELECT 140 AS SORTIERUNG, 'SPARTEN' AS SPALTE, 'Businessektor' AS ALIAS FROM DUAL UNION
  SELECT 150 AS SORTIERUNG, 'KOO_HKS' AS SPALTE, 'Koordinatoren HKLS' AS ALIAS FROM DUAL UNION
  /*SELECT 160 AS SORTIERUNG, 'STATUS' AS SPALTE, 'Status' AS ALIAS FROM DUAL UNION*/
  SELECT 170 AS SORTIERUNG, 'SM_ETE' AS SPALTE, 'Betriebl. Ansprechpartner für die Elektrosicherheit' AS ALIAS FROM DUAL UNION
  SELECT 180 AS SORTIERUNG, 'SM_EAP' AS SPALTE, 'Chemie' AS ALIAS FROM DUAL UNION
  SELECT 190 AS SORTIERUNG, 'SM_EAP_VERTR' AS SPALTE, 'SM-EAP-Vertreter' AS ALIAS FROM DUAL UNION
  SELECT 200 AS SORTIERUNG, 'SM_EAA' AS SPALTE, 'Pharma/Dist/Technika' AS ALIAS FROM DUAL UNION
  SELECT 210 AS SORTIERUNG, 'SM_EAA_VERTR' AS SPALTE, 'SM-EAA-Vertreter' AS ALIAS FROM DUAL UNION
  SELECT 220 AS SORTIERUNG, 'EMR_WERK' AS SPALTE, 'EMR Werkstatt' AS ALIAS FROM DUAL UNION
  SELECT 230 AS SORTIERUNG, 'EMSR_FLK' AS SPALTE, 'EMSR-Fremd-Leistungs-Koordinator' AS ALIAS FROM DUAL UNION
  SELECT 240 AS SORTIERUNG, 'SAP_GEW' AS SPALTE, 'SAP-Gewerk' AS ALIAS FROM DUAL UNION
  SELECT 250 AS SORTIERUNG, 'SM_EA' AS SPALTE, 'Elektrobetreuer Ingenieure' AS ALIAS FROM DUAL UNION
  SELECT 260 AS SORTIERUNG, 'ELEKTR_ANLAG_VERANTW' AS SPALTE, 'Elektro-Anlagenverantwortliche' AS ALIAS FROM DUAL UNION
  SELECT 270 AS SORTIERUNG, 'EBS' AS SPALTE, 'Sicherheitstechnik/Kommunikationstechnik Ingenieure' AS ALIAS FROM DUAL UNION
  SELECT 280 AS SORTIERUNG, 'EBH' AS SPALTE, 'HKLS-Ingenieure' AS ALIAS FROM DUAL UNION
  SELECT 290 AS SORTIERUNG, 'EBA_E' AS SPALTE, 'Objektbetreuer' AS ALIAS FROM DUAL UNION
  SELECT 300 AS SORTIERUNG, 'ENERGIERAUM_PATEN' AS SPALTE, 'Energieraum Paten' AS ALIAS FROM DUAL UNION
  SELECT 310 AS SORTIERUNG, 'EUB_W' AS SPALTE, 'Fremdleistung über TVBFL' AS ALIAS FROM DUAL UNION
  SELECT 320 AS SORTIERUNG, 'ELT_ENG' AS SPALTE, 'Gebäudeautomation' AS ALIAS FROM DUAL UNION
  SELECT 330 AS SORTIERUNG, 'KST' AS SPALTE, 'Kostenstelle' AS ALIAS FROM DUAL UNION
  SELECT 340 AS SORTIERUNG, 'PORTFOLIO_MANAGER' AS SPALTE, 'Portfolio Manager' AS ALIAS FROM DUAL UNION
  SELECT 350 AS SORTIERUNG, 'OBJECT_MANAGER' AS SPALTE, 'Object Manager' AS ALIAS FROM DUAL UNION
  SELECT 360 AS SORTIERUNG, 'SM_SPB' AS SPALTE, 'Baubetreuer' AS ALIAS FROM DUAL UNION
  SELECT 370 AS SORTIERUNG, 'APP_MAN' AS SPALTE, 'Approval Management' AS ALIAS FROM DUAL UNION
  SELECT 380 AS SORTIERUNG, 'SAP_KNOTEN' AS SPALTE, 'SAP Knoten' AS ALIAS FROM DUAL UNION
  SELECT 390 AS SORTIERUNG, 'CLUSTER' AS SPALTE, 'Cluster FS=Full Service SC=Shell ' || CHR(38) || ' Core LH=Leashold' AS ALIAS FROM DUAL UNION
  SELECT 400 AS SORTIERUNG, 'BETREIBERMODELL' AS SPALTE, 'Betreibermodell intern' AS ALIAS FROM DUAL UNION
  SELECT 410 AS SORTIERUNG, 'BETREIBERMODELL_EXTERN' AS SPALTE, 'Betreibermodell extern' AS ALIAS FROM DUAL UNION
  SELECT 420 AS SORTIERUNG, 'GEBAEUDEART' AS SPALTE, 'Gebäudeart' AS ALIAS FROM DUAL UNION
  SELECT 430 AS SORTIERUNG, 'KOMMENTAR1' AS SPALTE, 'Kommentar' AS ALIAS FROM DUAL UNION
  /*SELECT 440 AS SORTIERUNG, 'KOMMENTAR2' AS SPALTE, 'weitere Kommentare' AS ALIAS FROM DUAL UNION*/
  SELECT 450 AS SORTIERUNG, 'BRANDSCHUTZ_ING' AS SPALTE, 'Brandschutzing.' AS ALIAS FROM DUAL UNION
  SELECT 460 AS SORTIERUNG, 'EINTEILUNG_WERK' AS SPALTE, 'Einteilung des Werkes in 1, 2 oder Infra' AS ALIAS FROM DUAL UNION
  SELECT 470 AS SORTIERUNG, 'T1_RELEVANT' AS SPALTE, 'T1 Relevant' AS ALIAS FROM DUAL UNION
  SELECT 480 AS SORTIERUNG, 'DOKU_VT_APA' AS SPALTE, 'Ansprechpartner Dokumentation Verfahrenstechnik' AS ALIAS FROM DUAL UNION
  SELECT 490 AS SORTIERUNG, 'DOKU_VT_VERTR' AS SPALTE, 'Vertreter Dokumentation Verfahrenstechnik' AS ALIAS FROM DUAL UNION
  SELECT 500 AS SORTIERUNG, 'DOKU_VT_ANLAG' AS SPALTE, 'Anlage(n) Dokumentation Verfahrenstechnik' AS ALIAS FROM DUAL UNION
  SELECT 510 AS SORTIERUNG, 'DOKU_ELEKTRO_APA' AS SPALTE, 'Ansprechpartner Dokumentation Elektro' AS ALIAS FROM DUAL UNION
  SELECT 520 AS SORTIERUNG, 'DOKU_TGA_APA' AS SPALTE, 'Ansprechpartner Dokumentation TGA' AS ALIAS FROM DUAL UNION
  SELECT 530 AS SORTIERUNG, 'MRE_KOORD' AS SPALTE, 'MRE Koordinator/Firma' AS ALIAS FROM DUAL UNION
  SELECT 540 AS SORTIERUNG, 'VIP_RAEUME' AS SPALTE, 'Räume mit VIP-Status' AS ALIAS FROM DUAL UNION
  SELECT 550 AS SORTIERUNG, 'BEMERKUNGEN' AS SPALTE, 'Bemerkungen' AS ALIAS FROM DUAL
)
");

        /// <summary>
        /// Sets up the export state: the SYVELIO marker, databases, log file, parameter database path
        /// and the user's rights on the support table. Nothing is exported here.
        /// </summary>
        public Betreuungsliste_Sicherug(FormHaupt FormHaupt)
        {
            // File.Exists returns false instead of throwing when drive X is missing or the path
            // cannot be read. So on machines without those files the constructor simply goes on
            // with this false value.
            m_fgSYVELIO = false;
            // m_fgSYVELIO becomes true only when one of these two marker files exists on drive X.
            // Otherwise it stays false.
            if (System.IO.File.Exists(@"X:\Hersteller\_Verwaltung\[-Hersteller Identifikation-].txt") == true || System.IO.File.Exists(@"X:\Herstellerfirma\Hersteller\Verwaltung\[-Hersteller Identifikation-].txt") == true)
            {
                m_fgSYVELIO = true;
            }

            // The target database comes from the main form's m_DB. m_ExcelDB, in contrast, is a
            // new DBFactory created for each instance of this class.
            m_FormHaupt = FormHaupt;
            m_ZielDB = m_FormHaupt.m_DB;
            m_ExcelDB = new DBFactory();
            m_JetProvider = "Provider=Microsoft.Jet.OLEDB.4.0";
            OleDbDienste.GibJetOleDbProvider(out m_JetProvider);

            // The name has the form Betreuungsliste_YYYY-MM-DD_hh-mm-ss.log with zero-padded
            // parts, so month 3 and minute 7 become "03" and "07". DateTime.Now is read six times,
            // so a second boundary crossed between reads can mix parts. Two instances created in
            // the same second get the same file name.
            m_LogDatei = System.IO.Path.Combine(System.IO.Path.GetTempPath(), string.Format("Betreuungsliste_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second));
            // The log is opened at the Info level.
            m_Log = new SYVELIO.Log(m_LogDatei, SYVELIO.Log.Stufe.Info);
            // Both display flags start false on each construction.
            m_fgZeigeLog = false;
            m_fgLogAngezeigt = false;

            string CurDir = System.IO.Directory.GetCurrentDirectory();
            // Full file path of the running assembly, not its folder.
            m_ProgPfad = System.Reflection.Assembly.GetExecutingAssembly().Location;
            // Contains matches "cvUDV" anywhere in the current directory path, and the test is
            // case-sensitive. From ...\cvUDV the result is ...\cvUDV\cvUDV.mdb; from ...\App it is
            // ...\App\cvUDV\cvUDV.mdb. A directory such as ...\cvUDV\bin also matches and looks
            // for cvUDV.mdb in bin itself.
            if (CurDir.Contains("cvUDV"))
                m_MDBParaPfad = System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), "cvUDV.mdb");
            else
                m_MDBParaPfad = System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), "cvUDV", "cvUDV.mdb");

            // Defaults before the rights check. m_fgDatensaetzeAnlegen stays true unless a
            // matching rights entry says otherwise.
            m_fgWerteGekuerzt = false;
            m_fgExcelDB = false;
            m_fgDatensaetzeAnlegen = true;

            // These defaults mean full rights. If no entry in m_TabellenRechte carries the table
            // id below, the loop changes nothing and full rights remain.
            m_fgKeineRechte = false;
            m_fgAlleRechte = true;
            // Called right before the loop, which then reads m_FormHaupt.m_TabellenRechte.
            m_FormHaupt.HoleTabellenRechte();
            foreach (FormHaupt.TabellenRecht tr in m_FormHaupt.m_TabellenRechte)
            {
                // The == comparison on strings is ordinal and case-sensitive, so the id must match
                // exactly, including the spaces around each ">". Every branch below breaks, so
                // only the first matching entry counts.
                if (tr.m_TabellenId == "Gebäudeverwaltung > Gebäude > Betreuung")
                {
                    // Copied before the branches, so it reflects the matching entry even in the
                    // partial case.
                    m_fgDatensaetzeAnlegen = tr.m_fgDatensatzAnlegen;
                    // Full rights need both create and delete allowed and both field lists empty.
                    // Either list holding any field makes the entry fall through to the partial
                    // case.
                    if (tr.m_fgDatensatzAnlegen && tr.m_fgDatensatzLoeschen && tr.m_FelderEditierbar.Count == 0 && tr.m_FelderNichtEditierbar.Count == 0)
                    {
                        m_fgKeineRechte = false;
                        m_fgAlleRechte = true;
                        break;
                    }
                    else if (tr.m_fgDatensatzAnlegen == false && tr.m_fgDatensatzLoeschen == false && tr.m_FelderEditierbar.Count == 0 && tr.m_FelderNichtEditierbar.Count == 0)
                    {
                        // No rights: neither create nor delete is allowed and both field lists are
                        // empty.
                        m_fgKeineRechte = true;
                        m_fgAlleRechte = false;
                        break;
                    }
                    else
                    {
                        // Partial rights, with both flags false. Examples are create allowed but
                        // delete not, or both allowed while some field is listed as editable or
                        // non-editable.
                        m_fgKeineRechte = false;
                        m_fgAlleRechte = false;
                        break;
                    }
                }
            }

            // Starts false on every construction.
            m_fgAktualisieren = false;
        }

    }
}
