using System;
using System.Collections.Generic;
using System.Linq;

namespace SYVELIO
{
    /**
     * Algorithmus von Dijkstra - Kürzester Weg zu einem Zielknoten
     **/
    public class Dijkstra
    {
        #region Auflistung der Knoten und Kanten in der Datenstruktur

        //---------------------------------------------------
        // Liste der Knoten und Kanten:
        //---------------------------------------------------

        private List<Knoten> m_KnotenListe; // alle Knoten

        private List<Kante> m_KantenListe; // alle Kanten

        // Eine Kante ist auch eine Klasse, welche aus Origin-, Destination-Knoten und der Distanz zusammengestzt ist:
        public class Kante
        {
            // Knoten von bis
            private Knoten m_KnotenVon, m_KnotenNach;

            // Distanz zw. den beiden Knoten
            private double m_Distanz;

            /// <summary>
            /// Optional label, set only by the four-argument constructor; the algorithm does not
            /// read it.
            /// </summary>
            public string m_Name;

            /**
             * Konstruktor der Kante mit Origin-, Destination-Knoten und der Distanz
             * */
            public Kante(Knoten KnotenVonEin, Knoten KnotenNachEin, double DistanzEin)
            {
                m_KnotenVon = KnotenVonEin;
                m_KnotenNach = KnotenNachEin;
                m_Distanz = DistanzEin;
            }

            public Kante(Knoten KnotenVonEin, Knoten KnotenNachEin, double DistanzEin, string NameEin)
            {
                m_KnotenVon = KnotenVonEin;
                m_KnotenNach = KnotenNachEin;
                m_Distanz = DistanzEin;
                m_Name = NameEin;
            }

            public Knoten Origin
            {
                get { return m_KnotenVon; }
                set { m_KnotenVon = value;}
            }

            public Knoten Destination
            {
                get { return m_KnotenNach; }
                set { m_KnotenNach = value; }
            }

            public double Distance
            {
                get { return m_Distanz; }
                set { m_Distanz = value; }
            }
            
        } // class Kante


        // Ein Knoten ist auch eine Klasse:
        public class Knoten
        {
            private string _name;

            /**
             * Konstruktor des Knotens
             * */
            public Knoten(string name)
            {
                _name = name;
            }

            public string Name
            {
                set { _name = value; }
                get { return _name; }
            }
        } // class Knoten

        //---------------------------------------------------

        /**
 * Liste aller Knoten
 **/
        public List<Knoten> KnotenListe
        {
            get { return m_KnotenListe; }
            set { m_KnotenListe = value; }
        }

        /**
         * Liste aller Kanten
         **/
        public List<Kante> KantenListe
        {
            get { return m_KantenListe; }
            set { m_KantenListe = value; }
        }

        #endregion

        /**
         * Private Datenstruktur zur Berchnung der Knoten und Distanzen innerhalb der Klasse
         * */

        // Menge von Knoten die wir noch nicht betrachtet haben
        private List<Knoten> m_KnotenBasis;

        // Datenstruktur um für jeden Knoten die Distanz λ˜vom Startknoten zu speichern
        private Dictionary<string, double> m_DistMap;

        // Voränger eines Knotens speichern --> wir schlagen dann den optimalen pfad rückwärts nach
        private Dictionary<string, Knoten> m_KnotenVorherMap;

        public List<Knoten> KnotenBasisListe
        {
            get { return m_KnotenBasis; }
            set { m_KnotenBasis = value; }
        }

        public Dictionary<string, double> Dist
        {
            get { return m_DistMap; }
            set { m_DistMap = value; }
        }

        public Dictionary<string, Knoten> KnotenVorherListe
        {
            get { return m_KnotenVorherMap; }
            set { m_KnotenVorherMap = value; }
        }

        // Konstruktor
        // Übergabe KantenListe --> berechne daraus die Knoten und baue die Datenstruktur
        public Dijkstra(List<Kante> KantenListeEin)
        {
            KantenListe = KantenListeEin;

            // Menge aller Knoten
            KnotenListe = new List<Knoten>();

            // Menge von Knoten die wir noch nicht betrachtet haben
            KnotenBasisListe = new List<Knoten>();

            // Datenstruktur um für jeden Knoten die Distanz λ˜vom Startknoten zu speichern
            Dist = new Dictionary<string, double>();

            // Voränger eines Knotens speichern --> wir schlagen dann den optimalen pfad rückwärts nach
            KnotenVorherListe = new Dictionary<string, Knoten>();

            // jeden Knoten nur EINMAL betrachten
            Dictionary<string, int> EineSeiteEinmalMap = new Dictionary<string, int>();

            // durchschleifen und für jeden knoten origin und destination eines einmal aufnehmen in KnotenmenBasis
            foreach (Kante k in KantenListe)
            {
                // Knoten noch nicht angeschaut
                if (!EineSeiteEinmalMap.ContainsKey(k.Origin.Name))
                {
                    // Menge erhöhen - auch Basismenge
                    KnotenListe.Add(k.Origin);

                    // jetzt schon angeschaut
                    EineSeiteEinmalMap[k.Origin.Name] = 1;
                }


                // Nodes are deduplicated by Name, not by reference: the first Knoten object seen
                // for a name is the one stored in the node list.
                if (!EineSeiteEinmalMap.ContainsKey(k.Destination.Name))
                {
                    // Menge erhöhen - auch Basismenge
                    KnotenListe.Add(k.Destination);

                    // nun schon angeschaut
                    EineSeiteEinmalMap[k.Destination.Name] = 1;
                }

            } // Ende durchschleifen Kanten

            // Durchschlaufen der Menge - Distanzen, Knoten davor und die Menge die noch zu betrachten ist initialisieren, bzw. zusammenbauen
            foreach (Knoten Kn in KnotenListe)
            {
                // Initialisierung - für jeden Knoten setzen - KnotenVorher auf Null weil am Startpunkt nichts davor liegt
                KnotenVorherListe.Add(Kn.Name, null); // verändern im AlgorithmErmitteln

                // noch zu betrachtende Knoten einfach kopieren wir haben am Anfang noch alle zu betrachten
                KnotenBasisListe.Add(Kn);

                // Distanzen setzen - alle auf unendlich - anfangs wissen wir die Distanzen noch nicht!
                Dist.Add(Kn.Name, Double.MaxValue);

            } // Ende durchschlaufen Menge

        } // ende Konstruktor

        /**
         * Distanz berechnen vom Start- bis zum Endpunkt
         * */
        public List<Knoten> PfadZuKnotenErmitteln(Knoten VonKnotenEin, Knoten NachKnotenEin)
        {
            // Start- Endknoten
            Knoten Von = VonKnotenEin;
            Knoten Nach = NachKnotenEin;

            // den Algorithmus mit dem Startknoten aufrufen - steht damit für die Strecke die Knotenlisten
            this.DistanzenBerechnen(Von); // updatet auch die Datenstrukturen

            // nun von hinten beginnend die Destination (Ziel) den Weg wieder zurückverfolgen
            List<Knoten> PfadListe = new List<Knoten>();

            // Liste ist von hinten nach vorne gerechnet für den Pfad vom Start- zum Zielknoten --> von schleifen bis zum Startknoten und inkrementell einordnen
            PfadListe.Insert(0, Nach);

            // solang der Vorger Knoten vom Knoten ungleich Null ist --> solange durchschlaufen
            while (KnotenVorherListe[Nach.Name] != null)
            {
                // zum vorher gezeigten Knoten springen
                Nach = KnotenVorherListe[Nach.Name];

                // und an den pfad an entsprechender stelle einfügen
                PfadListe.Insert(0, Nach);
            }

            return PfadListe;
        } // Ende Methode

        /**
         * TESTFALL - Knotenbeziehungen aufbauen
         * */
        public void Test()
        {
            // Dictionary liste mit drei Knoten:
            Dictionary<string, Dijkstra.Knoten> x = new Dictionary<string, Dijkstra.Knoten>();
            x["A"] = new Dijkstra.Knoten("A");
            x["B"] = new Dijkstra.Knoten("B");
            x["C"] = new Dijkstra.Knoten("C");

            // Test runs on a new instance d; this instance's own lists are not used.
            Dijkstra d = new Dijkstra(new List<Dijkstra.Kante>
            {
                new Kante(x["A"], x["B"], 10.1),
                new Kante(x["B"], x["C"], 12.3),
                new Kante(x["C"], x["A"], 15.7)
                                  });


            // With edges A->B 10.1, B->C 12.3, C->A 15.7, the route from A to B is [A, B] with
            // distance 10.1.
            d.PfadZuKnotenErmitteln(x["A"], x["B"]);
        }

        /**
         * Strecken Distanzen berechnen für alle Knoten in der Liste
         * */
        private void DistanzenBerechnen(Knoten start)
        {
            // Datenstrukturen für jeden Aufruf neu initialisieren
            KnotenBasisListe.Clear();
            foreach (Knoten Kn in KnotenListe)
            {
                KnotenVorherListe[Kn.Name] = null;
                KnotenBasisListe.Add(Kn);
                Dist[Kn.Name] = Double.MaxValue;
            }

            // Distanzdictionary setzen auf null zum Start - Bezug - 0 Distanz zum Startpunkt
            Dist[start.Name] = 0.0;

            // Solang noch nicht alle KnotenListe-Einträge abgeschritten wurden - also noch welche gibt:
            while (KnotenBasisListe.Count > 0)
            {
                // uns interessiert der Kantenknoten mit der kürzesten Distanz - darauf springen wir zuerst!
                Knoten u = KnotenMitKuerzesterDistanz();

                // uns wird der ANFANGS-Knoten zurückgegeben - kann nicht gefunden werden
                if (u == null)
                {
                    // noch nicht positiv was abarbeiten - > alle löschen weil alle davon aus null starten - dass heißt der Start hat keine Distanz zum Endknoten!
                    KnotenBasisListe.Clear();
                    continue;
                }

                // Distanz von u vom Startpunkt
                double dist_u = Dist[u.Name];

                // u-Knoten von Origin zu Destination Punkt - ermitteln nun alle Nachbarknoteneinträge aus dem Netz mit dem u-Knoten
                // die wir von MAP kennen, die noch nicht betrachtet wurden

                List<Knoten> Nachbarn = NachbarKnotenErmitteln(u);

                // nun gehen Sie sie alle Nachbarn durch dere u ein Bestandteil ist
                foreach (Knoten v in Nachbarn)
                {
                    // aktuelle distanz der u und der NachbarDistanz/ des Knotens vom Nachbarknoten
                    double alt = dist_u + DistanzBerechnen(u, v);

                    // wenn die aktuelle distanz kürzer ist als die bisherige im Dist Datenstruktur
                    if (alt < Dist[v.Name])
                    {
                        // Distanz im Dist des Nachbarknotens auf neuen Stand hochgesetzt!
                        Dist[v.Name] = alt;

                        // die Datenstrukturen der u und der Nachknoten miteinander verquicken, dass wir Vorgängerknoten haben von dort wo wir herkommen sind!
                        KnotenVorherListe[v.Name] = u;
                    }

                } // ende Foreach v-Nachbar in NachbarnListe

                // Knoten u aus der KnotenBasisMenge löschen - wurde nun verarbeitet
                KnotenBasisListe.Remove(u);

            } // Ende solang Knotenliste noch besteht

        }

        /**
         * Minimum der ermittelten Distanzen bestimmen
         * */
        private Knoten KnotenMitKuerzesterDistanz()
        {
            // Vergleichsvariable - erst mal auf Maximum setzen
            double MinDist = Double.MaxValue;

            // ersterstmal auf Null - noch nichts im Vergleich gefunden - dieser wird gleich gefüllt
            Knoten MinKnoten = null;

            // wir durchschlaufen alle unserer unbetrachtenMenge
            foreach (Knoten k in KnotenBasisListe)
            {
                // wenn die Basis-Knoten-Liste - ermittelte Distanz (für Startpunkt auf Null) kleiner als der mindestpunkt ist
                //          ==> diesen initial einfach nur aufnehmen und nehmen den kleinsten Knoten und Distanz mit
                //          ==> danach durchspringen wir einfach die knoten liste.
                if (Dist[k.Name] < MinDist)
                {
                    // neue Distanz minimal finden und setzen
                    MinDist = Dist[k.Name];
                    // und neuen Knoten finden und setzen
                    MinKnoten = k;

                } // Ende Minimierung Vergleich
            } // Ende IteratorSchleife

            // liefere Knoten mit kürzester Distanz zurück
            return MinKnoten;

        } // Ende KürzesterDistanzMethode

        /**
         * Methode uns gibt uns alle Nachbarknoten aus der Menge des Netzes die bestimme KnotenEinträge haben und noch in unbetrachteter Menge sind
         * */
        private List<Knoten> NachbarKnotenErmitteln(Knoten n)
        {
            // Datenstruktur
            List<Knoten> NachbarKnotenListe = new List<Knoten>();

            // durchschlaufen der Kanten
            foreach (Kante k in KantenListe)
            {
                // wenn der Originpunkt gleich dem detailierten Nachbarpunkt entspricht
                if (k.Origin.Name == n.Name
                    // und noch nicht betrachtet wird
                    && KnotenBasisListe.Contains(n))
                {
                    // fügen wir den Nachbarpunkt in die Nachbarknotenliste hinzu

                    // Destination-Punkt des Nachbarnknoten einfach hinzufügen - dann yielden wir genau den knoten der sich gegenüberliegt und nicht betrachtet wurde!
                    NachbarKnotenListe.Add(k.Destination);
                }
            }

            // NachbarKnotenListe mit den noch nicht betrachteten Knoten
            return NachbarKnotenListe;
        }

        /**
         * Distanz zwischen den Knoten berechnen
         * */
        private double DistanzBerechnen(Knoten o, Knoten d)
        {
            // durchschlaufen Liste aller Kanten
            foreach (Kante k in KantenListe)
            {
                // wenn Origin der KnotenUnbetrachtetenMenge im Knotenbestand eines Knotens vorkommt und
                if (k.Origin.Name == o.Name
                    // und der Destinationspunkt der Unbetrachteten Menge im Knotenbestand eines Knotens
                    && k.Destination.Name == d.Name)
                {
                    // geben wir die Distanz des Knoten zurück wo beide vorher vorkommen
                    return k.Distance;
                }
            }
            // Zero for a missing edge; callers only ask for pairs taken from existing edges.
            return 0; // dann wurde nichts gefunden dazu
        }

        /**
         * Methode um den Pfad vom Destinationknoten zum Originpunkt zu ermitteln - Zielpunkt zurück zum Startpunkt!
         * */
        private List<Knoten> PfadZuKnotenErmitteln(Knoten d)
        {
            // Datenstruktur Liste
            List<Knoten> PfadListe = new List<Knoten>();

            // Liste ist von hinten nach vorne gerechnet für den Pfad vom Start- zum Zielknoten --> von schleifen bis zum Startknoten und inkrementell einordnen
            PfadListe.Insert(0, d);

            // solang der Vorger Knoten vom Knoten ungleich Null ist --> solange durchschlaufen
            while (KnotenVorherListe[d.Name] != null)
            {
                // zum vorher gezeigten Knoten springen
                d = KnotenVorherListe[d.Name];

                // und an den pfad an entsprechender stelle einfügen
                PfadListe.Insert(0, d);
            }

            return PfadListe;
        } // ende PfadErmitteln Methode

    } // ende Klasse Dijkstra

} // ende namespace
