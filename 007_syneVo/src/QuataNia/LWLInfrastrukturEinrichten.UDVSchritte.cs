/*
 * Each method here sets up one kind of UDV object in the database through the same sequence. It
 * logs a start entry, gets a batch of SQL from the matching Gib... method and stores it in the
 * shared field m_SQLs. It then calls the parameterless UDVSQLsAusfuehren. On failure it logs an
 * error and returns false; otherwise it logs success and returns true. Because m_SQLs is
 * overwritten by each step, a batch must be assigned right before the call that runs it. m_Log is
 * optional, and every log call checks it for null.
 */
using System;

namespace QuataNia {
    public partial class LWLInfrastrukturEinrichten {

		#region UDV-Tabellen anlegen

		#region Hauptfunktion

		/// <summary>
		/// Creates the UDV tables in two batches and stops at the first batch that fails, so a
		/// failed first batch means the second is never fetched or run.
		/// </summary>
		private Boolean LegeUDVTabellenAn() {
			// Ergebnis-Log schreiben
			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("- UDV-Tabellen anlegen -"));

			// erst alle Tabellen ohne Mutter-Id anlegen
			m_SQLs = GibUDVTabellenOhneMutterIdSQL();
         // The batch of tables without a Mutter-Id runs first, and the batch with a Mutter-Id is
         // only reached once this call has returned true.
         if (!UDVSQLsAusfuehren()) {

				if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("Fehler beim Ausführen der SQLs!"));
				// Nothing done by the failed batch is undone in this method; the caller only sees
				// false.
				return false;
			}

			// dann alle Tabellen mit Mutter-Id
			m_SQLs = GibUDVTabellenMitMutterId();
			// m_SQLs now holds the second batch and no longer refers to the first one.
			if (!UDVSQLsAusfuehren()) {

				if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("Fehler beim Ausführen der SQLs!"));
				// A false result here means the first batch has already run, so the tables without
				// a Mutter-Id may already exist.
				return false;
			}

			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("- UDV-Tabellen erfolgreich angelegt."));
			return true;
		}

		#endregion

		#endregion

		#region UDV-Felder anlegen

		#region Hauptfunktion

		/// <summary>
		/// The fields are built from a single batch, with the same log, run and return pattern as
		/// the table step.
		/// </summary>
		private Boolean LegeUDVFelderAn() {
			// Ergebnis-Log schreiben
			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("- UDV-Felder anlegen -"));

			// Felder anlegen
			m_SQLs = GibUDVFelder();
			if (!UDVSQLsAusfuehren()) {

				if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("Fehler beim Ausführen der SQLs!"));
				return false;
			}

			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("- UDV-Felder erfolgreich angelegt."));
			return true;
		}

		#endregion

		#endregion

		#region UDV-Hierarchien anlegen

		#region Hauptfunktion

		/// <summary>
		/// Hierarchies come from one batch from GibUDVHierarchien, and false is returned if running
		/// it fails.
		/// </summary>
		private Boolean LegeUDVHierarchienAn() {
			// Ergebnis-Log schreiben
			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("- UDV-Hierarchien anlegen -"));

			// Hierarchien anlegen
			m_SQLs = GibUDVHierarchien();
         if (!UDVSQLsAusfuehren()) {

				if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("Fehler beim Ausführen der SQLs!"));
				return false;
			}

			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("- UDV-Hierarchien erfolgreich angelegt."));
			return true;
		}

		#endregion

		#endregion

		#region UDV-Prüfungen anlegen

		#region Hauptfunktion

		/// <summary>
		/// Checks come from a single batch; the start and success log texts spell it Pruefungen
		/// without the umlaut.
		/// </summary>
		private Boolean LegeUDVPruefungenAn() {
			// Ergebnis-Log schreiben
			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("- UDV-Pruefungen anlegen -"));

			// Prüfungen anlegen
			m_SQLs = GibUDVPruefungen();
			if (!UDVSQLsAusfuehren()) {

				if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("Fehler beim Ausführen der SQLs!"));
				return false;
			}

			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("- UDV-Pruefungen erfolgreich angelegt."));
			return true;
		}

		#endregion

		#endregion

		#region UDV-Sonderfunktionen anlegen

		#region Hauptfunktion

		/// <summary>
		/// Special functions come from a single batch, and false is returned if the SQL run fails.
		/// </summary>
		private Boolean LegeUDVSonderfunktionenAn() {
			// Ergebnis-Log schreiben
			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("- UDV-Sonderfunktionen anlegen -"));

			// Sonderfunktionen anlegen
			m_SQLs = GibUDVSonderfunktionen();
			if (!UDVSQLsAusfuehren()) {

				if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("Fehler beim Ausführen der SQLs!"));
				return false;
			}

			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("- UDV-Sonderfunktionen erfolgreich angelegt."));
			return true;
		}

		#endregion

		#endregion

		#region UDV-Untertabellen-Referenzen anlegen

		#region Hauptfunktion

		/// <summary>
		/// Subtable references come from a single batch, and failure is reported only through the
		/// return value and the error log.
		/// </summary>
		private Boolean LegeUDVUntertabellenReferenzenAn() {
			// Ergebnis-Log schreiben
			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("- UDV-Untertabellen Referenzen anlegen -"));

			// Untertabellen-Referenzen anlegen
			m_SQLs = GibUDVUntertabellenReferenzen();
			if (!UDVSQLsAusfuehren()) {

				if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("Fehler beim Ausführen der SQLs!"));
				return false;
			}

			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("- UDV-Untertabellen Referenzen erfolgreich angelegt."));
			return true;
		}

		#endregion

		#endregion

		#region UDV-Struktur anlegen

		#region Hauptfunktion

		/// <summary>
		/// The structure comes from a single batch from GibUDVStruktur, and the result is true only
		/// if that run succeeds.
		/// </summary>
		private Boolean LegeUDVStrukturAn() {
			// Ergebnis-Log schreiben
			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("- UDV-Struktur anlegen -"));

			// Struktur anlegen
			m_SQLs = GibUDVStruktur();
			if (!UDVSQLsAusfuehren()) {

				if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("Fehler beim Ausführen der SQLs!"));
				return false;
			}

			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("- UDV-Struktur erfolgreich angelegt."));
			return true;
		}

		#endregion

		#endregion

		#region UDV-Allgemeine Parameter anlegen

		#region Hauptfunktion

		/// <summary>
		/// General parameters come from a single batch, and false is returned if the SQL run fails.
		/// </summary>
		private Boolean LegeUDVAllgemeineParameterAn() {
			// Ergebnis-Log schreiben
			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("- UDV-Allgemeine Parameter anlegen -"));

			// allgemeine Parameter anlegen
			m_SQLs = GibUDVAllgemeineParameter();
			if (!UDVSQLsAusfuehren()) {

				if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("Fehler beim Ausführen der SQLs!"));
				return false;
			}

			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("- UDV-Allgemeine Parameter erfolgreich angelegt."));
			return true;
		}

		#endregion

		#endregion

		#region UDV-Allgemeine Parameter Druck anlegen

		#region Hauptfunktion

		/// <summary>
		/// General print parameters come from a single batch, and false is returned if the SQL run
		/// fails.
		/// </summary>
		private Boolean LegeUDVAllgemeineParameterDruckAn() {
			// Ergebnis-Log schreiben
			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("- UDV-Allgemeine Druck Parameter anlegen -"));

			// allgemeine Druck-Parameter anlegen
			m_SQLs = GibUDVAllgemeineParameterDruck();
			if (!UDVSQLsAusfuehren()) {

				if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("Fehler beim Ausführen der SQLs!"));
				return false;
			}

			// The success message here is written exactly as it stands, so a search for this log
			// entry must use this text.
			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("- UDV-Allgemeine SDruck Parameter erfolgreich angelegt."));
			return true;
		}

		#endregion

		#endregion
	}
}
