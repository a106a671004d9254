/*
 * Fills the tables of the app database row by row from member lists. Most write methods first call
 * a reading method that fills such a list, then turn each entry into one INSERT through AppInsert,
 * which builds the SQL as text with quoted strings and unquoted numbers. Each table's Id comes
 * from its own counter, which is raised before every insert and never reset here, so ids keep
 * counting across the tables of several calls. The first failed read or insert ends the method
 * with false and leaves the rows already written in place. SchreibeUDVAuswahlfelder relies on
 * SchreibeUDVFelder having run for the same table.
 */
using System;
using System.Collections.Generic;
using System.IO;

using SYVELIO;

namespace syneVo
{
    /// <summary>
    /// Die Schreibschritte des App-Exports: jede Methode füllt eine der in AppExport.TabellenAnlegen.cs
    /// angelegten Tabellen der App-Datenbank aus den Listen, die die Lese-Methoden
    /// (UDVObjekteLesen, UDVFeldInfoLesen, UDVFeldbedingungenLesen, UDVHierarchienLesen,
    /// UDVDatenLesen, ExterneDateienLesen) und UDVTabellenInfoLesen gefüllt haben.
    /// Texte laufen wie bei SchreibeUDVParameter über Verschluesseln, Wahrheitswerte werden als 1/0
    /// geschrieben, die Id jeder Tabelle zählt der zugehörige m_...Id-Zähler fort.
    /// </summary>
    public partial class AppExport : IDisposable
    {
        /// <summary>
        /// Puts the result of Verschluesseln between single quotes so AppInsert places it in the
        /// VALUES list as a string literal. Every text column goes through here.
        /// </summary>
        private string AppText(string s)
        {
            return "'" + Verschluesseln(s) + "'";
        }

        /// <summary>
        /// Used for every yes/no column, which the app table stores as a number.
        /// </summary>
        private static int AppBool(bool b)
        {
            return b ? 1 : 0;
        }

        /// <summary>
        /// Werte must match Spalten in count and order, because column i gets value i. For example,
        /// table UDVDaten with columns Id and FeldName and the values 7 and 'x' (already quoted by
        /// AppText) gives INSERT INTO [UDVDaten] ([Id], [FeldName]) VALUES (7, 'x').
        /// </summary>
        private bool AppInsert(string Tabelle, string[] Spalten, object[] Werte)
        {
            // Values are turned to text with the invariant culture, so a decimal 1.5 is written as
            // 1.5 and not with a comma. Column names are bracketed, and the values go in exactly
            // as given.
            string SQL = string.Format("INSERT INTO [{0}] ([{1}]) VALUES ({2})",
                Tabelle, string.Join("], [", Spalten), string.Join(", ", Array.ConvertAll(Werte, w => Convert.ToString(w, System.Globalization.CultureInfo.InvariantCulture))));

            // On failure the full SQL is logged, if a log is set, and false makes the calling
            // write method stop at this row.
            if (!SQLAusfuehren(SQL))
            {
                m_Log?.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Ausfuehren des SQL:\r\n\r\n{0}\r\n", SQL));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Liest die Objekte des Exportbereichs und schreibt sie in UDVObjekte
        /// (OP1/OP2 = Längen-/Breitengrad).
        /// </summary>
        private bool SchreibeUDVObjekte(string Bereich)
        {
            m_Log?.Eintrag(Log.Wichtigkeit.OK, "  ------\t-----------");
            m_Log?.Eintrag(Log.Wichtigkeit.OK, "  START:\t- OBJEKTE -");

            // A failed read ends the step before any object row is written.
            if (!UDVObjekteLesen(Bereich))
                return false;

            string[] Spalten = { "Id", "ObjektTyp", "ObjektId", "ObjektName", "ObjektNummer", "Textzusatz", "ObjektBezeichner", "Filter", "NFCId", "OP1", "OP2", "MultiformularIds", "Benutzer", "Farbe" };

            // Rows are written in the list's order, so their ids follow that order.
            foreach (UDVObjekt o in m_ObjekteListe)
            {
                // The counter is raised before the insert, so the row gets one more than the last
                // id written. A failed insert still uses up its number.
                m_UDVObjekteId++;
                if (!AppInsert("UDVObjekte", Spalten, new object[] {
                        m_UDVObjekteId, AppText(o.m_ObjektTyp), AppText(o.m_ObjektId), AppText(o.m_ObjektName), AppText(o.m_ObjektNummer),
                        AppText(o.m_Textzusatz), AppText(o.m_ObjektBezeichner), AppText(o.m_Filter), AppText(o.m_NFCId),
                        AppText(o.m_Laengengrad), AppText(o.m_Breitengrad), AppText(o.m_MultiformularIds), AppText(o.m_Benutzer), AppText(o.m_Farbe) }))
                    return false;
            }

            // The count is only logged once every object has been written. On a failure the method
            // returns earlier, without the end entry.
            m_Log?.Eintrag(Log.Wichtigkeit.OK, string.Format("        \t  {0} Objekte geschrieben.", m_ObjekteListe.Count));
            m_Log?.Eintrag(Log.Wichtigkeit.OK, "  ENDE: \t- OBJEKTE -");
            return true;
        }

        /// <summary>
        /// Liest die Felder der aktuellen Tabelle (m_TabellenInfo) und schreibt sie in UDVFelder.
        /// Die App-Einstellungen gehen vor: Alias, Gruppe, Index und Steuerelement der App, sonst die
        /// allgemeinen. Werteliste/ReferenzWerte tragen die Marke "ja", die UDVFeldInfoLesen nach dem
        /// Auflösen der Auswahl-/Referenz-SQL setzt (die Werte selbst stehen in UDVAuswahlfelder).
        /// </summary>
        private bool SchreibeUDVFelder()
        {
            // Without a current table that has an Id, the fields have nothing to attach to, so
            // this is logged as an error.
            if (m_TabellenInfo == null || string.IsNullOrWhiteSpace(m_TabellenInfo.Id))
            {
                m_Log?.Eintrag(Log.Wichtigkeit.Fehler, "      \t  Keine Tabelleninfo fuer die Felder vorhanden!");
                return false;
            }

            // Fills m_FeldInfoListe for the loop below. The selection values it resolves are
            // written later by SchreibeUDVAuswahlfelder.
            if (!UDVFeldInfoLesen(m_TabellenInfo.Id))
                return false;

            string[] Spalten = { "Id", "TabellenId", "FeldName", "FeldAlias", "PlatzhalterText", "Standardwert", "Gruppenname", "Gruppenindex",
                "FeldBeschreibung", "FeldTyp", "sichtbar", "NichtLeer", "AutoRefresh", "UnsichtbarBasisversion", "fixiert", "Format", "Steuerelement",
                "Anordnung", "AutomatischFuellen", "Werteliste", "ReferenzWerte", "ValidSQL", "ValidMeldung", "Suchfeld", "Ueberschriftgroesse",
                "Ueberschriftformat", "Zeilenumbruchzeichen", "Zuordnung", "Barcodescanner", "DatenEintragen", "gesperrt", "Schriftgroesse",
                "Schriftformat", "AuswahllisteFarben", "Ereigniswertung", "Constraint", "InInhaltSichtbar", "NebeneinanderGruppieren",
                "NebeneinanderGruppierenVertikalAnordnen", "NurEinfuegenBeiObjektNummern", "FeldHoehe", "FeldWeite", "FeldFarbe", "Einheit",
                "EinheitWeite", "UeberschriftAusblenden", "UeberschriftWeite", "PlatzhalterTextAusblenden", "ButtonfelderHorizontalAnordnen",
                "ButtonfelderHorizontalFuellen" };

            foreach (AppFeldInfo f in m_FeldInfoListe)
            {
                // A blank app alias falls back to FeldAlias, and an empty FeldAlias falls back to
                // FeldName. With App_FeldAlias " ", FeldAlias "" and FeldName "Nr", the alias
                // becomes "Nr". FeldAlias is only checked for being empty, so a FeldAlias of
                // blanks is kept.
                string Alias = !string.IsNullOrWhiteSpace(f.App_FeldAlias) ? f.App_FeldAlias : (string.IsNullOrEmpty(f.FeldAlias) ? f.FeldName : f.FeldAlias);
                string Gruppe = !string.IsNullOrWhiteSpace(f.App_FeldGruppe) ? f.App_FeldGruppe : f.FeldGruppe;
                // Only an app index above 0 wins. A value of 0 or below falls back to FeldIndex.
                int Index = f.App_FeldIndex > 0 ? f.App_FeldIndex : f.FeldIndex;
                string Steuerelement = !string.IsNullOrWhiteSpace(f.App_Steuerelement) ? f.App_Steuerelement : f.Steuerelement;

                m_UDVFelderId++;
                // Index, the header and font sizes, height and width go in unquoted. EinheitWeite
                // and UeberschriftWeite are turned to text with the current culture and written
                // quoted. The Werteliste and ReferenzWerte columns take Auswahl_SQL and
                // Referenz_SQL.
                if (!AppInsert("UDVFelder", Spalten, new object[] {
                        m_UDVFelderId, AppText(m_TabellenInfo.Id), AppText(f.FeldName), AppText(Alias), AppText(f.App_PlatzhalterText),
                        AppText(f.App_Standardwert), AppText(Gruppe), Index, AppText(f.FeldBeschreibung), AppText(f.FeldTyp),
                        AppBool(f.App_sichtbar), AppBool(f.App_NichtLeer), AppBool(f.AutoRefresh), AppBool(f.UnsichtbarBasisversion), AppBool(f.fixiert),
                        AppText(f.Format), AppText(Steuerelement), AppText(f.App_Anordnung), AppText(f.App_AutomatischFuellen),
                        AppText(f.Auswahl_SQL), AppText(f.Referenz_SQL), AppText(f.Valid_SQL), AppText(f.Valid_Meldung), AppBool(f.App_Suchfeld),
                        f.App_UeberschriftGroesse, AppText(f.App_UeberschriftFormat), AppText(f.App_ZeilenumbruchZeichen), AppText(f.App_Zuordnung),
                        AppBool(f.App_Barcodescanner), AppBool(f.App_DatenEintragen), AppBool(f.App_gesperrt), f.App_FeldSchriftgroesse,
                        AppText(f.App_FeldSchriftformat), AppText(f.App_AuswahllisteFarben), AppText(f.App_Ereigniswertung), AppText(f.App_Constraint),
                        AppBool(f.App_InInhaltSichtbar), AppBool(f.App_NebeneinanderGruppieren), AppBool(f.App_NebeneinanderGruppierenVertikalAnordnen),
                        AppText(f.App_NurEinfuegenBeiObjektNummern), f.App_FeldHoehe, f.App_FeldWeite, AppText(f.App_FeldFarbe), AppText(f.App_Einheit),
                        AppText(f.App_EinheitWeite.ToString()), AppBool(f.App_UeberschriftAusblenden), AppText(f.App_UeberschriftWeite.ToString()),
                        AppBool(f.App_PlatzhalterTextAusblenden), AppBool(f.App_ButtonfelderHorizontalAnordnen), AppBool(f.App_ButtonfelderHorizontalFuellen) }))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Liest die Feldbedingungen der aktuellen Tabelle und schreibt sie in UDVFeldbedingungen.
        /// </summary>
        private bool SchreibeUDVFeldbedingungen()
        {
            // Expects m_TabellenInfo to be set for this table, as SchreibeUDVFelder checks.
            if (!UDVFeldbedingungenLesen(m_TabellenInfo.Id))
                return false;

            string[] Spalten = { "Id", "TabellenId", "Zielfeld", "Quellenfeld", "BedingungArt", "SortierIndex", "WertArt", "WertUnten", "WertUntenEinschliessen", "WertOben", "WertObenEinschliessen", "Farbe" };

            foreach (UDVFeldbedingung b in m_Feldbedingungen)
            {
                m_UDVFeldbedingungenId++;
                // The table id of each row comes from the condition itself, not from
                // m_TabellenInfo. m_Index fills SortierIndex unquoted.
                if (!AppInsert("UDVFeldbedingungen", Spalten, new object[] {
                        m_UDVFeldbedingungenId, AppText(b.m_TabellenId), AppText(b.m_Zielfeld), AppText(b.m_Quellenfeld), AppText(b.m_BedingungArt), b.m_Index,
                        AppText(b.m_WertArt), AppText(b.m_WertUnten), AppText(b.m_WertUntenEinschliessen), AppText(b.m_WertOben), AppText(b.m_WertObenEinschliessen),
                        AppText(b.m_Farbe) }))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Schreibt die Auswahlwerte, die UDVFeldInfoLesen für die aktuelle Tabelle aufgelöst hat.
        /// </summary>
        private bool SchreibeUDVAuswahlfelder()
        {
            // Having no resolved values means there is nothing to write, which counts as success
            // rather than an error.
            if (m_Auswahlfelder == null)
                return true;

            string[] Spalten = { "Id", "TabellenId", "FeldName", "Wert", "Schluessel", "Textzusatz" };

            foreach (UDVAuswahlfeld a in m_Auswahlfelder)
            {
                m_UDVAuswahlfelderId++;
                if (!AppInsert("UDVAuswahlfelder", Spalten, new object[] {
                        m_UDVAuswahlfelderId, AppText(a.m_TabellenId), AppText(a.m_FeldName), AppText(a.m_Wert), AppText(a.m_Schluessel), AppText(a.m_Textzusatz) }))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Liest die Hierarchien der aktuellen Tabelle und schreibt sie in UDVHierarchien
        /// (OP1/OP2 = Längen-/Breitengrad).
        /// </summary>
        private bool SchreibeUDVHierarchien()
        {
            // Reads the hierarchies of the current table into m_Hierarchien. A failed read writes
            // nothing.
            if (!UDVHierarchienLesen(m_TabellenInfo.Id))
                return false;

            string[] Spalten = { "Id", "TabellenId", "Name", "HierarchieFelder", "HierarchieWerte", "OP1", "OP2" };

            foreach (UDVHierarchie h in m_Hierarchien)
            {
                m_UDVHierarchienId++;
                if (!AppInsert("UDVHierarchien", Spalten, new object[] {
                        m_UDVHierarchienId, AppText(h.m_TabellenId), AppText(h.m_Name), AppText(h.m_HierarchieFelder), AppText(h.m_HierarchieWerte),
                        AppText(h.m_Laengengrad), AppText(h.m_Breitengrad) }))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Schreibt das Formular der aktuellen Tabelle (die App-Einstellungen aus m_TabellenInfo) in UDVFormulare.
        /// </summary>
        private bool SchreibeUDVFormulare()
        {
            // Writes one row per call: there is no list here, and the current table's settings
            // form a single form row.
            AppTabellenInfo t = m_TabellenInfo;

            string[] Spalten = { "Id", "ImportIndex", "GruppenName", "FormularName", "ObjektBezeichnung", "TabellenId", "IdFeld", "ObjektFeld",
                "ObjektBezeichnungFeld", "ObjektStruktur", "ObjektTrenner", "ObjektTyp", "ObjektNeueListeVerwenden", "ObjekteNachEntfernung",
                "BezeichnerPruefen", "Startfilter", "Unterformular", "UnterformularFelder", "ObjektFeldAlternativ", "ObjektStrukturEinstieg",
                "BeendenImmerAnzeigen", "Bemerkung", "GruppierungszahlenEntfernen", "NFCFunktionenAktivieren", "NFCIdBenutzen", "NFCIdFeld",
                "FormularHintergrundfarbe", "FormularFeldFarbeNichtWeiss", "ButtonsHintergrundfarbe", "ButtonsSchriftfarbe", "ButtonsNichtAbrunden",
                "GruppenHintergrundfarbe", "GruppenSchriftfarbe", "GruppenSchriftformat", "GruppenSchriftgroesse", "GruppenButtonsSichtbarAmAnfang",
                "GruppenButtonsSichtbarAmEnde", "ButtonfelderHintergrundfarbe", "ButtonfelderAktiviertfarbe", "ButtonfelderSchriftfarbe",
                "ButtonfelderHoehe", "PlatzhaltertexteAusblenden", "UeberschriftenDivisor" };

            m_UDVFormulareId++;
            // The method returns the result of this single insert. App_Bemerkungen fills the
            // Bemerkung column.
            return AppInsert("UDVFormulare", Spalten, new object[] {
                m_UDVFormulareId, t.App_ImportIndex, AppText(t.App_GruppenName), AppText(t.App_FormularName), AppText(t.App_ObjektBezeichnung),
                AppText(t.Id), AppText(t.App_IdFeld), AppText(t.App_ObjektFeld), AppText(t.App_ObjektBezeichnungFeld), AppText(t.App_ObjektStruktur),
                AppText(t.App_ObjektTrenner), AppText(t.App_ObjektTyp), AppBool(t.App_ObjektNeueListeVerwenden), AppBool(t.App_ObjekteNachEntfernung),
                AppBool(t.App_BezeichnerPruefen), AppText(t.App_Startfilter), AppBool(t.App_Unterformular), AppText(t.App_UnterformularFelder),
                AppText(t.App_ObjektFeldAlternativ), AppText(t.App_ObjektStrukturEinstieg), AppBool(t.App_BeendenImmerAnzeigen), AppText(t.App_Bemerkungen),
                AppBool(t.App_GruppierungszahlenEntfernen), AppBool(t.App_NFCFunktionenAktivieren), AppBool(t.App_NFCIdBenutzen), AppText(t.App_NFCIdFeld),
                AppText(t.App_FormularHintergrundfarbe), AppBool(t.App_FormularFeldFarbeNichtWeiss), AppText(t.App_ButtonsHintergrundfarbe),
                AppText(t.App_ButtonsSchriftfarbe), AppBool(t.App_ButtonsNichtAbrunden), AppText(t.App_GruppenHintergrundfarbe),
                AppText(t.App_GruppenSchriftfarbe), AppText(t.App_GruppenSchriftformat), t.App_GruppenSchriftgroesse,
                AppBool(t.App_GruppenButtonsSichtbarAmAnfang), AppBool(t.App_GruppenButtonsSichtbarAmEnde), AppText(t.App_ButtonfelderHintergrundfarbe),
                AppText(t.App_ButtonfelderAktiviertfarbe), AppText(t.App_ButtonfelderSchriftfarbe), t.App_ButtonfelderHoehe,
                AppBool(t.App_PlatzhaltertexteAusblenden), t.App_UeberschriftenDivisor });
        }

        /// <summary>
        /// Schreibt die von UDVDatenLesen gesammelten Objektdaten in UDVDaten.
        /// </summary>
        private bool SchreibeUDVDaten()
        {
            // Reads nothing itself: m_DatenListe must be filled beforehand. An empty list writes
            // no rows and returns true.
            string[] Spalten = { "Id", "ObjektTyp", "ObjektId", "FeldName", "FeldWert" };

            foreach (UDVDaten d in m_DatenListe)
            {
                m_UDVDatenId++;
                if (!AppInsert("UDVDaten", Spalten, new object[] {
                        m_UDVDatenId, AppText(d.m_ObjektTyp), AppText(d.m_ObjektId), AppText(d.m_FeldName), AppText(d.m_FeldWert) }))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Schreibt die externen Dateien der Objekte in ExterneDateien. Wie bei den Zuordnungen der
        /// Felder steht in der App-Datenbank nur der Dateiname; die Datei selbst kommt über
        /// m_ExterneDateienListe mit in das Exportpaket.
        /// </summary>
        private bool SchreibeExterneDateien()
        {
            string[] Spalten = { "Id", "ObjektTyp", "ObjektId", "FeldName", "DateiPfad" };

            // Like SchreibeUDVDaten, this only writes m_ExterneDateien as it was filled
            // beforehand.
            foreach (ExterneDatei e in m_ExterneDateien)
            {
                // A null path becomes an empty string, which File.Exists reports as missing, so it
                // is written unchanged.
                string Datei = e.m_DateiPfad ?? "";
                if (File.Exists(Datei))
                {
                    // Each existing file is collected only once, even when several objects or
                    // fields refer to it.
                    if (!m_ExterneDateienListe.Contains(Datei))
                        m_ExterneDateienListe.Add(Datei);
                    // From here on only the name goes to the database: an existing file
                    // Ordner\Foto.jpg is stored as Foto.jpg. A path that does not exist is stored
                    // as given.
                    Datei = Path.GetFileName(Datei);
                }

                m_ExterneDateienId++;
                if (!AppInsert("ExterneDateien", Spalten, new object[] {
                        m_ExterneDateienId, AppText(e.m_ObjektTyp), AppText(e.m_ObjektId), AppText(e.m_FeldName), AppText(Datei) }))
                    return false;
            }
            return true;
        }
    }
}
