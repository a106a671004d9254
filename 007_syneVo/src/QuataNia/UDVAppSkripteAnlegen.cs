/*
 * Writes the source text of three ASP.NET generic handlers (.ashx) into a folder the user picks.
 * One handler lists the .db3 and .zip files of a server Download folder, one serves such a file
 * whole or in numbered chunks, and one stores uploaded files and reassembles split transfers.
 * Ausfuehren checks the main form's mode, asks for the folder, gives each handler a randomised
 * name and calls the matching generator for each. Every generator writes a fixed verbatim string
 * and, on success, sets the shared m_fgSkriptAngelegt flag, which Ausfuehren reads at the end to
 * pick its message and return value.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace QuataNia
{
    /// <summary>
    /// The caller constructs it with the main form and calls Ausfuehren, then reads the bool
    /// result. Every generator is private, so Ausfuehren is the only entry point from outside the
    /// class.
    /// </summary>
    public class UDVAppSkripteAnlegen
    {
        /// <summary>
        /// Only m_ModusAktuell is read from it, in Ausfuehren, to allow generation in the Schreiben
        /// mode alone.
        /// </summary>
        private syneVo.FormHaupt m_FormHaupt;

        /// <summary>
        /// Set to true by any generator that finished writing its file. Nothing after the
        /// constructor resets it. On a reused instance, an earlier success therefore keeps
        /// Ausfuehren reporting success even when a later run writes nothing.
        /// </summary>
        private bool m_fgSkriptAngelegt;
        
        /// <summary>
        /// The form is stored unchecked. A null argument only shows up later as a
        /// NullReferenceException, when Ausfuehren reads the mode through it.
        /// </summary>
        public UDVAppSkripteAnlegen(syneVo.FormHaupt FormHauptEin)
        {
            m_FormHaupt = FormHauptEin;
            // Starts cleared, so Ausfuehren returns false unless some generator succeeds during
            // this object's lifetime.
            m_fgSkriptAngelegt = false;
        }

        /// <summary>
        /// Returns false only when the flag is still clear at the end: after a cancelled dialog, a
        /// blank path, three existing files or three failed writes. A refused mode returns true
        /// after its message. The caller therefore cannot tell a refusal from a success by the
        /// return value alone.
        /// </summary>
        public bool Ausfuehren()
        {
            // Generation is offered only while the main form is in the Schreiben mode.
            if(m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
            {
                SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                // Returns true, not false, so the refusal counts as handled. No dialog is shown
                // and no file is touched.
                return true;
            }

            // Windows Forms dialogs need an STA UI thread, so this method has to run on the UI
            // thread of the main form.
            System.Windows.Forms.FolderBrowserDialog ofd = new System.Windows.Forms.FolderBrowserDialog();
            // Any result other than OK skips all writing. The flag then keeps its old value and
            // alone decides the return value below.
            if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string pfad = ofd.SelectedPath;
                // A blank selection is treated like a cancel and writes nothing.
                if (!string.IsNullOrWhiteSpace(pfad))
                {
                    // Guid.ToString() gives the dashed 36-character form without braces, so the
                    // brace replacements change nothing. Substring(0, 6) takes the first six hex
                    // digits, giving a name such as formularliste3f9a1c.ashx. Each handler draws
                    // its own GUID, so the three suffixes are independent of each other.
                    string pfadFormularliste = Path.Combine(pfad, string.Format("formularliste{0}.ashx", Guid.NewGuid().ToString().Replace("{", "").Replace("}", "").Substring(0, 6)));
                    // Because the suffix is fresh, a clash needs a file with the same six digits
                    // already in the folder. Such a file is left untouched and only reported.
                    if (File.Exists(pfadFormularliste))
                    {
                        // Existing files are never overwritten. The message carries the full path,
                        // and the download and upload steps are still tried afterwards.
                        SYVELIO.MeldungsFenster.Zeigen(string.Format("Die Datei '{0}' existiert schon und wird daher nicht erzeugt!", pfadFormularliste));
                    }
                    else
                    {
                        // The bool result is ignored here. Success travels through
                        // m_fgSkriptAngelegt, and a failure has already shown its own message.
                        SkriptFormularlisteErzeugen(pfadFormularliste);
                    }

                    // Same naming scheme with the prefix download and a new GUID, so the suffix
                    // normally differs from the formularliste file's.
                    string pfadDownload = Path.Combine(pfad, string.Format("download{0}.ashx", Guid.NewGuid().ToString().Replace("{", "").Replace("}", "").Substring(0, 6)));
                    if (File.Exists(pfadDownload))
                    {
                        SYVELIO.MeldungsFenster.Zeigen(string.Format("Die Datei '{0}' existiert schon und wird daher nicht erzeugt!", pfadDownload));
                    }
                    else
                    {
                        // Runs whether or not the formularliste file was written, since none of
                        // the three steps reads the output of another.
                        SkriptDownloadErzeugen(pfadDownload);
                    }

                    // Name of the upload handler, built the same way. The text written for it also
                    // contains the serial check and the reassembly of numbered parts.
                    string pfadUpload = Path.Combine(pfad, string.Format("upload{0}.ashx", Guid.NewGuid().ToString().Replace("{", "").Replace("}", "").Substring(0, 6)));
                    if (File.Exists(pfadUpload))
                    {
                        SYVELIO.MeldungsFenster.Zeigen(string.Format("Die Datei '{0}' existiert schon und wird daher nicht erzeugt!", pfadUpload));
                    }
                    else
                    {
                        // Last of the three generators. Like the others, its outcome reaches the
                        // code below only through m_fgSkriptAngelegt.
                        SkriptUploadErzeugen(pfadUpload);
                    }
                }
            }

            // True as soon as one generator succeeded in this or an earlier call on this instance.
            // For example, if formularliste already existed, download failed and upload was
            // written, the user still sees the success message.
            if (m_fgSkriptAngelegt)
            {
                // One message covers all three files, even when some were skipped or failed with
                // their own message before.
                SYVELIO.MeldungsFenster.Zeigen("Skripte angelegt");
            }
            else
            {
                // Reached on cancel, on a blank path, or when every file existed or failed, unless
                // an earlier call on this instance had already set the flag.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes the formularliste handler text to pfad. On success it sets m_fgSkriptAngelegt and
        /// returns true. On any exception it reports the path with the full exception text and
        /// returns false, leaving the flag alone. The written handler answers each request with
        /// plain text. It first runs an optional serial check, then lists the .db3 and .zip files
        /// in a Download folder below the directory reached by three Directory.GetParent calls from
        /// the application's physical path.
        /// </summary>
        private bool SkriptFormularlisteErzeugen(string pfad)
        {
            // Covers creating the writer too, so a vanished folder, denied access or an invalid
            // name all end in the catch below.
            try 
            {
                // new StreamWriter(path) creates the file or overwrites an existing one, writing
                // UTF-8. The existence check in Ausfuehren is what keeps earlier handlers from
                // being replaced. The encoding matters because the text contains umlauts, as in
                // Ungültige.
                StreamWriter writer = new StreamWriter(pfad);
                // Each doubled quote becomes one quote in the output, and the text starts with a
                // line break before the WebHandler directive. The handler takes the serial from
                // the FileName of the upload field named Seriennummer. It compares it, trimmed and
                // upper-cased, with each non-blank entry of the semicolon-separated
                // anfragen\serials.txt. No files in the request, or no serials.txt, lets the check
                // pass. A request with files but no Seriennummer field compares an empty serial
                // and fails. A read error is swallowed and leaves the check failed.
                string inhalt = @"
<%@ WebHandler Language=""C#"" Class=""formularliste"" %>

using System;
using System.Net;
using System.IO;
using System.Web;
using System.Web.SessionState;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net.Http;


public class formularliste : IHttpHandler, IRequiresSessionState
{
    public void ProcessRequest(HttpContext context)
    {
        string status = """";
        DirectoryInfo di = Directory.GetParent(Directory.GetParent(Directory.GetParent(HttpContext.Current.Request.PhysicalApplicationPath).FullName).FullName);
        string Pfad = di.FullName + ""\\Download"";

        string serial = """";
        bool fgSerialOK = false;
        string serialPfad = Path.Combine(HttpContext.Current.Request.PhysicalApplicationPath, ""anfragen"", ""serials.txt"");

        if (context.Request.Files != null)
        {
            if (context.Request.Files.Count > 0)
            {
                foreach (string file in context.Request.Files)
                {
                    if (file == ""Seriennummer"") serial = context.Request.Files[file].FileName;
                }

                if (File.Exists(serialPfad))
                {
                    // gueltige Seriennummern ermitteln
                    try
                    {
                        StreamReader readSerials = new StreamReader(serialPfad);
                        string allSerials = readSerials.ReadToEnd();
                        readSerials.Close();

                        string[] validSerials = allSerials.Split(';');
                        foreach (string s in validSerials)
                        {
                            if (!string.IsNullOrWhiteSpace(s))
                            {
                                if (s.Trim().ToUpper() == serial.Trim().ToUpper())
                                {
                                    fgSerialOK = true;
                                    break;
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
                else fgSerialOK = true;
            }
            else fgSerialOK = true;
        }
        else fgSerialOK = true;
        
        if (!fgSerialOK)
        {
            status = ""Ungültige Seriennummer!"";
        }
        else
        {
            try
            {
                if (Directory.Exists(Pfad))
                {
                    string[] DateienDB3 = Directory.GetFiles(Pfad, ""*.db3"");
                    string[] DateienZIP = Directory.GetFiles(Pfad, ""*.zip"");

                    List<string> Dateien = new List<string>(DateienDB3);
                    Dateien.AddRange(DateienZIP);
                    Dateien.Sort();

                    if (Dateien.Count > 0)
                    {
                        for (int i = 0; i < Dateien.Count; i++)
                        {
                            FileInfo tmp = new FileInfo(Dateien[i]);
                            if (i < Dateien.Count - 1) status += tmp.Name + ""_"" + tmp.LastWriteTime.ToShortDateString().Replace(""."", ""-"") + "","";
                            else status += tmp.Name + ""_"" + tmp.LastWriteTime.ToShortDateString().Replace(""."", ""-"");
                        }
                    }
                    else
                    {
                        status = ""Keine Formularlisten auf dem Server gefunden!"";
                    }
                }
                else
                {
                    status = ""Download Verzeichnis existiert nicht!"";
                }
            }
            catch (Exception ex)
            {
                status = ex.Message;
            }
        }

        context.Response.Write(status);
        context.Response.End();
    }

    public bool IsReusable
    {
        get
        {
            return false;
        }
    }
}
";
                // The handler sorts the .db3 and .zip names together with List.Sort. Each entry is
                // the file name with extension, an underscore and the LastWriteTime short date
                // with dots turned into dashes, for example Liste.db3_<date>,Daten.zip_<date>.
                // Entries are joined by commas, with none after the last. The date layout follows
                // the server's culture, so the dash replacement only applies where that culture
                // uses dots. A missing folder, an empty folder and any exception each answer with
                // a message instead of a list.
                writer.Write(inhalt);
                writer.Flush();
                // Close releases the handle on the .ashx file, so the web server can read it right
                // after generation.
                writer.Close();
            }
                catch(Exception ex)
            {
                // Shows the full exception including its stack, with the target path first, so the
                // user can see which of the three files failed.
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Anlegen des Skriptes '{0}'\r\n\r\nAusnahme:\r\n\r\n{1}", pfad, ex.ToString()));
                // Returning false leaves m_fgSkriptAngelegt unchanged, so a failure here cannot by
                // itself turn Ausfuehren into a success.
                return false;
            }

            // Set only after the text was written, flushed and the writer closed without an
            // exception.
            m_fgSkriptAngelegt = true;

            return true;
        }


        /// <summary>
        /// Writes the download handler text and reports like the other generators. The handler
        /// reads its parameters from the FileName of upload fields matched by name. Formularliste
        /// names the file, Teildatei picks the mode, and Feldgroesse sets the chunk size in KiB
        /// (default 2048, so 2048 * 1024 = 2097152 bytes). An absent Teildatei keeps -1 and the
        /// whole file is sent. 0 splits the file and answers with the chunk count, and n &gt; 0
        /// sends chunk n. Int64.TryParse writes 0 for unparsable text, so garbled Teildatei text
        /// selects split mode.
        /// </summary>
        private bool SkriptDownloadErzeugen(string pfad)
        {
            // Any exception while opening, writing or closing the file lands in the catch. The
            // handler text itself is not compiled here: ASP.NET compiles an .ashx on its first
            // request, so problems in the text only show up then.
            try
            {
                // The handler text first sets TempDir to a Temp folder under the three-parent
                // directory, then overwrites it with Path.GetTempPath(). Chunk files therefore
                // land in the temp folder of the account running the web application. Chunks are
                // named by 1-based index, an underscore and the resolved name, for example
                // 2_Liste.db3. An existing chunk of that name is deleted before rewriting, so a
                // new split replaces the earlier chunks with the same index.
                StreamWriter writer = new StreamWriter(pfad);
                // In the handler, the requested name is decoded first, _ae_ to ä through _ss_ to
                // ß, so Pr_ue_fung.db3 becomes Prüfung.db3. It is then cut to its last path
                // segment and looked up in Download. Decoding must come before the fallback,
                // because the markers contain underscores. If the file is absent, the .zip or .db3
                // extension is removed and the rest split on underscores. With three or more
                // segments the last one is dropped, so A_B_C.zip is retried as A_B.zip, used only
                // if it exists. Negative Teildatei values other than -1 answer Keine Teildatei
                // angefordert!
                string inhalt = @"
<%@ WebHandler Language=""C#"" Class=""download"" %>

using System;
using System.Net;
using System.IO;
using System.Collections.Generic;
using System.Web;
using System.Web.SessionState;
using System.Collections.Specialized;

public class download : IHttpHandler, IRequiresSessionState
{
    public void ProcessRequest(HttpContext context)
    {
        DirectoryInfo di = Directory.GetParent(Directory.GetParent(Directory.GetParent(HttpContext.Current.Request.PhysicalApplicationPath).FullName).FullName);

        string TempDir = Path.Combine(di.FullName, ""Temp"");
        TempDir = Path.GetTempPath();
        string DBFileName = """";
        string Pfad = """";
        string DBDatei = """";
        long Teildatei = -1;
        long Feldgroesse = 2048;

        foreach (string file in context.Request.Files)
        {
            if (file == ""Formularliste"") DBFileName = context.Request.Files[file].FileName;
            else if (file == ""DBPfad"") Pfad = context.Request.Files[file].FileName;
            else if (file == ""Teildatei"") Int64.TryParse(context.Request.Files[file].FileName, out Teildatei);
            else if (file == ""Feldgroesse"") Int64.TryParse(context.Request.Files[file].FileName, out Feldgroesse);
        }

        DBFileName = DBFileName.Replace(""_ae_"", ""ä"");
        DBFileName = DBFileName.Replace(""_oe_"", ""ö"");
        DBFileName = DBFileName.Replace(""_ue_"", ""ü"");
        DBFileName = DBFileName.Replace(""_Ae_"", ""Ä"");
        DBFileName = DBFileName.Replace(""_Oe_"", ""Ö"");
        DBFileName = DBFileName.Replace(""_Ue_"", ""Ü"");
        DBFileName = DBFileName.Replace(""_ss_"", ""ß"");
        DBFileName = Path.GetFileName(DBFileName);
        DBDatei = Path.Combine(di.FullName, ""Download"", DBFileName);

        // Falls das Datum beim Bereich mituebergeben wurde muessen wir das Datum wieder im Dateinamen entfernen
        if (!File.Exists(DBDatei))
        {
            bool fgZIP = false;
            FileInfo fi = new FileInfo(DBDatei);
            if (fi.Extension == "".zip"") fgZIP = true;

            string tmp = (fgZIP ? DBFileName.Replace("".zip"", """") : DBFileName.Replace("".db3"", """"));
            string[] DBFileNameAufgeteilt = tmp.Split('_');

            if(DBFileNameAufgeteilt.Length > 2)
            {
                string DBFileNameTmp = """";
                for(int i = 0; i < DBFileNameAufgeteilt.Length - 1; i++)
                {
                    if (i == 0) DBFileNameTmp += DBFileNameAufgeteilt[i];
                    else DBFileNameTmp += ""_"" + DBFileNameAufgeteilt[i];
                }

                DBFileNameTmp += (fgZIP ? "".zip"" : "".db3"");

                string DBDateiTmp = Path.Combine(di.FullName, ""Download"", DBFileNameTmp);
                if (File.Exists(DBDateiTmp))
                {
                    DBDatei = DBDateiTmp;
                    DBFileName = DBFileNameTmp;
                }
            }
        }
        
        if (!File.Exists(DBDatei))
        {
            context.Response.Write(""Datei nicht vorhanden!"");
            context.Response.End();
        }
        else
        {
            if(Teildatei == -1)
            {
                byte[] DBBytes = File.ReadAllBytes(DBDatei);

                try
                {
                    context.Response.BinaryWrite(DBBytes);
                    context.Response.Flush();
                    context.Response.Close();
                    context.Response.End();
                }
                catch (Exception)
                {
                    context.Response.Write(""Fehler beim Senden als Bytes!"");
                    context.Response.End();
                }
            }
            else if(Teildatei == 0)
            {
                byte[] DBBytes = File.ReadAllBytes(DBDatei);
                List<byte[]> FeldListe = ArrayListe(DBBytes, Feldgroesse * 1024);

                if (!Directory.Exists(TempDir)) Directory.CreateDirectory(TempDir);

                if(FeldListe.Count > 1)
                {
                    for(int i = 0; i < FeldListe.Count; i++)
                    {
                        var tmpDateiPfad = Path.Combine(TempDir, (i + 1).ToString() + ""_"" + DBFileName);
                        if (File.Exists(tmpDateiPfad)) File.Delete(tmpDateiPfad);
                        File.WriteAllBytes(tmpDateiPfad, FeldListe[i]);
                    }
                }

                context.Response.Write(FeldListe.Count.ToString());
                context.Response.End();
            }
            else if(Teildatei > 0)
            {
                var tmpDateiPfad = Path.Combine(TempDir, Teildatei.ToString() + ""_"" + DBFileName);
                if (File.Exists(tmpDateiPfad))
                {
                    byte[] DBBytes = File.ReadAllBytes(tmpDateiPfad);

                    try
                    {
                        context.Response.BinaryWrite(DBBytes);
                        context.Response.Flush();
                        context.Response.Close();
                        context.Response.End();
                    }
                    catch (Exception)
                    {
                        context.Response.Write(string.Format(""Fehler beim Senden der Teildatei {0}!"", Teildatei));
                        context.Response.End();
                    }
                }
                else
                {
                    context.Response.Write(string.Format(""Teildatei {0} nicht vorhanden!"", Teildatei));
                    context.Response.End();
                }
            }
            else
            {
                context.Response.Write(string.Format(""Keine Teildatei angefordert!""));
                context.Response.End();
            }
        }
    }

    public List<byte[]> ArrayListe(byte[] Feld, long Groesse)
    {
        long VerbleibendeGroesse = Feld.Length;

        List<byte[]> Liste = new List<byte[]>();
        if(Feld.Length <= Groesse)
        {
            Liste.Add(Feld);
            return Liste;
        }

        byte[] tmp = new byte[Groesse];
        long index = 0;

        for (long i = 0; i < Feld.Length; i++)
        {
            if (index == Groesse)
            {
                Liste.Add(tmp);
                index = 0;

                VerbleibendeGroesse -= Groesse;
                if (VerbleibendeGroesse > Groesse)
                {
                    tmp = new byte[Groesse];
                }
                else tmp = new byte[VerbleibendeGroesse];
            }

            tmp[index] = Feld[i];

            index++;
        }

        Liste.Add(tmp);

        return Liste;
    }

    public bool IsReusable
    {
        get
        {
            return false;
        }
    }
}

";
                // The text written here includes ArrayListe, which cuts the bytes into chunks. For
                // 5000 bytes and Groesse 2048 it yields 2048, 2048 and 904 bytes, the last sized
                // from the remaining count. An array no longer than Groesse comes back as the
                // original single array. Split mode then answers 1 but writes no temp file, so a
                // following request for Teildatei 1 answers Teildatei 1 nicht vorhanden!
                writer.Write(inhalt);
                writer.Flush();
                // Releases the file handle before the flag is set below.
                writer.Close();
            }
            catch (Exception ex)
            {
                // Same report as the other generators: the target path first, then the full
                // exception text.
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Anlegen des Skriptes '{0}'\r\n\r\nAusnahme:\r\n\r\n{1}", pfad, ex.ToString()));
                return false;
            }

            // Reached only after a complete write, so the flag means at least one handler file now
            // exists in full.
            m_fgSkriptAngelegt = true;

            return true;
        }

        /// <summary>
        /// Writes the upload handler text, whose answers are plain-text statuses. A request
        /// containing an upload field named Seriennummer is only a serial check and stores nothing.
        /// It is answered OK or Ungültige Seriennummer! against the semicolon-separated
        /// anfragen\serials.txt, and OK when that file is missing. Any other request stores data
        /// and depends on field order: field 0's FileName names the transfer folder and field 1's
        /// FileName is the part count. Field 2 is skipped because the Zip flag is found by field
        /// name beforehand, and fields from index 3 on carry file contents.
        /// </summary>
        private bool SkriptUploadErzeugen(string pfad)
        {
            // In the handler, Zip with FileName 1 sends data straight to Upload. Otherwise data
            // goes to Upload\<field 0>, or to Upload\Unbestimmt when that name is blank. Split
            // parts are staged in Temp\<field 0> first. A part count below 1, including text that
            // does not parse and so becomes 0, sets fgFehler. Data fields are then skipped and the
            // status names the count problem. With a count of 1, each data field is written
            // directly to the upload folder under its own file name.
            try
            {
                // With a count above 1, a part's file name has the form n_name: 3_data.zip gives
                // TeilDatei 3 and target name data.zip. Underscores inside the name survive
                // because the segments after the first are rejoined with _. The target name is
                // appended per data field rather than reset, so a request carrying two parts would
                // join both names, and the merge below works with one part per request. Each part
                // is saved in the Temp folder under its full n_name.
                StreamWriter writer = new StreamWriter(pfad);
                // After a part n with 1 < n < count, the handler collapses everything staged so
                // far into one file. It reads every Temp file whose name ends in the target name,
                // keys it by the number before the first underscore, and joins the keys from
                // lowest to highest. It then deletes the inputs and writes the result as n_name.
                // After part 2, 1_x and 2_x become 2_x; after part 3, 2_x and 3_x become 3_x.
                // Deleting must come first because the output name equals one input. Part 1
                // triggers no merge.
                string inhalt = @"
<%@ WebHandler Language=""C#"" Class=""upload"" %>

using System;
using System.Collections.Generic;
using System.Net;
using System.IO;
using System.Web;
using System.Web.SessionState;
using System.Collections.Specialized;

public class upload : IHttpHandler, IRequiresSessionState
{
    public void ProcessRequest(HttpContext context)
    {
        NameValueCollection reqPara = context.Request.HttpMethod == ""GET"" ? context.Request.QueryString : context.Request.Form;
        DirectoryInfo di = Directory.GetParent(Directory.GetParent(Directory.GetParent(HttpContext.Current.Request.PhysicalApplicationPath).FullName).FullName);

        string status = ""keine Datei vorhanden!"";
        string dateinameEinzeln = """";
        string ordnerUpload = """";
        string ordnerTemp = """";
        string Zeitpunkt = ""Unbestimmt"";
        long AnzahlTeildateien = 0;
        long TeilDatei = 0;
        bool fgFehler = false;
        bool fgZip = false;

        string serial = """";
        bool fgSerialOK = false;
        bool fgSerialCheck = false;
        string serialPfad = Path.Combine(HttpContext.Current.Request.PhysicalApplicationPath, ""anfragen"", ""serials.txt"");

        if (context.Request.Files != null)
        {
            if (context.Request.Files.Count > 0)
            {
                foreach (string file in context.Request.Files)
                {
                    if (file == ""Seriennummer"")
                    {
                        serial = context.Request.Files[file].FileName;
                        fgSerialCheck = true;
                    }
                }

                if (fgSerialCheck)
                {
                    if (File.Exists(serialPfad))
                    {
                        // gueltige Seriennummern ermitteln
                        try
                        {
                            StreamReader readSerials = new StreamReader(serialPfad);
                            string allSerials = readSerials.ReadToEnd();
                            readSerials.Close();

                            string[] validSerials = allSerials.Split(';');
                            foreach (string s in validSerials)
                            {
                                if (!string.IsNullOrWhiteSpace(s))
                                {
                                    if (s.Trim().ToUpper() == serial.Trim().ToUpper())
                                    {
                                        fgSerialOK = true;
                                        break;
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {

                        }
                    }
                    else fgSerialOK = true;
                }
                else fgSerialOK = true;
            }
            else fgSerialOK = true;
        }

        if (fgSerialCheck)
        {
            if (fgSerialOK) status = ""OK"";
            else status = ""Ungültige Seriennummer!"";
        }
        else
        {
            try
            {
                foreach (string file in context.Request.Files)
                {
                    if (file == ""Zip"") if (context.Request.Files[file].FileName == ""1"") fgZip = true;
                }

                for(int i = 0; i < context.Request.Files.Count; i++)
                {
                    if (i == 0)
                    {
                        Zeitpunkt = context.Request.Files[i].FileName;
                        if (!fgZip) ordnerUpload = Path.Combine(di.FullName, ""Upload"", (!string.IsNullOrWhiteSpace(Zeitpunkt) ? Zeitpunkt : ""Unbestimmt""));
                        else ordnerUpload = Path.Combine(di.FullName, ""Upload"");

                        ordnerTemp = Path.Combine(di.FullName, ""Temp"", Zeitpunkt);
                    }
                    else if(i == 1)
                    {
                        Int64.TryParse(context.Request.Files[i].FileName, out AnzahlTeildateien);
                        if (AnzahlTeildateien < 1)
                        {
                            status = ""Die Anzahl der Teildateien konnte nicht ermittelt werden!"";
                            fgFehler = true;
                        }
                    }
                    else if(i == 2)
                    {
                        // Hier steht nur ob es ein Zip ist, was wir schon oben ermittlt haben
                    }
                    else
                    {
                        if (fgFehler) continue;

                        if (AnzahlTeildateien > 1)
                        {
                            string[] tmp = context.Request.Files[i].FileName.Split('_');
                            if (tmp.Length > 1)
                            {
                                Int64.TryParse(tmp[0], out TeilDatei);
                                for(int j = 1; j < tmp.Length; j++)
                                {
                                    dateinameEinzeln += tmp[j];
                                    if (j < tmp.Length - 1) dateinameEinzeln += ""_"";
                                }
                            }

                            if (!Directory.Exists(ordnerUpload)) Directory.CreateDirectory(ordnerUpload);
                            if (!Directory.Exists(ordnerTemp)) Directory.CreateDirectory(ordnerTemp);

                            var dataContent = context.Request.Files[i];
                            var stream = dataContent.InputStream;
                            var dateiname = Path.GetFileName(dataContent.FileName);
                            var DateiPfad = Path.Combine(ordnerTemp, dateiname);

                            using (var fileStream = System.IO.File.Create(DateiPfad))
                            {
                                stream.CopyTo(fileStream);
                                status = ""OK"";
                            }
                            if (!File.Exists(DateiPfad))
                            {
                                status = ""Erstellen der Teildatei fehlgeschlagen!"";
                                fgFehler = true;
                            }
                        }
                        else
                        {
                            if (!Directory.Exists(ordnerUpload)) Directory.CreateDirectory(ordnerUpload);

                            var dataContent = context.Request.Files[i];
                            var stream = dataContent.InputStream;
                            var dateiname = Path.GetFileName(dataContent.FileName);
                            var DateiPfad = Path.Combine(ordnerUpload, dateiname);

                            using (var fileStream = System.IO.File.Create(DateiPfad))
                            {
                                stream.CopyTo(fileStream);
                                status = ""OK"";
                            }
                            if (!File.Exists(DateiPfad))
                            {
                                status = ""Erstellen der Datei fehlgeschlagen!"";
                                fgFehler = true;
                            }
                        }
                    }
                }

                if (!fgFehler)
                {
                    // Bei mehr als einer Teildatei muessen wir die einzelnen Dateien wieder zusammenfuegen und dann loeschen
                    if (AnzahlTeildateien > 1)
                    {
                        if (TeilDatei == AnzahlTeildateien)
                        {
                            if (!string.IsNullOrWhiteSpace(dateinameEinzeln))
                            {
                                string[] AlleTeildateien = Directory.GetFiles(ordnerTemp, string.Format(""*{0}"", dateinameEinzeln), SearchOption.TopDirectoryOnly);

                                Dictionary<long, byte[]> dDateien = new Dictionary<long, byte[]>();
                                long niedrigsteNummer = long.MaxValue;
                                long hoechsteNummer = 0;
                                foreach (string s in AlleTeildateien)
                                {
                                    FileInfo inf = new FileInfo(s);
                                    long Nummer = 0;
                                    string[] tmp = inf.Name.Split('_');
                                    if (tmp.Length > 1)
                                    {
                                        Int64.TryParse(tmp[0], out Nummer);
                                    }
                                    byte[] tmpFeld = File.ReadAllBytes(s);

                                    if (Nummer < niedrigsteNummer) niedrigsteNummer = Nummer;
                                    if (Nummer > hoechsteNummer) hoechsteNummer = Nummer;

                                    dDateien.Add(Nummer, tmpFeld);
                                }

                                if (dDateien.Count > 0)
                                {
                                    //byte[] gesamt = ByteArraysZusammenfuegen(dDateien, AnzahlTeildateien);
                                    byte[] gesamt = ByteArraysZusammenfuegen(dDateien, niedrigsteNummer, hoechsteNummer);

                                    File.WriteAllBytes(Path.Combine(ordnerUpload, dateinameEinzeln), gesamt);

                                    foreach(string s in AlleTeildateien)
                                    {
                                        File.Delete(s);
                                    }

                                    Directory.Delete(ordnerTemp);
                                }
                                else
                                {
                                    status = ""Teildateien konnten nicht ermittelt werden!"";
                                }
                            }
                            else
                            {
                                status = ""Dateiname konnte nicht ermittelt werden!"";
                            }
                        }
                        else
                        {
                            if (TeilDatei > 1)
                            {
                                if (!string.IsNullOrWhiteSpace(dateinameEinzeln))
                                {
                                     string[] AlleTeildateien = Directory.GetFiles(ordnerTemp, string.Format(""*{0}"", dateinameEinzeln), SearchOption.TopDirectoryOnly);

                                    Dictionary<long, byte[]> dDateien = new Dictionary<long, byte[]>();
                                    long niedrigsteNummer = long.MaxValue;
                                    long hoechsteNummer = 0;
                                    foreach (string s in AlleTeildateien)
                                    {
                                        FileInfo inf = new FileInfo(s);
                                        long Nummer = 0;
                                        string[] tmp = inf.Name.Split('_');
                                        if (tmp.Length > 1)
                                        {
                                            Int64.TryParse(tmp[0], out Nummer);
                                        }
                                        byte[] tmpFeld = File.ReadAllBytes(s);

                                        if (Nummer < niedrigsteNummer) niedrigsteNummer = Nummer;
                                        if (Nummer > hoechsteNummer) hoechsteNummer = Nummer;

                                        dDateien.Add(Nummer, tmpFeld);
                                    }

                                    if (dDateien.Count > 0)
                                    {
                                        byte[] gesamt = ByteArraysZusammenfuegen(dDateien, niedrigsteNummer, hoechsteNummer);

                                        foreach (string s in AlleTeildateien)
                                        {
                                            File.Delete(s);
                                        }

                                        File.WriteAllBytes(Path.Combine(ordnerTemp, TeilDatei + ""_"" + dateinameEinzeln), gesamt);
                                    }
                                    else
                                    {
                                        status = ""Teildateien konnten nicht ermittelt werden!"";
                                    }
                                }
                                else
                                {
                                    status = ""Dateiname konnte nicht ermittelt werden!"";
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Threading.ThreadAbortException ex)
            {
                context.Response.Write(status + ""\r\nAusnahme:\r\n"" + ex.ToString());
                context.Response.End();
            }
            catch (Exception ex)
            {
                context.Response.Write(ex.ToString());
                context.Response.End();
            }
        }

        context.Response.Write(status);
        context.Response.End();
    }

    private byte[] ByteArraysZusammenfuegen(Dictionary<long, byte[]> dDateien, long AnzahlTeildateien)
    {
        byte[] gesamt = dDateien[1];
        for (int i = 2; i <= AnzahlTeildateien; i++)
        {
            byte[] neu = new byte[gesamt.Length + dDateien[i].Length];
            System.Buffer.BlockCopy(gesamt, 0, neu, 0, gesamt.Length);
            System.Buffer.BlockCopy(dDateien[i], 0, neu, gesamt.Length, dDateien[i].Length);

            gesamt = new byte[neu.Length];
            System.Buffer.BlockCopy(neu, 0, gesamt, 0, neu.Length);
        }

        return gesamt;
    }

    private byte[] ByteArraysZusammenfuegen(Dictionary<long, byte[]> dDateien, long Beginn, long Ende)
    {
        byte[] gesamt = dDateien[Beginn];
        for (long i = Beginn + 1; i <= Ende; i++)
        {
            byte[] neu = new byte[gesamt.Length + dDateien[i].Length];
            System.Buffer.BlockCopy(gesamt, 0, neu, 0, gesamt.Length);
            System.Buffer.BlockCopy(dDateien[i], 0, neu, gesamt.Length, dDateien[i].Length);

            gesamt = new byte[neu.Length];
            System.Buffer.BlockCopy(neu, 0, gesamt, 0, neu.Length);
        }

        return gesamt;
    }

    public bool IsReusable
    {
        get
        {
            return false;
        }
    }
}

";
                // When n equals the count, the same collect-and-join step writes the whole file to
                // the upload folder under the plain name, then deletes the staged files and the
                // Temp folder. A non-recursive Directory.Delete throws if anything else is left in
                // that folder. The Beginn/Ende join needs every number between the lowest and
                // highest key and throws KeyNotFoundException on a gap. Two staged names without a
                // number both map to key 0, and Dictionary.Add throws. The general catch then
                // answers with the exception text.
                writer.Write(inhalt);
                writer.Flush();
                // In the handler, a ThreadAbortException is answered with the status plus the
                // exception, and any other exception with its full text. Each branch calls
                // Response.End, which on ASP.NET for .NET Framework ends the request by aborting
                // the thread. The trailing Response.Write(status) therefore runs only when the try
                // block finished normally.
                writer.Close();
            }
            catch (Exception ex)
            {
                // Reports the upload handler's path together with the full exception.
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Anlegen des Skriptes '{0}'\r\n\r\nAusnahme:\r\n\r\n{1}", pfad, ex.ToString()));
                return false;
            }

            // Set after the upload text was written and closed, like the other two generators.
            m_fgSkriptAngelegt = true;

            return true;
        }
        

        /// <summary>
        /// Writes a formularliste handler without any serial check that lists only the .db3 files
        /// of the Download folder. Nothing sorts the Directory.GetFiles result, so the order is
        /// whatever the file system returns. Entries use the same comma-separated name_date form as
        /// SkriptFormularlisteErzeugen. Like every generator here, it overwrites pfad, reports
        /// failures and sets m_fgSkriptAngelegt on success.
        /// </summary>
        private bool SkriptFormularlisteErzeugen_alt(string pfad)
        {
            try 
            {
                // Same writer handling as the other generators: the file is created or replaced at
                // pfad as UTF-8.
                StreamWriter writer = new StreamWriter(pfad);
                // The text starts with two line breaks before the directive. The handler answers
                // with the listing, with Keine Formularlisten auf dem Server gefunden! for an
                // empty folder, or with Download Verzeichnis existiert nicht! for a missing one.
                // Any exception is answered with only its Message.
                string inhalt = @"

<%@ WebHandler Language=""C#"" Class=""formularliste"" %>

using System;
using System.Net;
using System.IO;
using System.Web;
using System.Web.SessionState;
using System.Collections.Specialized;
using System.Net.Http;


public class formularliste : IHttpHandler, IRequiresSessionState
{
    public void ProcessRequest(HttpContext context)
    {
        string status = """";
        DirectoryInfo di = Directory.GetParent(Directory.GetParent(Directory.GetParent(HttpContext.Current.Request.PhysicalApplicationPath).FullName).FullName);
        string Pfad = di.FullName + ""\\Download"";

        try
        {
            if (Directory.Exists(Pfad))
            {
                string[] Dateien = Directory.GetFiles(Pfad, ""*.db3"");
                if (Dateien.Length > 0)
                {
                    for (int i = 0; i < Dateien.Length; i++)
                    {
                        FileInfo tmp = new FileInfo(Dateien[i]);
                        if (i < Dateien.Length - 1) status += tmp.Name + ""_"" + tmp.LastWriteTime.ToShortDateString().Replace(""."", ""-"") + "","";
                        else status += tmp.Name + ""_"" + tmp.LastWriteTime.ToShortDateString().Replace(""."", ""-"");
            }
                }
                else
                {
                    status = ""Keine Formularlisten auf dem Server gefunden!"";
                }
            }
            else
            {
                status = ""Download Verzeichnis existiert nicht!"";
            }
        }
        catch (Exception ex)
        {
            status = ex.Message;
        }

        context.Response.Write(status);
        context.Response.End();
    }

    public bool IsReusable
    {
        get
        {
            return false;
        }
    }
}
";
                writer.Write(inhalt);
                writer.Flush();
                writer.Close();
            }
                catch(Exception ex)
            {
                // The path is shown first so the failing handler can be identified.
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Anlegen des Skriptes '{0}'\r\n\r\nAusnahme:\r\n\r\n{1}", pfad, ex.ToString()));
                return false;
            }

            // Success is recorded through the same shared flag that Ausfuehren reads.
            m_fgSkriptAngelegt = true;

            return true;
        }


        /// <summary>
        /// Writes a download handler with the same parameter fields, Teildatei modes, temp chunk
        /// files and umlaut decoding as SkriptDownloadErzeugen. Its name fallback only removes a
        /// .db3 extension and always appends .db3, so a missing A_B_C.zip is retried as A_B.db3.
        /// Chunk requests find data only after an earlier Teildatei 0 call has written n_name into
        /// the system temp path. Otherwise the answer is Teildatei n nicht vorhanden!
        /// </summary>
        private bool SkriptDownloadErzeugen_alt(string pfad)
        {
            try
            {
                // Created before the text is built, so a failure to open pfad reaches the catch
                // before anything is written.
                StreamWriter writer = new StreamWriter(pfad);
                // Apart from the fallback, the handler follows the same steps: the whole file for
                // Teildatei -1, chunks of 2048 KiB by default for 0, and chunk n for n > 0. Each
                // answer ends with Response.End. The text is indented differently from the other
                // handlers, which C# ignores.
                string inhalt = @"

<%@ WebHandler Language=""C#"" Class=""download"" %>

using System;
                using System.Net;
                using System.IO;
                using System.Collections.Generic;
                using System.Web;
                using System.Web.SessionState;
                using System.Collections.Specialized;

public class download : IHttpHandler, IRequiresSessionState
        {
            public void ProcessRequest(HttpContext context)
            {
                DirectoryInfo di = Directory.GetParent(Directory.GetParent(Directory.GetParent(HttpContext.Current.Request.PhysicalApplicationPath).FullName).FullName);

                string TempDir = Path.Combine(di.FullName, ""Temp"");
                TempDir = Path.GetTempPath();
                string DBFileName = """";
                string Pfad = """";
                string DBDatei = """";
                long Teildatei = -1;
                long Feldgroesse = 2048;

                foreach (string file in context.Request.Files)
                {
                    if (file == ""Formularliste"") DBFileName = context.Request.Files[file].FileName;
                    else if (file == ""DBPfad"") Pfad = context.Request.Files[file].FileName;
                    else if (file == ""Teildatei"") Int64.TryParse(context.Request.Files[file].FileName, out Teildatei);
                    else if (file == ""Feldgroesse"") Int64.TryParse(context.Request.Files[file].FileName, out Feldgroesse);
                }

                DBFileName = DBFileName.Replace(""_ae_"", ""ä"");
                DBFileName = DBFileName.Replace(""_oe_"", ""ö"");
                DBFileName = DBFileName.Replace(""_ue_"", ""ü"");
                DBFileName = DBFileName.Replace(""_Ae_"", ""Ä"");
                DBFileName = DBFileName.Replace(""_Oe_"", ""Ö"");
                DBFileName = DBFileName.Replace(""_Ue_"", ""Ü"");
                DBFileName = DBFileName.Replace(""_ss_"", ""ß"");
                DBFileName = Path.GetFileName(DBFileName);

                DBDatei = Path.Combine(di.FullName, ""Download"", DBFileName);

                // Falls das Datum beim Bereich mituebergeben wurde muessen wir das Datum wieder im Dateinamen entfernen
                if (!File.Exists(DBDatei))
                {
                    string tmp = DBFileName.Replace("".db3"", """");
                    string[] DBFileNameAufgeteilt = tmp.Split('_');

                    if (DBFileNameAufgeteilt.Length > 2)
                    {
                        string DBFileNameTmp = "";
                        for (int i = 0; i < DBFileNameAufgeteilt.Length - 1; i++)
                        {
                            if (i == 0) DBFileNameTmp += DBFileNameAufgeteilt[i];
                            else DBFileNameTmp += ""_"" + DBFileNameAufgeteilt[i];
                        }

                        DBFileNameTmp += "".db3"";

                        string DBDateiTmp = Path.Combine(di.FullName, ""Download"", DBFileNameTmp);
                        if (File.Exists(DBDateiTmp))
                        {
                            DBDatei = DBDateiTmp;
                            DBFileName = DBFileNameTmp;
                        }
                    }
                }

                if (!File.Exists(DBDatei))
                {
                    context.Response.Write(""Datei nicht vorhanden!"");
                    context.Response.End();
                }
                else
                {
                    if (Teildatei == -1)
                    {
                        byte[] DBBytes = File.ReadAllBytes(DBDatei);

                        try
                        {
                            context.Response.BinaryWrite(DBBytes);
                            context.Response.Flush();
                            context.Response.Close();
                            context.Response.End();
                        }
                        catch (Exception)
                        {
                            context.Response.Write(""Fehler beim Senden als Bytes!"");
                            context.Response.End();
                        }
                    }
                    else if (Teildatei == 0)
                    {
                        byte[] DBBytes = File.ReadAllBytes(DBDatei);
                        List<byte[]> FeldListe = ArrayListe(DBBytes, Feldgroesse * 1024);

                        if (!Directory.Exists(TempDir)) Directory.CreateDirectory(TempDir);

                        if (FeldListe.Count > 1)
                        {
                            for (int i = 0; i < FeldListe.Count; i++)
                            {
                                var tmpDateiPfad = Path.Combine(TempDir, (i + 1).ToString() + ""_"" + DBFileName);
                                if (File.Exists(tmpDateiPfad)) File.Delete(tmpDateiPfad);
                                File.WriteAllBytes(tmpDateiPfad, FeldListe[i]);
                            }
                        }

                        context.Response.Write(FeldListe.Count.ToString());
                        context.Response.End();
                    }
                    else if (Teildatei > 0)
                    {
                        var tmpDateiPfad = Path.Combine(TempDir, Teildatei.ToString() + ""_"" + DBFileName);
                        if (File.Exists(tmpDateiPfad))
                        {
                            byte[] DBBytes = File.ReadAllBytes(tmpDateiPfad);

                            try
                            {
                                context.Response.BinaryWrite(DBBytes);
                                context.Response.Flush();
                                context.Response.Close();
                                context.Response.End();
                            }
                            catch (Exception)
                            {
                                context.Response.Write(string.Format(""Fehler beim Senden der Teildatei {0}!"", Teildatei));
                                context.Response.End();
                            }
                        }
                        else
                        {
                            context.Response.Write(string.Format(""Teildatei {0} nicht vorhanden!"", Teildatei));
                            context.Response.End();
                        }
                    }
                    else
                    {
                        context.Response.Write(string.Format(""Keine Teildatei angefordert!""));
                        context.Response.End();
                    }
                }
            }

            public List<byte[]> ArrayListe(byte[] Feld, long Groesse)
            {
                long VerbleibendeGroesse = Feld.Length;

                List<byte[]> Liste = new List<byte[]>();
                if (Feld.Length <= Groesse)
                {
                    Liste.Add(Feld);
                    return Liste;
                }

                byte[] tmp = new byte[Groesse];
                long index = 0;

                for (long i = 0; i < Feld.Length; i++)
                {
                    if (index == Groesse)
                    {
                        Liste.Add(tmp);
                        index = 0;

                        if (VerbleibendeGroesse > Groesse)
                        {
                            tmp = new byte[Groesse];
                            VerbleibendeGroesse -= Groesse;
                        }
                        else tmp = new byte[VerbleibendeGroesse];
                    }

                    tmp[index] = Feld[i];

                    index++;
                }

                Liste.Add(tmp);

                return Liste;
            }

            public bool IsReusable
            {
                get
                {
                    return false;
                }
            }
        }


";
                writer.Write(inhalt);
                writer.Flush();
                writer.Close();
            }
            catch (Exception ex)
            {
                // Reports the download handler path and the complete exception, then returns
                // false.
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Anlegen des Skriptes '{0}'\r\n\r\nAusnahme:\r\n\r\n{1}", pfad, ex.ToString()));
                return false;
            }

            // Recorded only after the text was fully written.
            m_fgSkriptAngelegt = true;

            return true;
        }


        /// <summary>
        /// Writes a download handler that always sends the whole file as binary. It reads only the
        /// Formularliste and DBPfad fields, decodes the umlaut markers, keeps the last path segment
        /// and builds the path by concatenating \Download\. Its fallback drops the last underscore
        /// segment of a name with three or more segments and appends .db3, so A_B_C.db3 is retried
        /// as A_B.db3. A missing file answers Datei nicht vorhanden!, and a failed send answers
        /// Fehler beim Senden als Bytes!
        /// </summary>
        private bool SkriptDownloadOhneSplitErzeugen_alt(string pfad)
        {
            try
            {
                StreamWriter writer = new StreamWriter(pfad);
                // No Teildatei or Feldgroesse field is read, so a request asking for chunks still
                // receives the complete file in one response.
                string inhalt = @"
<%@ WebHandler Language=""C#"" Class=""download"" %>

using System;
using System.Net;
using System.IO;
using System.Web;
using System.Web.SessionState;
using System.Collections.Specialized;

public class download : IHttpHandler, IRequiresSessionState
{
    public void ProcessRequest(HttpContext context)
    {
        string DBFileName = """";
        string Pfad = """";

        DirectoryInfo di = Directory.GetParent(Directory.GetParent(Directory.GetParent(HttpContext.Current.Request.PhysicalApplicationPath).FullName).FullName);
        string DBDatei = """";

        foreach (string file in context.Request.Files)
        {
            if (file == ""Formularliste"") DBFileName = context.Request.Files[file].FileName;
            else if (file == ""DBPfad"") Pfad = context.Request.Files[file].FileName;
        }

        DBFileName = DBFileName.Replace(""_ae_"", ""ä"");
        DBFileName = DBFileName.Replace(""_oe_"", ""ö"");
        DBFileName = DBFileName.Replace(""_ue_"", ""ü"");
        DBFileName = DBFileName.Replace(""_Ae_"", ""Ä"");
        DBFileName = DBFileName.Replace(""_Oe_"", ""Ö"");
        DBFileName = DBFileName.Replace(""_Ue_"", ""Ü"");
        DBFileName = DBFileName.Replace(""_ss_"", ""ß"");

        DBFileName = Path.GetFileName(DBFileName);
        DBDatei = di.FullName + ""\\Download\\"" + DBFileName;

        // Falls das Datum beim Bereich mituebergeben wurde muessen wir das Datum wieder im Dateinamen entfernen
        if (!File.Exists(DBDatei))
        {
            string tmp = DBFileName.Replace("".db3"", """");
            string[] DBFileNameAufgeteilt = tmp.Split('_');

            if (DBFileNameAufgeteilt.Length > 2)
            {
                string DBFileNameTmp = "";
                for (int i = 0; i < DBFileNameAufgeteilt.Length - 1; i++)
                {
                    if (i == 0) DBFileNameTmp += DBFileNameAufgeteilt[i];
                    else DBFileNameTmp += ""_"" + DBFileNameAufgeteilt[i];
                }

                DBFileNameTmp += "".db3"";

                string DBDateiTmp = Path.Combine(di.FullName, ""Download"", DBFileNameTmp);
                if (File.Exists(DBDateiTmp))
                {
                    DBDatei = DBDateiTmp;
                    DBFileName = DBFileNameTmp;
                }
            }
        }

        if (!File.Exists(DBDatei))
        {
            context.Response.Write(""Datei nicht vorhanden!"");
            context.Response.End();
        }
        else
        {
            byte[] DBBytes = File.ReadAllBytes(DBDatei);

            try
            {
                context.Response.BinaryWrite(DBBytes);
                context.Response.Flush();
                context.Response.Close();
                context.Response.End();
            }
            catch (Exception)
            {
                context.Response.Write(""Fehler beim Senden als Bytes!"");
                context.Response.End();
            }
        }
    }

    public bool IsReusable
    {
        get
        {
            return false;
        }
    }
}
";
                writer.Write(inhalt);
                writer.Flush();
                writer.Close();
            }
            catch (Exception ex)
            {
                // Same failure report as the other generators, with pfad first.
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim anlegen des Skriptes '{0}'\r\n\r\nAusnahme:\r\n\r\n{1}", pfad, ex.ToString()));
                return false;
            }

            // Marks that at least one handler file was written.
            m_fgSkriptAngelegt = true;

            return true;
        }

        /// <summary>
        /// Writes an upload handler with the field layout and Temp staging of SkriptUploadErzeugen,
        /// but without a serial check and without intermediate merging. Parts collect in
        /// Temp\&lt;field 0&gt; until the one numbered as the count arrives. Then the count-based
        /// ByteArraysZusammenfuegen joins them, starting at key 1 and walking up to the count.
        /// Parts 1_x, 2_x and 3_x with count 3 are concatenated in that order. Any missing number
        /// throws KeyNotFoundException, and the catch answers with the exception text.
        /// </summary>
        private bool SkriptUploadEinzelnErzeugen_alt(string pfad)
        {
            try
            {
                // Opens pfad for writing and replaces any existing content.
                StreamWriter writer = new StreamWriter(pfad);
                // Here Response.Write and Response.End sit inside the try. The empty
                // ThreadAbortException catch lets the abort raised by End pass without writing an
                // error text, while other exceptions are answered with their full text. If the
                // last part arrives before an earlier one, the join meets the missing key and
                // throws, because nothing waits for outstanding parts.
                string inhalt = @"

<%@ WebHandler Language=""C#"" Class=""upload"" %>

using System;
                using System.Collections.Generic;
                using System.Net;
                using System.IO;
                using System.Web;
                using System.Web.SessionState;
                using System.Collections.Specialized;

public class upload : IHttpHandler, IRequiresSessionState
        {
            public void ProcessRequest(HttpContext context)
            {
                NameValueCollection reqPara = context.Request.HttpMethod == ""GET"" ? context.Request.QueryString : context.Request.Form;
                DirectoryInfo di = Directory.GetParent(Directory.GetParent(Directory.GetParent(HttpContext.Current.Request.PhysicalApplicationPath).FullName).FullName);

                string status = ""keine Datei vorhanden!"";
                string dateinameEinzeln = """";
                string ordnerUpload = """";
                string ordnerTemp = """";
                string Zeitpunkt = ""Unbestimmt"";
                long AnzahlTeildateien = 0;
                long TeilDatei = 0;
                bool fgFehler = false;
                bool fgZip = false;

                try
                {
                    foreach (string file in context.Request.Files)
                    {
                        if (file == ""Zip"") if (context.Request.Files[file].FileName == ""1"") fgZip = true;
                    }

                    for (int i = 0; i < context.Request.Files.Count; i++)
                    {
                        if (i == 0)
                        {
                            Zeitpunkt = context.Request.Files[i].FileName;
                            if (!fgZip) ordnerUpload = Path.Combine(di.FullName, ""Upload"", (!string.IsNullOrWhiteSpace(Zeitpunkt) ? Zeitpunkt : ""Unbestimmt""));
                            else ordnerUpload = Path.Combine(di.FullName, ""Upload"");

                            ordnerTemp = Path.Combine(di.FullName, ""Temp"", Zeitpunkt);
                        }
                        else if (i == 1)
                        {
                            Int64.TryParse(context.Request.Files[i].FileName, out AnzahlTeildateien);
                            if (AnzahlTeildateien < 1)
                            {
                                status = ""Die Anzahl der Teildateien konnte nicht ermittelt werden!"";
                                fgFehler = true;
                            }
                        }
                        else if (i == 2)
                        {
                            // Hier steht nur ob es ein Zip ist, was wir schon oben ermittlt haben
                        }
                        else
                        {
                            if (fgFehler) continue;

                            if (AnzahlTeildateien > 1)
                            {
                                string[] tmp = context.Request.Files[i].FileName.Split('_');
                                if (tmp.Length > 1)
                                {
                                    Int64.TryParse(tmp[0], out TeilDatei);
                                    for (int j = 1; j < tmp.Length; j++)
                                    {
                                        dateinameEinzeln += tmp[j];
                                        if (j < tmp.Length - 1) dateinameEinzeln += ""_"";
                                    }
                                }

                                if (!Directory.Exists(ordnerUpload)) Directory.CreateDirectory(ordnerUpload);
                                if (!Directory.Exists(ordnerTemp)) Directory.CreateDirectory(ordnerTemp);

                                var dataContent = context.Request.Files[i];
                                var stream = dataContent.InputStream;
                                var dateiname = Path.GetFileName(dataContent.FileName);
                                var DateiPfad = Path.Combine(ordnerTemp, dateiname);

                                using (var fileStream = System.IO.File.Create(DateiPfad))
                                {
                                    stream.CopyTo(fileStream);
                                    status = ""OK"";
                                }
                                if (!File.Exists(DateiPfad))
                                {
                                    status = ""Erstellen der Teildatei fehlgeschlagen!"";
                                    fgFehler = true;
                                }
                            }
                            else
                            {
                                if (!Directory.Exists(ordnerUpload)) Directory.CreateDirectory(ordnerUpload);

                                var dataContent = context.Request.Files[i];
                                var stream = dataContent.InputStream;
                                var dateiname = Path.GetFileName(dataContent.FileName);
                                var DateiPfad = Path.Combine(ordnerUpload, dateiname);

                                using (var fileStream = System.IO.File.Create(DateiPfad))
                                {
                                    stream.CopyTo(fileStream);
                                    status = ""OK"";
                                }
                                if (!File.Exists(DateiPfad))
                                {
                                    status = ""Erstellen der Datei fehlgeschlagen!"";
                                    fgFehler = true;
                                }
                            }
                        }
                    }

                    if (!fgFehler)
                    {
                        // Bei mehr als einer Teildatei muessen wir die einzelnen Dateien wieder zusammenfuegen und dann loeschen
                        if (AnzahlTeildateien > 1)
                        {
                            if (TeilDatei == AnzahlTeildateien)
                            {
                                if (!string.IsNullOrWhiteSpace(dateinameEinzeln))
                                {
                                    string[] AlleTeildateien = Directory.GetFiles(ordnerTemp, string.Format(""*{0}"", dateinameEinzeln), SearchOption.TopDirectoryOnly);

                                    Dictionary<long, byte[]> dDateien = new Dictionary<long, byte[]>();
                                    foreach (string s in AlleTeildateien)
                                    {
                                        FileInfo inf = new FileInfo(s);
                                        long Nummer = 0;
                                        string[] tmp = inf.Name.Split('_');
                                        if (tmp.Length > 1)
                                        {
                                            Int64.TryParse(tmp[0], out Nummer);
                                        }
                                        byte[] tmpFeld = File.ReadAllBytes(s);
                                        dDateien.Add(Nummer, tmpFeld);
                                    }

                                    if (dDateien.Count > 0)
                                    {
                                        byte[] gesamt = ByteArraysZusammenfuegen(dDateien, AnzahlTeildateien);

                                        File.WriteAllBytes(Path.Combine(ordnerUpload, dateinameEinzeln), gesamt);

                                        foreach (string s in AlleTeildateien)
                                        {
                                            File.Delete(s);
                                        }

                                        Directory.Delete(ordnerTemp);
                                    }
                                    else
                                    {
                                        status = ""Teildateien konnten nicht ermittelt werden!"";
                                    }
                                }
                                else
                                {
                                    status = ""Dateiname konnte nicht ermittelt werden!"";
                                }
                            }
                        }
                    }

                    context.Response.Write(status);
                    context.Response.End();
                }
                catch (System.Threading.ThreadAbortException) { }
                catch (Exception ex)
                {
                    context.Response.Write(ex.ToString());
                    context.Response.End();
                }
            }

            private byte[] ByteArraysZusammenfuegen(Dictionary<long, byte[]> dDateien, long AnzahlTeildateien)
            {
                byte[] gesamt = dDateien[1];
                for (int i = 2; i <= AnzahlTeildateien; i++)
                {
                    byte[] neu = new byte[gesamt.Length + dDateien[i].Length];
                    System.Buffer.BlockCopy(gesamt, 0, neu, 0, gesamt.Length);
                    System.Buffer.BlockCopy(dDateien[i], 0, neu, gesamt.Length, dDateien[i].Length);

                    gesamt = new byte[neu.Length];
                    System.Buffer.BlockCopy(neu, 0, gesamt, 0, neu.Length);
                }

                return gesamt;
            }

            public bool IsReusable
            {
                get
                {
                    return false;
                }
            }
        }



";
                // Everything goes out in one Write, then Flush and Close. Any exception on the way
                // is reported below and keeps the flag unchanged.
                writer.Write(inhalt);
                writer.Flush();
                writer.Close();
            }
            catch (Exception ex)
            {
                // Shows which upload variant failed to be written, with the full exception.
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Anlegen des Skriptes '{0}'\r\n\r\nAusnahme:\r\n\r\n{1}", pfad, ex.ToString()));
                return false;
            }

            // Set only after a complete write.
            m_fgSkriptAngelegt = true;

            return true;
        }

        /// <summary>
        /// Writes an upload handler like SkriptUploadEinzelnErzeugen_alt but without a Temp folder.
        /// Every data field, part or whole file, is written into the upload folder. When the part
        /// numbered as the count arrives, every file there ending in the target name is joined by
        /// number, from 1 to the count, into the plain name, and the parts are deleted. The folder
        /// itself stays. A failed write answers Erstellen der Teildatei fehlgeschlagen! for parts
        /// and whole files alike.
        /// </summary>
        private bool SkriptUploadEinzelnOhneTempErzeugen(string pfad)
        {
            try
            {
                StreamWriter writer = new StreamWriter(pfad);
                // With Zip set, the upload folder is Upload itself. Parts of different transfers
                // then share one folder and are told apart only by the target name in the search
                // pattern *name.
                string inhalt = @"

<%@ WebHandler Language=""C#"" Class=""upload"" %>

using System;
                using System.Collections.Generic;
                using System.Net;
                using System.IO;
                using System.Web;
                using System.Web.SessionState;
                using System.Collections.Specialized;

public class upload : IHttpHandler, IRequiresSessionState
        {
            public void ProcessRequest(HttpContext context)
            {
                NameValueCollection reqPara = context.Request.HttpMethod == ""GET"" ? context.Request.QueryString : context.Request.Form;
                DirectoryInfo di = Directory.GetParent(Directory.GetParent(Directory.GetParent(HttpContext.Current.Request.PhysicalApplicationPath).FullName).FullName);

                string status = ""keine Datei vorhanden!"";
                string dateinameEinzeln = """";
                string ordnerUpload = """";
                string Zeitpunkt = ""Unbestimmt"";
                long AnzahlTeildateien = 0;
                long TeilDatei = 0;
                bool fgFehler = false;
                bool fgZip = false;

                try
                {
                    foreach (string file in context.Request.Files)
                    {
                        if (file == ""Zip"") if (context.Request.Files[file].FileName == ""1"") fgZip = true;
                    }

                    for (int i = 0; i < context.Request.Files.Count; i++)
                    {
                        if (i == 0)
                        {
                            Zeitpunkt = context.Request.Files[i].FileName;
                            if (!fgZip) ordnerUpload = Path.Combine(di.FullName, ""Upload"", (!string.IsNullOrWhiteSpace(Zeitpunkt) ? Zeitpunkt : ""Unbestimmt""));
                            else ordnerUpload = Path.Combine(di.FullName, ""Upload"");
                        }
                        else if (i == 1)
                        {
                            Int64.TryParse(context.Request.Files[i].FileName, out AnzahlTeildateien);
                            if (AnzahlTeildateien < 1)
                            {
                                status = ""Die Anzahl der Teildateien konnte nicht ermittelt werden!"";
                                fgFehler = true;
                            }
                        }
                        else if (i == 2)
                        {
                            // Hier steht nur ob es ein Zip ist, was wir schon oben ermittlt haben
                        }
                        else
                        {
                            if (fgFehler) continue;

                            if (!Directory.Exists(ordnerUpload)) Directory.CreateDirectory(ordnerUpload);

                            if (AnzahlTeildateien > 1)
                            {
                                string[] tmp = context.Request.Files[i].FileName.Split('_');
                                if (tmp.Length > 1)
                                {
                                    Int64.TryParse(tmp[0], out TeilDatei);
                                    for (int j = 1; j < tmp.Length; j++)
                                    {
                                        dateinameEinzeln += tmp[j];
                                        if (j < tmp.Length - 1) dateinameEinzeln += ""_"";
                                    }

                                }
                            }

                            var dataContent = context.Request.Files[i];
                            var stream = dataContent.InputStream;
                            var dateiname = Path.GetFileName(dataContent.FileName);
                            var DateiPfad = Path.Combine(ordnerUpload, dateiname);

                            using (var fileStream = System.IO.File.Create(DateiPfad))
                            {
                                stream.CopyTo(fileStream);
                                status = ""OK"";
                            }
                            if (!File.Exists(DateiPfad))
                            {
                                status = ""Erstellen der Teildatei fehlgeschlagen!"";
                                fgFehler = true;
                            }
                        }
                    }

                    if (!fgFehler)
                    {
                        // Bei mehr als einer Teildatei muessen wir die einzelnen Dateien wieder zusammenfuegen und dann loeschen
                        if (AnzahlTeildateien > 1)
                        {
                            if (TeilDatei == AnzahlTeildateien)
                            {
                                if (!string.IsNullOrWhiteSpace(dateinameEinzeln))
                                {
                                    string[] AlleTeildateien = Directory.GetFiles(ordnerUpload, string.Format(""*{0}"", dateinameEinzeln), SearchOption.TopDirectoryOnly);

                                    Dictionary<long, byte[]> dDateien = new Dictionary<long, byte[]>();
                                    foreach (string s in AlleTeildateien)
                                    {
                                        FileInfo inf = new FileInfo(s);
                                        long Nummer = 0;
                                        string[] tmp = inf.Name.Split('_');
                                        if (tmp.Length > 1)
                                        {
                                            Int64.TryParse(tmp[0], out Nummer);
                                        }
                                        byte[] tmpFeld = File.ReadAllBytes(s);
                                        dDateien.Add(Nummer, tmpFeld);
                                    }

                                    if (dDateien.Count > 0)
                                    {
                                        byte[] gesamt = ByteArraysZusammenfuegen(dDateien, AnzahlTeildateien);

                                        File.WriteAllBytes(Path.Combine(ordnerUpload, dateinameEinzeln), gesamt);

                                        foreach (string s in AlleTeildateien)
                                        {
                                            File.Delete(s);
                                        }
                                    }
                                    else
                                    {
                                        status = ""Teildateien konnten nicht ermittelt werden!"";
                                    }
                                }
                                else
                                {
                                    status = ""Dateiname konnte nicht ermittelt werden!"";
                                }
                            }
                        }
                    }

                    context.Response.Write(status);
                    context.Response.End();
                }
                catch (System.Threading.ThreadAbortException) { }
                catch (Exception ex)
                {
                    context.Response.Write(ex.ToString());
                    context.Response.End();
                }
            }

            private byte[] ByteArraysZusammenfuegen(Dictionary<long, byte[]> dDateien, long AnzahlTeildateien)
            {
                byte[] gesamt = dDateien[1];
                for (int i = 2; i <= AnzahlTeildateien; i++)
                {
                    byte[] neu = new byte[gesamt.Length + dDateien[i].Length];
                    System.Buffer.BlockCopy(gesamt, 0, neu, 0, gesamt.Length);
                    System.Buffer.BlockCopy(dDateien[i], 0, neu, gesamt.Length, dDateien[i].Length);

                    gesamt = new byte[neu.Length];
                    System.Buffer.BlockCopy(neu, 0, gesamt, 0, neu.Length);
                }

                return gesamt;
            }

            public bool IsReusable
            {
                get
                {
                    return false;
                }
            }
        }


";
                // Writes the text, flushes and closes, as the other generators do.
                writer.Write(inhalt);
                writer.Flush();
                writer.Close();
            }
            catch (Exception ex)
            {
                // Reports the path and the exception text, then returns false.
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Anlegen des Skriptes '{0}'\r\n\r\nAusnahme:\r\n\r\n{1}", pfad, ex.ToString()));
                return false;
            }

            m_fgSkriptAngelegt = true;

            return true;
        }

        /// <summary>
        /// Writes an upload handler without Zip handling and without Temp staging. Field 0 names
        /// the folder (Upload\Unbestimmt when blank), field 1 is the part count, and every field
        /// from index 2 on carries data, one index earlier than in the Zip-aware handlers. Parts
        /// are written straight into the folder. They are joined from key 1 to the count when the
        /// part numbered as the count arrives.
        /// </summary>
        private bool SkriptUploadEinzelnOhneKompressionErzeugen(string pfad)
        {
            try
            {
                StreamWriter writer = new StreamWriter(pfad);
                // The part-count check, the n_name parsing, the join and the exception handling
                // match SkriptUploadEinzelnOhneTempErzeugen. Only the field positions and the
                // fixed folder choice differ.
                string inhalt = @"

<%@ WebHandler Language=""C#"" Class=""upload"" %>

using System;
                using System.Collections.Generic;
                using System.Net;
                using System.IO;
                using System.Web;
                using System.Web.SessionState;
                using System.Collections.Specialized;

public class upload : IHttpHandler, IRequiresSessionState
        {
            public void ProcessRequest(HttpContext context)
            {
                NameValueCollection reqPara = context.Request.HttpMethod == ""GET"" ? context.Request.QueryString : context.Request.Form;
                DirectoryInfo di = Directory.GetParent(Directory.GetParent(Directory.GetParent(HttpContext.Current.Request.PhysicalApplicationPath).FullName).FullName);

                string status = ""keine Datei vorhanden!"";
                string dateinameEinzeln = """";
                string ordnerUpload = """";
                string Zeitpunkt = ""Unbestimmt"";
                long AnzahlTeildateien = 0;
                long TeilDatei = 0;
                bool fgFehler = false;

                try
                {
                    for (int i = 0; i < context.Request.Files.Count; i++)
                    {
                        if (i == 0)
                        {
                            Zeitpunkt = context.Request.Files[i].FileName;
                            ordnerUpload = Path.Combine(di.FullName, ""Upload"", (!string.IsNullOrWhiteSpace(Zeitpunkt) ? Zeitpunkt : ""Unbestimmt""));
                        }
                        else if (i == 1)
                        {
                            Int64.TryParse(context.Request.Files[i].FileName, out AnzahlTeildateien);
                            if (AnzahlTeildateien < 1)
                            {
                                status = ""Die Anzahl der Teildateien konnte nicht ermittelt werden!"";
                                fgFehler = true;
                            }
                        }
                        else
                        {
                            if (fgFehler) continue;

                            if (!Directory.Exists(ordnerUpload)) Directory.CreateDirectory(ordnerUpload);

                            if (AnzahlTeildateien > 1)
                            {
                                string[] tmp = context.Request.Files[i].FileName.Split('_');
                                if (tmp.Length > 1)
                                {
                                    Int64.TryParse(tmp[0], out TeilDatei);
                                    for (int j = 1; j < tmp.Length; j++)
                                    {
                                        dateinameEinzeln += tmp[j];
                                        if (j < tmp.Length - 1) dateinameEinzeln += ""_"";
                                    }

                                }
                            }

                            var dataContent = context.Request.Files[i];
                            var stream = dataContent.InputStream;
                            var dateiname = Path.GetFileName(dataContent.FileName);
                            var DateiPfad = Path.Combine(ordnerUpload, dateiname);

                            using (var fileStream = System.IO.File.Create(DateiPfad))
                            {
                                stream.CopyTo(fileStream);
                                status = ""OK"";
                            }
                            if (!File.Exists(DateiPfad))
                            {
                                status = ""Erstellen der Teildatei fehlgeschlagen!"";
                                fgFehler = true;
                            }
                        }
                    }

                    if (!fgFehler)
                    {
                        // Bei mehr als einer Teildatei muessen wir die einzelnen Dateien wieder zusammenfuegen und dann loeschen
                        if (AnzahlTeildateien > 1)
                        {
                            if (TeilDatei == AnzahlTeildateien)
                            {
                                if (!string.IsNullOrWhiteSpace(dateinameEinzeln))
                                {
                                    string[] AlleTeildateien = Directory.GetFiles(ordnerUpload, string.Format(""*{0}"", dateinameEinzeln), SearchOption.TopDirectoryOnly);

                                    Dictionary<long, byte[]> dDateien = new Dictionary<long, byte[]>();
                                    foreach (string s in AlleTeildateien)
                                    {
                                        FileInfo inf = new FileInfo(s);
                                        long Nummer = 0;
                                        string[] tmp = inf.Name.Split('_');
                                        if (tmp.Length > 1)
                                        {
                                            Int64.TryParse(tmp[0], out Nummer);
                                        }
                                        byte[] tmpFeld = File.ReadAllBytes(s);
                                        dDateien.Add(Nummer, tmpFeld);
                                    }

                                    if (dDateien.Count > 0)
                                    {
                                        byte[] gesamt = ByteArraysZusammenfuegen(dDateien, AnzahlTeildateien);

                                        File.WriteAllBytes(Path.Combine(ordnerUpload, dateinameEinzeln), gesamt);

                                        foreach (string s in AlleTeildateien)
                                        {
                                            File.Delete(s);
                                        }
                                    }
                                    else
                                    {
                                        status = ""Teildateien konnten nicht ermittelt werden!"";
                                    }
                                }
                                else
                                {
                                    status = ""Dateiname konnte nicht ermittelt werden!"";
                                }
                            }
                        }
                    }

                    context.Response.Write(status);
                    context.Response.End();
                }
                catch (System.Threading.ThreadAbortException) { }
                catch (Exception ex)
                {
                    context.Response.Write(ex.ToString());
                    context.Response.End();
                }
            }

            private byte[] ByteArraysZusammenfuegen(Dictionary<long, byte[]> dDateien, long AnzahlTeildateien)
            {
                byte[] gesamt = dDateien[1];
                for (int i = 2; i <= AnzahlTeildateien; i++)
                {
                    byte[] neu = new byte[gesamt.Length + dDateien[i].Length];
                    System.Buffer.BlockCopy(gesamt, 0, neu, 0, gesamt.Length);
                    System.Buffer.BlockCopy(dDateien[i], 0, neu, gesamt.Length, dDateien[i].Length);

                    gesamt = new byte[neu.Length];
                    System.Buffer.BlockCopy(neu, 0, gesamt, 0, neu.Length);
                }

                return gesamt;
            }

            public bool IsReusable
            {
                get
                {
                    return false;
                }
            }
        }

";
                writer.Write(inhalt);
                writer.Flush();
                writer.Close();
            }
            catch (Exception ex)
            {
                // Full exception text next to the target path.
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Anlegen des Skriptes '{0}'\r\n\r\nAusnahme:\r\n\r\n{1}", pfad, ex.ToString()));
                return false;
            }

            // Marks the run as having written at least one file.
            m_fgSkriptAngelegt = true;

            return true;
        }

        /// <summary>
        /// Writes an upload handler with no parts and no count. Field 0's FileName is appended to
        /// \Upload\ as the folder name, without a fallback for a blank name. Every later field is
        /// stored there under the last path segment of its file name, and File.Create replaces an
        /// existing file of that name. The answer is OK once any file was written, keine Datei
        /// vorhanden! when only field 0 or nothing was sent, or else the exception text.
        /// </summary>
        private bool SkriptUploadEinzelnOhneSplitErzeugen(string pfad)
        {
            try
            {
                StreamWriter writer = new StreamWriter(pfad);
                // The folder is created while handling the first data field, so a request with
                // only field 0 creates no folder.
                string inhalt = @"

<%@ WebHandler Language=""C#"" Class=""upload"" %>

using System;
using System.Net;
using System.IO;
using System.Web;
using System.Web.SessionState;
using System.Collections.Specialized;

public class upload : IHttpHandler, IRequiresSessionState
{
    public void ProcessRequest(HttpContext context)
    {
        NameValueCollection reqPara = context.Request.HttpMethod == ""GET"" ? context.Request.QueryString : context.Request.Form;
        string status = ""keine Datei vorhanden!"";
        string dateiname = """";

        DirectoryInfo di = Directory.GetParent(Directory.GetParent(Directory.GetParent(HttpContext.Current.Request.PhysicalApplicationPath).FullName).FullName);
        string ordnerUpload = """";

        try
        {
            for (int i = 0; i < context.Request.Files.Count; i++)
            {
                string Zeitpunkt = ""Unbestimmt"";
                if (i == 0)
                {
                    Zeitpunkt = context.Request.Files[i].FileName;
                    ordnerUpload = di.FullName + ""\\Upload\\"" + Zeitpunkt;
                }
                else
                {
                    if (!Directory.Exists(ordnerUpload)) Directory.CreateDirectory(ordnerUpload);

                    var dataContent = context.Request.Files[i];
                    var stream = dataContent.InputStream;
                    var fileName = Path.GetFileName(dataContent.FileName);
                    dateiname = Path.GetFileName(dataContent.FileName);
                    using (var fileStream = System.IO.File.Create(ordnerUpload + ""\\"" + dateiname))
                    {
                        stream.CopyTo(fileStream);
                        status = ""OK"";
                    }
                }
            }

            context.Response.Write(status);
            context.Response.End();
        }
        catch (System.Threading.ThreadAbortException) { }
        catch (Exception ex)
        {
            context.Response.Write(ex.ToString());
            context.Response.End();
        }
    }

    public bool IsReusable
    {
        get
        {
            return false;
        }
    }
}

";
                writer.Write(inhalt);
                writer.Flush();
                writer.Close();
            }
            catch (Exception ex)
            {
                // Reports this upload variant's path and exception like the others.
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Anlegen des Skriptes '{0}'\r\n\r\nAusnahme:\r\n\r\n{1}", pfad, ex.ToString()));
                return false;
            }

            // Shared success flag, read by Ausfuehren.
            m_fgSkriptAngelegt = true;

            return true;
        }

        /// <summary>
        /// Writes an upload handler that stores every field of a request under its file name in a
        /// new folder. The folder is Upload\ plus the current time formatted
        /// yyyy-MM-dd_HH-mm-ss-fff, so each request gets its own folder unless two arrive within
        /// the same millisecond. The folder is created on the first field, so an empty request
        /// creates nothing. The answer is the number of files stored, keine Datei vorhanden! when
        /// none were, or only the Message of an exception.
        /// </summary>
        private bool SkriptUploadKomplettErzeugen(string pfad)
        {
            try
            {
                StreamWriter writer = new StreamWriter(pfad);
                // Field order and names carry no meaning in this handler, unlike the other upload
                // handlers. An exception after some files were stored leaves those files in the
                // folder.
                string inhalt = @"

<%@ WebHandler Language=""C#"" Class=""upload"" %>

using System;
using System.Net;
using System.IO;
using System.Web;
using System.Web.SessionState;
using System.Collections.Specialized;

public class upload : IHttpHandler, IRequiresSessionState
{
    public void ProcessRequest(HttpContext context)
    {
        NameValueCollection reqPara = context.Request.HttpMethod == ""GET"" ? context.Request.QueryString : context.Request.Form;
        string status = ""keine Datei vorhanden!"";
        int AnzahlDateien = 0;
        string dateiname = """";

        DirectoryInfo di = Directory.GetParent(Directory.GetParent(Directory.GetParent(HttpContext.Current.Request.PhysicalApplicationPath).FullName).FullName);
        string ordnerUpload = di.FullName + ""\\Upload\\"" + DateTime.Now.ToString(""yyyy-MM-dd_HH-mm-ss-fff"");

        try
        {
            foreach (string file in context.Request.Files)
            {
                if (!Directory.Exists(ordnerUpload)) Directory.CreateDirectory(ordnerUpload);

                AnzahlDateien++;
                var dataContent = context.Request.Files[file];
                var stream = dataContent.InputStream;
                var fileName = Path.GetFileName(dataContent.FileName);
                dateiname = Path.GetFileName(dataContent.FileName);
                using (var fileStream = System.IO.File.Create(ordnerUpload + ""\\"" + dateiname))
                {
                    stream.CopyTo(fileStream);
                    status = AnzahlDateien.ToString();
                }
            }

            context.Response.Write(status);
            context.Response.End();
        }
        catch (System.Threading.ThreadAbortException) { }
        catch (Exception ex)
        {
            context.Response.Write(ex.Message);
            context.Response.End();
        }
    }

    public bool IsReusable
    {
        get
        {
            return false;
        }
    }
}
";
                writer.Write(inhalt);
                writer.Flush();
                writer.Close();
            }
            catch (Exception ex)
            {
                // Last of the generator reports: the path first, then the full exception text.
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Anlegen des Skriptes '{0}'\r\n\r\nAusnahme:\r\n\r\n{1}", pfad, ex.ToString()));
                return false;
            }

            // Set after a complete write, like in every other generator.
            m_fgSkriptAngelegt = true;

            return true;
        }
    }
}
