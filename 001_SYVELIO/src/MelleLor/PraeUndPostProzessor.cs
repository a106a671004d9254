/*
 * Runs the SQL text of a preparation or follow-up task as a non-query command and logs how many
 * rows it touched. The connection comes from GibDatenbankVerbindung, which is asked for a new
 * transaction depending on the processor kind, DDL in the SQL and the provider; otherwise the
 * command joins a transaction already stored for that connection string. A failure is either
 * logged as a warning and swallowed, or logged as an error and rethrown.
 */
using System.Data.Common;
using System.Linq;
using System.Text.RegularExpressions;
using System;
using System.Windows.Forms;

namespace MelleLor
{
	/// <summary>
	/// Prozessor für die Vor- und Nachbereitungs-SQL einer Aufgabe
	/// </summary>
	public class PraeUndPostProzessor : Prozessor
	{
		// Prozessor-Art für die individuelle Verarbeitung im PraeUndPostprozessor
		public PraeUndPostProzessorArt ProzessorArt { get; set; }

		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="ausgabefensterAnzeigen">Gibt an, ob das Ausgabefenster angezeigt werden soll.</param>
		public PraeUndPostProzessor(bool ausgabefensterAnzeigen) : base(ausgabefensterAnzeigen)
		{
		}

		/// <summary>
		/// Führt die Aufgaben des PraeUndPostProzessors aus.
		/// </summary>
		/// <param name="aufgabe"></param>
		protected override void BearbeiteAufgabe(Aufgabe aufgabe)
		{
			// In Protokollmeldungen verwendete Bezeichnung
			string aufgabenartBezeichnung = ProzessorArt == PraeUndPostProzessorArt.PraeProzessor ? "Vorbereitung" : "Nachbereitung";
			SchreibeMeldung($"Bearbeite {aufgabenartBezeichnung} {aufgabe.LaufendeNummer}", Meldungstyp.Info);

			bool transaktionVerwenden = false;
			// Only a preparation step whose SQL contains DDL and whose provider name exactly
			// matches one of the two listed strings asks for its own transaction.
			if (ProzessorArt == PraeUndPostProzessorArt.PraeProzessor &&
				EnthaeltCommandDdl(aufgabe.AbfrageOderZiel) &&
				new[] { "Oracle.ManagedDataAccess.Client", "MySqlConnector" }.Contains(aufgabe.DbProvider))
			{
				transaktionVerwenden = true;
			}

			DbConnection dbConnection = GibDatenbankVerbindung(aufgabe, transaktionVerwenden);
			using (DbCommand command = dbConnection.CreateCommand())
			{
				command.CommandText = aufgabe.AbfrageOderZiel;
				try
				{
					// Without its own transaction, the command joins an open transaction
					// registered under the same connection string, if there is one.
					if (!transaktionVerwenden && _transaktionen.TryGetValue(dbConnection.ConnectionString, out DbTransaction transaction))
						command.Transaction = transaction;
					int ergebnis = command.ExecuteNonQuery();

					// Den betroffenen Modus bestimmen
					string aktionsText = Regex.IsMatch(command.CommandText, @"\bUPDATE\b", RegexOptions.IgnoreCase)
						? "aktualisiert"
						: Regex.IsMatch(command.CommandText, @"\bINSERT\s+INTO\b", RegexOptions.IgnoreCase)
						? "eingefügt"
						: Regex.IsMatch(command.CommandText, @"\bDELETE\s+FROM\b", RegexOptions.IgnoreCase)
						? "gelöscht"
						: "betroffen";

					// ExecuteNonQuery yields -1 when no row count applies, which is shown as
					// Keine; an UPDATE touching 1 row logs 1 Datensatz aktualisiert. UPDATE is
					// tested first, so it wins when several keywords occur.
					SchreibeMeldung($"{(ergebnis == -1 ? "Keine" : ergebnis.ToString())} {(ergebnis == 1 ? "Datensatz" : "Datensätze")} {aktionsText}", Meldungstyp.Info);
				}
				catch (Exception e)
				{
					// With DarfFehlerWerfen set, the exception is swallowed and processing goes
					// on.
					if (aufgabe.DarfFehlerWerfen)
					{
						SchreibeMeldung($"Fehler beim Bearbeiten der {aufgabenartBezeichnung} {aufgabe.LaufendeNummer} - wird ignoriert: {e.Message}", Meldungstyp.Warnung);
					}
					else
					{
						SchreibeMeldung($"Fehler beim Bearbeiten der {aufgabenartBezeichnung} {aufgabe.LaufendeNummer}: {e.Message}", Meldungstyp.Fehler);
						if (aufgabe.AusfuehrlicheFehlermeldungAusgeben)
						{
							if (!String.IsNullOrEmpty(command?.CommandText))
							{
								SchreibeMeldung($"Abgesetzter SQL:\n{command?.CommandText}", Meldungstyp.Info);
							}
						}

						if (AusgabefensterAnzeigen)
							MessageBox.Show(e.Message);
						// The bare throw keeps the original stack trace for the caller.
						throw;
					}
				}
			}
		}

		public enum PraeUndPostProzessorArt
		{
			PraeProzessor,
			PostProzessor
		}
	}
}
