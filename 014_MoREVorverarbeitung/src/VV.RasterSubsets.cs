/*
 * Both methods pick a NetCDF or GeoTIFF importer from the file extension and copy this object's
 * identifiers, database handles and paths onto it. They run one operation on that importer and
 * merge its log messages into this object's protocol. DimensionskanäleBezeichnen reads the
 * dimensions and has each one create names for its channels. ErzeugeSubsets creates subsets for an
 * export package, then writes the text protocol and an HTML report. Both return false on failure,
 * after writing the protocol and showing a message or writing the report.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting.Messaging;
using System.Security.Cryptography;
using MelleLor;
using OSGeo.GDAL;
using OSGeo.OGR;
using PostgreSQLCopyHelper;
using Npgsql;
using NpgsqlTypes;
using OSGeo.OSR;
using static MoRE.Vorverarbeitung.VV;

namespace MoRE.Vorverarbeitung
{
    public partial class VV
    {
        public partial class Raster_Importdatei : Importdatei
        {
            public bool DimensionskanäleBezeichnen()
            {
                // If the protocol is already in an error state, the protocol is written out and a
                // message box is shown; no file is read.
                if (Prot.Status==false)
                {
                    Prot.Schreibe();
                    SYVELIO.MeldungsFenster.Zeigen("Fehler; Programm wird beendet" + "\r\n" + Prot.Protokolldatei.FullName, "Analyse der Dimensionskanäle");
                    return false;
                }
                   

                // This comparison is case-sensitive, unlike the TIF branch. A file ending in ".NC"
                // matches neither branch, so the method reaches the final return true without
                // doing any work.
                if (Datei.Extension == ".nc")
                {
                    var importer = new Ncdf_Raster_Importdatei(MDB, Dbpg);
                    importer.Datei = Datei;
                    importer.ID_Guid = ID_Guid;
                    // Called with migrierteAttributemüssenvorhandensein true and mitKanälen false.
                    // If it fails, the importer's own protocol messages are copied over before
                    // writing, so the cause appears in this object's protocol file.
                    if (importer.UDV_LeseDimensionen(migrierteAttributemüssenvorhandensein: true, mitKanälen: false) == false)
                    {
                        Prot.Meldungsliste.AddRange(importer.Prot.Meldungsliste);
                        Prot.Schreibe();
                        SYVELIO.MeldungsFenster.Zeigen("Fehler; Programm wird beendet" + "\r\n" + Prot.Protokolldatei.FullName, Bezeichner);
                        return (false);
                    }

                    // Dimensions are handled in order. The first failure returns at once and
                    // leaves the remaining dimensions unprocessed.
                    foreach (var x in importer.Dimensionen)
                    {
                        if (x.Value.ErstelleBezeichnerFürKanäle() == false)
                        {
                            // Messages come from each dimension's own database handle, not from
                            // the importer's protocol.
                            Prot.Meldungsliste.AddRange(x.Value.Dbpg.Meldungsliste);
                            Prot.Schreibe();
                            SYVELIO.MeldungsFenster.Zeigen("Fehler; Programm wird beendet" + "\r\n" + Prot.Protokolldatei.FullName, Bezeichner);
                            return (false);
                        }
                        // Messages are merged after every successful dimension as well, so the
                        // protocol also collects non-error output.
                        Prot.Meldungsliste.AddRange(x.Value.Dbpg.Meldungsliste);
                    }


                   // The count in the text is the number of dimensions that were read; for
                   // example, three dimensions give "Für 3 Dimensionen ...". Every one of them has
                   // passed the loop by this point.
                   Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, $"Für {importer.Dimensionen.Count()}" + " Dimensionen wurden die Kanäle analysiert und ggf. Bezeichner für die Kanäle vergeben." + $"\r\nProgramme erfolgreich beendet.", false, true, 1));
                    Prot.Schreibe();
                    SYVELIO.MeldungsFenster.Zeigen($"Für {importer.Dimensionen.Count()}" + " Dimensionen wurden die Kanäle erfolgreich analysiert und ggf. Bezeichner für die Kanäle vergeben");
                }
                else if (Datei.Extension.ToUpper() == ".TIF")
                {
                    // The sequence matches the NetCDF branch. This importer receives its name,
                    // file and connection through the constructor and is also given a fresh
                    // HtmlProtokollierung.
                    var importer = new GeoTiff_Raster_Importdatei("DimensionskanaleTif",Datei,Dbpg,MDB);
                    importer.Datei = Datei;
                    importer.ID_Guid = ID_Guid;
                    importer.HtmlProt = new HtmlProtokollierung();
                    if (importer.UDV_LeseDimensionen(migrierteAttributemüssenvorhandensein: true, mitKanälen: false) == false)
                    {
                        Prot.Meldungsliste.AddRange(importer.Prot.Meldungsliste);
                        Prot.Schreibe();
                        SYVELIO.MeldungsFenster.Zeigen("Fehler; Programm wird beendet" + "\r\n" + Prot.Protokolldatei.FullName, Bezeichner);
                        return (false);
                    }

                    foreach (var x in importer.Dimensionen)
                    {
                        if (x.Value.ErstelleBezeichnerFürKanäle() == false)
                        {
                            Prot.Meldungsliste.AddRange(x.Value.Dbpg.Meldungsliste);
                            Prot.Schreibe();
                            SYVELIO.MeldungsFenster.Zeigen("Fehler; Programm wird beendet" + "\r\n" + Prot.Protokolldatei.FullName, Bezeichner);
                            return (false);
                        }
                        Prot.Meldungsliste.AddRange(x.Value.Dbpg.Meldungsliste);
                    }


                    Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, $"Für {importer.Dimensionen.Count()}" + " Dimensionen wurden die Kanäle analysiert und ggf. Bezeichner für die Kanäle vergeben." + $"\r\nProgramme erfolgreich beendet.", false, true, 1));
                    Prot.Schreibe();
                    SYVELIO.MeldungsFenster.Zeigen($"Für {importer.Dimensionen.Count()}" + " Dimensionen wurden die Kanäle erfolgreich analysiert und ggf. Bezeichner für die Kanäle vergeben");



                }
                // Also returned when the extension matches neither ".nc" nor ".tif" in any letter
                // case. A ".tiff" file therefore returns true with nothing done.
                return true;
            }
            /// <summary>
            /// id_guid_datei replaces this object's ID_Guid on the importer. tiffKopienPfad_Lokal
            /// is used both as the local copy path and as the output path.
            /// </summary>
            public bool ErzeugeSubsets(string id_guid_datei, string id_guid_exportpaket, string m_FunktionsId, string Zielpfadtiffexport_pgServer,string tiffKopienPfad_Lokal)
            {
                
                if (Datei.Extension == ".nc")
                {
                    var verarbeiter = new Ncdf_Raster_Importdatei(MDB, Dbpg);
                    verarbeiter.Datei = Datei;
                    verarbeiter.ID_Guid = id_guid_datei;
                    verarbeiter.SRID = SRID;
                    verarbeiter.TiffKopienPfad_Lokal = tiffKopienPfad_Lokal;
                    verarbeiter.HtmlProt = new HtmlProtokollierung();
                    verarbeiter.TiffExportPfad_pgServer = Zielpfadtiffexport_pgServer;
                    verarbeiter.Ausgabepfad = tiffKopienPfad_Lokal;
                    // Messages the importer logged before subset creation are moved here and then
                    // cleared. Without the clear, the later AddRange calls would copy them a
                    // second time.
                    Prot.Meldungsliste.AddRange(verarbeiter.Prot.Meldungsliste);
                    verarbeiter.Prot.Meldungsliste.Clear();
                    if (verarbeiter.SubsetsErzeugen(id_guid_exportpaket)==false)
                    {
                        Prot.Meldungsliste.AddRange(verarbeiter.Prot.Meldungsliste);
                        Prot.Schreibe();
                        // The report name is the protocol file's directory plus Bezeichner with
                        // spaces removed plus ".html"; for example, "Raster Import" gives
                        // "RasterImport.html". On failure the importer's HTML body is not merged
                        // in.
                        HtmlProt.SchreibeInDatei(Prot.Protokolldatei.DirectoryName + "\\" + Bezeichner.Replace(" ", "") + ".html");
                        // The importer's connection is closed on both the failure path and the
                        // success path before returning.
                        verarbeiter.Dbpg.VerbSchliessen();
                        return false;

                    }
                    Prot.Meldungsliste.AddRange(verarbeiter.Prot.Meldungsliste);
                    HtmlProt.Body.Replace(HtmlProtokollierung.Platzhalter,verarbeiter.HtmlProt.BodyElemente.ToString());
                    Prot.Schreibe();
                    HtmlProt.SchreibeInDatei(Prot.Protokolldatei.DirectoryName + "\\" + Bezeichner.Replace(" ", "") + ".html");
                    verarbeiter.Dbpg.VerbSchliessen();
                    return true;
                }
                else if (Datei.Extension.ToUpper() == ".TIF")
                {
                    // Same sequence as the NetCDF branch: configure, move the early messages,
                    // create the subsets, merge the protocol and HTML, write, close the
                    // connection.
                    var verarbeiter = new GeoTiff_Raster_Importdatei("subsetsgeotiff",Datei, Dbpg, MDB);
                    verarbeiter.Datei = Datei;
                    verarbeiter.ID_Guid = id_guid_datei;
                    verarbeiter.SRID = SRID;
                    verarbeiter.TiffExportPfad_pgServer = Zielpfadtiffexport_pgServer;
                    verarbeiter.TiffKopienPfad_Lokal = tiffKopienPfad_Lokal;
                    verarbeiter.Ausgabepfad = tiffKopienPfad_Lokal;
                    verarbeiter.HtmlProt = new HtmlProtokollierung();
                    Prot.Meldungsliste.AddRange(verarbeiter.Prot.Meldungsliste);
                    verarbeiter.Prot.Meldungsliste.Clear();
                    if (verarbeiter.SubsetsErzeugen(id_guid_exportpaket) == false)
                    {
                        Prot.Meldungsliste.AddRange(verarbeiter.Prot.Meldungsliste);
                        Prot.Schreibe();
                        HtmlProt.SchreibeInDatei(Prot.Protokolldatei.DirectoryName + "\\" + Bezeichner.Replace(" ", "") + ".html");
                        verarbeiter.Dbpg.VerbSchliessen();
                        return false;

                    }
                    Prot.Meldungsliste.AddRange(verarbeiter.Prot.Meldungsliste);
                    HtmlProt.Body.Replace(HtmlProtokollierung.Platzhalter, verarbeiter.HtmlProt.BodyElemente.ToString());
                    Prot.Schreibe();
                    HtmlProt.SchreibeInDatei(Prot.Protokolldatei.DirectoryName + "\\" + Bezeichner.Replace(" ", "") + ".html");
                    verarbeiter.Dbpg.VerbSchliessen();
                    return true;

                }                
                // For any other extension the result is false. In that case no protocol or report
                // is written and no connection is touched, in contrast to
                // DimensionskanäleBezeichnen, which returns true here.
                return false;
            }
        }
    }
}
