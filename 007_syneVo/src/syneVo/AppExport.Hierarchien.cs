/*
 * Reads the hierarchy definitions of a table from T_Sachdaten_Felder_Hierarchie and keeps them
 * only if the table's field list has a matching hierarchy field. Each hierarchy is then expanded
 * level by level into full value paths with coordinates: each level's selection SQL runs once for
 * every path built so far. The resulting UDVHierarchie records go into m_Hierarchien for the
 * current call and into m_HierarchienGesamt across calls, and a repeated call for the same table
 * id and hierarchy name reuses the records already there. UDVHierarchienBereinigen later drops any
 * hierarchy whose fields map to unsuitable field controls, while the other methods read distinct
 * selection-field values with counts into m_Auswahlfelder and a table's field conditions into
 * m_Feldbedingungen. Definition and condition queries go through m_DBPara and data queries through
 * m_DB, and each successful read closes its reader before the next query on that connection.
 */
using SYVELIO;
using MelleLor;
using syvaVio;
using System;
using System.Collections.Generic;
using System.Linq;

namespace syneVo
{
    // Klasse zum Export der UDV-Daten im UDV-V2.0-Format.
    public partial class AppExport
        : IDisposable
    {
        // 'UDVHierarchienLesen'-Methode als Funktion. Die Hierarchien einer Tabelle lesen.
        private bool UDVHierarchienLesen(string TabId)
        {
            // Eintrag in Protokolldatei schreiben.
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Information, string.Format("        \t  Hierarchien lesen."));
            }

            // Mit Datenquelle verbinden.
            if (!UDVDatenQuelleVerbinden(m_TabellenInfo.DatenQuelle))
            {
                // If the data source connection fails, the method logs it and returns false before
                // any list is touched, so m_Hierarchien keeps its contents from the previous call.
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Verbinden mit der Datenbank! Datenquelle: {0}", m_TabellenInfo.DatenQuelle));
                }

                return (false);
            }

            // Hierarchie-Trenner bestimmen
            if (!string.IsNullOrWhiteSpace(m_TabellenInfo.App_ObjektTrenner))
            {
                // Only the first character of App_ObjektTrenner is used as the separator. If the
                // setting is blank, m_HierarchieTrenner keeps whatever value it already had.
                m_HierarchieTrenner = m_TabellenInfo.App_ObjektTrenner[0];
            }

            // Raw definition rows of this table, one per hierarchy level, in query order.
            List<UDVHierarchieEintrag> UDVHierarchieEintraege = new List<UDVHierarchieEintrag>();

            // m_Hierarchien holds only the result of the current call and is emptied here.
            // m_HierarchienGesamt is not cleared anywhere in this method, so it grows across calls
            // and serves the duplicate check further down.
            if (m_Hierarchien != null)
            {
                m_Hierarchien.Clear();
            }
            else
            {
                m_Hierarchien = new List<UDVHierarchie>();
            }

            string SQL = "";

            try
            {
                // Sorting by Name and then Stufe keeps all levels of one hierarchy next to each
                // other, in level order. The loop below relies on this: it treats any change of
                // name as the end of a hierarchy. Single quotes in TabId are doubled so the id
                // stays inside the string literal.
                SQL = string.Format(
                    @"SELECT
                                        Name,
                                        Stufe,
                                        FeldName,
                                        SQL_Auswahl,
                                        SQL_Referenz
	                                  FROM
                                        T_Sachdaten_Felder_Hierarchie
                                      WHERE
                                        T_Sachdaten_Felder_Hierarchie.TabellenId = '{0}'
                                      ORDER BY
                                        1,
                                        2", (TabId ?? "").Replace("'", "''"));

                if (m_fgDebug)
                {
                    if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Information, string.Format("        \t  Hierarchie SQL: {0}", SQL));
                }

                // On a failed query the reader is closed if one exists, and the method returns
                // false with m_Hierarchien already emptied.
                if (!m_DBPara.SQLAbfrage(SQL))
                {
                    if (m_DBPara.Reader != null)
                    {
                        m_DBPara.Reader.Close();
                    }

                    if (m_Log != null)
                    {
                        m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Lesen der Hierarchien! Tabelle:\t{0}", TabId));
                    }

                    return (false);
                }

                // Every column is read through ToString and Trim, so a database null arrives as an
                // empty string rather than as null.
                while (m_DBPara.Reader.Read())
                {
                    UDVHierarchieEintrag udvh = new UDVHierarchieEintrag();
                    udvh.m_Name = m_DBPara.Reader["Name"].ToString().Trim();
                    udvh.m_Stufe = m_DBPara.Reader["Stufe"].ToString().Trim();
                    udvh.m_FeldName = m_DBPara.Reader["FeldName"].ToString().Trim();
                    udvh.m_SQL_Auswahl = m_DBPara.Reader["SQL_Auswahl"].ToString().Trim();
                    udvh.m_SQL_Referenz = m_DBPara.Reader["SQL_Referenz"].ToString().Trim();

                    UDVHierarchieEintraege.Add(udvh);

                    if (m_fgDebug)
                    {
                        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Information, string.Format("        \t  Hierarchie Eintrag hinzugefuegt: {0} Stufe {1}", udvh.m_Name, udvh.m_Stufe));
                    }
                }

                // The definition reader must be closed here, because the processing below runs its
                // own queries.
                m_DBPara.Reader.Close();

                // Hierarchien ermitteln, in denen wir auch Feldinformationen haben
                if (PruefeHierarchienVorhanden(UDVHierarchieEintraege))
                {
                    // Position, Name der Hierarchie und Position der Referenz merken.
                    bool fgHierarchieIgnorieren = false;
                    // These locals carry the state of the hierarchy currently being built: the
                    // accumulated field names, the name it belongs to, the reference SQL taken
                    // from its level 1, the parsed level, and a flag set when the hierarchy
                    // already exists in m_HierarchienGesamt. They are reset whenever the name
                    // changes.
                    string HierarchieFelder = "";
                    string HierarchieNameAlt = "";
                    string SQL_Referenz = "";
                    int stufe = 0;
                    // The value paths built so far for the current hierarchy. Each object joins
                    // one value per processed level with the separator. For example, with
                    // separator '|', level 1 returning A and B and level 2 returning A1 and A2 for
                    // A, the list becomes A|A1, A|A2 and whatever level 2 returns for B.
                    List<UDVHierarchieObjekt> UDVHierarchieObjekte = new List<UDVHierarchieObjekt>();

                    // Alle Hierarchie-Einträge verarbeiten.
                    foreach (UDVHierarchieEintrag udvh in UDVHierarchieEintraege)
                    {
                        if (m_Log != null)
                        {
                            m_Log.Eintrag(Log.Wichtigkeit.Information, string.Format("        \t  Verarbeite Hierarchieeintrag: " + udvh.m_Name + ", Feld: " + udvh.m_FeldName + " (Stufe " + udvh.m_Stufe + ")"));
                        }

                        // Neue Hierarchie?
                        string HierarchieNameNeu = udvh.m_Name;

                        // A new name means the previous hierarchy is complete and is flushed
                        // first. On the very first entry HierarchieNameAlt is empty and no paths
                        // exist yet, so this flush emits nothing.
                        if (HierarchieNameNeu != HierarchieNameAlt)
                        {
                            if (m_Log != null)
                            {
                                m_Log.Eintrag(Log.Wichtigkeit.Information, string.Format("        \t  Hierarchie hat sich geaendert!"));
                            }

                            // Wurde die vorherige Hierarchie schon vorhanden, dann die Werte nicht verarbeiten.
                            if (!fgHierarchieIgnorieren)
                            {
                                // Referenz-SQL ausführen
                                if (!string.IsNullOrWhiteSpace(SQL_Referenz.Trim()))
                                {
                                    if (m_Log != null)
                                    {
                                        m_Log.Eintrag(Log.Wichtigkeit.Information, string.Format("        \t  Verarbeite Referenz SQL."));
                                    }

                                    // The reference SQL adds one more level after all regular
                                    // levels. It runs once per existing path, and every row it
                                    // returns becomes a longer path.
                                    List<UDVHierarchieObjekt> UDVHierarchieObjekteReferenz = new List<UDVHierarchieObjekt>();

                                    bool fgErsterDurchlauf = false;

                                    // Alle Hierarchieobjekte verarbeiten.
                                    foreach (UDVHierarchieObjekt udvho in UDVHierarchieObjekte)
                                    {
                                        // Platzhalter in der SQl ersetzen und ausführen.
                                        string SQL_Referenz_ = SQL_Referenz;

                                        // The path is split back into its level values, and
                                        // ^Stufe1, ^Stufe2 and so on are replaced by them with
                                        // quotes doubled. For example, the path A|A1 turns ^Stufe1
                                        // into A and ^Stufe2 into A1.
                                        string[] HWerte = udvho.m_HierarchieWerte.Split(new char[] { m_HierarchieTrenner });

                                        for (int i = 0; i < HWerte.Length; ++i)
                                        {
                                            SQL_Referenz_ = SQL_Referenz_.Replace($"^Stufe{i + 1}", HWerte[i].Replace("'", "''"));
                                        }

                                        // SQL ausführen.
                                        if (!m_DB.SQLAbfrage(SQL_Referenz_))
                                        {
                                            if (m_Log != null)
                                            {
                                                m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Ausfuehren des SQL! SQL:\r\n\r\n{0}\r\n", SQL_Referenz_));
                                            }

                                            return (false);
                                        }

                                        // Feldnamen in den Datensätzen verarbeiten
                                        if (!fgErsterDurchlauf)
                                        {
                                            // The first column's name of the reference result,
                                            // upper-cased, is appended to the field list only
                                            // once, on the first path. If there are no paths at
                                            // all, no field name is appended.
                                            HierarchieFelder += $"{m_HierarchieTrenner.ToString()}{m_DB.Reader.GetName(0).ToUpper()}";

                                            fgErsterDurchlauf = true;
                                        }

                                        // Datensätze verarbeiten
                                        while (m_DB.Reader.Read())
                                        {
                                            UDVHierarchieObjekt udvhoNeu = new UDVHierarchieObjekt();
                                            // The new path is the parent path plus the first
                                            // column of the reference row, and it inherits the
                                            // parent's coordinates unchanged.
                                            udvhoNeu.m_HierarchieWerte = $"{udvho.m_HierarchieWerte}{m_HierarchieTrenner.ToString()}{m_DB.Reader[0].ToString().Trim()}";
                                            udvhoNeu.m_Breitengrad = udvho.m_Breitengrad;
                                            udvhoNeu.m_Laengengrad = udvho.m_Laengengrad;

                                            UDVHierarchieObjekteReferenz.Add(udvhoNeu);

                                            if (m_fgDebug)
                                            {
                                                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Information, string.Format("        \t  Wert hinzugefuegt: {0}", udvhoNeu.m_HierarchieWerte));
                                            }
                                        }
                                        m_DB.Reader.Close();
                                    }

                                    // The reference results replace the paths completely, so a
                                    // path for which the reference query returns no rows is
                                    // dropped.
                                    UDVHierarchieObjekte = UDVHierarchieObjekteReferenz;
                                }

                                bool fgFirst = false;

                                // Alle Hierarchieobjekte verarbeiten.
                                foreach (UDVHierarchieObjekt udvho in UDVHierarchieObjekte)
                                {
                                    // Each finished path becomes one UDVHierarchie with the shared
                                    // field list. The same object is added both to m_Hierarchien
                                    // and to m_HierarchienGesamt.
                                    UDVHierarchie udvhNeu = new UDVHierarchie();
                                    udvhNeu.m_TabellenId = TabId;
                                    udvhNeu.m_Name = HierarchieNameAlt;
                                    udvhNeu.m_HierarchieFelder = HierarchieFelder;
                                    udvhNeu.m_HierarchieWerte = udvho.m_HierarchieWerte;
                                    udvhNeu.m_Breitengrad = udvho.m_Breitengrad;
                                    udvhNeu.m_Laengengrad = udvho.m_Laengengrad;

                                    m_Hierarchien.Add(udvhNeu);
                                    m_HierarchienGesamt.Add(udvhNeu);

                                    if (!fgFirst)
                                    {
                                        if (m_Log != null)
                                        {
                                            m_Log.Eintrag(Log.Wichtigkeit.Information, string.Format("        \t  Hierarchie hinzugefuegt: {0}", udvhNeu.m_Name));
                                        }
                                        fgFirst = true;
                                    }
                                }
                            }

                            // Daten für neue Hierarchie vorbereiten.
                            UDVHierarchieObjekte = new List<UDVHierarchieObjekt>();

                            // The reset happens after the flush, because the flush still needs the
                            // old name, field list and reference SQL.
                            stufe = 0;
                            HierarchieFelder = "";
                            SQL_Referenz = "";
                            HierarchieNameAlt = HierarchieNameNeu;

                            fgHierarchieIgnorieren = false;


                            // Prüfen, ob wir die Hierarchie schon hätten.
                            bool fgFirst2 = false;
                            // If m_HierarchienGesamt already holds records of this table id and
                            // hierarchy name, every one of them is copied into m_Hierarchien. The
                            // flag then makes all levels of this name skip both expansion and the
                            // final flush, so the records are not added again.
                            foreach (UDVHierarchie udvhexist in m_HierarchienGesamt)
                            {
                                if (udvhexist.m_TabellenId == TabId && udvhexist.m_Name == udvh.m_Name)
                                {
                                    fgHierarchieIgnorieren = true;

                                    m_Hierarchien.Add(udvhexist);

                                    if (!fgFirst2)
                                    {
                                        if (m_Log != null)
                                        {
                                            m_Log.Eintrag(Log.Wichtigkeit.Information, string.Format("        \t  Hierarchie schon vorhanden: " + udvh.m_Name));
                                        }
                                        if (m_Log != null)
                                        {
                                            m_Log.Eintrag(Log.Wichtigkeit.Information, string.Format("        \t  Eintraege uebernommen! "));
                                        }
                                        fgFirst2 = true;
                                    }
                                }
                            }
                        }

                        if(!fgHierarchieIgnorieren)
                        {
                            // Hierachiestufe lesen.
                            if (!int.TryParse(udvh.m_Stufe, out stufe))
                            {
                                // On a parse failure TryParse leaves stufe at 0. The error is only
                                // logged and the level is still processed, but with stufe 0 no
                                // reference SQL is taken from it.
                                if (m_Log != null)
                                {
                                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Lesen der Hierarchiestufe! Tabelle:\t{0}", TabId));
                                }
                            }


                            // Hierarchiefeldnamen verarbeiten
                            string FeldName = udvh.m_FeldName;

                            // The field names are built in level order with the separator, for
                            // example LAND, then LAND|KREIS. This keeps them aligned with the
                            // values in each path.
                            if (string.IsNullOrWhiteSpace(HierarchieFelder))
                            {
                                HierarchieFelder = FeldName;
                            }
                            else
                            {
                                HierarchieFelder += $"{m_HierarchieTrenner.ToString()}{FeldName}";
                            }

                            // Referenz SQL verarbeiten
                            string SQL_Auswahl = udvh.m_SQL_Auswahl;

                            // Ersten Eintrag in Hierarchie ermitteln
                            if (stufe == 1)
                            {
                                // The reference SQL is taken only from the level numbered 1.
                                // Reference text on any other level is ignored.
                                SQL_Referenz = udvh.m_SQL_Referenz;
                            }

                            // Prüfen, ob Auswahl SQL vorhanden.
                            if (!string.IsNullOrWhiteSpace(SQL_Auswahl.Trim()))
                            {
                                // The new paths of this level are collected apart from the old
                                // ones and replace them at the end, so parents whose query returns
                                // nothing disappear.
                                List<UDVHierarchieObjekt> UDVHierarchieObjekteTmp = new List<UDVHierarchieObjekt>();

                                // Prüfen, ob schon Hierarchieobjekte vorhanden sind.
                                if (UDVHierarchieObjekte.Count > 0)
                                {
                                    // Für alle HierarchieObjekte dieses Element hinzufügen
                                    foreach (UDVHierarchieObjekt udvho in UDVHierarchieObjekte)
                                    {
                                        // Platzhalter in der SQl ersetzen und ausführen.
                                        string SQL_Auswahl_ = SQL_Auswahl;

                                        // The placeholder substitution is the same as for the
                                        // reference SQL: each ^StufeN is replaced by the Nth value
                                        // of the parent path, with quotes doubled.
                                        string[] HWerte = udvho.m_HierarchieWerte.Split(new char[] { m_HierarchieTrenner });

                                        for (int i = 0; i < HWerte.Length; ++i)
                                        {
                                            SQL_Auswahl_ = SQL_Auswahl_.Replace($"^Stufe{i + 1}", HWerte[i].Replace("'", "''"));
                                        }

                                        // SQL ausführen.
                                        if (!m_DB.SQLAbfrage(SQL_Auswahl_))
                                        {
                                            if (m_Log != null)
                                            {
                                                m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Ausfuehren des SQL! SQL:\r\n\r\n{0}\r\n", SQL_Auswahl_));
                                            }

                                            return (false);
                                        }

                                        // Datensätze verarbeiten
                                        GeoTrans geo = new GeoTrans(m_DB.Reader, m_Log);
                                        // A GeoTrans object is bound to the current m_DB reader
                                        // and given the projection settings and the UTM zone digit
                                        // setting. BestimmeLaengeBreite is then called once for
                                        // each row read.
                                        geo.m_proj4_gk = m_proj4_gk;
                                        geo.m_proj4_utm = m_proj4_utm;
                                        geo.m_proj4_wgs84 = m_proj4_wgs84;
                                        geo.m_AnzahlStellenUTMZoneEnthalten = m_AnzahlStellenUTMZoneEnthalten;

                                        while (m_DB.Reader.Read())
                                        {
                                            UDVHierarchieObjekt udvhoNeu = new UDVHierarchieObjekt();
                                            // The selection query must return a column named WERT.
                                            // Its trimmed value extends the parent path, and the
                                            // coordinates copied from the parent are overwritten
                                            // below.
                                            udvhoNeu.m_HierarchieWerte = $"{udvho.m_HierarchieWerte}{m_HierarchieTrenner.ToString()}{m_DB.Reader["WERT"].ToString().Trim()}";
                                            udvhoNeu.m_Laengengrad = udvho.m_Laengengrad;
                                            udvhoNeu.m_Breitengrad = udvho.m_Breitengrad;

                                            // Koordinaten bestimmen
                                            double Laengengrad = 0;
                                            double Breitengrad = 0;

                                            // If the coordinates of any single row cannot be
                                            // determined, the whole read is aborted with false.
                                            // Records already added to both lists stay there.
                                            if (!geo.BestimmeLaengeBreite(ref Laengengrad, ref Breitengrad))
                                            {
                                                if (m_Log != null)
                                                {
                                                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Bestimmen der Koordinaten!"));
                                                }

                                                return (false);
                                            }

                                            // The coordinates are stored as text via
                                            // double.ToString, so the decimal separator follows
                                            // the current culture.
                                            udvhoNeu.m_Laengengrad = Laengengrad.ToString();
                                            udvhoNeu.m_Breitengrad = Breitengrad.ToString();

                                            UDVHierarchieObjekteTmp.Add(udvhoNeu);

                                            if (m_fgDebug)
                                            {
                                                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Information, string.Format("        \t  Wert hinzugefuegt: {0}", udvhoNeu.m_HierarchieWerte));
                                            }
                                        }
                                        // The reader has to be closed before the next parent path
                                        // runs its query on the same connection.
                                        m_DB.Reader.Close();
                                    }
                                }
                                else
                                {
                                    // Wir haben noch keine Hierarchiedaten, also einen leeren Datensatz holen

                                    // SQL ausführen.
                                    if (!m_DB.SQLAbfrage(SQL_Auswahl))
                                    {
                                        if (m_Log != null)
                                        {
                                            m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Ausfuehren des SQL! SQL:\r\n\r\n{0}\r\n", SQL_Auswahl));
                                        }

                                        return (false);
                                    }

                                    // Datensätze verarbeiten
                                    GeoTrans geo = new GeoTrans(m_DB.Reader, m_Log);
                                    geo.m_proj4_gk = m_proj4_gk;
                                    geo.m_proj4_utm = m_proj4_utm;
                                    geo.m_proj4_wgs84 = m_proj4_wgs84;
                                    geo.m_AnzahlStellenUTMZoneEnthalten = m_AnzahlStellenUTMZoneEnthalten;

                                    while (m_DB.Reader.Read())
                                    {
                                        UDVHierarchieObjekt udvhoNeu = new UDVHierarchieObjekt();
                                        // Here the values start new paths without a parent, and
                                        // the selection SQL runs without placeholder substitution.
                                        // This branch also runs when an earlier level produced no
                                        // rows, so that level's values then start fresh paths.
                                        udvhoNeu.m_HierarchieWerte = $"{m_DB.Reader["WERT"].ToString().Trim()}";
                                        // These zero values are placeholders only, and they are
                                        // replaced by the computed coordinates a few lines below.
                                        udvhoNeu.m_Breitengrad = "0";
                                        udvhoNeu.m_Laengengrad = "0";

                                        // Koordinaten bestimmen
                                        double Laengengrad = 0;
                                        double Breitengrad = 0;

                                        if (!geo.BestimmeLaengeBreite(ref Laengengrad, ref Breitengrad))
                                        {
                                            if (m_Log != null)
                                            {
                                                m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Bestimmen der Koordinaten!"));
                                            }

                                            return (false);
                                        }

                                        udvhoNeu.m_Laengengrad = Laengengrad.ToString();
                                        udvhoNeu.m_Breitengrad = Breitengrad.ToString();
                                        UDVHierarchieObjekteTmp.Add(udvhoNeu);

                                        if (m_fgDebug)
                                        {
                                            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Information, string.Format("        \t  Wert hinzugefuegt: {0}", udvhoNeu.m_HierarchieWerte));
                                        }
                                    }
                                    m_DB.Reader.Close();
                                }

                                // After this assignment the paths end at the current level, and
                                // the next level of the same hierarchy extends them.
                                UDVHierarchieObjekte = UDVHierarchieObjekteTmp;
                            }
                            else
                            {
                                // A level without selection SQL stops the whole read with false,
                                // unless the hierarchy is marked as already present.
                                if (m_Log != null)
                                {
                                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Kein Auswahl SQL eingetragen! Tabelle:\t{0}", TabId));
                                }
                                return (false);
                            }
                        }
                    }

                    // Die letzte Hierarchie verarbeiten.
                    if (!fgHierarchieIgnorieren)
                    {
                        // Referenz-SQL ausführen
                        if (!string.IsNullOrWhiteSpace(SQL_Referenz.Trim()))
                        {
                            // The loop flushes a hierarchy only when the next name appears, so the
                            // last hierarchy is flushed here with the same steps. These steps are
                            // the optional reference expansion followed by one UDVHierarchie per
                            // path.
                            if (m_Log != null)
                            {
                                m_Log.Eintrag(Log.Wichtigkeit.Information, string.Format("        \t  Verarbeite Referenz SQL."));
                            }

                            List<UDVHierarchieObjekt> UDVHierarchieObjekteReferenz = new List<UDVHierarchieObjekt>();

                            bool fgErsterDurchlauf = false;

                            // Alle Hierarchieobjekte verarbeiten.
                            foreach (UDVHierarchieObjekt udvho in UDVHierarchieObjekte)
                            {
                                // Platzhalter in der SQl ersetzen und ausführen.
                                string SQL_Referenz_ = SQL_Referenz;

                                string[] HWerte = udvho.m_HierarchieWerte.Split(new char[] { m_HierarchieTrenner });

                                for (int i = 0; i < HWerte.Length; ++i)
                                {
                                    SQL_Referenz_ = SQL_Referenz_.Replace($"^Stufe{i + 1}", HWerte[i].Replace("'", "''"));
                                }

                                // SQL ausführen.
                                if (!m_DB.SQLAbfrage(SQL_Referenz_))
                                {
                                    if (m_Log != null)
                                    {
                                        m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Ausfuehren des SQL! SQL:\r\n\r\n{0}\r\n", SQL_Referenz_));
                                    }

                                    return (false);
                                }

                                // Feldnamen in den Datensätzen verarbeiten
                                if (!fgErsterDurchlauf)
                                {
                                    HierarchieFelder += $"{m_HierarchieTrenner.ToString()}{m_DB.Reader.GetName(0).ToUpper()}";

                                    fgErsterDurchlauf = true;
                                }

                                // Datensätze verarbeiten
                                while (m_DB.Reader.Read())
                                {
                                    UDVHierarchieObjekt udvh = new UDVHierarchieObjekt();
                                    // Just like in the loop's flush, the reference value is
                                    // appended to the parent path and the parent's coordinates are
                                    // kept.
                                    udvh.m_HierarchieWerte = $"{udvho.m_HierarchieWerte}{m_HierarchieTrenner.ToString()}{m_DB.Reader[0].ToString().Trim()}";
                                    udvh.m_Breitengrad = udvho.m_Breitengrad;
                                    udvh.m_Laengengrad = udvho.m_Laengengrad;

                                    UDVHierarchieObjekteReferenz.Add(udvh);

                                    if (m_fgDebug)
                                    {
                                        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Information, string.Format("        \t  Wert hinzugefuegt: {0}", udvh.m_HierarchieWerte));
                                    }
                                }
                                m_DB.Reader.Close();
                            }

                            UDVHierarchieObjekte = UDVHierarchieObjekteReferenz;
                        }

                        // Alle Hierarchieobjekte verarbeiten.
                        bool fgFirst = false;

                        foreach (UDVHierarchieObjekt udvho in UDVHierarchieObjekte)
                        {
                            // The records of the last hierarchy go into both lists, just as inside
                            // the loop.
                            UDVHierarchie udvh = new UDVHierarchie();
                            udvh.m_TabellenId = TabId;
                            udvh.m_Name = HierarchieNameAlt;
                            udvh.m_HierarchieFelder = HierarchieFelder;
                            udvh.m_HierarchieWerte = udvho.m_HierarchieWerte;
                            udvh.m_Breitengrad = udvho.m_Breitengrad;
                            udvh.m_Laengengrad = udvho.m_Laengengrad;
                            m_Hierarchien.Add(udvh);
                            m_HierarchienGesamt.Add(udvh);

                            if (!fgFirst)
                            {
                                if (m_Log != null)
                                {
                                    m_Log.Eintrag(Log.Wichtigkeit.Information, string.Format("        \t  Hierarchie hinzugefuegt: {0}", udvh.m_Name));
                                }
                                fgFirst = true;
                            }
                        }
                    }
                }
            }
            catch (Exception E)
            {
                // Only the m_DBPara reader is closed here. Records added to m_Hierarchien and
                // m_HierarchienGesamt before the exception stay in place.
                if (m_DBPara.Reader != null)
                {
                    m_DBPara.Reader.Close();
                }

                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Lesen der Hierarchien! Ausnahme:\r\n\r\n{0}\r\n", E.ToString()));
                }
                return (false);
            }

            // Eintrag in Protokolldatei schreiben.
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Information, string.Format("        \t  Hierarchien lesen beendet."));
            }

            // The method also returns true when PruefeHierarchienVorhanden finds nothing;
            // m_Hierarchien then stays empty.
            return true;
        }

        // 'PruefeHierarchienVorhanden' prüft, ob wir in den Hierarchien auch die Felder haben, oder ob wir nur eine Refernz haben, die auch von uns erkannt wird.
        private bool PruefeHierarchienVorhanden(List<UDVHierarchieEintrag> UDVHierarchieEintraege)
        {
            // Alle Hierarchie-Einträge verarbeiten.
            foreach (UDVHierarchieEintrag udvh in UDVHierarchieEintraege)
            {
                // The method returns true as soon as any one entry qualifies, and false for an
                // empty list. An entry qualifies in one of two ways. Either a visible field has
                // exactly its FeldName (case-sensitive) and the control Hierarchieauswahl or
                // Hierarchiereferenz. Or its reference SQL yields a first column named like a
                // visible Hierarchiereferenz field, compared without case.
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Information, string.Format("        \t  Prüfe Hierarchieeintrag: " + udvh.m_Name + " (Stufe " + udvh.m_Stufe + ")"));
                }

                // Alle Felder durchsuchen.
                foreach (AppFeldInfo fi in m_FeldInfoListe)
                {
                    // Prüfen, ob es sich um ein relevantes Feld handelt, also ein X-Feld.
                    if (fi.App_sichtbar && fi.FeldName == udvh.m_FeldName)
                    {
                        // Hierachie Feld oder Referenz-Feld?
                        if (fi.App_Steuerelement == "Hierarchieauswahl" || fi.App_Steuerelement == "Hierarchiereferenz")
                            return true;
                    }
                }

                // Wenn wir bei der Stufe eine Referenz haben, prüfen, ob wir ein X-Feld dazu haben.
                if (!string.IsNullOrWhiteSpace(udvh.m_SQL_Referenz))
                {
                    try
                    {
                        // The reference SQL runs here with any ^StufeN placeholders left
                        // unreplaced. Only the name of the first column is used; no rows are read.
                        if (m_DB.SQLAbfrage(udvh.m_SQL_Referenz))
                        {
                            // Feldnamen holen.
                            string FeldName = m_DB.Reader.GetName(0);

                            // The reader is closed right after taking the column name, before the
                            // field list is searched.
                            m_DB.Reader.Close();

                            // Alle Felder durchsuchen.
                            foreach (AppFeldInfo fi in m_FeldInfoListe)
                            {
                                // Prüfen, ob es sich um ein relevantes Feld handelt, also ein X-Feld.
                                if (fi.App_sichtbar && fi.FeldName.ToUpper() == FeldName.ToUpper() && fi.App_Steuerelement == "Hierarchiereferenz")
                                {
                                    return true;
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // An exception during the reference check is not passed on. The reader is
                        // closed, and checking continues with the next entry.
                        m_DB.Reader.Close();
                    }
                }
            }

            // No entry had a matching hierarchy field, either direct or through its reference
            // column.
            return false;
        }

        // 'ErmittleHierarchien' prüft, in welchen Hierarchien wir auch die Felder haben, oder ob wir nur eine Referenz haben, die auch von uns erkannt wird.
        private List<UDVHierarchieEintrag> ErmittleHierarchien(List<UDVHierarchieEintrag> UDVHierarchieEintraege)
        {
            // This method applies the same two tests as PruefeHierarchienVorhanden, but to every
            // entry. It returns all qualifying entries in input order, and an empty list if none
            // qualify. The reference query runs only for entries that failed the direct field
            // test.
            List<UDVHierarchieEintrag> UDVZulHierarchieEintraege = new List<UDVHierarchieEintrag>();

            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Information, string.Format("        \t  Ermittle Hierarchien"));
            }

            // Alle Hierarchie-Einträge verarbeiten.
            foreach (UDVHierarchieEintrag udvh in UDVHierarchieEintraege)
            {
                bool fgZulaessig = false;

                // Alle Felder durchsuchen.
                foreach (AppFeldInfo fi in m_FeldInfoListe)
                {
                    // Prüfen, ob es sich um ein relevantes Feld handelt, also ein X-Feld.
                    if (fi.App_sichtbar && fi.FeldName == udvh.m_FeldName)
                    {
                        // Hierachie Feld oder Referenz-Feld?
                        if (fi.App_Steuerelement == "Hierarchieauswahl" || fi.App_Steuerelement == "Hierarchiereferenz")
                        {
                            fgZulaessig = true;
                            break;
                        }
                    }
                }

                // Wenn wir bei der Stufe eine Referenz haben, prüfen, ob wir ein X-Feld dazu haben.
                if (!fgZulaessig && !string.IsNullOrWhiteSpace(udvh.m_SQL_Referenz))
                {
                    try
                    {
                        if (m_DB.SQLAbfrage(udvh.m_SQL_Referenz))
                        {
                            // Feldnamen holen.
                            string FeldName = m_DB.Reader.GetName(0);

                            m_DB.Reader.Close();

                            // Alle Felder durchsuchen.
                            foreach (AppFeldInfo fi in m_FeldInfoListe)
                            {
                                // Prüfen, ob es sich um ein relevantes Feld handelt, also ein X-Feld.
                                if (fi.App_sichtbar && fi.FeldName.ToUpper() == FeldName.ToUpper() && fi.App_Steuerelement == "Hierarchiereferenz")
                                {
                                    fgZulaessig = true;
                                    break;
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                        m_DB.Reader.Close();
                    }
                }

                // Hierarchie zulässig?
                if (fgZulaessig)
                {
                    UDVZulHierarchieEintraege.Add(udvh);
                }
            }

            return UDVZulHierarchieEintraege;
        }

        // 'UDVHierarchienBereinigen' Die Hierarchien bereinigen.
        private bool UDVHierarchienBereinigen()
        {
            // Eintrag in Protokolldatei schreiben.
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Information, string.Format("        \t  Hierarchien bereinigen."));
            }

            // Konnten wir alle Felder einer Hierarchie zuordnen? Prüfen.
            List<UDVHierarchie> Hierarchien = new List<UDVHierarchie>();
            // The first pass collects the names of hierarchies to remove. The second pass copies
            // the remaining records. A name lands here once and is never checked again.
            List<string> HierarchienEntfernt = new List<string>();

            // Alle Hierarchien verarbeiten.
            foreach (UDVHierarchie udvh in m_Hierarchien)
            {
                // Hierarchie schon nicht zulässig? Dann auch nicht prüfen.
                if (HierarchienEntfernt.Contains(udvh.m_Name))
                    continue;

                // Alle Hierarchie-Felder verarbeiten
                foreach (string FeldName in udvh.m_HierarchieFelder.Split(new char[] { m_HierarchieTrenner }))
                {
                    // This stops checking the remaining fields as soon as one field has already
                    // disqualified the hierarchy.
                    if (HierarchienEntfernt.Contains(udvh.m_Name))
                        break;

                    // Alle Felder durchsuchen.
                    foreach (AppFeldInfo fi in m_FeldInfoListe)
                    {
                        // Feld gefunden?
                        if (fi.FeldName.ToUpper().Trim() == FeldName.ToUpper().Trim())
                        {
                            // Prüfen, ob es sich um ein relevantes Feld handelt, also nicht ein wertefeld.
                            if (fi.App_Steuerelement != "Hierarchieauswahl" && fi.App_Steuerelement != "Hierarchiereferenz" && fi.App_Steuerelement != "Virtuell" && fi.App_Steuerelement != "Datenfeld" && fi.App_Steuerelement != "Benutzerfeld")
                            {
                                // Hierarchie entfernen
                                if (!HierarchienEntfernt.Contains(udvh.m_Name))
                                    HierarchienEntfernt.Add(udvh.m_Name);
                            }

                            // Only the first field info with a matching name, compared trimmed and
                            // without case, is used. A field name with no match in m_FeldInfoListe
                            // does not cause removal. A match whose control is anything other than
                            // the five allowed kinds removes every record with this hierarchy
                            // name.
                            break;
                        }
                    }
                }
            }

            // Alle Hierarchien verarbeiten.
            foreach (UDVHierarchie udvh in m_Hierarchien)
            {
                // Hierarchie zulässig?
                if (!HierarchienEntfernt.Contains(udvh.m_Name))
                {
                    // Survivors are copied into new objects. After the Clear below, m_Hierarchien
                    // therefore no longer shares instances with m_HierarchienGesamt, which keeps
                    // all records, including the removed ones.
                    UDVHierarchie udvhneu = new UDVHierarchie();
                    udvhneu.m_HierarchieFelder = udvh.m_HierarchieFelder;
                    udvhneu.m_HierarchieWerte = udvh.m_HierarchieWerte;
                    udvhneu.m_Name = udvh.m_Name;
                    udvhneu.m_TabellenId = udvh.m_TabellenId;
                    udvhneu.m_Laengengrad = udvh.m_Laengengrad;
                    udvhneu.m_Breitengrad = udvh.m_Breitengrad;

                    Hierarchien.Add(udvhneu);
                }
            }

            // Hierarchien bereinigen
            m_Hierarchien.Clear();
            // Clearing and refilling keeps the same list instance, so other references to
            // m_Hierarchien see the cleaned result.
            m_Hierarchien.AddRange(Hierarchien);

            return true;
        }

        /// <summary>
        /// Reads the distinct values of one field, with their row counts, from the table's SQL used
        /// as a subquery under m_SubSQLAlias. Each non-blank value not yet in m_Auswahlfelder for
        /// this table and field is added there. The method returns false when m_Auswahlfelder is
        /// null, when the query fails, or when an exception occurs.
        /// </summary>
        private bool HoleAuswahlfeldwerte(AppFeldInfo FI, string TabId)
        {
            // Liste mit den Auswahlfeldern (App-Stereuerelement = Auswahlfeld)
            if (m_Auswahlfelder == null)
                return false;

            // The query groups and sorts by the field itself, so each value arrives once and in
            // order, together with its count as Anzahl.
            string SQL;

            try
            {
                // SQL-Statement für das Bestimmen des Feldinhalts bilden
                SQL = string.Format("SELECT {0} as Wert, count(*) as Anzahl FROM ( {1} ) {2} GROUP BY {0} ORDER BY {0}", FI.FeldName, m_TabellenInfo.SQL, m_SubSQLAlias);

                // Wir füllen m_SQL in cSQLParameter nicht. Somit dürfte der Platzhalter '^MutterIdKlausel' vorkommen. Diesen hier ersetzen.
                SQL = SQL.Replace("^MutterIdKlausel", "");

                // On a failed query only the SQL is logged, and the method returns false without
                // adding any value.
                if (!m_DB.SQLAbfrage(SQL))
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Holen der Auswahlfeldwerte! SQL:\r\n\r\n{0}\r\n", SQL));
                    }
                    return (false);
                }

                // Alle Datensätze verarbeiten.
                while (m_DB.Reader.Read())
                {
                    // Wert ermitteln.
                    string Wert = m_DB.Reader["Wert"].ToString().Trim();

                    // Feldtyp bestimmen
                    string Type = m_DB.Reader["Wert"].GetType().ToString();

                    // The check uses the runtime type of the column value. Double values have a
                    // comma turned into a dot, so a value shown as 1,5 in a comma culture is
                    // stored as 1.5.
                    if (Type == "System.Double")
                    {
                        Wert = Wert.Replace(",", ".");
                    }
                    else if (Type == "System.DateTime")
                    {
                        // For date values only the first ten characters of the string form are
                        // kept, which drops anything that follows, such as a time part.
                        if (Wert.Length > 10)
                            Wert = Wert.Substring(0, 10);
                    }

                    // The count is read but not stored in the new entry. If it cannot be
                    // converted, the exception is caught below and the method returns false.
                    int Anzahl = Convert.ToInt32(m_DB.Reader["Anzahl"].ToString());

                    // Blank values, including database nulls, are never added.
                    if (!string.IsNullOrWhiteSpace(Wert))
                    {
                        // Wert in der Liste vorhanden?
                        bool fgHinzufuegen = true;

                        // Key and text suffix are left empty, so an entry holds only table id,
                        // field name and value.
                        UDVAuswahlfeld A = new UDVAuswahlfeld();
                        A.m_TabellenId = TabId;
                        A.m_FeldName = FI.FeldName;
                        A.m_Wert = Wert;
                        A.m_Schluessel = "";
                        A.m_Textzusatz = "";

                        // Alle bisherigen Elemente verarbeiten.
                        foreach (UDVAuswahlfeld rAU in m_Auswahlfelder)
                        {
                            // Element schon vorhanden?
                            if (rAU.m_TabellenId == TabId && rAU.m_FeldName == FI.FeldName && rAU.m_Wert == Wert)
                            {
                                fgHinzufuegen = false;
                                break;
                            }
                        }

                        // Before adding, the existing entries are searched one by one. A value
                        // already listed for the same table and field is skipped, so repeated
                        // calls for the same field add no duplicates.
                        if (fgHinzufuegen)
                        {
                            // Objekt hinzufügen.
                            m_Auswahlfelder.Add(A);
                        }
                    }
                }

                // The reader is closed only on the normal path. If an exception is thrown, the
                // method logs and returns false without closing it.
                m_DB.Reader.Close();
            }
            catch (Exception E)
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Holen der Auswahlfeldwerte! Ausnahme:\r\n\r\n{0}\r\n", E.ToString()));
                }
                // Values added before the exception stay in m_Auswahlfelder.
                return false;
            }

            return true;
        }
        // 'UDVFeldbedingungenLesen' Die Feldbedingungen einer Tabelle lesen.
        private bool UDVFeldbedingungenLesen(string TabId)
        {
            // SQL bilden
            string SQL = string.Format(
@"
SELECT
  t.Id as TabellenId,
  fz.FeldName as Zielfeld,
  fq.FeldName as Quellenfeld,
  b.Art as BedingungArt,
  a.SortierIndex,
  a.WertArt,
  a.WertUnten,
  a.WertUntenEinschliessen,
  a.WertOben,
  a.WertObenEinschliessen,
  a.Farbe
FROM
  (((T_Vwg_App_Feldbedingungen_Zuordnung b
  LEFT JOIN T_Vwg_App_Feldbedingungen a ON a.BedingungId = b.BedingungId)
  LEFT JOIN T_Sachdaten_Felder fq ON fq.Id = b.FeldId)
  LEFT JOIN T_Sachdaten_Tabellen t ON t.Id = fq.TabellenId)
  LEFT JOIN T_Sachdaten_Felder fz ON fz.Id = b.ZielFeldId
WHERE
  t.Id = '{0}'
ORDER BY
  1,
  2,
  3,
  4,
  5", (TabId ?? "").Replace("'", "''"));

            // The list is emptied before the query runs, so a failed read leaves it empty or
            // partly filled rather than holding the old conditions.
            if (m_Feldbedingungen != null)
            {
                m_Feldbedingungen.Clear();
            }
            else
            {
                m_Feldbedingungen = new List<UDVFeldbedingung>();
            }

            try
            {
                // Feldbedingungen lesen.
                if (!m_DBPara.SQLAbfrage(SQL))
                {
                    // If the query fails, the method returns false without writing a log entry.
                    return false;
                }

                // Keine Feldbedingungen vorhanden?
                if (!m_DBPara.Reader.HasRows)
                {
                    // A table without any field conditions is not an error: the reader is closed
                    // and the method returns true with an empty list.
                    m_DBPara.Reader.Close();
                    return true;
                }

                // Alle Datensätze verarbeiten.
                while (m_DBPara.Reader.Read())
                {
                    UDVFeldbedingung Feldbedingung = new UDVFeldbedingung();
                    // Rows come sorted by table, target field, source field, condition kind and
                    // sort index. Each row is stored as text apart from the index, so the list
                    // order matches that sort.
                    Feldbedingung.m_TabellenId = m_DBPara.Reader["TabellenId"].ToString().Trim();
                    Feldbedingung.m_Zielfeld = m_DBPara.Reader["Zielfeld"].ToString().Trim();
                    Feldbedingung.m_Quellenfeld = m_DBPara.Reader["Quellenfeld"].ToString().Trim();
                    Feldbedingung.m_BedingungArt = m_DBPara.Reader["BedingungArt"].ToString().Trim();
                    // SortierIndex must be an integer. An empty value, which is what a database
                    // null gives, makes Convert.ToInt32 throw. The catch below then returns false,
                    // keeping the conditions read up to that row.
                    Feldbedingung.m_Index = Convert.ToInt32(m_DBPara.Reader["SortierIndex"].ToString().Trim());
                    Feldbedingung.m_WertArt = m_DBPara.Reader["WertArt"].ToString().Trim();
                    Feldbedingung.m_WertUnten = m_DBPara.Reader["WertUnten"].ToString().Trim();
                    Feldbedingung.m_WertUntenEinschliessen = m_DBPara.Reader["WertUntenEinschliessen"].ToString().Trim();
                    Feldbedingung.m_WertOben = m_DBPara.Reader["WertOben"].ToString().Trim();
                    Feldbedingung.m_WertObenEinschliessen = m_DBPara.Reader["WertObenEinschliessen"].ToString().Trim();
                    Feldbedingung.m_Farbe = m_DBPara.Reader["Farbe"].ToString().Trim();
                    m_Feldbedingungen.Add(Feldbedingung);
                }

                // The reader of m_DBPara is closed so the connection is free for the next query.
                m_DBPara.Reader.Close();
            }
            catch (Exception E)
            {
                // After an exception the m_DBPara reader is closed if one exists, the exception is
                // logged, and the method returns false.
                if (m_DBPara.Reader != null)
                {
                    m_DBPara.Reader.Close();
                }

                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Lesen der Feldbedingungen! Ausnahme:\r\n\r\n{0}\r\n", E.ToString()));
                }
                return false;
            }

            return true;
        }
    }
}
