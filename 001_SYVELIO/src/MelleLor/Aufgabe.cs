using System;

namespace MelleLor
{
    /// <summary>
    /// Eine Aufgabe des Datenaustauschs: SQL (Abfrage oder Ziel) gegen eine Datenbank, gegeben durch Provider und Verbindungszeichenfolge.
    /// Aufgaben werden nach ihrer laufenden Nummer (dann nach Id) bearbeitet.
    /// </summary>
    public class Aufgabe : IComparable<Aufgabe>
    {
        public int Id { get; set; }
        public int LaufendeNummer { get; set; }
        public string DbProvider { get; set; }
        public string VerbindungsString { get; set; }
        public string AbfrageOderZiel { get; set; }
        public bool DarfFehlerWerfen { get; set; }
        public bool AusfuehrlicheFehlermeldungAusgeben { get; set; }

        public int CompareTo(Aufgabe andere)
        {
            if (andere == null)
            {
                return 1;
            }
            int vergleich = LaufendeNummer.CompareTo(andere.LaufendeNummer);
            return vergleich != 0 ? vergleich : Id.CompareTo(andere.Id);
        }
    }
}
