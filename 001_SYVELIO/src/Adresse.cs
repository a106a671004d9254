using System;
using System.Collections.Generic;
using System.Data;

namespace SYVELIO
{
    /// <summary>
    /// Person oder Firma mit Anschrift (bis zu zwei Personen), mit Protokoll der Einlesevorgänge.
    /// Grundlage für Adressaten von E-Mails und für die Kontakte und Projekte der Angebote.
    /// </summary>
    public class Adresse : Protokollierung
    {
        public int Id { get; set; }
        public string Anrede1 { get; set; }
        public string Anrede2 { get; set; }
        public string Vorname1 { get; set; }
        public string Vorname2 { get; set; }
        public string Nachname1 { get; set; }
        public string Nachname2 { get; set; }
        public string Firma1 { get; set; }
        public string Firma2 { get; set; }
        public string Kurzzeichen1 { get; set; }
        public string Tel1 { get; set; }
        public string Tel2 { get; set; }
        public string Fax1 { get; set; }
        public string Handy1 { get; set; }
        public string Handy2 { get; set; }
        public string EMail1 { get; set; }
        public string EMail2 { get; set; }
        public string Strasse { get; set; }
        public string HNr { get; set; }
        public string PLZ { get; set; }
        public string Gemeinde { get; set; }

        private static string Text(string wert)
        {
            return (wert ?? "").Trim();
        }

        private static string Verbinde(string trenner, params string[] teile)
        {
            List<string> belegt = new List<string>();
            foreach (string teil in teile)
            {
                if (Text(teil) != "")
                {
                    belegt.Add(Text(teil));
                }
            }
            return string.Join(trenner, belegt);
        }

        private string StrasseHNr => Verbinde(" ", Strasse, HNr);

        private string PLZGemeinde => Verbinde(" ", PLZ, Gemeinde);

        /// <summary>"Vorname Nachname" der ersten Person, ohne Nachnamen die Firma.</summary>
        public virtual string BildeNamenOderFirma()
        {
            if (Text(Nachname1) == "")
            {
                return Text(Firma1);
            }
            return Verbinde(" ", Vorname1, Nachname1);
        }

        /// <summary>"Vorname Nachname, Straße HNr, PLZ Ort"; ein fehlender Name lässt die Zeile mit ", " beginnen.</summary>
        public string NameAdrIn1Zeile()
        {
            return Verbinde(" ", Vorname1, Nachname1) + ", " + StrasseHNr + ", " + PLZGemeinde;
        }

        /// <summary>"Firma, Straße HNr, PLZ Ort".</summary>
        public string FirmaAdrIn1Zeile()
        {
            return Text(Firma1) + ", " + StrasseHNr + ", " + PLZGemeinde;
        }

        /// <summary>Anrede im Adressfeld: "Herrn" für Herr, sonst die Anrede wie sie steht.</summary>
        public string BildeAnredeInAdressfeld()
        {
            return Text(Anrede1) == "Herr" ? "Herrn" : Text(Anrede1);
        }

        /// <summary>Briefanrede, z. B. "Sehr geehrter Herr Muster,"; ohne Anrede "Sehr geehrte Damen und Herren,".</summary>
        public virtual string BildeAnredeFuerAnschreiben()
        {
            switch (Text(Anrede1))
            {
                case "Herr":
                    return "Sehr geehrter Herr " + Text(Nachname1) + ",";
                case "Frau":
                    return "Sehr geehrte Frau " + Text(Nachname1) + ",";
                default:
                    return "Sehr geehrte Damen und Herren,";
            }
        }

        /// <summary>Anschrift je Zeile: Firma(en), Anrede und Name, Straße HNr, PLZ Ort (leere Zeilen entfallen).</summary>
        public virtual List<string> AdrErstelleAnschrift()
        {
            List<string> zeilen = new List<string>();
            foreach (string zeile in new[] { Text(Firma1), Text(Firma2), Verbinde(" ", BildeAnredeInAdressfeld(), Vorname1, Nachname1), StrasseHNr, PLZGemeinde })
            {
                if (zeile != "")
                {
                    zeilen.Add(zeile);
                }
            }
            return zeilen;
        }
    }

    /// <summary>
    /// Adresse aus einer Zeile der Adressatentabelle (Spalten ANREDE1, VORNAME1, NACHNAME1, FIRMA1, FIRMA2, STRASSE, HNR,
    /// PLZ, GEMEINDE, ...). Die Methoden lesen die Zeile bei jedem Aufruf, Änderungen an der Zeile wirken also sofort;
    /// fehlende Spalten und DBNull gelten als leer.
    /// </summary>
    public class AdresseT : Adresse
    {
        public DataRow Adressat { get; set; }

        private string Feld(string spalte)
        {
            if (Adressat == null || !Adressat.Table.Columns.Contains(spalte) || Adressat[spalte] == DBNull.Value)
            {
                return "";
            }
            return Adressat[spalte].ToString();
        }

        private void UebernehmeFelder()
        {
            Anrede1 = Feld("ANREDE1");
            Anrede2 = Feld("ANREDE2");
            Vorname1 = Feld("VORNAME1");
            Vorname2 = Feld("VORNAME2");
            Nachname1 = Feld("NACHNAME1");
            Nachname2 = Feld("NACHNAME2");
            Firma1 = Feld("FIRMA1");
            Firma2 = Feld("FIRMA2");
            Strasse = Feld("STRASSE");
            HNr = Feld("HNR");
            PLZ = Feld("PLZ");
            Gemeinde = Feld("GEMEINDE");
            Tel1 = Feld("TEL1");
            EMail1 = Feld("EMAIL1");
        }

        public override string BildeNamenOderFirma()
        {
            UebernehmeFelder();
            return base.BildeNamenOderFirma();
        }

        public override string BildeAnredeFuerAnschreiben()
        {
            UebernehmeFelder();
            return base.BildeAnredeFuerAnschreiben();
        }

        public override List<string> AdrErstelleAnschrift()
        {
            UebernehmeFelder();
            return base.AdrErstelleAnschrift();
        }
    }
}
