/*
 * Describes one dimension of a dataset, backed by PostgreSQL tables in schema vv_daten.
 * UDV_LeseAttribute must run first: it finds the dimension's row id and, if asked, its size, start
 * value and resolution. UDV_LeseKanäle then loads the stored channels by that id.
 * ErstelleBezeichnerFürKanäle uses the attributes to make a label per channel index and writes the
 * labels back through a staging table. nc_LeseWertearrayGesamt reads the dimension's value array
 * from an opened dataset. The index/name lookups and ErstelleInitialZeitbereich work on the
 * channel list built by the earlier calls.
 */
using SYVELIO;
using static SYVELIO.Datenbankfunktionen;
using Microsoft.Research.Science.Data;
using Microsoft.Research.Science.Data.Imperative;
using PostgreSQLCopyHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace MoRE.Vorverarbeitung
{
    /// <summary>
    /// Holds name, attributes, channel list and named ranges of one dimension, plus the database
    /// connection that every read and write goes through.
    /// </summary>
    public class Dimension
    {
        private string _name = "";
        private Attribute _attribs = new Attribute();
        /// <summary>
        /// Only grows: both UDV_LeseKanäle and ErstelleBezeichnerFürKanäle append to it, so after
        /// both calls an index can appear twice.
        /// </summary>
        private List<Kanaldatensatz> _kanäle = new List<Kanaldatensatz>();
        /// <summary>
        /// Keyed by range name; ErstelleInitialZeitbereich clears it and fills the single key "Zeit
        /// 1".
        /// </summary>
        private Dictionary<string, Dimensionsbereich> _dimbereiche_neu = new Dictionary<string, Dimensionsbereich>();
        postgres _dbpg;

        //Konstruktor
        public Dimension(string DimName, postgres dbpg)
        {
            this._name = DimName;
            this._dbpg = dbpg;
        }

        #region Properties

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        /// <summary>
        /// Must be set before nc_LeseWertearrayGesamt, which looks the variable up in the dataset
        /// by this variable's name.
        /// </summary>
        public Microsoft.Research.Science.Data.Variable Name_nc { get; set; }

        /// <summary>
        /// Row id of the dimension, filled by UDV_LeseAttribute and used as id_upper to select and
        /// update its channels.
        /// </summary>
        public string id_guid_dimension { get; set; }
        public Attribute Attributes
        {
            get { return _attribs; }
            set { _attribs = value; }
        }
        public postgres Dbpg
        {
            get { return _dbpg; }
            set { _dbpg = value; }
        }

        /// <summary>
        /// Every value of the dimension variable, converted to double; stays unset if the stored
        /// type matches none of the handled array types.
        /// </summary>
        public double[] Wertarray_gesamt { get; set; }

        /// <summary>
        /// One channel of the dimension. Wert is only filled when read from the database; generated
        /// labels carry just Index and Name.
        /// </summary>
        public class Kanaldatensatz
        {
            public string Name { get; set; }
            public string Wert { get; set; }
            public int Index { get; set; }
        }
        public List<Kanaldatensatz> Kanäle
        {
            get { return _kanäle; }
            set { _kanäle = value; }
        }

        public Dictionary<string, Dimensionsbereich> Bereiche
        {
            get { return _dimbereiche_neu; }
            set { _dimbereiche_neu = value; }
        }

        #endregion Properties



        #region Methoden

        /// <summary>
        /// Reads from the cached query "Dimensionen", which must already be loaded. Each row is one
        /// attribute (p1name/p1wert) of some dimension, and only rows whose dimension equals Name
        /// are used. Returns false only when start value or resolution cannot be read.
        /// </summary>
        internal bool UDV_LeseAttribute(postgres dbpg, bool migrierteAttributemüssenvorhandensein /* wenn true, dann müssen auch alle Metadaten mit vorhanden sein */)
        {
            var temp1 = from DataRow dRow in dbpg.Abfragen["Dimensionen"].Rows                                // nx002
                        select new { dimension = dRow["dimension"], p1name = dRow["p1name"], einheit = dRow["einheit"], p1wert = dRow["p1wert"], datentyp = dRow["datentyp"], id_upper = dRow["id_upper"] } into x
                        where x.dimension.ToString() == this.Name
                        select x;

            // First() throws if no row matches Name, so an unknown dimension ends here with an
            // exception rather than false.
            this.id_guid_dimension = temp1.First().id_upper.ToString();

            if (migrierteAttributemüssenvorhandensein)
            {
                // Each query picks the attribute row with the given p1name; First() below takes
                // the first match when a name occurs more than once.
                var Arraygröße = from x in temp1.Select(x => new { p1name = x.p1name, einheit = x.einheit, p1wert = x.p1wert, datentyp = x.datentyp })
                                 where x.p1name.ToString() == "Arraygröße"
                                 select x;
                var Auflösung = from x in temp1.Select(x => new { p1name = x.p1name, einheit = x.einheit, p1wert = x.p1wert, datentyp = x.datentyp })
                                where x.p1name.ToString() == "Auflösung"
                                select x;
                var Offset = from x in temp1.Select(x => new { p1name = x.p1name, einheit = x.einheit, p1wert = x.p1wert, datentyp = x.datentyp })
                             where x.p1name.ToString() == "Startwert"
                             select x;
                var Koordinatenachse = from x in temp1.Select(x => new { p1name = x.p1name, einheit = x.einheit, p1wert = x.p1wert, datentyp = x.datentyp })
                                       where x.p1name.ToString() == "Koordinatenachse"
                                       select x;
                var RaumOderZeit = from x in temp1.Select(x => new { p1name = x.p1name, einheit = x.einheit, p1wert = x.p1wert, datentyp = x.datentyp })
                                   where x.p1name.ToString() == "RaumOderZeit"
                                   select x;

                // Runs outside the try, so a missing or non-numeric Arraygröße throws instead of
                // showing the message below.
                this.Attributes.Arraygröße = Convert.ToInt32(Arraygröße.First().p1wert);
                try
                {
                    this.Attributes.Offset = Convert.ToString(Offset.First().p1wert);
                    this.Attributes.Offset_Datentyp = Convert.ToString(Offset.First().datentyp);   // und nicht woher das einheit kommt!

                    // Invariant culture means the stored resolution must use a dot as decimal
                    // separator, e.g. "0.5".
                    this.Attributes.Auflösung = double.Parse(Auflösung.First().p1wert.ToString(), CultureInfo.InvariantCulture);
                    this.Attributes.Auflösung_Einheit = new Einheit(Convert.ToString(Auflösung.First().einheit));   // und nicht woher das einheit kommt!
                                                                                                                    // Derzeit werden nur die folgenden Datentypen unterstützt
                    if (this.Attributes.Auflösung_Einheit.IstTag())
                        this.Attributes.Auflösung_Datentyp = System.Type.GetType("System.Int16");
                    else if (this.Attributes.Auflösung_Einheit.IstMonat())
                        this.Attributes.Auflösung_Datentyp = System.Type.GetType("System.Int16");
                    else if (this.Attributes.Auflösung_Einheit.IstJahr())
                        this.Attributes.Auflösung_Datentyp = System.Type.GetType("System.Int16");
                    else if (this.Attributes.Auflösung_Einheit.IstMeter())
                        this.Attributes.Auflösung_Datentyp = System.Type.GetType("System.Int16");
                    else
                        this.Attributes.Auflösung_Datentyp = Type.GetType("System.String");
                }
                catch
                {
                    // Any failure while reading start value, its type, resolution or unit ends
                    // here: the user is asked to set the attributes, and the method returns false.
                    MeldungsFenster.Zeigen("Fehler!\r\n\r\nBitte setzen Sie vor dem Ausführen dieser Funktion zuerst bei allen Dimensionen die Werte für die Attribute \r\n\r\n   'Startwert'\r\n\r\nund\r\n\r\n   'Auflösung'.\r\n\r\nFühren Sie dazu die Sonderfunktion \r\n\r\n   02-Parametrierung der Dimensionsattribute\r\n\r\naus.\r\n\r\nKontrollieren Sie anschliessend die entstandenen Attribute auf Plausibilität und korrigieren Sie sie ggf. von Hand.", "Dimension " + this._name);
                    return false;
                }
            }
            return true;
        }

        internal bool UDV_LeseKanäle()
        {
            // Single quotes in the id are doubled so the value stays one SQL string literal; ORDER
            // BY index keeps the channels in index order.
            string skript = "SELECT * FROM vv_daten.t_kanaele WHERE id_upper = '" + this.id_guid_dimension?.Replace("'", "''") + "' ORDER BY INDEX;";
            // Results are stored under "Kanäle_" plus the dimension name, which the loop below
            // reads back from AbfragenDict.
            this._dbpg.Abfrage("Kanäle_" + this._name, skript, "id_guid");

            Kanaldatensatz ds = new Kanaldatensatz();
            // Each row is a column-name-to-text dictionary; index is converted to int, wert and
            // name are copied as text.
            foreach (Dictionary<string, string> R in (_dbpg.AbfragenDict["Kanäle_" + this._name]).Values)
            {
                ds = new Kanaldatensatz();
                ds.Index = Convert.ToInt32(R["index"]);
                ds.Wert = R["wert"];
                ds.Name = R["name"];
                _kanäle.Add(ds);
            }
            // Reports the connection's status after the query, not whether any channel was found.
            return _dbpg.Status;
        }

        /// <summary>
        /// Builds one label per index 0..Arraygröße-1 from start value, resolution and
        /// Multiplikatoroffset, appends them to Kanäle and copies them into the name column of
        /// t_kanaele. Returns false on a bad start value, an unsupported time unit or any error
        /// while building labels. Returns true otherwise, also when no label was made or the update
        /// failed.
        /// </summary>
        public bool ErstelleBezeichnerFürKanäle()
        {
            // Diese Funktion erstellt die Kanal-Bezeichner für die jeweilige Dimension auf Basis der Metadaten

            var _resultat = default(DateTime);
            // Holds the integer start value when Offset_Datentyp is "1"; -9999 stays only when the
            // type is neither "1" nor "2".
            int _resultat_ohneKomma = -9999;
            DateTime _ergebnis;
            Kanaldatensatz[] _ausgabe = new Kanaldatensatz[this._attribs.Arraygröße];
            string[] _sprungbezeichnungen = new string[this._attribs.Arraygröße];
            int[] _startIndexe = new int[this._attribs.Arraygröße];
            Kanaldatensatz _zusatz;

            for (int i = 0; i < _attribs.Arraygröße; i++)
                _startIndexe[i] = i;


            // Offset_Datentyp "2" means a date start value and "1" an integer one; the start value
            // is parsed once here before the loop.
            if (Convert.ToString(this._attribs.Offset_Datentyp) == "2")
            {
                try { _resultat = Convert.ToDateTime(this._attribs.Offset); }
                catch (Exception ex)
                {
                    MeldungsFenster.Zeigen("Der Startwert der Dimension " + this.Name + " (Datum?) wurde nicht gesetzt! Bitte nachholen und Funktion erneut starten.");
                    this._dbpg.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true,
                                                                                 "Der Startwert der Dimension " + this.Name + " (Datum?) wurde nicht gesetzt!" +
                                                                                 "\r\nBitte nachholen und Funktion erneut starten.\r\n\r\n" + ex,
                                                                                 true, true, 1));
                    return false;
                }
            }
            else if (Convert.ToString(this._attribs.Offset_Datentyp) == "1")
            {
                // Convert.ToInt16 throws for values outside -32768..32767 or non-numeric text,
                // which is reported as an unset start value.
                try { _resultat_ohneKomma = Convert.ToInt16(this._attribs.Offset); }
                catch (Exception ex)
                {
                    MeldungsFenster.Zeigen("Der Startwert der Dimension " + this.Name + " wurde nicht gesetzt! Bitte nachholen und Funktion erneut starten.");
                    this._dbpg.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true,
                                                                                 "Der Startwert der Dimension " + this.Name + " wurde nicht gesetzt!" +
                                                                                 "\r\nBitte nachholen und Funktion erneut starten.\r\n\r\n" + ex,
                                                                                 true, true, 1));
                    return false;
                }
            }

            for (int i = 0; i < _attribs.Arraygröße; i++)
            {
                try
                {
                    // The unbraced inner if/else chain ends in its own else, so the following
                    // "else if" belongs to this outer date test.
                    if (Convert.ToString(this._attribs.Offset_Datentyp) == "2") // Datentyp = Datum
                        // SPEZIALFALL: MONATE
                        if (this._attribs.Auflösung_Einheit.IstMonat())
                        {
                            // Step count is (Multiplikatoroffset + i) times resolution. Example:
                            // start 2000-01-01, offset 0, resolution 1, i = 13 gives 2001-02,
                            // label "02/2001".
                            _ergebnis = _resultat.AddMonths((this._attribs.Multiplikatoroffset + i) * Convert.ToInt32(this._attribs.Auflösung));
                            _sprungbezeichnungen[i] = _ergebnis.Month.ToString().PadLeft(2, '0') + "/" + _ergebnis.Year.ToString();  // bei Monaten das Format MM/yyyy verwenden, weil .ToShortString auf ms Windows-Konfiguration angewiesen ist
                        }
                        else if (this._attribs.Auflösung_Einheit.IstTag())
                            _sprungbezeichnungen[i] = _resultat.AddDays((this._attribs.Multiplikatoroffset + i) * this._attribs.Auflösung).ToString().Replace("00:00:00", "").Trim();
                        else if (this._attribs.Auflösung_Einheit.IstJahr())
                            _sprungbezeichnungen[i] = _resultat.AddYears((this._attribs.Multiplikatoroffset + i) * Convert.ToInt32(this._attribs.Auflösung)).Year.ToString();
                        else
                        {
                            // Date start values only support month, day and year units; any other
                            // unit is logged and stops the whole method.
                            this._dbpg.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true,
                                                                                  "Dimension " + this._name + " verwendet keine in der Sonderfunktion definierte Zeiteinheit!" +
                                                                                  "\r\nGesucht wurde nach Einheit " + this._attribs.Auflösung_Einheit?.ToString(), false, true, 1));
                            return false;
                        }
                    else if (Convert.ToString(this._attribs.Offset_Datentyp) == "1") // Datentyp = Ganzzahl
                    {
                        // Integer start values only get labels for year units, e.g. start 1990,
                        // resolution 5, offset 0, i = 2 gives "2000". Other units leave the label
                        // null.
                        if (this._attribs.Auflösung_Einheit.IstJahr())
                            _sprungbezeichnungen[i] = (_resultat_ohneKomma + ((this._attribs.Multiplikatoroffset + i) * Convert.ToInt32(this._attribs.Auflösung))).ToString();
                    }
                }
                catch { return false; }
            }

            // Labels are appended to Kanäle. The copy below sends only these appended labels,
            // not the channels read earlier by UDV_LeseKanäle.
            foreach (int b in _startIndexe)
            {
                _zusatz = new Kanaldatensatz();
                _zusatz.Index = b;
                _zusatz.Name = _sprungbezeichnungen[b];
                _kanäle.Add(_zusatz);
            }
            // The staging table is emptied before the copy, so only this dimension's labels are
            // joined in the update.
            Dbpg.ScriptAusführen("DELETE FROM vv_daten.t_kanale_zwspeicher");
            // Max over strings skips nulls, so this branch runs when at least one label is
            // non-null and the largest one is not empty.
            if (SYVELIO.Allgemein.NVL(_sprungbezeichnungen.Max(), "") != "")
            {
                this._dbpg.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "Dimension " + this.Name + " hat Bezeichner für die Kanäle!", false, true, 1));
                // Verwendung des Nugets COPY-Helper
                var ds = new PostgreSQLCopyHelper<Kanaldatensatz>("vv_daten", "t_kanale_zwspeicher")
                       .MapInteger("index", x => x.Index)
                       .MapText("name", x => x.Name);
                // Maps the type as a composite globally on the Npgsql type mapper, so it affects
                // later connections of the process too.
                Npgsql.NpgsqlConnection.GlobalTypeMapper.MapComposite<Kanaldatensatz>("vv_daten.t_kanale_zwspeicher");
                var daten = _kanäle.Skip(_kanäle.Count - _startIndexe.Length).ToList();
                ds.SaveAll(_dbpg.connPostgres, daten);

                // Einsetzen der Namen in die Tabelle t_kanaele
                string skript = "UPDATE  vv_daten.t_kanaele k set name = zwsp.name " +
                    "FROM vv_daten.t_kanale_zwspeicher zwsp WHERE zwsp.index = k.index AND k.id_upper = '" + this.id_guid_dimension?.Replace("'", "''") + "'";
                // On failure the staging rows are left in place and the user is told; the method
                // still returns true.
                if (!Dbpg.ScriptAusführen(skript))
                    MeldungsFenster.Zeigen("Dimension " + Name + ": Benennung der Kanäle nicht erfolgreich");
                else
                    Dbpg.ScriptAusführen("DELETE FROM vv_daten.t_kanale_zwspeicher");
            }
            else
            {
                this._dbpg.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "Dimension " + this.Name +
                    " hat KEINE Bezeichner für die Kanäle!", false, true, 1));
            }
            return true;
        }

        /// <summary>
        /// Gets the element type of the variable, forms its array type and switches on the array
        /// type's name. Double data is taken as is, while Single, Int16 and Int32 data are
        /// converted element-wise to double. The data is read as a one-dimensional array.
        /// </summary>
        public void nc_LeseWertearrayGesamt(Microsoft.Research.Science.Data.DataSet nc)
        {
            Dbpg.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis("Ü2", "nc_LeseWertearrayGesamt > Wertarray von " + Name + " wird eingelesen..."));
            Type datentyp, datenarray;

            Console.WriteLine("Variablenname :" + this.Name_nc.Name);

            // The indexer is expected to throw if the dataset has no variable with this name.
            datentyp = nc.Variables[this.Name_nc.Name].TypeOfData;
            datenarray = datentyp.MakeArrayType();

            Console.WriteLine("Datentyp :" + datenarray);

            // Unlisted types such as byte or string fall through without setting Wertarray_gesamt;
            // the count below then uses the previous array or throws if none was set.
            switch (datenarray.Name)
            {
                case "Double[]":
                    Wertarray_gesamt = nc.GetData<double[]>(this.Name_nc.Name);
                    break;

                case "Single[]":
                    float[] Datenspeicher = nc.GetData<float[]>(this.Name_nc.Name);
                    Wertarray_gesamt = Array.ConvertAll(Datenspeicher, new Converter<float, double>(Allgemein.KonvertierungDatentypen.Single2Double));
                    break;

                case "Int16[]":
                    short[] Datenkanäle = new short[1];
                    Datenkanäle = nc.GetData<short[]>(this.Name_nc.Name); // laden der Datenkanäle

                    Wertarray_gesamt = Array.ConvertAll(Datenkanäle, new Converter<short, double>(Allgemein.KonvertierungDatentypen.Int162Double));
                    break;

                case "Int32[]":
                    Int32[] Datenkanäle2 = new int[1];
                    Datenkanäle2 = nc.GetData<Int32[]>(this.Name_nc.Name); // laden der Datenkanäle

                    Wertarray_gesamt = Array.ConvertAll(Datenkanäle2, new Converter<Int32, double>(Allgemein.KonvertierungDatentypen.Int322Double));
                    break;
            }
            Console.WriteLine("Anzahl der Werte in " + this.Name_nc.Name + ":  " + Wertarray_gesamt.Count().ToString());
            Dbpg.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "nc_LeseWertearrayGesamt > Wertarray mit " + Wertarray_gesamt.Count().ToString() + " Werten\r\nvon " + _name + " erfolgreich eingelesen (Datentyp " + datenarray.Name + ")", false, true, 2));
        }

        /// <summary>
        /// Returns the name of the first channel with this index and throws if none exists. If
        /// channels were read before labels were generated, the read entry comes first and wins.
        /// </summary>
        public string Kanäle_HoleNameZuIndex(int sprungindex)
        {
            return (this.Kanäle.Where(x => x.Index == sprungindex).First().Name);
        }
        /// <summary>
        /// First channel whose Name matches exactly; throws if none. Generated labels such as
        /// "02/2001" can be looked up here.
        /// </summary>
        public int Kanäle_HoleIndexZuName(string Name)
        {
            return (this.Kanäle.Where(x => x.Name == Name).First().Index);
        }

        /// <summary>
        /// Resets the ranges to a single range "Zeit 1" starting at index von, with its name taken
        /// from the channel list. It returns von + 1, e.g. von = 3 returns 4, and throws if no
        /// channel has index von.
        /// </summary>
        public int ErstelleInitialZeitbereich(int von)
        {
            this.Bereiche.Clear();
            int oben = von + 1;
            this.Bereiche.Add("Zeit 1", new Dimensionsbereich());
            this.Bereiche["Zeit 1"].von_index = von;
            this.Bereiche["Zeit 1"].von_name = this.Kanäle_HoleNameZuIndex(von);
            Dbpg.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "ErstelleInitialZeitbereich: von " + " " + this.Bereiche["Zeit 1"].von_name + " bzw von Index " + this.Bereiche["Zeit 1"].von_index.ToString(), false, true, 2));
            return oben;
        }

        #endregion Methoden

    }
}
