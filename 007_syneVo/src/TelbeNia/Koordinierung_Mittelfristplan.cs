using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using static SYVELIO.Datenbankfunktionen;
using MeldungsFenster = SYVELIO.MeldungsFenster;

namespace TelbeNia
{
    /// <summary>
    /// Klasse für die Erstellung des Mittelfristplan
    /// Die Summen werden in der Klasse Koordinierung_Wirtschaftsplan mit der Methode Wirtschaftsplan_Mittelfristplan bestimmt.
    /// </summary>
    public class Koordinierung_Mittelfristplan : Koordinierung_Projektphasenplan
    {

        /// <summary>
        /// Struktur für die Vorbelegung der Jahressummen
        /// </summary>
        public struct Ergebnisse
        {
            public String Gewerk { get; set; }
            public Int32 Gewerksreihenfolge { get; set; }
            public String Betreiber { get; set; }
            public Int32 Jahr { get; set; }
            public String Summe { get; set; }
            public String ArtderMaßnahme { get; set; }
            public Boolean Sonderprojekt { get; set; }
            public String[] jahressummen { get; set; }
            public String SummeJahr1 { get; set; }
            public String SummeJahr2 { get; set; }

        }

        /// <summary>
        /// Klassenkonstrucktor 
        /// </summary>
        public Koordinierung_Mittelfristplan()
            : base("")
        {

        }

        /// <summary>
        /// Führt den Koordinierungsalgorithmus für den Mittelfristplan aus.
        /// </summary>
        /// <returns>gibt false im Fehlerfall zurück, bei Erfolg true</returns>
        public bool Mittelfristplan()
        {
            Orcl dbv_lorbevel_pro = new Orcl(new mdb("LORBEVEL").HoleVerbindungsstring("LORBEVEL_SACHINFO"));
            
            EinDaten.ProjekteUndGewerke Projekte_und_Gewerke = new EinDaten.ProjekteUndGewerke
                ("Mittelfristplan");           

            Application.UseWaitCursor = false;
           
            FormTelbeNiaKooMittelfristplan dialog = new FormTelbeNiaKooMittelfristplan();
            Application.EnableVisualStyles();
            dialog.Name = "Mittelfristplan";
            dialog.ShowDialog();
            // Disposing the form does not clear its fields, so Abbruch, startjahr and the selected
            // operators can still be read afterwards.
            dialog.Dispose();

            // A cancelled dialog ends the method before any check or message, returning false.
            if (dialog.Abbruch) return false;
            //Projektvorbereitung

            // Wenn das STartjahr == 0 ist, wird die Methode beendet.
            // Die Bestimmung der Daten wird abgebrochen. 
            if(dialog.startjahr == 0)
            {
                MeldungsFenster.Zeigen("Sie haben kein Jahr ausgewählt\r\nDie Erstellung des Mittelfristplans wird abgebrochen.");
                return false;
            }               

            // Wenn ein Betreiber nicht CheckBox = true ist, wird die Methode beendet.
            // Die Bestimmung der Daten wird abgebrochen.
            if (dialog.ausgewaehlte_betreiber.Count() == 0)
            {
                MeldungsFenster.Zeigen("Sie haben keine(n) Betreiber ausgewählt\r\nDie Erstellung des Mittelfristplans wird abgebrochen.");
                return false;
            }               

            Cursor.Current = Cursors.AppStarting;

            List<Int32> jahresliste = new List<Int32>();

            // In eine Liste wird das Jahr und das Endjahr anhand vom Startjahr geschrieben.
            for (Int32 i = 0; i < (dialog.endjahr - dialog.startjahr + 1); i++)
            {
                jahresliste.Add(dialog.startjahr + i);
            }

            // Für das gesamte Jahresintervall
            foreach(var jaar in jahresliste)
            {
                // A new instance is created on each pass, so no state from a previous pass is
                // carried over.
                Koordinierung_Wirtschaftsplan wirtschaftsplan = new Koordinierung_Wirtschaftsplan();
                // wird die Methode Wirtschaftsplan_Mittelfristplan einmal ausgeführt.
                if (!(wirtschaftsplan.Wirtschaftsplan_Mittelfristplan(jahresliste, dialog.ausgewaehlte_betreiber)))
                {
                    MeldungsFenster.Zeigen("\nHerausschreiben der Werte NICHT erfolgreich!!");
                }
                else
                {
                    Console.WriteLine("\nHerausschreiben der Werte erfolgreich!!");
                }

                // Returning inside the loop means the body runs at most once; the whole year list
                // is passed in that single call, and true is returned even when writing the values
                // failed.
                return true;
            }

            // Reached only when the year list is empty, so a reversed range returns true without
            // computing anything.
            Application.UseWaitCursor = false;
            return true;
        }

    }
}
