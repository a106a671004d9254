/*
 * Plain data holders for the hierarchical tables and their fields, with public fields and no
 * behaviour beyond defaults and one copy constructor. UDVEigenschaft describes one field and its
 * value, TabellenInfo describes one table of the hierarchy, TabellenStruktur is one entry of a
 * table tree, and FeldGruppenInfo pairs a table id with a field group name.
 */
using System;

namespace syvaVio
{
    //===============================================================================================================
    public class UDVEigenschaft
    {
        public string FeldGruppe;
        public string FeldName;
        public string FeldAlias;
        public string FeldBeschreibung;
        public string FeldTyp;
        public string Format;
        public string FeldWert;
        /// <summary>
        /// Starts empty, not null, so callers can test it against "" without a null check.
        /// </summary>
        public string Referenz_SQL = "";
        /// <summary>
        /// Fields count as visible unless set otherwise.
        /// </summary>
        public bool sichtbar = true;
    }
    //===============================================================================================================
    public class TabellenInfo
    {
        // Variablen ********************************************************
        public string Id;
        /// <summary>
        /// Describes one table of the hierarchy. MutterIdWert, BezeichnerWert, DeskriptorFeld,
        /// DeskriptorWert, StartFilter, SchluesselWert and the DALSAREX_ fields start as empty strings,
        /// not null.
        /// </summary>
        public string MutterId;
        public string MutterIdFeld;
        public string MutterIdFeld_Typ;
        public string MutterIdWert = "";
        public string Bezeichner;
        public string Bezeichner_Mz;
        /// <summary>
        /// Name of the key column; ExcelExport and ExcelImport read it through TabellenInfoLesen
        /// and use it to join or check imported Excel data.
        /// </summary>
        public string BezeichnerFeld;
        public string BezeichnerPfadFeld;
        public string BezeichnerWert = "";
        public string DeskriptorFeld_Typ;
        public string DeskriptorFeld = "";
        public String DeskriptorWert = "";
        public string Titel;
        public string Tabelle;
        public string TabelleMitTrenner;
        public string SQL;
        public string SQL_MutterIdKlausel;
        public string SQL_Neu;
        public string StartFilter = "";
        public bool NurLesen;
        public string SchluesselFeld;
        public string SchluesselFeld_Typ;
        public string SchluesselFeldMitTrenner;
        public string SchluesselWert = "";
        public string DatenQuelle;

        public string DALSAREX_ENumFeld = "";
        public string DALSAREX_ENum2Feld = "";
        public string DALSAREX_RechtswertFeld = "";
        public string DALSAREX_HochwertFeld = "";
        public SYVELIO.Punkt Punkt;

        /// <summary>
        /// Level within the hierarchy; defaults to 0 and is copied by the copy constructor.
        /// </summary>
        public int Stufe;

        /// <summary>
        /// Defaults to false; carried over by the copy constructor like the other flags.
        /// </summary>
        public bool fgDatensatzNeu;

        // Konstruktoren ****************************************************
        public TabellenInfo()
        {
        }
        /// <summary>
        /// Copies field by field; a null source throws. BezeichnerPfadFeld is not copied and keeps
        /// its initial value in the new instance.
        /// </summary>
        public TabellenInfo(TabellenInfo Quelle)
        {
            // Strings are immutable, so sharing them with the source cannot let later changes to
            // one instance show up in the other.
            Id = Quelle.Id;
            MutterId = Quelle.MutterId;
            MutterIdFeld = Quelle.MutterIdFeld;
            MutterIdFeld_Typ = Quelle.MutterIdFeld_Typ;
            MutterIdWert = Quelle.MutterIdWert;
            Bezeichner = Quelle.Bezeichner;
            Bezeichner_Mz = Quelle.Bezeichner_Mz;
            BezeichnerFeld = Quelle.BezeichnerFeld;
            BezeichnerWert = Quelle.BezeichnerWert;
            DeskriptorFeld = Quelle.DeskriptorFeld;
            DeskriptorFeld_Typ = Quelle.DeskriptorFeld_Typ;
            DeskriptorWert = Quelle.DeskriptorWert;
            NurLesen = Quelle.NurLesen;
            Titel = Quelle.Titel;
            Tabelle = Quelle.Tabelle;
            TabelleMitTrenner = Quelle.TabelleMitTrenner;
            SQL = Quelle.SQL;
            SQL_MutterIdKlausel = Quelle.SQL_MutterIdKlausel;
            SQL_Neu = Quelle.SQL_Neu;
            StartFilter = Quelle.StartFilter;
            SchluesselFeld = Quelle.SchluesselFeld;
            SchluesselFeld_Typ = Quelle.SchluesselFeld_Typ;
            SchluesselFeldMitTrenner = Quelle.SchluesselFeldMitTrenner;
            SchluesselWert = Quelle.SchluesselWert;
            DatenQuelle = Quelle.DatenQuelle;
            Stufe = Quelle.Stufe;
            fgDatensatzNeu = Quelle.fgDatensatzNeu;
            DALSAREX_ENumFeld = Quelle.DALSAREX_ENumFeld;
            DALSAREX_ENum2Feld = Quelle.DALSAREX_ENum2Feld;
            DALSAREX_RechtswertFeld = Quelle.DALSAREX_RechtswertFeld;
            DALSAREX_HochwertFeld = Quelle.DALSAREX_HochwertFeld;
            Punkt = Quelle.Punkt;
        }
    }
    //===============================================================================================================
    public class TabellenStruktur
    {
        public SYVELIO.Punkt Punkt;
        public bool IstOrdner;
        /// <summary>
        /// All string fields of an entry start empty rather than null; Punkt starts null and
        /// IstOrdner false.
        /// </summary>
        public string Index = "";
        public string UDVTabId = "";
        public string UDVSchluesselWert = "";
        public string Bezeichner = "";
        public string MutterIdWert = "";
    }

    //===============================================================================================================
    public class FeldGruppenInfo
    {
        // Variablen ********************************************************
        public string TabellenId;
        public string FeldGruppenName;
    }

}
