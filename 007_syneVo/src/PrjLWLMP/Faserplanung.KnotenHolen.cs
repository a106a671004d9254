/*
 * Builds `Knoten` objects for a subscriber (`Abnehmer`) or a distribution area (`Verteilbereich`)
 * from database rows and caches them per key. Both methods follow the same path. They check the
 * cache, make sure the project id is known, and run a masterplan query (built in, or a configured
 * template with `^` placeholders). Then they fill the node from the first row and run a second
 * query that finds an existing node in `T_LWL_KNOTEN`. Finally they either read that node's
 * existing fields and cables or create new patch fields. All queries share the one reader of
 * `m_FormHaupt.m_DB`, so each reader is closed before the next query or helper call runs.
 */
using System;
using System.Security.Cryptography;

namespace PrjLWLMP
{
	public partial class Faserplanung
	{
		#region Abnehmer

		/// <summary>
		/// Returns the cached node when present, `null` on any query or helper failure, an almost
		/// empty node when the masterplan query finds no row, and otherwise the fully loaded node.
		/// </summary>
		private Knoten HoleAbnehmer(string Nummer, bool fgKnotenErzeugen)
		{
			if (m_Log != null)	m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"  START:\t  Hole Abnehmer Daten: {Nummer}");
		
			// The cache lookup uses the passed number, while the insert at the end uses `NUMMER`
			// from the row; both agree as long as the query returns the row it filtered on.
			if (m_Abnehmer.TryGetValue(Nummer, out Knoten knoten))
			{
				if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"   ENDE:\t  Hole Abnehmer Daten");
				return knoten;
			}

			knoten = new Knoten();

			// `HoleProjekt` is only called when no project id has been stored yet; after that the
			// stored `m_ProjektId` is reused for every node.
			if( string.IsNullOrWhiteSpace( m_ProjektId ) && ! HoleProjekt() )
			{
				// log
				if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Error, $"      \t  Fehler beim Ermitteln der Projekt Id!");
				return null;
			}
			knoten.m_ID_PROJEKT = m_ProjektId;

			string sql = "";
			// A non-empty `m_SQLAbnehmer` replaces the built-in query completely, so a configured
			// template must return the same column names that are read below.
			if (string.IsNullOrWhiteSpace(m_SQLAbnehmer))
			{
				// Placeholders are `{0}` planning schema, `{1}` parameter schema, `{2}` ALKIS
				// schema and `{3}` the number with single quotes doubled, e.g. `1'2` becomes
				// `1''2`. `V_MR` counts microtubes per subscriber and takes the smallest outer
				// diameter, using 7 when none is defined. The distribution area is matched on the
				// part of `MR_Nummer` before the first dot: `V12.3` gives `V12`, which equals `'V'
				// || 12` for Verteiler 12.
				sql = String.Format( @"
WITH 
V_VERTEILBEREICH AS
(
  SELECT
    eMR.enum as MR_ENum,
    dNr.Wert as Nummer,
    CASE WHEN dNr.Name = 'LWLMP_VERTEILER_NR' THEN 'V' ELSE 'S' END Art
  FROM
    {0}.T_Elemente eMR
    JOIN {0}.T_Relation r1 ON r1.enum_master = eMR.enum
    JOIN {0}.T_Relation r2 ON r2.enum_detail = r1.enum_detail
    JOIN {0}.T_Deskriptor dNr ON dNr.enum = r2.enum_master AND dNr.Name IN ( 'LWLMP_VERTEILER_NR', 'LWLMP_SCHACHT_NR' )
  WHERE
    eMR.Typ = 'LT'
    AND eMR.par_t_01 = 'LWLMP_MR'
),
 
V_ABNEHMER as
(
  SELECT DISTINCT
    e1.enum as ENumMR,
    e2.enum as ENumAbn,
    fb.faserbedarf,
    a.objekt_typ,
    a.NUMMER,
    a.OBJEKT_NAME,
    a.GEMEINDE,
    a.STRASSE,
    a.HAUSNR,
    a.FASERBEDARF_GESETZT
  FROM
    {0}.T_Elemente e1,
    {0}.T_Elemente e2,
    {0}.T_Relation r1,
    {0}.T_Relation r2,
    {0}.T_Deskriptor d2
    LEFT JOIN {0}.T_SI_ABNEHMER a ON to_char(a.Nummer) = d2.wert
    LEFT JOIN {0}.V_Abnehmer_Faserbedarf fb ON fb.Nummer = a.Nummer
  WHERE
    e1.Typ = 'LT'
    AND e1.par_t_01 = 'LWLMP_MR'
    AND e1.enum = r1.enum_master
    AND r1.enum_detail = r2.enum_detail
    AND r2.enum_master = e2.enum
    AND e2.Typ = 'SY'
    AND e2.par_t_01 LIKE 'CVSYM_LWLMP_ABNEHMER%'
    AND d2.enum = e2.enum
    AND d2.Name = 'LWLMP_ABNEHMER_NR'
),

V_MR as
(
  SELECT
    dNr.Wert as abnehmer_nummer,
    REGEXP_REPLACE(LISTAGG(dFC.Wert, ',') WITHIN GROUP (ORDER BY dFC.Wert), '([^,]*)(,\1)+($|,)', '\1\3') AS farbcode,
    count(distinct eMR.enum) as MR_Anzahl,
    min(coalesce(ld.AussenDM,7)) as AussenDM,   /* wenn keine AD in T_LtgDef definiert ist, dann 7 annehmen */
    max( case when layername LIKE '9___LB%' OR  layername LIKE '9___LA%' THEN 1 ELSE 0 END ) as MR_Bestand  /* Mikrorohr aus Bestand */
  FROM
    {0}.T_Deskriptor dNr
    JOIN {0}.T_Relation r1 ON r1.enum_master = dNR.enum
    JOIN {0}.T_Relation r2 ON r2.enum_detail = r1.enum_detail
    JOIN {0}.T_Elemente eMR ON eMR.enum = r2.enum_master AND eMR.Typ = 'LT' AND eMR.par_t_01 = 'LWLMP_MR'
    JOIN {0}.T_Layer lyMR ON lyMR.layer_id = eMR.layer_id
    JOIN {1}.T_LtgDef ld ON ld.LBZ = eMR.par_d_01
    LEFT JOIN {0}.T_Deskriptor dFC ON dFC.enum = eMR.enum AND dFC.Name = 'MRV_Farbcode'
  WHERE
    dNr.Name = 'LWLMP_ABNEHMER_NR'
  GROUP BY
    dNR.Wert
),

V_FLRSTK AS
(
  SELECT 
    d.enum as Abn_ENum,
    f.Gemeinde,
    f.Gemarkung,
    f.stammnummer || CASE WHEN unternummer IS NOT NULL THEN '/' || unternummer END FlrStk
  FROM 
    {0}.T_Deskriptor d
    JOIN {2}.mv_alkis_flurstuecke f on f.Id = d.Wert
  WHERE
    Name = 'A-FlrStkId'
)



SELECT
  a.NUMMER,
  CASE WHEN a.OBJEKT_TYP LIKE 'Gebäude%' THEN a.OBJEKT_NAME ELSE a.OBJEKT_TYP || ' ' || a.OBJEKT_NAME END AS OBJEKT_NAME,
  a.GEMEINDE,
  a.STRASSE,
  a.HAUSNR,
  f.GEMARKUNG,
  a.FASERBEDARF_GESETZT,
  mr.MR_ANZAHL,
  mr.AUSSENDM,
  pop.ID_GUID AS ID_POP,
  pop.NUMMER as POP,
  vb.ID_GUID AS ID_VERTEILBEREICH,
  vb.NUMMER as VERTEILBEREICH,
  vb.ART AS ART_VERTEILBEREICH

FROM
  {0}.T_Elemente e  
  JOIN {1}.T_LtgDef ld ON ld.lbz = e.par_d_01
  JOIN {0}.T_Layer ly ON ly.layer_id = e.layer_id
  LEFT JOIN {0}.T_Deskriptor d ON d.enum = e.enum AND d.Name = 'MR_Nummer'
  LEFT JOIN {0}.T_Deskriptor dFarbcode ON dFarbcode.enum = e.enum AND dFarbcode.Name = 'MRV_Farbcode'
  LEFT JOIN V_ABNEHMER a ON a.ENumMR = e.enum
  LEFT JOIN V_MR mr ON mr.abnehmer_nummer = a.NUMMER 
  LEFT JOIN {0}.T_SI_VERTEILBEREICHE vb ON decode(vb.Art, 'Verteiler', 'V', 'Schacht', 'S', 'V') || to_char(vb.Nummer) = regexp_substr( d.Wert, '^[^\.]*' )
  LEFT JOIN {0}.T_SI_POP pop ON pop.id_guid = vb.POP_GESETZT     
  LEFT JOIN V_VERTEILBEREICH vvs ON vvs.mr_enum = e.enum
  LEFT JOIN V_FLRSTK f ON f.abn_enum = a.ENumAbn

WHERE
  e.Typ = 'LT'
  AND ld.typ = 'LWLMP_MR'
  AND a.NUMMER = '{3}'", m_BenutzerLWLMPPlanung, m_BenutzerFachschalenPara, m_BenutzerALKIS, Nummer.Replace( "'", "''" ) );
			} 
			else
			{
				// Template placeholders are literal `^` names; quotes in the number are doubled
				// here as well, just as in the built-in query.
				sql = m_SQLAbnehmer.Replace( "^BenutzerLWLMPPlanung",  m_BenutzerLWLMPPlanung )
								   .Replace( "^BenutzerFachschalenPara",  m_BenutzerFachschalenPara )
								   .Replace( "^BenutzerALKIS",  m_BenutzerALKIS )
								   .Replace( "^Nummer",  Nummer.Replace( "'", "''" ) );
			}

			// On a failed query the reader is closed if one exists, and `null` tells the caller to
			// stop.
			if (!m_FormHaupt.m_DB.SQLAbfrage(sql))
			{
				// log
				if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Error, $"      \t  SQL fehlerhaft! SQL:\r\n\r\n{sql}\r\n");
				if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
				return null;
			}
			// No row is not treated as an error: the new node is returned with only the project id
			// set, and it is not cached.
			if (!m_FormHaupt.m_DB.Reader.HasRows)
			{
				// log
				if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Error, $"      \t  Keine Daten vorhanden!");
				if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
				return knoten;
			}
			// Only the first row is used, even if the joins yield several rows for the number.
			if (m_FormHaupt.m_DB.Reader.Read())
			{
				knoten.m_MasterplanNummer = m_FormHaupt.m_DB.Reader["NUMMER"].ToString();
				knoten.m_NAME = m_FormHaupt.m_DB.Reader["OBJEKT_NAME"].ToString();
				knoten.m_GEMEINDE = m_FormHaupt.m_DB.Reader["GEMEINDE"].ToString();
				knoten.m_STRASSE = m_FormHaupt.m_DB.Reader["STRASSE"].ToString();
				knoten.m_HAUSNUMMER = m_FormHaupt.m_DB.Reader["HAUSNR"].ToString();
				knoten.m_ORTSTEIL = m_FormHaupt.m_DB.Reader["GEMARKUNG"].ToString();

				knoten.m_MasterplanPOPNummer  = m_FormHaupt.m_DB.Reader["POP"].ToString();
				knoten.m_MasterplanPOPId  = m_FormHaupt.m_DB.Reader["ID_POP"].ToString();
				knoten.m_MasterplanVerteilbereichNummer = m_FormHaupt.m_DB.Reader["VERTEILBEREICH"].ToString();
				knoten.m_MasterplanVerteilbereichId = m_FormHaupt.m_DB.Reader["ID_VERTEILBEREICH"].ToString();
				knoten.m_MasterplanVerteilerTyp = m_FormHaupt.m_DB.Reader["ART_VERTEILBEREICH"].ToString();
 
				// A NULL or blank demand becomes 0 instead of being passed to `Convert.ToInt32`;
				// the microtube count and outer diameter below follow the same rule.
				string Faserbedarf = m_FormHaupt.m_DB.Reader["FASERBEDARF_GESETZT"].ToString();

				if (string.IsNullOrWhiteSpace(Faserbedarf))		knoten.m_MasterplanFaserbedarf = 0;
				else											knoten.m_MasterplanFaserbedarf = Convert.ToInt32(Faserbedarf);

				string MikrorohrAnzahl = m_FormHaupt.m_DB.Reader["MR_ANZAHL"].ToString();

				if (string.IsNullOrWhiteSpace(MikrorohrAnzahl))		knoten.m_MasterplanMikrorohrAnzahl = 0;
				else												knoten.m_MasterplanMikrorohrAnzahl = Convert.ToInt32(MikrorohrAnzahl);

				string MikrorohrAussenDM = m_FormHaupt.m_DB.Reader["AUSSENDM"].ToString();

				if (string.IsNullOrWhiteSpace(MikrorohrAussenDM))	knoten.m_MasterplanMikrorohrAussenDM = 0;
				else												knoten.m_MasterplanMikrorohrAussenDM = Convert.ToInt32(MikrorohrAussenDM);

				// The remaining demand starts equal to the full demand; later planning reduces it.
				knoten.m_MasterplanFaserbedarfVerbleibend = knoten.m_MasterplanFaserbedarf;

				// Type `"5"` marks a subscriber node and is the same value the infrastructure
				// query filters on.
				knoten.m_TYP = "5";
				knoten.m_ID_MP_ABNEHMER = knoten.m_MasterplanNummer;
				knoten.m_EIGENTUEMER = m_Eigentuemer;
				knoten.m_STATUS = m_Status;
			}
			// The reader must be closed here because the next query reuses the same connection
			// reader.
			if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();

			// A row whose `NUMMER` is empty yields `null`, unlike the no-row case above, which
			// returns a node.
			if (string.IsNullOrWhiteSpace(knoten.m_MasterplanNummer))
			{
				// kein gülitges MR vorhanden
				return null;
			}


			string sqlInfra = "";
			if (string.IsNullOrWhiteSpace(m_SQLAbnehmerInfrastruktur))
			{
				// Looks for an already stored subscriber node with the same masterplan number;
				// `{0}` is the Sachinfo schema.
				sqlInfra = String.Format(@"
SELECT
  ID_GUID,
  STATUS
FROM
  {0}.T_LWL_KNOTEN
WHERE
  ID_GUID IS NOT NULL
  AND TYP = '5'
  AND ID_MP_ABNEHMER = '{1}'", m_BenutzerSachinfo, knoten.m_MasterplanNummer.Replace( "'", "''" ));
			}
			else
			{
				sqlInfra = m_SQLAbnehmerInfrastruktur.Replace( "^BenutzerSachinfo",  m_BenutzerSachinfo )
													 .Replace( "^MasterplanNummer",  knoten.m_MasterplanNummer.Replace( "'", "''" ) );
			}

			if (!m_FormHaupt.m_DB.SQLAbfrage(sqlInfra))
			{
				// log
				if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Error, $"      \t  SQL fehlerhaft! SQL:\r\n\r\n{sqlInfra}\r\n");
				if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
				return null;
			}
			// A match marks the node as present and overwrites the default status with the stored
			// one, which the `Bestand` check below depends on.
			if (m_FormHaupt.m_DB.Reader.HasRows && m_FormHaupt.m_DB.Reader.Read())
			{
				knoten.m_ID_GUID = m_FormHaupt.m_DB.Reader["ID_GUID"].ToString();
				knoten.m_STATUS = m_FormHaupt.m_DB.Reader["STATUS"].ToString();

				knoten.m_fgVorhanden = true;
			}
			if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();

			// A node whose status equals `m_StatusBestand` gets no cables placed on either side
			// unless `m_fgBestandKundeKabelAuflegen` allows it.
			if (knoten.m_STATUS == m_StatusBestand && !m_fgBestandKundeKabelAuflegen)
			{
				knoten.m_fgKabelLinksAuflegen = false;
				knoten.m_fgKabelRechtsAuflegen = false;
			}
			// Set by `HoleKundenPatchfelder` through `ref`; for a node that is not present it
			// stays false, so patch fields are always created for new nodes.
			bool fgRangierfeldVorhanden = false;

			if (knoten.m_fgVorhanden)
			{
				// Rangierfelder einlesen
				if( ! HoleKundenPatchfelder( knoten, ref fgRangierfeldVorhanden ) )
				{
					// log
					if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Error, $"      \t  Vorhandene Patchfelder konnten nicht ermittelt werden!");
					return null;
				} 

				// Kabel einlesen
				if( ! HoleAlleKabel( knoten ) )
				{
					// log
					if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Error, $"      \t  Kabel des Knoten konnten nicht ermittelt werden!");
					return null;
				} 
			   
			}
			// Patch fields are created both for new nodes and for present nodes that have none
			// stored.
			if (!fgRangierfeldVorhanden && ! LegeKundenPatchfelderAn( knoten ))
			{
				// log
				if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Error, $"      \t  Patchfelder konnten nicht angelegt werden!");
				return null;
			}

			// Only with `fgKnotenErzeugen` does the node enter the cache; otherwise every call
			// queries and builds it again.
			if( fgKnotenErzeugen && ! m_Abnehmer.ContainsKey(knoten.m_MasterplanNummer) ) m_Abnehmer.Add(knoten.m_MasterplanNummer, knoten);

			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"   ENDE:\t  Hole Abnehmer Daten");
			return knoten;
		}
		#endregion




		#region Verteilbereiche
		/// <summary>
		/// Works like `HoleAbnehmer`, but is keyed by the area's GUID and handles the two kinds
		/// `Verteiler` and `Schacht`.
		/// </summary>
		private Knoten HoleVerteilbereich(string Id, bool fgKnotenErzeugen )
		{
			if (m_Log != null)	m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"  START:\t  Hole Verteilbereich Daten: {Id}");
		
			if (m_Verteilbereiche.TryGetValue(Id, out Knoten knoten))
			{
				if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"   ENDE:\t  Hole Verteilbereich Daten");
				return knoten;
			}

			knoten = new Knoten();

			if( string.IsNullOrWhiteSpace( m_ProjektId ) && ! HoleProjekt() )
			{
				// log
				if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Error, $"      \t  Fehler beim Ermitteln der Projekt Id!");
				return null;
			}
			knoten.m_ID_PROJEKT = m_ProjektId;

			string sql = "";
			if (string.IsNullOrWhiteSpace(m_SQLVerteilbereich))
			{
				// `{0}` is the planning schema and `{1}` the id with quotes doubled. Demand and
				// microtube counts come from `V_Verteiler` or `V_Schaechte`, whichever matches the
				// area's `ART`. The distributor type is only filled for `Verteiler`, taking a
				// suggestion when no type is set.
				sql = String.Format(@"
WITH
V_Verteilbereiche as
(
  SELECT
    vb.ID_GUID,
    vb.NUMMER,
    vb.ART,
    vb.POP_GESETZT,
    vb.TYP,
    vb.ORTSTEIL,
    vb.LAGEINFO,
    vb.BEMERKUNG,
    vb.fertig_monat,
    vb.fertig_jahr,
    vb.ausbau_ende,
    e.enum,
    e.par_d_03 as Flaeche,
    l.layername 
  FROM
    {0}.T_SI_VERTEILBEREICHE vb
    LEFT JOIN {0}.T_Deskriptor d ON d.Name = 'LWLMP_VERTEILBEREICH_NR' AND d.Wert = to_char( vb.Nummer )
    LEFT JOIN {0}.T_Elemente e ON e.enum = d.enum
    LEFT JOIN {0}.T_Layer l ON l.layer_id = e.layer_id
)



SELECT
 vb.ID_GUID,
 vb.NUMMER,
 vb.ART,
 vb.POP_GESETZT,
 p.NUMMER AS POP_NUMMER,
 p.NAME AS POP_NAME,
 vb.TYP,
 vb.Ortsteil,
 vb.LageInfo,
 coalesce(v.vb_Faserbedarf, s.vb_Faserbedarf) as FASERBEDARF,
 coalesce(v.Anzahl_MR_Angeschlossen,s.Anzahl_MR_Angeschlossen) as Anzahl_MR_Angeschlossen,
 coalesce(v.Anzahl_MR_Gesamt, s.Anzahl_MR_Gesamt ) as Anzahl_MR_Gesamt,
 coalesce(v.verteiler_typ, v.Verteiler_Typ_Vorschlag) as VERTEILER_TYP, 
 vb.fertig_monat,
 vb.fertig_jahr,
 vb.ausbau_ende,
 vb.Flaeche,
 vb.Bemerkung, 
 vb.ENum,
 vb.Layername
FROM
  V_Verteilbereiche vb
  LEFT JOIN {0}.V_Verteiler v ON v.Nummer = vb.Nummer AND vb.Art = 'Verteiler'
  LEFT JOIN {0}.V_Schaechte s ON s.Nummer = vb.Nummer AND vb.Art = 'Schacht'
  LEFT JOIN {0}.T_SI_POP p ON p.ID_GUID = vb.POP_GESETZT
WHERE
  vb.ID_GUID = '{1}'", m_BenutzerLWLMPPlanung, Id.Replace( "'", "''" ) );
			}
			else
			{
				// A configured template offers only `^BenutzerLWLMPPlanung` and `^Id` as
				// placeholders.
				sql = m_SQLVerteilbereich.Replace( "^BenutzerLWLMPPlanung",  m_BenutzerLWLMPPlanung ).Replace( "^Id",  Id.Replace( "'", "''" ) );
			}

			if (!m_FormHaupt.m_DB.SQLAbfrage(sql))
			{
				// log
				if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Error, $"      \t  SQL fehlerhaft! SQL:\r\n\r\n{sql}\r\n");
				if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
				return null;
			}
			// As for subscribers, no row returns an uncached node with only the project id, and
			// the art check below is not reached.
			if (!m_FormHaupt.m_DB.Reader.HasRows)
			{
				// log
				if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Error, $"      \t  Keine Daten vorhanden!");
				if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
				return knoten;
			}
			if (m_FormHaupt.m_DB.Reader.Read())
			{
				knoten.m_MasterplanId = m_FormHaupt.m_DB.Reader["ID_GUID"].ToString();
				knoten.m_MasterplanNummer = m_FormHaupt.m_DB.Reader["NUMMER"].ToString();
				knoten.m_MasterplanArt = m_FormHaupt.m_DB.Reader["ART"].ToString();
				knoten.m_MasterplanVerteilerTyp = m_FormHaupt.m_DB.Reader["VERTEILER_TYP"].ToString();

				knoten.m_MasterplanPOPId = m_FormHaupt.m_DB.Reader["POP_GESETZT"].ToString();
				knoten.m_MasterplanPOPNummer = m_FormHaupt.m_DB.Reader["POP_NUMMER"].ToString();
				knoten.m_MasterplanPOPName = m_FormHaupt.m_DB.Reader["POP_NAME"].ToString();

				string Faserbedarf = m_FormHaupt.m_DB.Reader["FASERBEDARF"].ToString();

				if (string.IsNullOrWhiteSpace(Faserbedarf))		knoten.m_MasterplanFaserbedarf = 0;
				else											knoten.m_MasterplanFaserbedarf = Convert.ToInt32(Faserbedarf);

				knoten.m_MasterplanFaserbedarfVerbleibend = knoten.m_MasterplanFaserbedarf;				

				knoten.m_OBJ_NUMMER = knoten.m_MasterplanNummer;
				knoten.m_NAME = $"{knoten.m_MasterplanArt} {knoten.m_MasterplanNummer}";
				// Type `"3"` is used for `Verteiler` and `"4"` for anything else, matching the
				// `TYP` values of the infrastructure query.
				knoten.m_TYP = knoten.m_MasterplanArt == "Verteiler" ? "3" : "4"; 
				knoten.m_HERSTELLER = knoten.m_MasterplanArt == "Verteiler" ? m_VerteilerHersteller : m_MuffeHersteller; 
				// For a `Verteiler` the model is the distributor type from the query; for any
				// other art it is the fixed muffe text whatever the demand.
				knoten.m_MODELL = knoten.m_MasterplanArt == "Verteiler" ? knoten.m_MasterplanVerteilerTyp :
									(knoten.m_MasterplanFaserbedarf <= 32 ? "HA-Muffe 64" : "HA-Muffe 64");
				knoten.m_EIGENTUEMER = m_Eigentuemer;
				knoten.m_STATUS = m_Status;
				// Exactly one of the two masterplan id fields is set, and the infrastructure query
				// uses that same column.
				if( knoten.m_MasterplanArt == "Verteiler" )		knoten.m_ID_MP_VERTEILER = knoten.m_MasterplanId;
				else											knoten.m_ID_MP_SCHACHT   = knoten.m_MasterplanId;

				// The POP is only loaded here when the node is to be created; with a GPON build
				// variant no cable is placed on the left side.
				if( fgKnotenErzeugen )
				{
					if( knoten.m_MasterplanPOP == null )	knoten.m_MasterplanPOP = HolePOP( knoten.m_MasterplanPOPId, false );

					if( knoten.m_MasterplanPOP.m_MasterplanAusbauvariante.ToUpper() == "GPON" )
					{
						knoten.m_fgKabelLinksAuflegen = false;
						if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"        \t  Ausbauvariante GPON: Kabel wird links am Verteilbereichsknoten nicht aufgelegt.");
					} 
				}
			}
			if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
			// This check runs after the reader is closed; an art other than exactly `Verteiler` or
			// `Schacht` gives `null`.
			if( knoten.m_MasterplanArt != "Verteiler" && knoten.m_MasterplanArt != "Schacht" )
			{
				if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Error, $"      \t  Fehlerhafte Art des Verteilbereiches! Art: {knoten.m_MasterplanArt}");
				return null;
			}
			// A row with an empty GUID yields `null` and is not cached.
			if (string.IsNullOrWhiteSpace(knoten.m_MasterplanId))
			{
				return null;
			}

			string sqlInfra = "";
			if (string.IsNullOrWhiteSpace(m_SQLVerteilbereichInfrastruktur))
			{
				// The type value and the id column both follow the art, e.g. a `Schacht` searches
				// `TYP = '4'` and `ID_MP_SCHACHT`.
				sqlInfra = String.Format(@"
SELECT
  ID_GUID,
  STATUS
FROM
  {0}.T_LWL_KNOTEN
WHERE
  ID_GUID IS NOT NULL
  AND TYP = '{1}'
  AND {2} = '{3}'", m_BenutzerSachinfo, knoten.m_MasterplanArt == "Verteiler" ? "3" : "4", knoten.m_MasterplanArt == "Verteiler" ? "ID_MP_VERTEILER" : "ID_MP_SCHACHT", knoten.m_MasterplanId.Replace( "'", "''" ));
			}
			else
			{
				// The configured template gets no type or column placeholder, so it must carry the
				// art-specific filter itself.
				sqlInfra = m_SQLVerteilbereichInfrastruktur.Replace( "^BenutzerSachinfo",  m_BenutzerSachinfo )
														   .Replace( "^MasterplanId",  knoten.m_MasterplanId.Replace( "'", "''" ) );
			}


			if (!m_FormHaupt.m_DB.SQLAbfrage(sqlInfra))
			{
				// log
				if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Error, $"      \t  SQL fehlerhaft! SQL:\r\n\r\n{sqlInfra}\r\n");
				if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
				return null;
			}
			if (m_FormHaupt.m_DB.Reader.HasRows && m_FormHaupt.m_DB.Reader.Read())
			{
				knoten.m_ID_GUID = m_FormHaupt.m_DB.Reader["ID_GUID"].ToString();
				knoten.m_STATUS = m_FormHaupt.m_DB.Reader["STATUS"].ToString();

				knoten.m_fgVorhanden = true;
			}
			if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();

			// Same `Bestand` rule as for subscribers, but controlled by the separate flag
			// `m_fgBestandVerteilbereichKabelAuflegen`.
			if (knoten.m_STATUS == m_StatusBestand && !m_fgBestandVerteilbereichKabelAuflegen)
			{
				knoten.m_fgKabelLinksAuflegen = false;
				knoten.m_fgKabelRechtsAuflegen = false;
			}
			// Both flags are filled by the helpers through `ref`; only the splice module flag
			// decides below whether new fields are created.
			bool fgSpleissmoduleVorhanden = false;
			bool fgSplitterkassettenVorhanden = false;

			if (knoten.m_fgVorhanden)
			{
				// Spleissmodule einlesen
				if( ! HoleVerteilbereichsSpleissmodule( knoten, ref fgSpleissmoduleVorhanden ) )
				{
					// log
					if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Error, $"      \t  Vorhandene Spleissmodule konnten nicht ermittelt werden!");
					return null;
				} 

				// Splitterkassetten einlesen
				if( ! HoleVerteilbereichsSplitterkassetten( knoten, ref fgSplitterkassettenVorhanden ) )
				{
					// log
					if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Error, $"      \t  Vorhandene Splitterkassetten konnten nicht ermittelt werden!");
					return null;
				}  

				// Kabel einlesen
				if( ! HoleAlleKabel( knoten ) )
				{
					// log
					if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Error, $"      \t  Kabel des Knoten konnten nicht ermittelt werden!");
					return null;
				}  
			} 

			// New fields are only created when no splice modules were found, either because the
			// node is new or because none are stored.
			if (!fgSpleissmoduleVorhanden)
			{
				if( knoten.m_MasterplanArt == "Verteiler" )
				{
					if( ! ErzeugeVerteilerRangierfelder( knoten , m_Status )	)
					{
						// log
						if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Error, $"      \t  Fehler beim anlegen der Rangierfelder!");
						return null;
					} 
				}
				else
				{
					// A `Schacht` never gets a cable on the left side, whatever its POP variant.
					knoten.m_fgKabelLinksAuflegen = false;

					bool fgGPON = false;
					bool fgGPONundGestreckt = false;
					// The POP may already have been loaded above when the node is being created;
					// otherwise it is fetched here.
					if( knoten.m_MasterplanPOP == null )	knoten.m_MasterplanPOP = HolePOP( knoten.m_MasterplanPOPId, false );

					// A GPON variant sets both GPON flags together; they are passed on to
					// `ErzeugeSchachtRangierfelder`.
					if( knoten.m_MasterplanPOP.m_MasterplanAusbauvariante.ToUpper() == "GPON" )
					{
						fgGPON = true;
						fgGPONundGestreckt = true;
					} 

					if( ! ErzeugeSchachtRangierfelder( knoten , m_Status, fgGPON, fgGPONundGestreckt )	)
					{
						// log
						if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Error, $"      \t  Fehler beim anlegen der Rangierfelder!");
						return null;
					} 
				}
			}

			// The cache key is the GUID read from the row, which is the same value used for the
			// lookup at the start.
			if( fgKnotenErzeugen && ! m_Verteilbereiche.ContainsKey(knoten.m_MasterplanId) ) m_Verteilbereiche.Add(knoten.m_MasterplanId, knoten);

			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"   ENDE:\t  Hole Verteilbereich Daten");
			return knoten;
		}
		#endregion

	}
}
