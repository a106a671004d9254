/*
 * Checks that the folder list for one UDV element is built from two sources and returns sorted by
 * name. The first source is folder rows with an encryption flag in the SQLite database, and the
 * second is document folder paths in the Access database. A parent folder's encryption flag must
 * not be changed by a subfolder row that comes after it.
 */
using System.Collections.Generic;
using System.Linq;
using syvaVio;
using Xunit;

namespace Tests.syvaVio
{
    /// <summary>Datenaustausch mit der Dokumentenverwaltung (DokuVwg): Ordner eines UDV-Elements aus cvUdv.db3 und cvDokuVwg.mdb.</summary>
    public class DokuVwgTests
    {
        [Fact]
        public void VerschluesselterOrdnerBleibtNebenSeinemUnterordnerVerschluesselt()
        {
            using (var ordner = new TestOrdner())
            {
                string udv = ordner.Datei("cvUdv.db3");
                // The element is found through TabId '03_01'. Its BezeichnerPfad '[Haltung:
                // H-100]' is the same string stored in t_dokumente and passed to OrdnerErmitteln,
                // and this string ties the two databases together.
                TestOrdner.Sql(udv,
                    "CREATE TABLE [_CyraRia:T_Elemente] (TabId TEXT, BezeichnerPfad TEXT)",
                    "INSERT INTO [_CyraRia:T_Elemente] VALUES ('03_01', '[Haltung: H-100]')",
                    "CREATE TABLE [_UDV:T_Vwg_DokuVwg_Ordner] (TabellenId TEXT, ordner TEXT, verschluesselt TEXT)",
                    @"INSERT INTO [_UDV:T_Vwg_DokuVwg_Ordner] VALUES ('03_01', 'Gutachten', 'True'), ('03_01', 'Gutachten\Statik', 'False'), ('03_01', 'Fotos', 'False')");
                string mdb = ordner.Datei("cvDokuVwg.mdb");
                // Only 'Pläne\Alt' is stored here, yet the expected list also holds 'Pläne', so
                // the parent of a document folder is expected as an unencrypted entry of its own.
                global::JetOleDb.JetDatenbank.SkriptAusfuehren(mdb,
                    "CREATE TABLE t_dokumente (Ordner TEXT(255), UDVBezeichnerPfad TEXT(255));" +
                    @"INSERT INTO t_dokumente VALUES ('Pläne\Alt', '[Haltung: H-100]');");

                using (var dv = new DokuVwg())
                {
                    dv.EinUdvDb3Pfad = udv;
                    dv.EinDokuVwgMdbPfad = mdb;
                    List<DokuVwg.OrdnerInfo> liste;
                    Assert.True(dv.OrdnerErmitteln("[Haltung: H-100]", out liste), dv.AusStatus);
                    // "Gutachten" ist verschlüsselt, auch wenn die Zeile seines Unterordners nach ihm kommt
                    Assert.Equal(new[] { "Fotos:False", "Gutachten:True", @"Gutachten\Statik:False", "Pläne:False", @"Pläne\Alt:False" },
                                 liste.Select(o => o.Bezeichnung + ":" + o.IstVerschluesselt).ToArray());
                }
            }
        }
    }
}
