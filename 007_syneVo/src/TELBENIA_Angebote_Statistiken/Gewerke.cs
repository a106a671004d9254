using System.Collections.Generic;

namespace TELBENIA_Angebote_Statistiken
{
    /// <summary>
    /// Ein Gewerk ist z.B. Gas, Strom Wasser, Fernwärme
    /// </summary>
    public class Gewerke
    {
        /// <summary>
        /// Gewerksliste mit enthaltenen Statistiken
        /// </summary>
        private Dictionary<string, Gewerk> _gewerksliste = new Dictionary<string, Gewerk>()
            {
                    { "Gas", new Gewerk("Gas", "Ort") },
                    { "Wasser", new Gewerk("Wasser", "Gebiet") },
                    { "Strom", new Gewerk("Strom", "Ort") },
                    { "Fernwärme", new Gewerk("Fernwärme", "Gebiet") }

            };
        /// <summary>
        /// Liefert die Gewerksliste
        /// </summary>
        public Dictionary<string, Gewerk> Gewerksliste
        {
            // Replacing the dictionary drops the four predefined trades, and any new set must
            // again map each name to its Gewerk.
            get { return _gewerksliste; }
            set { _gewerksliste = value; }
        }
    }
    /// <summary>
    /// Klasse, die ein Gewerk enthält, also z.B. Angebote von Gas, Aufträge Gas und/oder Fertigstellungen Gas
    /// </summary>
    public class Gewerk
    {
        #region "Membervariablen"
        /// <summary>
        /// der Name des Gewerks
        /// </summary>
        private string _name;
        /// <summary>
        /// die Statistiken
        /// </summary>
        private Statistik _statistik_Angebote;
        private Statistik _statistik_Aufträge;
        private Statistik _statistik_Fertigstellung;
        /// <summary>
        /// die zugeordneten Projektlisten
        /// </summary>
        private List<Hausanschlussangebote.Projekt> _projekte_angebot;
        private List<Hausanschlussangebote.Projekt> _projekte_auftrag;
        private List<Hausanschlussangebote.Projekt> _projekte_fertiggestellt;
        #endregion
        #region "Konstruktor"
        /// <summary>
        /// Neues Gewerk anlegen
        /// </summary>
        /// <param name="Gewerksname"></param>
        /// <param name="Gruppierung">Name der Gruppierung für die Statistik: Ort/Gebiet</param>
        public Gewerk(string Gewerksname, string Gruppierung)
        {
            // Each of the three statistics is its own instance, so offers, orders and completions
            // keep separate groups and values on separate sheets.
            _name = Gewerksname;
            _statistik_Angebote = new Statistik(Gruppierung);
            _statistik_Aufträge = new Statistik(Gruppierung);
            _statistik_Fertigstellung = new Statistik(Gruppierung);

            // The project lists start empty rather than null, so callers can add to them without a
            // check.
            _projekte_angebot = new List<Hausanschlussangebote.Projekt>();
            _projekte_auftrag = new List<Hausanschlussangebote.Projekt>();
            _projekte_fertiggestellt = new List<Hausanschlussangebote.Projekt>();
        }
        #endregion
        #region "Eigenschaften"
        /// <summary>
        /// Liefert den Namen des Gewerkes
        /// </summary>
        public string Name
        {
            get { return _name; }
        }
        /// <summary>
        /// Liefert die Angebote-Statistik
        /// </summary>
        public Statistik Statistik_Angebote
        {
            get { return _statistik_Angebote; }
            set { _statistik_Angebote = value; }
        }
        /// <summary>
        /// Liefert die Aufträge-Statistik
        /// </summary>
        public Statistik Statistik_Aufträge
        {
            get { return _statistik_Aufträge; }
            set { _statistik_Aufträge = value; }
        }
        /// <summary>
        /// Liefert die Fertigstellungs-Statistik
        /// </summary>
        public Statistik Statistik_Fertigstellung
        {
            get { return _statistik_Fertigstellung; }
            set { _statistik_Fertigstellung = value; }
        }
        /// <summary>
        /// Liefert die Projektliste der Angebote-Statistik
        /// </summary>
        public List<Hausanschlussangebote.Projekt> Projekte_Angebot
        {
            get { return _projekte_angebot; }
            // The setters replace the whole list. A list shared between two statistics would then
            // collect projects for both.
            set { _projekte_angebot = value; }
        }
        /// <summary>
        /// Liefert die Projektliste der Aufträge-Statistik
        /// </summary>
        public List<Hausanschlussangebote.Projekt> Projekte_Auftrag
        {
            get { return _projekte_auftrag; }
            set { _projekte_auftrag = value; }
        }
        /// <summary>
        /// Liefert die Projektliste der Fertigstellungs-Statistik
        /// </summary>
        public List<Hausanschlussangebote.Projekt> Projekte_Fertiggestellt
        {
            get { return _projekte_fertiggestellt; }
            set { _projekte_fertiggestellt = value; }
        }
        #endregion
    }
}
