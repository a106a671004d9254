#if !NET40
using DevExpress.XtraEditors;
#endif
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using SYVELIO;
#if SQLite
using System.Data.SQLite;
#endif


namespace MoRE
{
    public partial class DatenImport : IDisposable
    {
        private bool ImportMessdatenProben()
        { 
            if(m_nMessdatenProben == 0)
            {
                return true;
            }
            if (m_DBMS == DBMS.SQLite)
            {
                if (!EinDB.SQLAktion("DELETE FROM t_temp_datenimport_proben ", FehlerArten.Sgn))
                {
                    AusStatus = EinDB.AusStatus;
                    return false;
                }
            }
            else
            {
                // temporäre Tabelle hat MyIsam- bzw. Inmprombtu-Format, hier wird keine Transaktion unterstützt
                // temporäre Tabelle wird beim start des Programmes gelöscht
            }
            var list = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase)
            {
                { EinDol.Ueb(EinKontext, "Id"), new (m_nMessdatenProben) },
                { EinDol.Ueb(EinKontext, "Projektkürzel"), new (m_nMessdatenProben) },
                { EinDol.Ueb(EinKontext, "Id Probenahmestelle"), new (m_nMessdatenProben) },
                { EinDol.Ueb(EinKontext, "Probenahmedatum"), new (m_nMessdatenProben) },
                { EinDol.Ueb(EinKontext, "Probenahmeuhrzeit"), new (m_nMessdatenProben) },
                { EinDol.Ueb(EinKontext, "Probevolumen"), new (m_nMessdatenProben) },
                { EinDol.Ueb(EinKontext, "Probevolumeneinheit"), new (m_nMessdatenProben) },
                { EinDol.Ueb(EinKontext, "Teilprobe von"), new (m_nMessdatenProben) },
                { EinDol.Ueb(EinKontext, "Probenahmetechnik"), new (m_nMessdatenProben) },
                { EinDol.Ueb(EinKontext, "Probenahmeart"), new (m_nMessdatenProben) },
                { EinDol.Ueb(EinKontext, "Probeart"), new (m_nMessdatenProben) },
                { EinDol.Ueb(EinKontext, "Probenart spezifisch"), new (m_nMessdatenProben) },
                { EinDol.Ueb(EinKontext, "Probenmatrix"), new (m_nMessdatenProben) },
                { EinDol.Ueb(EinKontext, "Komponente"), new (m_nMessdatenProben) },
                { EinDol.Ueb(EinKontext, "Maximaler Abfluss"), new (m_nMessdatenProben) },
                { EinDol.Ueb(EinKontext, "Mittlerer Abfluss"), new (m_nMessdatenProben) },
                { EinDol.Ueb(EinKontext, "Füllstand"), new (m_nMessdatenProben) },
                { EinDol.Ueb(EinKontext, "Tankvolumen"), new (m_nMessdatenProben) },
                { EinDol.Ueb(EinKontext, "Tankvolumeneinheit"), new (m_nMessdatenProben) },
                { EinDol.Ueb(EinKontext, "Ereignisbeginn"), new (m_nMessdatenProben) },
                { EinDol.Ueb(EinKontext, "Ereignisende"), new (m_nMessdatenProben) },
                { EinDol.Ueb(EinKontext, "Ereignisdauer"), new (m_nMessdatenProben) },
                { EinDol.Ueb(EinKontext, "Ereignisdauereinheit"), new (m_nMessdatenProben) },
                { EinDol.Ueb(EinKontext, "Ereignisvolumen"), new (m_nMessdatenProben) },
                { EinDol.Ueb(EinKontext, "Ereignisvolumeneinheit"), new (m_nMessdatenProben) },
                { EinDol.Ueb(EinKontext, "Labor"), new (m_nMessdatenProben) },
                { EinDol.Ueb(EinKontext, "Labornummer"), new (m_nMessdatenProben) },
                { EinDol.Ueb(EinKontext, "Abflusssituation"), new (m_nMessdatenProben) },
                { EinDol.Ueb(EinKontext, "Bemerkungen"), new (m_nMessdatenProben) }
            };

            string sSQL = string.Empty;
            bool ok;

            if (_istCsvImport)
            {
                ok = LiesCsvDatei(_importDatei, list);
            }
            else
            {
                sSQL = string.Format(@"
SELECT 
  {2} 
FROM 
  `{0}$` 
WHERE 
  `{1}` IS NOT NULL ", 
                EinDol.Ueb(EinKontext, "Proben"), 
                EinDol.Ueb(EinKontext, "Id"), 
                string.Join(",\n  ", list.Keys.Select(k => "`" + k + "`")));

                ok = LiesExcelTabellenblatt(sSQL, list);
            }

            if (!ok)
            {
                return false;
            }

            uint count = 1;

            try
            {
                for (int i = 0; i < list.Values.First().Count; ++i)
                {
                    ++count;

                    if (AusAbbruch)
                    {
                        AusStatus = EinDol.Ueb(EinKontext, "Import durch Anwender abgebrochen!");
                        EinDB.TransaktionAbbrechen();
                        return false;
                    }

                    if (EinProgressBar != null && (count % 2) == 0)
                    {
                        EinProgressBar.Increment(1);
                        System.Windows.Forms.Application.DoEvents();
                    }

                    var swId = list[EinDol.Ueb(EinKontext, "Id")][i];
                    var swProjektkuerzel = list[EinDol.Ueb(EinKontext, "Projektkürzel")][i];
                    var swIdProbenahmestelle = list[EinDol.Ueb(EinKontext, "Id Probenahmestelle")][i];
                    var swProbenahmedatum = list[EinDol.Ueb(EinKontext, "Probenahmedatum")][i];
                    var swProbenahmeuhrzeit = list[EinDol.Ueb(EinKontext, "Probenahmeuhrzeit")][i];
                    var swProbevolumen = list[EinDol.Ueb(EinKontext, "Probevolumen")][i];
                    var swProbevolumeneinheit = list[EinDol.Ueb(EinKontext, "Probevolumeneinheit")][i];
                    var swTeilprobeVon = list[EinDol.Ueb(EinKontext, "Teilprobe von")][i];
                    var swProbenahmetechnik = list[EinDol.Ueb(EinKontext, "Probenahmetechnik")][i];
                    var swProbenahmeart = list[EinDol.Ueb(EinKontext, "Probenahmeart")][i];
                    var swProbeart = list[EinDol.Ueb(EinKontext, "Probeart")][i];
                    var swProbenartSpezifisch = list[EinDol.Ueb(EinKontext, "Probenart spezifisch")][i];
                    var swProbenmatrix = list[EinDol.Ueb(EinKontext, "Probenmatrix")][i];
                    var swKomponente = list[EinDol.Ueb(EinKontext, "Komponente")][i];
                    var swMaximalerAbfluss = list[EinDol.Ueb(EinKontext, "Maximaler Abfluss")][i];
                    var swMittlererAbfluss = list[EinDol.Ueb(EinKontext, "Mittlerer Abfluss")][i];
                    var swFuellstand = list[EinDol.Ueb(EinKontext, "Füllstand")][i];
                    var swTankvolumen = list[EinDol.Ueb(EinKontext, "Tankvolumen")][i];
                    var swTankvolumeneinheit = list[EinDol.Ueb(EinKontext, "Tankvolumeneinheit")][i];
                    var swEreignisbeginn = list[EinDol.Ueb(EinKontext, "Ereignisbeginn")][i];
                    var swEreignisende = list[EinDol.Ueb(EinKontext, "Ereignisende")][i];
                    var swEreignisdauer = list[EinDol.Ueb(EinKontext, "Ereignisdauer")][i];
                    var swEreignisdauereinheit = list[EinDol.Ueb(EinKontext, "Ereignisdauereinheit")][i];
                    var swEreignisvolumen = list[EinDol.Ueb(EinKontext, "Ereignisvolumen")][i];
                    var swEreignisvolumeneinheit = list[EinDol.Ueb(EinKontext, "Ereignisvolumeneinheit")][i];
                    var swLabor = list[EinDol.Ueb(EinKontext, "Labor")][i];
                    var swLabornummer = list[EinDol.Ueb(EinKontext, "Labornummer")][i];
                    var swAbflusssituation = list[EinDol.Ueb(EinKontext, "Abflusssituation")][i];
                    var swBemerkungen = list[EinDol.Ueb(EinKontext, "Bemerkungen")][i];

                    m_CmdMessdatenProben.Parameters["id"].Value = swId;
                    m_CmdMessdatenProben.Parameters["projektkuerzel"].Value = WertOderDbNull(swProjektkuerzel);
                    m_CmdMessdatenProben.Parameters["id_probenahmestelle"].Value = swIdProbenahmestelle;
                    m_CmdMessdatenProben.Parameters["probenahmedatum"].Value = WertOderDbNull(swProbenahmedatum, typeof(DateTime));
                    m_CmdMessdatenProben.Parameters["probevolumen"].Value = WertOderDbNull(swProbevolumen, typeof(double));
                    m_CmdMessdatenProben.Parameters["probevolumeneinheit"].Value = WertOderDbNull(swProbevolumeneinheit);
                    m_CmdMessdatenProben.Parameters["teilprobe_von"].Value = WertOderDbNull(swTeilprobeVon);
                    m_CmdMessdatenProben.Parameters["probenahmetechnik"].Value = WertOderDbNull(swProbenahmetechnik);
                    m_CmdMessdatenProben.Parameters["probenahmeart"].Value = WertOderDbNull(swProbenahmeart);
                    m_CmdMessdatenProben.Parameters["probeart"].Value = WertOderDbNull(swProbeart);
                    m_CmdMessdatenProben.Parameters["probenart_spezifisch"].Value = WertOderDbNull(swProbenartSpezifisch);
                    m_CmdMessdatenProben.Parameters["probenmatrix"].Value = WertOderDbNull(swProbenmatrix);
                    m_CmdMessdatenProben.Parameters["ereignisbeginn"].Value = WertOderDbNull(swEreignisbeginn, typeof(DateTime));
                    m_CmdMessdatenProben.Parameters["ereignisende"].Value = WertOderDbNull(swEreignisende, typeof(DateTime));
                    m_CmdMessdatenProben.Parameters["ereignisdauer"].Value = WertOderDbNull(swEreignisdauer, typeof(double));
                    m_CmdMessdatenProben.Parameters["ereignisdauereinheit"].Value = WertOderDbNull(swEreignisdauereinheit);
                    m_CmdMessdatenProben.Parameters["ereignisvolumen"].Value = WertOderDbNull(swEreignisvolumen, typeof(double));
                    m_CmdMessdatenProben.Parameters["ereignisvolumeneinheit"].Value = WertOderDbNull(swEreignisvolumeneinheit);
                    m_CmdMessdatenProben.Parameters["labor"].Value = WertOderDbNull(swLabor);
                    m_CmdMessdatenProben.Parameters["labornummer"].Value = WertOderDbNull(swLabornummer, typeof(int));
                    m_CmdMessdatenProben.Parameters["abflusssituation"].Value = WertOderDbNull(swAbflusssituation);
                    m_CmdMessdatenProben.Parameters["probenahmeuhrzeit"].Value = WertOderDbNull(swProbenahmeuhrzeit, typeof(TimeSpan));
                    m_CmdMessdatenProben.Parameters["komponente"].Value = WertOderDbNull(swKomponente);
                    m_CmdMessdatenProben.Parameters["maximaler_abfluss_m3s"].Value = WertOderDbNull(swMaximalerAbfluss, typeof(double));
                    m_CmdMessdatenProben.Parameters["mittlerer_abfluss_m3s"].Value = WertOderDbNull(swMittlererAbfluss, typeof(double));
                    m_CmdMessdatenProben.Parameters["fuellstand_cm"].Value = WertOderDbNull(swFuellstand, typeof(double));
                    m_CmdMessdatenProben.Parameters["tankvolumen"].Value = WertOderDbNull(swTankvolumen, typeof(double));
                    m_CmdMessdatenProben.Parameters["tankvolumeneinheit"].Value = WertOderDbNull(swTankvolumeneinheit);
                    m_CmdMessdatenProben.Parameters["bemerkungen"].Value = WertOderDbNull(swBemerkungen);

                    m_CmdMessdatenProben.ExecuteNonQuery();
                }
                if (!EinDB.SQLAktion("ANALYZE t_temp_datenimport_proben "))
                {
                    AusStatus = EinDB.AusStatus;
                    return false;
                }
            }
            catch (Exception ex)
            {
                AusStatus = string.Format(EinDol.Ueb(EinKontext, "Fehler beim Lesen der {2} in Zeile") + " {0}\n\n{1}", count, ex.Message, EinDol.Ueb(EinKontext, "Kläranlagen"));
                EinDB.TransaktionAbbrechen();
                return false;
            }

            if (EinUeberschreiben)
            {
                sSQL =
                    $@"
UPDATE 
  {(m_DBMS == DBMS.SQLite ? @"""" : "")}messdaten.t_proben{(m_DBMS == DBMS.SQLite ? @"""" : "")}
SET 
  projektkuerzel = t.projektkuerzel,
  id_probenahmestelle = t.id_probenahmestelle,
  probenahmedatum = t.probenahmedatum,
  probevolumen = t.probevolumen,
  probevolumeneinheit = awfpve.schluessel,
  teilprobe_von = t.teilprobe_von,
  probenahmetechnik = awfpnt.schluessel,
  probenahmeart = awfpna.schluessel,
  probeart = awfpa.schluessel,
  probenart_spezifisch = awfpas.schluessel,
  probenmatrix = awfpm.schluessel,
  ereignisbeginn = t.ereignisbeginn,
  ereignisende = t.ereignisende,
  ereignisdauer = t.ereignisdauer,
  ereignisdauereinheit = awfede.schluessel,
  ereignisvolumen = t.ereignisvolumen,
  ereignisvolumeneinheit = awfeve.schluessel,
  labor = t.labor,
  labornummer = t.labornummer,
  abflusssituation = awfas.schluessel,
  probenahmeuhrzeit = t.probenahmeuhrzeit,
  komponente = awfk.schluessel,
  maximaler_abfluss_m3s = t.maximaler_abfluss_m3s,
  mittlerer_abfluss_m3s = t.mittlerer_abfluss_m3s,
  fuellstand_cm = t.fuellstand_cm,
  tankvolumen = t.tankvolumen,
  tankvolumeneinheit = awftve.schluessel,
  bemerkungen = t.bemerkungen,
  angelegt_durch_anwender = {(string.IsNullOrEmpty(EinAnwender) ? "NULL" : $"'{EinAnwender.AlsTextFuerSql()}'")}, 
  angelegt_durch_institut = {(string.IsNullOrEmpty(EinBereich) ? "NULL" : $"'{EinBereich.AlsTextFuerSql()}'")}, 
  angelegt_am = '{DateTime.UtcNow:u}'
FROM 
  t_temp_datenimport_proben t LEFT JOIN {(m_DBMS == DBMS.SQLite ? @"""" : "")}messdaten.t_auswahlfelder{(m_DBMS == DBMS.SQLite ? @"""" : "")} awfpve 
                              ON        t.probevolumeneinheit = awfpve.wert 
                                        AND awfpve.thema = '{EinDol.Ueb(EinKontext, "Proben > Probenvolumeneinheit")}' 
                              LEFT JOIN {(m_DBMS == DBMS.SQLite ? @"""" : "")}messdaten.t_auswahlfelder{(m_DBMS == DBMS.SQLite ? @"""" : "")} awfpnt
                              ON        t.probenahmetechnik = awfpnt.wert 
                                        AND awfpnt.thema = '{EinDol.Ueb(EinKontext, "Proben > Probenahmetechnik")}' 
                              LEFT JOIN {(m_DBMS == DBMS.SQLite ? @"""" : "")}messdaten.t_auswahlfelder{(m_DBMS == DBMS.SQLite ? @"""" : "")} awfpna
                              ON        t.probenahmeart = awfpna.wert
                                        AND awfpna.thema = '{EinDol.Ueb(EinKontext, "Proben > Probenahmeart")}'
                              LEFT JOIN {(m_DBMS == DBMS.SQLite ? @"""" : "")}messdaten.t_auswahlfelder{(m_DBMS == DBMS.SQLite ? @"""" : "")} awfpa
                              ON        t.probeart = awfpa.wert
                                        AND awfpa.thema = '{EinDol.Ueb(EinKontext, "Proben > Probeart")}'
                              LEFT JOIN {(m_DBMS == DBMS.SQLite ? @"""" : "")}messdaten.t_auswahlfelder{(m_DBMS == DBMS.SQLite ? @"""" : "")} awfpas
                              ON        t.probenart_spezifisch = awfpas.wert
                                        AND awfpas.thema = '{EinDol.Ueb(EinKontext, "Proben > Probeart spezifisch")}'
                              LEFT JOIN {(m_DBMS == DBMS.SQLite ? @"""" : "")}messdaten.t_auswahlfelder{(m_DBMS == DBMS.SQLite ? @"""" : "")} awfpm
                              ON        t.probenmatrix = awfpm.wert
                                        AND awfpm.thema = '{EinDol.Ueb(EinKontext, "Proben > Probenmatrix")}'
                              LEFT JOIN {(m_DBMS == DBMS.SQLite ? @"""" : "")}messdaten.t_auswahlfelder{(m_DBMS == DBMS.SQLite ? @"""" : "")} awfede
                              ON        t.ereignisdauereinheit = awfede.wert
                                        AND awfede.thema = '{EinDol.Ueb(EinKontext, "Proben > Ereignisdauereinheit")}'
                              LEFT JOIN {(m_DBMS == DBMS.SQLite ? @"""" : "")}messdaten.t_auswahlfelder{(m_DBMS == DBMS.SQLite ? @"""" : "")} awfeve
                              ON        t.ereignisvolumeneinheit = awfeve.wert
                                        AND awfeve.thema = '{EinDol.Ueb(EinKontext, "Proben > Ereignisvolumeneinheit")}'
                              LEFT JOIN {(m_DBMS == DBMS.SQLite ? @"""" : "")}messdaten.t_auswahlfelder{(m_DBMS == DBMS.SQLite ? @"""" : "")} awfas
                              ON        t.abflusssituation = awfas.wert
                                        AND awfas.thema = '{EinDol.Ueb(EinKontext, "Proben > Abflusssituation")}'
                              LEFT JOIN {(m_DBMS == DBMS.SQLite ? @"""" : "")}messdaten.t_auswahlfelder{(m_DBMS == DBMS.SQLite ? @"""" : "")} awfk
                              ON        t.komponente = awfk.wert
                                        AND awfk.thema = '{EinDol.Ueb(EinKontext, "Proben > Komponente")}'
                              LEFT JOIN {(m_DBMS == DBMS.SQLite ? @"""" : "")}messdaten.t_auswahlfelder{(m_DBMS == DBMS.SQLite ? @"""" : "")} awftve
                              ON        t.tankvolumeneinheit = awftve.wert
                                        AND awftve.thema = '{EinDol.Ueb(EinKontext, "Proben > Tankvolumeneinheit")}'
WHERE 
  {(m_DBMS == DBMS.SQLite ? @"""" : "")}messdaten.t_proben{(m_DBMS == DBMS.SQLite ? @"""" : "")}.id = t.id ";
                if (!EinDB.SQLAktion(sSQL))
                {
                    AusStatus = EinDB.AusStatus;
                    EinDB.TransaktionAbbrechen();
                    return false;
                }
                m_nMessdatenProbenAktualisiert = EinDB.DatensaetzeBetroffen;
            }

            sSQL =
                $@"
INSERT INTO {(m_DBMS == DBMS.SQLite ? @"""" : "")}messdaten.t_proben{(m_DBMS == DBMS.SQLite ? @"""" : "")} 
  ( id, projektkuerzel, id_probenahmestelle, probenahmedatum, probevolumen, probevolumeneinheit, teilprobe_von, 
    probenahmetechnik, probenahmeart, probeart, probenart_spezifisch, probenmatrix,
    ereignisbeginn, ereignisende, ereignisdauer, ereignisdauereinheit, ereignisvolumen, 
    ereignisvolumeneinheit, labor, labornummer, abflusssituation, probenahmeuhrzeit, komponente, 
    maximaler_abfluss_m3s, mittlerer_abfluss_m3s, fuellstand_cm, tankvolumen, tankvolumeneinheit, 
    bemerkungen,angelegt_durch_anwender, angelegt_durch_institut, angelegt_am ) 
SELECT 
  t.id, 
  t.projektkuerzel,
  t.id_probenahmestelle, 
  t.probenahmedatum, 
  t.probevolumen, 
  awfpve.schluessel AS probevolumeneinheit,
  teilprobe_von, 
  awfpnt.schluessel AS probenahmetechnik, 
  awfpna.schluessel AS probenahmeart, 
  awfpa.schluessel AS probeart,
  awfpas.schluessel AS probenart_spezifisch,
  awfpm.schluessel AS probenmatrix,
  t.ereignisbeginn, 
  t.ereignisende, 
  t.ereignisdauer, 
  awfede.schluessel AS ereignisdauereinheit, 
  t.ereignisvolumen, 
  awfeve.schluessel AS ereignisvolumeneinheit,
  t.labor, 
  t.labornummer, 
  awfas.schluessel AS abflusssituation,
  t.probenahmeuhrzeit, 
  awfk.schluessel AS komponente, 
  t.maximaler_abfluss_m3s, 
  t. mittlerer_abfluss_m3s, 
  t. fuellstand_cm, 
  t. tankvolumen, 
  awftve.schluessel AS tankvolumeneinheit,
  t.bemerkungen, 
  {(string.IsNullOrEmpty(EinAnwender) ? "NULL" : $"'{EinAnwender.AlsTextFuerSql()}'")}, 
  {(string.IsNullOrEmpty(EinBereich) ? "NULL" : $"'{EinBereich.AlsTextFuerSql()}'")}, 
  '{DateTime.UtcNow:u}' 
FROM 
  t_temp_datenimport_proben t LEFT JOIN {(m_DBMS == DBMS.SQLite ? @"""" : "")}messdaten.t_auswahlfelder{(m_DBMS == DBMS.SQLite ? @"""" : "")} awfpve 
                              ON        t.probevolumeneinheit = awfpve.wert 
                                        AND awfpve.thema = '{EinDol.Ueb(EinKontext, "Proben > Probenvolumeneinheit")}' 
                              LEFT JOIN {(m_DBMS == DBMS.SQLite ? @"""" : "")}messdaten.t_auswahlfelder{(m_DBMS == DBMS.SQLite ? @"""" : "")} awfpnt
                              ON        t.probenahmetechnik = awfpnt.wert 
                                        AND awfpnt.thema = '{EinDol.Ueb(EinKontext, "Proben > Probenahmetechnik")}' 
                              LEFT JOIN {(m_DBMS == DBMS.SQLite ? @"""" : "")}messdaten.t_auswahlfelder{(m_DBMS == DBMS.SQLite ? @"""" : "")} awfpna
                              ON        t.probenahmeart = awfpna.wert
                                        AND awfpna.thema = '{EinDol.Ueb(EinKontext, "Proben > Probenahmeart")}'
                              LEFT JOIN {(m_DBMS == DBMS.SQLite ? @"""" : "")}messdaten.t_auswahlfelder{(m_DBMS == DBMS.SQLite ? @"""" : "")} awfpa
                              ON        t.probeart = awfpa.wert
                                        AND awfpa.thema = '{EinDol.Ueb(EinKontext, "Proben > Probeart")}'
                              LEFT JOIN {(m_DBMS == DBMS.SQLite ? @"""" : "")}messdaten.t_auswahlfelder{(m_DBMS == DBMS.SQLite ? @"""" : "")} awfpas
                              ON        t.probenart_spezifisch = awfpas.wert
                                        AND awfpas.thema = '{EinDol.Ueb(EinKontext, "Proben > Probeart spezifisch")}'
                              LEFT JOIN {(m_DBMS == DBMS.SQLite ? @"""" : "")}messdaten.t_auswahlfelder{(m_DBMS == DBMS.SQLite ? @"""" : "")} awfpm
                              ON        t.probenmatrix = awfpm.wert
                                        AND awfpm.thema = '{EinDol.Ueb(EinKontext, "Proben > Probenmatrix")}'
                              LEFT JOIN {(m_DBMS == DBMS.SQLite ? @"""" : "")}messdaten.t_auswahlfelder{(m_DBMS == DBMS.SQLite ? @"""" : "")} awfede
                              ON        t.ereignisdauereinheit = awfede.wert
                                        AND awfede.thema = '{EinDol.Ueb(EinKontext, "Proben > Ereignisdauereinheit")}'
                              LEFT JOIN {(m_DBMS == DBMS.SQLite ? @"""" : "")}messdaten.t_auswahlfelder{(m_DBMS == DBMS.SQLite ? @"""" : "")} awfeve
                              ON        t.ereignisvolumeneinheit = awfeve.wert
                                        AND awfeve.thema = '{EinDol.Ueb(EinKontext, "Proben > Ereignisvolumeneinheit")}'
                              LEFT JOIN {(m_DBMS == DBMS.SQLite ? @"""" : "")}messdaten.t_auswahlfelder{(m_DBMS == DBMS.SQLite ? @"""" : "")} awfas
                              ON        t.abflusssituation = awfas.wert
                                        AND awfas.thema = '{EinDol.Ueb(EinKontext, "Proben > Abflusssituation")}'
                              LEFT JOIN {(m_DBMS == DBMS.SQLite ? @"""" : "")}messdaten.t_auswahlfelder{(m_DBMS == DBMS.SQLite ? @"""" : "")} awfk
                              ON        t.komponente = awfk.wert
                                        AND awfk.thema = '{EinDol.Ueb(EinKontext, "Proben > Komponente")}'
                              LEFT JOIN {(m_DBMS == DBMS.SQLite ? @"""" : "")}messdaten.t_auswahlfelder{(m_DBMS == DBMS.SQLite ? @"""" : "")} awftve
                              ON        t.tankvolumeneinheit = awftve.wert
                                        AND awftve.thema = '{EinDol.Ueb(EinKontext, "Proben > Tankvolumeneinheit")}'
WHERE 
  NOT EXISTS ( 
              SELECT 
                1 
              FROM 
                {(m_DBMS == DBMS.SQLite ? @"""" : "")}messdaten.t_proben{(m_DBMS == DBMS.SQLite ? @"""" : "")}
              WHERE 
                id = t.id 
             ) ";
            if (!EinDB.SQLAktion(sSQL))
            {
                AusStatus = EinDB.AusStatus;
                EinDB.TransaktionAbbrechen();
                return false;
            }
            m_nMessdatenProben = EinDB.DatensaetzeBetroffen;


            return true;
        }
    }
}
