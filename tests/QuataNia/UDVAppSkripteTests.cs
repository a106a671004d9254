/*
 * Runs the special function that writes the three server scripts into a folder chosen in a folder
 * browser, once in write mode and once in read mode, and then checks the handlers it wrote.
 * Anlegen prepares a minimal parameter database, an empty Skripte folder and a DialogBedienen
 * callback that answers the folder dialog. The tests find each handler by a name pattern and
 * compile the code after its page directive in memory. For download they also call ArrayListe
 * through reflection.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Tests.QuataNia
{
    /// <summary>
    /// "UDV Apps: Serverskripte anlegen" über den Verteiler der Sonderfunktionen: im gewählten Ordner entstehen die drei
    /// Web-Handler formularliste*.ashx, download*.ashx und upload*.ashx aus den Vorlagen des Programms (übersetzbar);
    /// im Lesemodus keiner.
    /// </summary>
    public class UDVAppSkripteTests : QuataNiaTest
    {
        private syneVo.FormHaupt Anlegen()
        {
            string parameter = Path.Combine(Ordner, "Parameter", "syneVo.mdb");
            ParameterDatenbank(
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('Para', 'Access', '" + parameter + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('Datenquellen', 'Datenquellen', 'Datenquelle', 'Para', 'T_Daten_Quellen', 'SELECT Name FROM T_Daten_Quellen', 'Name', 'Name', FALSE, '');\n" +
                Feld("Datenquellen", "Name", "String", 1) + Struktur("Datenquellen"));
            // The folder must exist before the dialog can select it. It starts empty, so the final
            // count of three covers only what the function wrote.
            Directory.CreateDirectory(Path.Combine(Ordner, "Skripte"));
            var form = Hauptfenster(parameter, "Datenquellen");
            // The form passed in wraps the dialog. Its private field 'owner' holds the
            // FolderBrowserDialog, whose SelectedPath is set by reflection before the wrapper is
            // closed with OK.
            DialogBedienen = f =>
            {
                ((FolderBrowserDialog)f.GetType().GetField("owner", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(f)).SelectedPath = Path.Combine(Ordner, "Skripte");
                f.DialogResult = DialogResult.OK;
            };
            return form;
        }

        [Fact]
        public void DreiWebHandlerEntstehenImGewaehltenOrdner()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                Schreibmodus(form);

                Assert.True(Sonderfunktion(form, "UDV Apps: Serverskripte anlegen"));

                Assert.Equal(new[] { "Skripte angelegt" }, Meldungen);
                foreach (string handler in new[] { "formularliste", "download", "upload" })
                {
                    // The pattern matches the handler name followed by exactly six more characters
                    // and .ashx. Single fails when no file or more than one file matches.
                    string skript = File.ReadAllText(Directory.GetFiles(Path.Combine(Ordner, "Skripte"), handler + "??????.ashx").Single());
                    Assert.StartsWith("<%@ WebHandler Language=\"C#\" Class=\"" + handler + "\" %>", skript.TrimStart());
                    Assert.Contains("public class " + handler + " : IHttpHandler, IRequiresSessionState", skript);
                    // der Handler hinter der Direktive übersetzt sich (so wie ihn der Webserver übersetzt)
                    var parameter = new System.CodeDom.Compiler.CompilerParameters(new[] { "System.dll", "System.Web.dll", "System.Net.Http.dll" }) { GenerateInMemory = true };
                    // Everything after the first '%>' is plain C# source. It must compile against
                    // System, System.Web and System.Net.Http, and any compiler errors become the
                    // assertion message.
                    var ergebnis = new Microsoft.CSharp.CSharpCodeProvider().CompileAssemblyFromSource(parameter, skript.Substring(skript.IndexOf("%>") + 2));
                    Assert.False(ergebnis.Errors.HasErrors, string.Join("\n", ergebnis.Errors.Cast<System.CodeDom.Compiler.CompilerError>().Select(e => e.ToString())));
                }
                // Exactly three files, so nothing was written beside the three handlers.
                Assert.Equal(3, Directory.GetFiles(Path.Combine(Ordner, "Skripte")).Length);
                form.Close();
            }
        }

        [Fact]
        public void DownloadTeiltDateiOhneAuffuellen()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                Schreibmodus(form);

                Assert.True(Sonderfunktion(form, "UDV Apps: Serverskripte anlegen"));

                string skript = File.ReadAllText(Directory.GetFiles(Path.Combine(Ordner, "Skripte"), "download??????.ashx").Single());
                var parameter = new System.CodeDom.Compiler.CompilerParameters(new[] { "System.dll", "System.Web.dll", "System.Net.Http.dll" }) { GenerateInMemory = true };
                var ergebnis = new Microsoft.CSharp.CSharpCodeProvider().CompileAssemblyFromSource(parameter, skript.Substring(skript.IndexOf("%>") + 2));
                // Builds the compiled download class with its parameterless constructor so its
                // public method can be called directly.
                object download = System.Activator.CreateInstance(ergebnis.CompiledAssembly.GetTypes().Single(t => t.Name == "download"));
                // 25 bytes with values 1 to 25, split with part size 10: expected lengths 10, 10
                // and 5. The last part holds only the remainder and is not filled up to 10.
                byte[] datei = Enumerable.Range(1, 25).Select(i => (byte)i).ToArray();
                // ArrayListe is looked up by name and invoked with the data and a part size of 10
                // passed as long. The result is cast to a list of byte arrays.
                var teile = (System.Collections.Generic.List<byte[]>)download.GetType().GetMethod("ArrayListe").Invoke(download, new object[] { datei, 10L });
                Assert.Equal(new[] { 10, 10, 5 }, teile.Select(t => t.Length));
                // Concatenating the parts in order gives back exactly the original bytes.
                Assert.Equal(datei, teile.SelectMany(t => t));
                form.Close();
            }
        }

        [Fact]
        public void ImLesemodusEntstehtKeinSkript()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                Assert.True(Sonderfunktion(form, "UDV Apps: Serverskripte anlegen"));

                Assert.Equal(new[] { "Funktion ist nur im Schreibmodus ausführbar!" }, Meldungen);
                // The Skripte folder stays empty in read mode.
                Assert.Empty(Directory.GetFiles(Path.Combine(Ordner, "Skripte")));
                form.Close();
            }
        }
    }
}
