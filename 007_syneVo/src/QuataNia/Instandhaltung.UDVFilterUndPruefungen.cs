/*
 * Builds INSERT statements that register maintenance filters in T_Vwg_Filter and a check in
 * T_Sachdaten_Pruefungen. Each method starts a new list in m_SQLs and fills it with statements
 * whose table ids and view names come from m_UDVTabellenPraefix and m_DBTabellenPraefix. It then
 * calls SQLsAufParaAusfuehren and returns false if that call returns false. Log entries are
 * written only when m_Log is set.
 */
using System.Collections.Generic;
using System.Linq;

namespace QuataNia
{
	public partial class Instandhaltung
	{
		#region Private Funktionen

		/// <summary>
		/// Adds four filters under one table id. Each stores a SELECT of ID_GUID from the GESAMT
		/// view, filtered on IH_Naechste_Durchfuehrung. Single quotes inside the stored SQL are
		/// doubled because that query is itself a string literal in the INSERT.
		/// </summary>
		private bool LegeUDVFilterAn()
		{
			if(m_Log != null) m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Informativ, $"- UDV-Filter anlegen -" );
			// In the current year Y, the next-year filter runs from 1 January of Y+1 to that day
			// plus 12 months minus one day, which is 31 December of Y+1. The this-year filter uses
			// Y and also keeps dates before SYSDATE.
			m_SQLs = new List<string>();

			//anstehende Arbeiten naechstes Jahr
			m_SQLs.Add( $@"
INSERT INTO `T_Vwg_Filter` (`TabellenId`,`Name`,`SQL`,`SQL_Alternativ`) VALUES ('{m_UDVTabellenPraefix}anstehende Arbeiten','Instandhaltung > anstehende Arbeiten > im kommenden Jahr','SELECT
  ID_GUID
FROM
  MV{m_DBTabellenPraefix}GESAMT
WHERE
  IH_Naechste_Durchfuehrung
  BETWEEN
   to_date( ''01.01.'' || to_char(to_number( extract( year from sysdate) +1 )), ''DD.MM.YYYY'' )
  AND 
   add_months( to_date( ''01.01.'' || to_char(to_number( extract( year from sysdate) +1 )), ''DD.MM.YYYY'' ), 12 ) - 1',NULL)

" );
			//anstehende Arbeiten dieses Jahr
			m_SQLs.Add( $@"
INSERT INTO `T_Vwg_Filter` (`TabellenId`,`Name`,`SQL`,`SQL_Alternativ`) VALUES ('{m_UDVTabellenPraefix}anstehende Arbeiten','Instandhaltung > anstehende Arbeiten > in diesem Jahr','SELECT
  ID_GUID
FROM
  MV{m_DBTabellenPraefix}GESAMT
WHERE
  IH_Naechste_Durchfuehrung < SYSDATE
  OR
  IH_Naechste_Durchfuehrung
  BETWEEN
   to_date( ''01.01.'' || extract( year from sysdate), ''DD.MM.YYYY'' )
  AND 
   add_months( to_date( ''01.01.'' || extract( year from sysdate), ''DD.MM.YYYY'' ), 12 ) - 1',NULL)

" );
			//anstehende Arbeiten innerhalb der naechsten 6 Monate
			m_SQLs.Add( $@"
INSERT INTO `T_Vwg_Filter` (`TabellenId`,`Name`,`SQL`,`SQL_Alternativ`) VALUES ('{m_UDVTabellenPraefix}anstehende Arbeiten','Instandhaltung > anstehende Arbeiten > innerhalb der nächsten 6 Monate','SELECT
  ID_GUID
FROM
  MV{m_DBTabellenPraefix}GESAMT
WHERE
  IH_Naechste_Durchfuehrung < SYSDATE
  OR
  IH_Naechste_Durchfuehrung
  BETWEEN
   SYSDATE
  AND 
   add_months( SYSDATE, 6 ) - 1',NULL)

" );

			//anstehende Arbeiten überfällig
			m_SQLs.Add( $@"
INSERT INTO `T_Vwg_Filter` (`TabellenId`,`Name`,`SQL`,`SQL_Alternativ`) VALUES ('{m_UDVTabellenPraefix}anstehende Arbeiten','Instandhaltung > anstehende Arbeiten > überfällig','SELECT
  ID_GUID
FROM
  MV{m_DBTabellenPraefix}GESAMT
WHERE
  IH_Naechste_Durchfuehrung < SYSDATE - 1',NULL)

" );

			// On failure the method returns false and skips the success log entry.
			if(!SQLsAufParaAusfuehren())
			{
				if( m_Log != null ) m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Warnung, $"Fehler beim Ausführen der SQLs!" );
				return false;
			}

			if(m_Log != null) m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Informativ, $"- UDV-Filter erfolgreich angelegt." );
			return true;
		}


		/// <summary>
		/// Für die Instandhaltung müssen keine Datensätze aktualisiert werden.
		/// Diese Prüfung verhindert dies
		/// </summary>
		private bool LegeUDVPruefungenAn()
		{
			if(m_Log != null) m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Informativ, $"- UDV-Pruefungen anlegen -" );
			m_SQLs = new List<string>();

			// The stored check query never returns a row, since 1 = 2 is never true.
			m_SQLs.Add( $@"
INSERT INTO `T_Sachdaten_Pruefungen` (`TabellenId`,`LfdeNr`,`Art`,`Aktion`,`Meldung`,`SQL`,`SQL_Alternativ`) VALUES ('{m_UDVTabellenPraefix}Verwaltung > Handbücher',1,'Fehler','Update','Datensätze können nicht verändert werden!','SELECT
1
FROM
DUAL
WHERE
1 = 2',NULL)

" );

			if(!SQLsAufParaAusfuehren())
			{
				if( m_Log != null ) m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Warnung, $"Fehler beim Ausführen der SQLs!" );
				return false;
			}

			if(m_Log != null) m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Informativ, $"- UDV-Pruefungen erfolgreich angelegt." );
			return true;
		}


		#endregion
	}
}
