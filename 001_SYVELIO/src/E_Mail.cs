/*
 * Reads mail-server settings from the Oracle table T_EMAIL_CLIENT and uses them for two sides:
 * MailKit POP3 or IMAP for incoming mail, and a System.Net.Mail SmtpClient for outgoing mail. On
 * the incoming side, the order of calls is: an EingangsClientDaten is built (reading the "EIN"
 * row), then Verbinden opens one session, then EingangsThemen.LeseParameterAusOracle loads the
 * active task rows, then LeseMailsAllerThemen runs each task and finally Trennen closes the
 * session. Each task is an EingangsThema that shares the open session, filters the inbox with its
 * own parameter copy and hands matching messages to AttachmentsLesenBase64Wegspeichern. That
 * method writes one folder per mail holding the header metadata and decoded pdf or zip
 * attachments. On the outgoing side, Komplettmail and Thema build inline-styled HTML sections from
 * DataTables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace SYVELIO
{
    #region SYVELIO-Maileingangsverwaltung
    /// <summary>
    /// Holds no state of its own and only groups the nested incoming and outgoing mail types, so
    /// they are addressed as E_Mail.EingangsThema, E_Mail.EMail and so on.
    /// </summary>
    public class E_Mail
    {
        #region Maileingang_Einleseparameter
        /// <summary>
        /// Settings bag for one mail-reading task. EingangsThemen fills Kundensachinfo and
        /// Projektordner from the program arguments. LeseMailsAllerThemen then copies these general
        /// values into a new instance per task row and adds the task-specific name, folder and
        /// filters.
        /// </summary>
        public class EingangsParameter
        {
            #region MailOrdnerFilterScript
            public string MailOrdnerFilterScript { set; get; }
            #endregion
            #region Themenname
            /// <summary>
            /// Taken from the THEMA column of the task row; it only appears in the log headings
            /// written by the EingangsThema constructors.
            /// </summary>
            public string Themenname { set; get; }
            #endregion
            #region Kunde_Sachinfo
            public string Kundensachinfo { set; get; }
            #endregion
            #region Aufgabenordner
            /// <summary>
            /// Last path segment of the per-task protocol folder built by both
            /// _ablageordnerAllgemein properties; an empty value makes all tasks write into the
            /// common EMailEingang folder.
            /// </summary>
            public string AufgabenOrdner { set; get; }
            #endregion
            #region Projektordner
            /// <summary>
            /// Comes from the /V program argument and is the root of every path here, with \cvUDV\
            /// appended to it.
            /// </summary>
            public string Projektordner { set; get; }
            #endregion
            #region Filter 
            /// <summary>
            /// On IMAP the value goes to SubjectContains on the server. On POP3 it is matched
            /// locally with string.Contains, which is case-sensitive.
            /// </summary>
            public string BetreffFilter { set; get; }
            /// <summary>
            /// Age limit in days, read only by the POP3 path; LeseMailsAllerThemen uses "365" when
            /// Allgemein.NVL replaces an empty ALTERSFILTER value.
            /// </summary>
            public int Altersfilter { set; get; }
            /// <summary>
            /// Read only by the IMAP path, where it becomes a FromContains search term.
            /// </summary>
            public string AbsenderFilter { set; get; }
            #endregion
            #region UDVTabellenId
            public string UDVTabellenId { set; get; }
            #endregion
            #region ZipFehlerScript
            public string ZipFehlerScript { set; get; }
            #endregion
        }
        #endregion

        #region Maileingang_Anhangdatei
        /// <summary>
        /// Target for one decoded attachment. The constructor fixes the type from the file
        /// extension, and CodiereBase64StringUndSpeichereAlsPdf writes the decoded bytes to the
        /// path in DateiInfo.
        /// </summary>
        public class Anhangdatei
        {
            /// <summary>
            /// Stays null unless PdfReader.Open succeeded in the constructor;
            /// CodiereBase64StringUndSpeichereAlsPdf relies on that null to choose its delete path.
            /// </summary>
            private PdfSharp.Pdf.PdfDocument _datei;
            private FileInfo _dateiinfo;
            private string _base64string = "";
            private string _dateityp = "";

            /// <summary>
            /// The switch compares the extension exactly and case-sensitively, so ".PDF" or ".txt"
            /// match no case and leave DateiTyp "" and DateiInfo null.
            /// AttachmentsLesenBase64Wegspeichern builds names ending in lowercase "." plus the
            /// format, so pdf and zip always reach their case, while txt reaches none.
            /// </summary>
            public Anhangdatei(FileInfo DateiPfadUndName)
            {
                switch (DateiPfadUndName.Extension)
                {
                    case ".zip":
                        _dateityp = "zip";
                        _dateiinfo = DateiPfadUndName;
                        break;
                    case ".pdf":
                        _dateityp = "pdf";
                        try
                        {
                            // Opens an existing file from disk. If the file cannot be opened, for
                            // example because it has not been written yet, the empty catch leaves
                            // _datei null and the FileInfo is still recorded below.
                            _datei = PdfSharp.Pdf.IO.PdfReader.Open(DateiPfadUndName.FullName);
                        }
                        catch
                        {
                        }
                        _dateiinfo = DateiPfadUndName;
                        break;
                }
            }
            public string Base64String
            {
                get { return _base64string; }
                internal set { _base64string = value; }
            }
            public PdfSharp.Pdf.PdfDocument Datei
            {
                get { return _datei; }
                internal set { _datei = value; }
            }
            public FileInfo DateiInfo
            {
                get { return _dateiinfo; }
                internal set { _dateiinfo = value; }
            }
            public string DateiTyp
            {
                get { return _dateityp; }
                internal set { _dateityp = value; }
            }
            public string TextAlsString { get; set; }

            /// <summary>
            /// Used for both pdf and zip targets. It reads the cleaned Base64 text file, removes
            /// any old target file, decodes the text block by block into _dateiinfo's path and
            /// deletes the Base64 file. Precondition: _dateiinfo is set, which only the pdf and zip
            /// constructor cases do.
            /// </summary>
            internal void CodiereBase64StringUndSpeichereAlsPdf(FileInfo Base64StringDatei_EIN)
            {
                FileStream base64datei = Base64StringDatei_EIN.OpenRead();
                try
                {
                    // When no PDF was opened, _datei is null, this access throws, and the catch
                    // deletes by the FileInfo path instead.
                    File.Delete(_datei.FullPath);
                }
                catch
                {
                    try
                    {
                        // File.Delete does not throw for a file that does not exist, so a
                        // first-time target passes here quietly.
                        File.Delete(_dateiinfo.FullName);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex);
                    }
                }
                // FileMode.CreateNew throws IOException if the file is still there, which is why
                // the deletion above has to come first.
                FileStream zieldatei = new FileStream(_dateiinfo.FullName, FileMode.CreateNew);
                byte[] puffer = new byte[1024];
                // The encoding passed to BinaryWriter only matters for string writes;
                // Write(byte[], int, int) puts the decoded bytes out unchanged.
                BinaryWriter schreiber = new BinaryWriter(zieldatei, Encoding.UTF8);
                // Each pass reads up to 1024 characters. 1024 is a multiple of 4, so a full block
                // is a whole number of Base64 groups and decodes alone: 1024 characters give 256
                // groups, which give 768 bytes. Only the characters read in the current pass are
                // decoded.
                int gelesen;
                while ((gelesen = base64datei.Read(puffer, 0, puffer.Length)) > 0)
                {
                    // Base64 characters are plain ASCII, so each byte read becomes one character
                    // of the block.
                    string base64block = Encoding.Default.GetString(puffer, 0, gelesen);
                    try
                    {
                        byte[] bytes = Convert.FromBase64String(base64block);
                        schreiber.Write(bytes, 0, bytes.Length);
                    }
                    catch
                    {
                        // A block that does not decode ends the loop; bytes already written stay
                        // in the target file, and the cleanup below still runs.
                        break;
                    }
                }
                // Closing the BinaryWriter also closes zieldatei, the FileStream it wraps, which
                // flushes the decoded file to disk.
                schreiber.Close();
                base64datei.Close();
                base64datei.Dispose();
                // After this only the decoded file remains in the mail folder; the cleaned Base64
                // text is gone.
                File.Delete(Base64StringDatei_EIN.FullName);
            }
        }
        #endregion

        #region Maileingang_EingangsClient
        /// <summary>
        /// Incoming-side connection. The constructor reads the "EIN" settings row, and Verbinden
        /// opens either a POP3 or an IMAP session. Every EingangsThema built from this object
        /// shares that one session through Imap_Client or Pop3_Client.
        /// </summary>
        public class EingangsClientDaten : EMailClientDaten
        {
            /// <summary>
            /// Holds "pop3" or "imap" once Verbinden has chosen a branch, and null before that.
            /// Trennen, LeseMailsAllerThemen and the EingangsThema constructor switch on it, so
            /// with null none of their cases run.
            /// </summary>
            private string _pop3oderimap;
            private MailKit.Net.Pop3.IPop3Client _pop3client;
            private MailKit.Net.Imap.ImapClient _imapclient;

            /// <summary>
            /// Runs the base class's parameterless constructor, then Lesen with "EIN"; the bool
            /// result lands in this class's own status property.
            /// </summary>
            public EingangsClientDaten(Datenbankfunktionen.mdb MDB, Datenbankfunktionen.Orcl ORCL, string ksi)
            {
                this.status = Lesen(MDB, ORCL, ksi, "EIN");
            }
            public string Pop3oderImap
            {
                get { return _pop3oderimap; }
            }
            public MailKit.Net.Imap.ImapClient Imap_Client
            {
                get { return _imapclient; }
            }
            public MailKit.Net.Pop3.IPop3Client Pop3_Client
            {
                get { return _pop3client; }
            }
            /// <summary>
            /// This bool property hides the inherited StringBuilder field of the same name, so
            /// this.status inside this class means the bool.
            /// </summary>
            public bool status
            {
                get; set;
            }

            /// <summary>
            /// Set by Verbinden; the two path properties below read it and need Verbinden to run
            /// first.
            /// </summary>
            private EingangsParameter _paras
            {
                get; set;
            }
            private string _ablageordnerAllgemein
            {
                get
                {
                    // Example: Projektordner "P" and AufgabenOrdner "A" give
                    // "P\cvUDV\Protokolle\EMailEingang\A\"; the trailing backslash lets callers
                    // append file names directly.
                    return _paras.Projektordner + @"\cvUDV\Protokolle\EMailEingang\" + _paras.AufgabenOrdner + @"\";
                }
            }
            private string _udvmdbpfad
            {
                get
                {
                    return _paras.Projektordner + @"\cvUDV\cvUDV.mdb";
                }
            }
            /// <summary>
            /// Returns false with the collected messages when the POP3 login in the first branch
            /// fails or no POP3 branch fits. Exceptions from the second POP3 branch and from the
            /// IMAP branch are not caught here and reach the caller. On success, the log list and
            /// the chosen client are kept for later calls.
            /// </summary>
            public bool Verbinden(EingangsParameter Parametersatz, out List<Protokollierung.Ereignis> meldungsliste)
            {
                _paras = Parametersatz;
                Protokollierung proto = new Protokollierung();
                proto.Protokolldatei = new FileInfo(this._ablageordnerAllgemein + @"\SYVELIOGesamtProtokoll.txt");
                proto.Meldungsliste.Add(new Protokollierung.Ereignis(false, "-----------------\r\nVerbindungMitImapClient_Maileingang / VerbindungHerstellen()\r\n-----------------"));
                proto.Meldungsliste.Add(new Protokollierung.Ereignis(false, "Herstellung der Verbindung initialisiert"));
                // Only the exact value "pop3" selects POP3; any other value, null included, takes
                // the IMAP branch.
                if (this.Eingangsprotokoll == "pop3")
                {
                    _pop3oderimap = "pop3";
                    proto.Meldungsliste.Add(new Protokollierung.Ereignis(false, "Verbindung über pop3 wird hergestellt " + "\r\n>>>" + this.Host + " " + this.Port.ToString()));
                    // The MailKit ProtocolLogger appends the raw server dialogue to "<protocol
                    // folder>pop3.log" because its second argument is true.
                    _pop3client = new MailKit.Net.Pop3.Pop3Client(new MailKit.ProtocolLogger(this._ablageordnerAllgemein + _pop3oderimap + @".log", true));
                    // Three cases, decided in this order: a login name containing the fixed
                    // substring gets certificate checking and a caught login; otherwise a host
                    // containing "web" connects without a local catch; any other account stops
                    // with a message box and false.
                    if (this.Anmeldename.Contains("telrator"))
                    {
                        try
                        {
                            // The callback accepts the server certificate only when .NET reports
                            // SslPolicyErrors.None.
                            _pop3client.ServerCertificateValidationCallback = (s, c, h, e) => e == System.Net.Security.SslPolicyErrors.None;
                            // SecureSocketOptions.Auto leaves MailKit to choose SSL or STARTTLS
                            // from the port and the server's capabilities.
                            _pop3client.Connect(this.Host, this.Port, MailKit.Security.SecureSocketOptions.Auto);
                            _pop3client.Authenticate(new System.Net.NetworkCredential(this.Anmeldename, this.Passwort));
                        }
                        catch (Exception e)
                        {
                            proto.Meldungsliste.Add(new Protokollierung.Ereignis(true, "Verbindungsversuch fehlgeschlagen über pop3\r\n>>>" + this.Host + " " + this.Port.ToString() + "/" + this.Anmeldename + "\r\n\r\n" + e));
                            meldungsliste = proto.Meldungsliste;
                            return false;
                        }
                    }
                    else if (this.Host.Contains("web"))
                    {
                        // In this branch the default MailKit certificate validation applies, since
                        // no callback is set, and connection errors propagate to the caller.
                        _pop3client.Connect(this.Host, this.Port, MailKit.Security.SecureSocketOptions.Auto);
                        _pop3client.Authenticate(new System.Net.NetworkCredential(this.Anmeldename, this.Passwort));
                    }
                    else
                    {
                        // Shows the dialog and ends with false; _pop3client has been created but
                        // never connected.
                        MeldungsFenster.Zeigen("Achtung, Parameter anpassen!!! pop3 nur für Sysalin und web.de getesetet! Unterschiedliche Parameterierung!");
                        meldungsliste = proto.Meldungsliste;
                        return false;
                    }
                    proto.Meldungsliste.Add(new Protokollierung.Ereignis(false, "Verbindung über " + _pop3oderimap + " wurde hergestellt " + "\r\n"));
                }
                else //imap
                {
                    _pop3oderimap = "imap";
                    proto.Meldungsliste.Add(new Protokollierung.Ereignis(false, "Verbindung über imap wird hergestellt " + "\r\n>>>" + this.Host + " " + this.Port.ToString()));
                    // The IMAP dialogue is appended to "<protocol folder>imap.log" next to the
                    // POP3 log.
                    _imapclient = new MailKit.Net.Imap.ImapClient(new MailKit.ProtocolLogger(this._ablageordnerAllgemein + this._pop3oderimap + @".log", true));
                    _imapclient.ServerCertificateValidationCallback = (s, c, h, e) => e == System.Net.Security.SslPolicyErrors.None;
                    // SecureSocketOptions.StartTls makes Connect fail when the server does not
                    // offer STARTTLS, so this branch never continues unencrypted.
                    _imapclient.Connect(this.Host, this.Port, MailKit.Security.SecureSocketOptions.StartTls);
                    _imapclient.Authenticate(new System.Net.NetworkCredential(this.Anmeldename, this.Passwort));
                    proto.Meldungsliste.Add(new Protokollierung.Ereignis(false, "Verbindung über " + _pop3oderimap + " wurde hergestellt " + "\r\n"));
                }
                meldungsliste = proto.Meldungsliste;
                return true;
            }
            /// <summary>
            /// Disconnect(true) ends the session with a proper logout; with _pop3oderimap still
            /// null, neither case runs and nothing happens.
            /// </summary>
            public void Trennen()
            {
                switch (this._pop3oderimap)
                {
                    case "imap":
                        this._imapclient.Disconnect(true);
                        break;

                    case "pop3":
                        this._pop3client.Disconnect(true);
                        break;
                }
            }

        }
        #endregion

        #region Maileingang_Themen
        /// <summary>
        /// Drives one run over all tasks. The constructor takes /KSI and /V from the program
        /// arguments, LeseParameterAusOracle loads the active task rows, and LeseMailsAllerThemen
        /// builds and runs one EingangsThema per row. Messages from every step collect in the
        /// inherited Meldungsliste.
        /// </summary>
        public class EingangsThemen : Protokollierung
        {
            /// <summary>
            /// Outer key as returned by ORCL.AbfragenDict. Each inner dictionary maps column names
            /// to values, as the datensatz["THEMA"] reads below show.
            /// </summary>
            Dictionary<string, Dictionary<string, string>> _oracletabelledereinzelthemen;
            private EingangsParameter _MaileingangsparasAllgemein = new EingangsParameter();
            public EingangsThemen(string[] Programmargumente)
            {
                Meldungsliste.Add(new Protokollierung.Ereignis(false, "Start Konstruktor EingangsThemen(string[] Programmargumente)"));
                Programmparameter programmparameter = new Programmparameter();
                // Registers /KSI and /V as expected arguments; the text given here is what lands
                // in Meldungsliste when a check fails.
                programmparameter.EinzelprogParas.Add(new Programmparameter.Einzelparameter("/KSI", true, "F", "Dem Mail-Programm wurde kein Parameter für das Schema Kunde_Sachinfo übertragen! \r\nParameter muss zB /KSI \"xxx_SACHINFO\" sein!\r\nParameter war aber leer!"));
                programmparameter.EinzelprogParas.Add(new Programmparameter.Einzelparameter("/V", true, "F", "Dem Mail-Programm wurde kein Parameter für das UDV-Verzeichnis übergeben! \r\nParameter muss zB /V \"Z:\\SYVELIO Systemhaus...\\cvUDV\" sein!\r\nParameter war aber leer!"));

                // The result of Prüfen does not change the flow: both branches copy its messages
                // and the constructor goes on.
                if (programmparameter.Prüfen(Programmargumente) == false)
                {
                    Meldungsliste.AddRange(programmparameter.Meldungsliste);
                }
                else
                {
                    Meldungsliste.AddRange(programmparameter.Meldungsliste);
                }
                Meldungsliste.Add(new Protokollierung.Ereignis(false, "Eingangsparameter wurden hinzugefügt"));
                try
                {
                    // Any exception here, such as an index outside the argument array, is caught
                    // by the outer catch and logged.
                    _MaileingangsparasAllgemein.Kundensachinfo = Programmargumente[programmparameter.HoleParaIndex("/KSI")];
                    _MaileingangsparasAllgemein.Projektordner = Programmargumente[programmparameter.HoleParaIndex("/V")];
                    //Ordner EMailEingang anlegen
                    string ordner = _MaileingangsparasAllgemein.Projektordner + @"\cvUDV\Protokolle\EMailEingang\";
                    // The common EMailEingang folder is created once here; each task later creates
                    // its own subfolder below it.
                    if (!Directory.Exists(ordner))
                    {
                        try
                        {
                            Directory.CreateDirectory(ordner);
                        }
                        catch (Exception e)
                        {
                            Meldungsliste.Add(new Ereignis(true, "Der Ordner " + ordner + " existiert nicht und konnte auch nicht erstellt werden!\r\n" + e, true));
                            this.Status = false;
                        }
                    }

                }
                catch (Exception e)
                {
                    Meldungsliste.Add(new Ereignis(true, "Fehler bei Mailabholung!\r\n" + e, true));
                    this.Status = false;
                }
                Meldungsliste.Add(new Protokollierung.Ereignis(false, "Eingangsparameter wurden zugewiesen"));

                // Starts empty; LeseMailsAllerThemen clears and refills it on every call.
                Einzelthemen = new List<EingangsThema>();

                this.Status = true;
            }
            public List<EingangsThema> Einzelthemen { get; set; }
            public EingangsParameter MaileingangsparasAllgemein
            {
                get { return _MaileingangsparasAllgemein; }
            }
            public bool Status { get; internal set; }
            /// <summary>
            /// Null until LeseParameterAusOracle has found task rows.
            /// </summary>
            public Dictionary<string, Dictionary<string, string>> T_EMAIL_EINGANG_AUFGABEN
            {
                get
                {
                    return _oracletabelledereinzelthemen;
                }
            }

            /// <summary>
            /// Precondition: the constructor has set Kundensachinfo. The schema name is
            /// concatenated into the SQL text, so it is checked against a strict pattern first.
            /// </summary>
            public void LeseParameterAusOracle(Datenbankfunktionen.mdb MDB, Datenbankfunktionen.Orcl ORCL)
            {
                // Letters, digits, '_', '$' and '#' only, at least one character. Example:
                // "ABC_SACHINFO" passes, while "ABC.X" or a null value (checked as "") stop here
                // with Status false.
                if (!Regex.IsMatch(MaileingangsparasAllgemein.Kundensachinfo ?? "", @"^[A-Za-z0-9_$#]+$"))
                {
                    Meldungsliste.Add(new Ereignis(true, "Ungültiger Schemaname: " + MaileingangsparasAllgemein.Kundensachinfo, true));
                    this.Status = false;
                    return;
                }
                string sqlstr =
                   "SELECT * FROM " + MaileingangsparasAllgemein.Kundensachinfo + ".T_EMAIL_EINGANG_AUFGABEN" +
                   " WHERE AUFGABE_AKTIV = 1";

                // The result is stored under the key "Aufgabe"; a missing key is treated as an
                // empty task list.
                ORCL.Abfrage("Aufgabe", sqlstr, "THEMA");
                if (!ORCL.AbfragenDict.ContainsKey("Aufgabe"))
                {
                    Meldungsliste.Add(new Ereignis(true, "Aufgabenliste zu dieser Abfrage ist leer!\r\n" + sqlstr, true));
                    this.Status = false;
                }
                else
                {
                    this._oracletabelledereinzelthemen = ORCL.AbfragenDict["Aufgabe"];
                    this.Status = true;
                }
            }

            /// <summary>
            /// Precondition: LeseParameterAusOracle has succeeded, because
            /// _oracletabelledereinzelthemen is null before that. Also, ImapServer must be
            /// connected, since each task reuses its open session.
            /// </summary>
            public void LeseMailsAllerThemen(EingangsClientDaten ImapServer)
            {
                Einzelthemen.Clear();
                EingangsParameter parameter;
                foreach (Dictionary<string, string> datensatz in _oracletabelledereinzelthemen.Values)
                {
                    // parameter is a new copy of MaileingangsparasAllgemein for each loop pass, so
                    // every EingangsThema created here keeps its own Themenname, AufgabenOrdner
                    // and filter fields.
                    parameter = new EingangsParameter
                    {
                        MailOrdnerFilterScript = this.MaileingangsparasAllgemein.MailOrdnerFilterScript,
                        Kundensachinfo = this.MaileingangsparasAllgemein.Kundensachinfo,
                        Projektordner = this.MaileingangsparasAllgemein.Projektordner,
                        UDVTabellenId = this.MaileingangsparasAllgemein.UDVTabellenId,
                        ZipFehlerScript = this.MaileingangsparasAllgemein.ZipFehlerScript
                    };
                    // Direct indexing throws KeyNotFoundException when a column is missing from
                    // the row; the four columns must all be present.
                    parameter.Themenname = datensatz["THEMA"];
                    parameter.AufgabenOrdner = datensatz["AUFGABENORDNER"];
                    parameter.BetreffFilter = datensatz["BETREFFFILTER"];
                    parameter.AbsenderFilter = datensatz["ABSENDERFILTER"];
                    // A non-numeric ALTERSFILTER makes Convert.ToInt32 throw; an empty one becomes
                    // the 365-day default.
                    parameter.Altersfilter = Convert.ToInt32(Allgemein.NVL(datensatz["ALTERSFILTER"], "365"));
                    EingangsThema aufgabe = new EingangsThema(ImapServer, parameter);
                    bool OK = false;
                    // With no protocol chosen, neither case runs, OK stays false and the loop ends
                    // at the first task.
                    switch (ImapServer.Pop3oderImap)
                    {
                        case "imap":
                            OK = aufgabe.HoleMailsViaImap();
                            break;
                        case "pop3":
                            OK = aufgabe.HoleMailsViaPop3();
                            break;
                    }
                    // Each task's messages are appended whether it succeeded or not, so failures
                    // are in the log too.
                    this.Meldungsliste.AddRange(aufgabe.Meldungsliste);
                    // The first failing task ends the whole method: later rows are not processed,
                    // and earlier successful tasks stay in Einzelthemen.
                    if (!OK)
                    {
                        this.Status = false;
                        return;
                    }
                    else
                    {
                        this.Einzelthemen.Add(aufgabe);
                    }
                }
                this.Status = true;
            }
        }
        #endregion

        #region Maileingang_einzelnesThema
        /// <summary>
        /// One mail-reading task. It keeps the shared client of the chosen protocol and its own
        /// parameter copy, fetches the messages that match its filters, and collects one
        /// EingangsEMail per stored mail in EMails.
        /// </summary>
        public class EingangsThema : Protokollierung
        {
            private MailKit.Net.Imap.ImapClient _imapclient;
            private MailKit.Net.Pop3.IPop3Client _pop3client;
            private List<EingangsEMail> _mails;
            /// <summary>
            /// Substrings searched for in each attachment's Content-Type header, tried in the order
            /// pdf, txt, zip.
            /// </summary>
            private List<string> _anhangsdateiformate = new List<string>() { "pdf", "txt", "zip" };
            private List<string> _vorhandenemailordner = new List<string>();
            /// <summary>
            /// Takes only the client of the active protocol; the other client field stays null, so
            /// only the matching Hole method can be used.
            /// </summary>
            public EingangsThema(EingangsClientDaten verbindung, EingangsParameter paras)
            {
                Paras = paras;
                switch (verbindung.Pop3oderImap)
                {
                    case "imap":
                        this._imapclient = verbindung.Imap_Client;
                        break;
                    case "pop3":
                        this._pop3client = verbindung.Pop3_Client;
                        break;
                }
                this.Protokolldatei = new FileInfo(this._ablageordnerAllgemein + @"\SYVELIOGesamtProtokoll.txt");
                this.Meldungsliste.Add(new Protokollierung.Ereignis(false, "\r\n-----------------------------------------------------------------------"));
                this.Meldungsliste.Add(new Protokollierung.Ereignis(false, "-----------------" + "\r\n" + "EingangsThema " + paras.Themenname + " " + "\r\n-----------------"));
                this.Meldungsliste.Add(new Protokollierung.Ereignis(false, "-----------------------------------------------------------------------\r\n"));
                this.Meldungsliste.Add(new Protokollierung.Ereignis(false, "Einlesen der Mails initialisiert"));
                _mails = new List<EingangsEMail>();
            }
            /// <summary>
            /// Leaves both client fields null, so HoleMailsViaPop3 and HoleMailsViaImap cannot run.
            /// AttachmentsLesenBase64Wegspeichern needs no client and works with messages passed in
            /// directly.
            /// </summary>
            public EingangsThema(EingangsParameter paras)
            {
                Paras = paras;
                this.Protokolldatei = new FileInfo(this._ablageordnerAllgemein + @"\SYVELIOGesamtProtokoll.txt");
                this.Meldungsliste.Add(new Protokollierung.Ereignis(false, "\r\n-----------------------------------------------------------------------"));
                this.Meldungsliste.Add(new Protokollierung.Ereignis(false, "-----------------" + "\r\n" + "EingangsThema " + paras.Themenname + " " + "\r\n-----------------"));
                this.Meldungsliste.Add(new Protokollierung.Ereignis(false, "-----------------------------------------------------------------------\r\n"));
                _mails = new List<EingangsEMail>();
            }
            public List<EingangsEMail> EMails
            {
                get
                {
                    return this._mails;
                }
            }
            public EingangsParameter Paras
            {
                get;
                set;
            }
            /// <summary>
            /// Same layout as in EingangsClientDaten but built from this task's own AufgabenOrdner,
            /// so each task logs and stores under its own folder.
            /// </summary>
            private string _ablageordnerAllgemein
            {
                get
                {
                    return Paras.Projektordner + @"\cvUDV\Protokolle\EMailEingang\" + Paras.AufgabenOrdner + @"\";
                }
            }
            public List<string> VorhandeneMailOrdner
            {
                get { return _vorhandenemailordner; }
            }
            /// <summary>
            /// Removes every character that Path.GetInvalidFileNameChars lists. Example on Windows:
            /// "a/b:c" becomes "abc".
            /// </summary>
            private static string OhneUngueltigeZeichen(string name)
            {
                char[] ungueltig = Path.GetInvalidFileNameChars();
                return new string(name.Where(c => !ungueltig.Contains(c)).ToArray());
            }
            /// <summary>
            /// Works in two passes. First it fetches only the headers of every message, then
            /// filters them by age and subject, and finally downloads the full messages at the kept
            /// indices. These go to AttachmentsLesenBase64Wegspeichern. Any exception is logged,
            /// closes the session and returns false.
            /// </summary>
            public bool HoleMailsViaPop3()
            {
                Datumsfunktionen datum = new Datumsfunktionen();
                Meldungsliste.Add(new Protokollierung.Ereignis(false, "-----------------" + "\r\n" + "HoleMailsViaPop3()" + "\r\n-----------------"));
                Meldungsliste.Add(new Protokollierung.Ereignis(false, "Verbunden?              -> " + this._pop3client.IsConnected.ToString()));
                Meldungsliste.Add(new Protokollierung.Ereignis(false, "Authentifiziert?        -> " + this._pop3client.IsAuthenticated.ToString()));
                Meldungsliste.Add(new Protokollierung.Ereignis(false, "Altersfilter        -> max. " + this.Paras.Altersfilter + " Tage alte Mails"));
                Meldungsliste.Add(new Protokollierung.Ereignis(false, "Betreff-Filter          -> enthält \"" + this.Paras.BetreffFilter + "\"?"));
                Meldungsliste.Add(new Protokollierung.Ereignis(false, "Speicherpfad alle Mails -> " + _ablageordnerAllgemein));
                try
                {
                    List<MimeKit.MimeMessage> nachrichten = new List<MimeKit.MimeMessage>();
                    List<EingangsEMail> gesammelteEMails = new List<EingangsEMail>();
                    EingangsEMail mailEssenz;
                    // The count fixes the index range for both passes; the indices are valid only
                    // within this open session.
                    int count = _pop3client.GetMessageCount();
                    _mails.Clear();
                    if (!Directory.Exists(this._ablageordnerAllgemein))
                    {
                        Directory.CreateDirectory(this._ablageordnerAllgemein);
                    }
                    // POP3 message indices run from 0 to count-1. MailIndexPop3 is set for every
                    // mail, with or without a Message-ID header.
                    for (int i = 0; i < count; i++)
                    {
                        mailEssenz = new EingangsEMail();
                        mailEssenz.MailIndexPop3 = i;
                        // GetMessageHeaders downloads only the header block, which keeps the first
                        // pass small even for large mailboxes.
                        var headers = _pop3client.GetMessageHeaders(i);
                        foreach (var header in headers)
                        {

                            // Field names are compared exactly, so a header spelled differently,
                            // such as "Message-Id", falls into the last branch and is only
                            // printed.
                            if (header.Field == "Subject")
                            {
                                // MimeNachricht is the empty MimeMessage from EingangsEMail's
                                // parameterless constructor; only Subject and Date are filled,
                                // which is all that Betreff and Eingangsdatum read.
                                mailEssenz.MimeNachricht.Subject = header.Value;
                            }
                            else if (header.Field == "Message-ID")
                            {
                                mailEssenz.MailIndexPop3 = i;
                            }
                            else if (header.Field == "Date")
                            {
                                DateTimeOffset d_t;
                                // DateUtils.TryParse handles the mail date format, offset
                                // included, and returns false instead of throwing.
                                if (MimeKit.Utils.DateUtils.TryParse(header.Value, out d_t))
                                {
                                    mailEssenz.MimeNachricht.Date = d_t;
                                    var TempEingangsdatum = d_t.ToString("dd.MM.yyyy HH:mm:ss");
                                }
                                else
                                {
                                    Meldungsliste.Add(new Ereignis(true, "Fehler bei der Mailabholung: Datum " + mailEssenz.MimeNachricht.Date.ToString() + "\r\nist nicht konvertierbar!\r\n"));
                                }
                            }
                            else { Console.WriteLine(header.Field + " > " + header.Value); }
                        }
                        gesammelteEMails.Add(mailEssenz);

                    }
                    foreach (EingangsEMail hhhh in gesammelteEMails)
                    {
                        Console.WriteLine(hhhh);
                        if (hhhh.Eingangsdatum.Contains("99"))
                        {
                            Meldungsliste.Add(new Ereignis(true, "Fehler bei Mail " + hhhh.Betreff + "\r\nEingangsdatum nicht ermittelbar!!!"));
                            hhhh.MimeNachricht.Date = DateTime.Now;
                        }
                    }

                    List<int> mailindizeZumText_mit_Altersfiltern_und_Betreffzeilfiltern_finden = new List<int>();
                    // Eingangsdatum is DateTimeOffset.ToString in the current culture, and
                    // Convert.ToDateTime reads it back in the same culture. Example: with
                    // Altersfilter 365 a mail is kept if it is at most 365 days older than now.
                    // The query is lazy and only runs in the foreach below.
                    var abfr1 = gesammelteEMails.Where(x => Convert.ToDateTime(x.Eingangsdatum) >= DateTime.Now.AddDays(-this.Paras.Altersfilter));
                    IEnumerable<EingangsEMail> text_abfrage;
                    // An empty or null filter keeps every mail that passed the age filter.
                    // Otherwise Contains is case-sensitive: "Rechnung" matches "Rechnung 12" but
                    // not "rechnung".
                    if (Allgemein.NVL(this.Paras.BetreffFilter, "") != "")
                        text_abfrage = abfr1.Where(y => y.Betreff.Contains(this.Paras.BetreffFilter));
                    else
                        text_abfrage = abfr1;

                    foreach (var x in text_abfrage)
                    {
                        mailindizeZumText_mit_Altersfiltern_und_Betreffzeilfiltern_finden.Add(x.MailIndexPop3);
                    }

                    Meldungsliste.Add(new Protokollierung.Ereignis(false, "\r\n------------ Gefilterte Mails ------------------\r\n"));
                    MimeKit.MimeMessage nachricht;
                    foreach (var i in mailindizeZumText_mit_Altersfiltern_und_Betreffzeilfiltern_finden)
                    {
                        // Downloads the full message at the same index as in the header pass, so
                        // the session must not have been reset in between.
                        nachricht = _pop3client.GetMessage(i);

                        Meldungsliste.Add(new Ereignis(false, "\r\nBetreff:         " + nachricht.Subject));
                        Meldungsliste.Add(new Ereignis(false, "Absender:        " + nachricht.From?.ToString()));
                        Meldungsliste.Add(new Ereignis(false, "Eingangsdatum:   " + nachricht.Date.ToString()));
                        // MimeKit's Attachments lists the parts marked as attachments; here they
                        // are only written to the log and console.
                        foreach (var att in nachricht.Attachments)
                        {
                            Console.WriteLine(att.ContentId);
                            Console.WriteLine(att.ContentType);
                            Meldungsliste.Add(new Ereignis(false, "Mailanhang        -> " + att.ContentId + " > " + att.ContentType?.ToString()));
                        }

                        nachrichten.Add(nachricht);
                    }
                    // The messages arrive in the order of the kept indices, which is mailbox
                    // order.
                    this.AttachmentsLesenBase64Wegspeichern(nachrichten);
                    return true;
                }
                catch (Exception x)
                {
                    Meldungsliste.Add(new Ereignis(true, x.ToString()));
                    // Disconnect closes the session that all other tasks of the same
                    // EingangsClientDaten share.
                    _pop3client.Disconnect(true);
                    return false;
                }
            }
            /// <summary>
            /// Searches the inbox on the server with the subject and sender filters, downloads at
            /// most 20 hits and passes them to AttachmentsLesenBase64Wegspeichern. Any exception is
            /// logged, closes the shared session and returns false.
            /// </summary>
            public bool HoleMailsViaImap()
            {
                Meldungsliste.Add(new Protokollierung.Ereignis(false, "-----------------" + "\r\n" + "HoleMailsViaImap()" + "\r\n-----------------"));
                Meldungsliste.Add(new Protokollierung.Ereignis(false, "Verbunden?              -> " + this._imapclient.IsConnected.ToString()));
                Meldungsliste.Add(new Protokollierung.Ereignis(false, "Authentifiziert?        -> " + this._imapclient.IsAuthenticated.ToString()));
                Meldungsliste.Add(new Protokollierung.Ereignis(false, "Betreff-Filter          -> enthält \"" + this.Paras.BetreffFilter + "\"?"));
                Meldungsliste.Add(new Protokollierung.Ereignis(false, "Speicherpfad alle Mails -> " + _ablageordnerAllgemein));
                try
                {
                    List<MimeKit.MimeMessage> nachrichten = new List<MimeKit.MimeMessage>();
                    // Opening read-only uses EXAMINE, so fetching messages here does not change
                    // their flags on the server.
                    _imapclient.Inbox.Open(MailKit.FolderAccess.ReadOnly);
                    _mails.Clear();

                    if (!Directory.Exists(this._ablageordnerAllgemein))
                    {
                        Directory.CreateDirectory(this._ablageordnerAllgemein);
                    }
                    MimeKit.MimeMessage nachricht;

                    MailKit.Search.SearchQuery query = new MailKit.Search.SearchQuery();
                    // Filters are compared only with "". Both set gives "sender contains A AND
                    // subject contains B"; one set gives only that term; neither set is refused,
                    // so the whole inbox is never read.
                    if (this.Paras.BetreffFilter != "" && this.Paras.AbsenderFilter != "")
                    {
                        query = MailKit.Search.SearchQuery.FromContains(this.Paras.AbsenderFilter).And(MailKit.Search.SearchQuery.SubjectContains(this.Paras.BetreffFilter));
                    }
                    else if (this.Paras.BetreffFilter != "")
                    {
                        query = MailKit.Search.SearchQuery.SubjectContains(this.Paras.BetreffFilter);
                    }
                    else if (this.Paras.AbsenderFilter != "")
                    {
                        query = MailKit.Search.SearchQuery.FromContains(this.Paras.AbsenderFilter);
                    }
                    else
                    {
                        Meldungsliste.Add(new Ereignis(true, "Es wurde kein Filter für die EMail-Abfrage definiert!"));
                        return false;
                    }
                    // Search returns the UniqueIds of matching messages; GetMessage below fetches
                    // by these ids.
                    var ergebnis_query = _imapclient.Inbox.Search(query);
                    int zeile = ergebnis_query.Count();
                    if (zeile == 0)
                    {
                        Meldungsliste.Add(new Ereignis(false, "Keine Mails zu diesem Filter in Inbox gefunden!"));
                        return true;
                    }
                    // More than 20 hits means nothing is downloaded; the method returns the Status
                    // inherited from Protokollierung and gives no explicit result of its own.
                    if (zeile > 20)
                    {
                        Meldungsliste.Add(new Ereignis(false, "Mehr als 20 Mails zu diesem Filter in Inbox gefunden!\r\nMails werden NICHT ausgelesen.\r\nBitte Filter überprüfen"));
                        return this.Status;
                    }

                    Meldungsliste.Add(new Ereignis(false, "\r\n--------------------\r\nMails zu diesem Filter in Inbox:\r\n--------------------\r\n"));
                    foreach (var i in ergebnis_query)
                    {
                        // Each hit is downloaded in full before any attachment work starts, so all
                        // messages of the task are held in memory at once.
                        nachricht = _imapclient.Inbox.GetMessage(i);

                        Meldungsliste.Add(new Ereignis(false, "\r\nBetreff:         " + nachricht.Subject));
                        Meldungsliste.Add(new Ereignis(false, "Absender:        " + nachricht.From?.ToString()));
                        Meldungsliste.Add(new Ereignis(false, "Eingangsdatum:   " + nachricht.Date.ToString()));
                        Console.WriteLine(nachricht.Subject);
                        nachrichten.Add(nachricht);
                    }
                    this.AttachmentsLesenBase64Wegspeichern(nachrichten);
                    return true;
                }
                catch (Exception x)
                {
                    Meldungsliste.Add(new Ereignis(true, x.ToString()));
                    // Closes the session shared with every other task of the same connection.
                    _imapclient.Disconnect(true);
                    return false;
                }
            }

            /// <summary>
            /// For each message it creates an EingangsEMail and a folder named after date and
            /// subject, and writes Metadaten.txt with all headers. Attachments whose Content-Type
            /// names pdf, txt or zip are written out as Base64 text. Only pdf and zip are decoded
            /// to files and registered in mail.Anhänge.
            /// </summary>
            public void AttachmentsLesenBase64Wegspeichern(List<MimeKit.MimeMessage> nachrichten)
            {
                EingangsEMail mail = null;
                // Set per format match and reset after each format check, so a match for one
                // format never carries over to the next.
                bool schreibeAttachment = false;
                bool ordnererfolgreichangelegt = true;
                Datumsfunktionen datum = new Datumsfunktionen();
                foreach (var m in nachrichten)
                {
                    mail = new EingangsEMail(m);
                    ordnererfolgreichangelegt = true;
                    Meldungsliste.Add(new Ereignis(false, "\r\nBetreff:         " + m.Subject));
                    Meldungsliste.Add(new Ereignis(false, "Absender:        " + m.From?.ToString()));
                    Meldungsliste.Add(new Ereignis(false, "Eingangsdatum:   " + m.Date.ToString()));
                    List<string> metadaten = new List<string>();

                    // Each header becomes one "Field > Value" line of Metadaten.txt.
                    foreach (MimeKit.Header hh in m.Headers)
                    {
                        metadaten.Add(hh.Field + " > " + hh.Value);
                    }
                    // Example: a mail sent at 09:07 on day 5 of month 3 with subject "Re: Test 1"
                    // gets the subfolder "YYYY_03_05_09h07_ReTest1". Two mails with the same
                    // minute and subject share one folder, so the second overwrites Metadaten.txt.
                    mail.Ordner = _ablageordnerAllgemein + mail.Unterordner + @"\";
                    if (!Directory.Exists(mail.Ordner))
                    {
                        try
                        {
                            Directory.CreateDirectory(mail.Ordner);
                            ordnererfolgreichangelegt = true;
                        }
                        catch (Exception ex)
                        {
                            Meldungsliste.Add(new Ereignis(true, "Fehler beim Anlegen (Directory.CreateDirectory) von Ordner\r\n" + mail.Ordner + ":\r\n" + ex));
                            ordnererfolgreichangelegt = false;
                        }
                    }
                    // ordnererfolgreichangelegt is reset at the start of each mail, so a failed
                    // folder creation skips only that mail.
                    if (ordnererfolgreichangelegt)
                    {
                        // WriteAllText replaces an existing Metadaten.txt instead of appending.
                        File.WriteAllText(mail.Ordner + @"Metadaten.txt", String.Join("\r\n", metadaten));
                        // Counts across all attachments of this mail and starts at 1, so file
                        // names and Anhänge keys stay unique within the mail.
                        int anhangcounter = 0;
                        if (m.Attachments.Count() == 0) Meldungsliste.Add(new Ereignis(false, "----------------------------------------------------\r\n\"" + mail.Betreff + "\"" + "\r\n----------------------------------------------------\r\n" + "\r\nKEINE Anhänge gefunden\r\n"));
                        else Meldungsliste.Add(new Ereignis(false, "----------------------------------------------------\r\n\"" + mail.Betreff + "\"" + " > Anhänge: \r\n----------------------------------------------------\r\n"));

                        foreach (MimeKit.MimeEntity att in m.Attachments)
                        {
                            // Each attachment is tested against every format, so a Content-Type
                            // containing two format names is written twice, each time with the
                            // next counter value.
                            foreach (string dateityp in _anhangsdateiformate)
                            {
                                // Contains is case-sensitive: "application/PDF" matches no format
                                // and the attachment is skipped.
                                if (att.Headers["Content-Type"].Contains(dateityp))
                                {
                                    schreibeAttachment = true;
                                    Meldungsliste.Add(new Ereignis(false, "Anhang        " + att.Headers["Content-Type"]));
                                    Meldungsliste.Add(new Ereignis(false, "Unterordner   " + mail.Unterordner));
                                }
                                string dateiname = "";
                                if (schreibeAttachment)
                                {
                                    anhangcounter += 1;
                                    // The Base64 text is written before the format decides
                                    // anything further. For txt the cleaned Base64 file stays in
                                    // the folder, since only pdf and zip decode it and delete it.
                                    var browsebleDateiname = mail.Bereinige_BASE64(anhangcounter, att);
                                    // Takes the file name without extension from the name
                                    // parameter. Example: a header ending in name="Rechnung 7.pdf"
                                    // gives "Rechnung 7". The '.' is not escaped and matches any
                                    // character. Without a match, Regex.Replace returns the whole
                                    // header text.
                                    dateiname = Regex.Replace(att.Headers["Content-Type"], @"^(.+)name=""(.+)." + dateityp + "\"$", "$2");
                                    // Only names containing "ö" are reduced to letters, ä, ö, ü
                                    // and digits. Example: "Bericht ö-1" becomes "Berichtö1".
                                    // Other names keep spaces and punctuation here.
                                    if (dateiname.Contains("ö"))
                                    {
                                        dateiname = Regex.Replace(dateiname, @"[^a-zäöüA-Z0-9]", "");
                                    }
                                    dateiname = OhneUngueltigeZeichen(dateiname);
                                    // Example: "Rechnung 7" as the first written attachment gives
                                    // "Rechnung 7_1.pdf" in the mail folder.
                                    FileInfo namAnhang = new FileInfo(mail.Ordner + dateiname + "_" + anhangcounter + "." + dateityp);
                                    Meldungsliste.Add(new Ereignis(false, dateityp + "-Name      " + namAnhang.Name + "\r\n"));
                                    // Only DateiTyp and DateiInfo matter for the decoding step
                                    // below.
                                    Anhangdatei anhangInArbeit = new Anhangdatei(namAnhang);
                                    Console.WriteLine("Dateityp > " + anhangInArbeit.DateiTyp + " - " + anhangInArbeit.DateiInfo?.Name);
                                    // The decoded file is registered under the same counter used
                                    // in its name; txt attachments get no Anhang entry.
                                    if (dateityp == "zip" || dateityp == "pdf")
                                    {
                                        anhangInArbeit.CodiereBase64StringUndSpeichereAlsPdf(browsebleDateiname);
                                        EMail.Anhang anh = new EMail.Anhang(namAnhang);
                                        anh.Dateityp = dateityp;
                                        // Dictionary.Add throws on a duplicate key, which cannot
                                        // happen here because the counter rises before each write.
                                        mail.Anhänge.Add(anhangcounter, anh);
                                    }
                                }
                                schreibeAttachment = false;
                            }
                        }
                        // A mail reaches EMails only when its folder exists, so every listed mail
                        // has a usable Ordner.
                        this._mails.Add(mail);
                    }
                }
            }
            /// <summary>
            /// Wraps a MimeMessage and declares its own Absender, Betreff and Eingangsdatum read
            /// from it. These hide the settable base properties, so code holding an EMail reference
            /// sees the base values instead.
            /// </summary>
            public class EingangsEMail : EMail
            {
                private string _ordner;
                private MimeKit.MimeMessage _mimeMessage;
                private Datumsfunktionen _df = new Datumsfunktionen();
                public EingangsEMail()
                {
                    this._mimeMessage = new MimeKit.MimeMessage();
                }
                public EingangsEMail(MimeKit.MimeMessage m)
                {
                    this._mimeMessage = m;
                }
                /// <summary>
                /// Full folder path ending in a backslash, set by
                /// AttachmentsLesenBase64Wegspeichern; Bereinige_BASE64 builds its file names on
                /// it.
                /// </summary>
                public string Ordner
                {
                    get
                    {
                        return this._ordner;
                    }
                    set
                    {
                        this._ordner = value;
                    }
                }
                /// <summary>
                /// Uses the date parts in the message's own offset, not converted to local time,
                /// each padded to two digits. Invalid file-name characters and spaces are removed
                /// from the subject, and a null subject gives an empty tail.
                /// </summary>
                public string Unterordner
                {
                    get
                    {
                        return (_mimeMessage.Date.Year.ToString() + "_"
                            + _mimeMessage.Date.Month.ToString().PadLeft(2, '0') + "_"
                            + _mimeMessage.Date.Day.ToString().PadLeft(2, '0') + "_"
                            + _mimeMessage.Date.Hour.ToString().PadLeft(2, '0') + "h"
                            + _mimeMessage.Date.Minute.ToString().PadLeft(2, '0') + "_"
                            + Regex.Replace(OhneUngueltigeZeichen(_mimeMessage.Subject ?? ""), " ", ""));
                    }
                }
                public string MailUnterordnerIndex { get; internal set; }
                public MimeKit.MimeMessage MimeNachricht
                {
                    get
                    {
                        return this._mimeMessage;
                    }
                    set
                    {
                        this._mimeMessage = value;
                    }
                }
                public string Absender
                {
                    get
                    {
                        // First throws InvalidOperationException when the From list is empty.
                        return this._mimeMessage.From.First().ToString();
                    }
                }
                public string Betreff
                {
                    get
                    {
                        // Gives an empty text if the mail has no subject.
                        return (this._mimeMessage.Subject ?? "").ToString();
                    }
                }
                public string Eingangsdatum
                {
                    get
                    {
                        // Formatted with the current culture and including the offset.
                        // HoleMailsViaPop3 parses this text back with Convert.ToDateTime, so both
                        // must run under the same culture.
                        return _mimeMessage.Date.ToString();
                    }
                }
                /// <summary>
                /// Precondition: Ordner is set. With a null Ordner the files land in the process's
                /// current directory. Returns the cleaned Base64 file that
                /// CodiereBase64StringUndSpeichereAlsPdf later reads and deletes.
                /// </summary>
                public FileInfo Bereinige_BASE64(int attachementnummer, MimeKit.MimeEntity attachment)
                {
                    FileInfo nampath = new FileInfo(this._ordner + "BASE64_unbereinigt_" + attachementnummer.ToString() + ".txt");
                    // contentOnly true writes only the part's body, still in its transfer
                    // encoding, without the MIME headers.
                    attachment.WriteTo(nampath.FullName, true);
                    // ReadAllLines splits on line breaks, and the join puts the wrapped Base64
                    // lines back into one unbroken string.
                    string[] zeilen = File.ReadAllLines(nampath.FullName);
                    string base64String = String.Join("", zeilen);
                    // Up to two trailing '=' are removed, and only at the very end of the joined
                    // string. The padding is then added back, so the length is a whole number of
                    // four-character groups again.
                    if (base64String.EndsWith("="))
                    {
                        base64String = base64String.Remove(base64String.Count() - 1, 1);
                        if (base64String.EndsWith("="))
                        {
                            base64String = base64String.Remove(base64String.Count() - 1, 1);
                        }
                    }
                    // Example: a body ending in "==" with 12 characters is stripped to 10, and (10
                    // + 3) / 4 * 4 = 12 pads it back with two '='. A length already divisible by 4
                    // stays as it is.
                    base64String = base64String.PadRight((base64String.Length + 3) / 4 * 4, '=');
                    FileInfo namBereinigt = new FileInfo(this._ordner + "BASE64_bereinigt_" + attachementnummer.ToString() + ".txt");
                    File.WriteAllText(namBereinigt.FullName, base64String);
                    // The raw copy is removed, so only the cleaned file remains for the decoding
                    // step.
                    File.Delete(nampath.FullName);
                    return namBereinigt;
                }
            }
        }
        #endregion

        #region Mailausgangsverwaltung
        /// <summary>
        /// Outgoing-side settings. The constructor reads the "AUS" row and sets up the SMTP client
        /// at once; Komplettmails collects the mails to send.
        /// </summary>
        public class VersandClientDaten : EMailClientDaten
        {
            /// <summary>
            /// Public bool that hides the inherited StringBuilder field of the same name; it holds
            /// the result of Lesen.
            /// </summary>
            public bool status;
            public List<Komplettmail> Komplettmails = new List<Komplettmail>();
            private int _versanddurchuser;
            public VersandClientDaten(Datenbankfunktionen.mdb MDB, Datenbankfunktionen.Orcl ORCL, string ksi)
            {
                // The SMTP setup runs even when Lesen returned false, and its own result is not
                // kept.
                this.status = Lesen(MDB, ORCL, ksi, "AUS");
                this.VerbindeMitSMTPClient();
            }
            /// <summary>
            /// Reads and writes the static backing property, so every VersandClientDaten instance
            /// shares one client, and the last VerbindeMitSMTPClient call decides it.
            /// </summary>
            public System.Net.Mail.SmtpClient SmtpClient
            {
                get { return _smtpclient; }
                set { _smtpclient = value; }
            }

            private int VersandDurchUser
            {
                get { return _versanddurchuser; }
                set { _versanddurchuser = value; }
            }
            private static System.Net.Mail.SmtpClient _smtpclient
            {
                get; set;
            }
            /// <summary>
            /// Creates a new client from Host and Port, turns on SSL with TLS 1.2, chooses default
            /// or explicit credentials and sets network delivery. It returns false on any
            /// exception, and true once the client is configured; no connection is opened here.
            /// </summary>
            public bool VerbindeMitSMTPClient()
            {
                try
                {
                    try
                    {
                        _smtpclient = new System.Net.Mail.SmtpClient(Host, Port);
                        Console.WriteLine("SmtpClient > host, port: " + _smtpclient.Host + ", " + _smtpclient.Port);
                        if (Allgemein.SindWirBeiSYVELIO())
                        {
                            // SSL and TLS 1.2 are set in both cases, so the login name and password
                            // never go to the server in plain text. ServicePointManager applies to
                            // the whole process, not just this client.
                            _smtpclient.EnableSsl = true;
                            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                        }
                        else
                        {
                            _smtpclient.EnableSsl = true;
                            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                        }
                    }
                    catch (Exception fff)
                    {
                        MeldungsFenster.Zeigen("Fehler beim Verbinden mit Host\n" + _smtpclient.Host + ",\nPort" + _smtpclient.Port + "\n\n" + fff);
                        return false;
                    }
                    // A missing app setting gives null, which Convert.ToBoolean turns into false,
                    // so the stored login is used. A value other than true or false throws
                    // FormatException and the method returns false.
                    _smtpclient.UseDefaultCredentials = Convert.ToBoolean(System.Configuration.ConfigurationManager.AppSettings["UseDefaultCredentials"]);
                    if (!_smtpclient.UseDefaultCredentials)
                    {
                        _smtpclient.Credentials = new System.Net.NetworkCredential(Anmeldename, Passwort);
                    }
                    // Network delivery sends straight to Host and Port instead of writing mails to
                    // a pickup folder.
                    _smtpclient.DeliveryMethod = System.Net.Mail.SmtpDeliveryMethod.Network;
                }
                catch (Exception)
                {
                    return false;
                }

                Console.WriteLine("Richte Verbindung ein mit Server: \n    " + this.Host + "\n    Anmeldename: " + this.Anmeldename + "\n    Port: " + _smtpclient.Port);
                return true;
            }

            /// <summary>
            /// One outgoing mail for one addressee. The constructor copies the address fields into
            /// the inherited Empfänger, and Themen holds the sections from which the HTML body is
            /// built.
            /// </summary>
            public class Komplettmail : EMail
            {
                private string _vorlage;
                private List<Thema> _themen = new List<Thema>();

                public Komplettmail(Adressat adressat)
                {
                    // The values are copied into the Adressat created by the EMail constructor, so
                    // later changes to the passed adressat do not reach this mail.
                    this.Empfänger.EMail1 = adressat.EMail1;
                    this.Empfänger.Anrede1 = adressat.Anrede1;
                    this.Empfänger.Nachname1 = adressat.Nachname1;
                    this.Empfänger.Cc = adressat.Cc;
                    this.Empfänger.Bcc = adressat.Bcc;
                    this._vorlage = adressat.Vorlagendatei;
                    // Each mail gets its own empty attachment dictionary, keyed by the caller's
                    // numbering.
                    this.Anhänge = new Dictionary<int, EMail.Anhang>();
                }

                public string EmailVollText { get; set; }
                public string Absender { get; set; }
                public string Vorlage
                {
                    get
                    {
                        return this._vorlage;
                    }
                }
                public List<Thema> Themen
                {
                    get
                    {
                        return _themen;
                    }
                    set
                    {
                        _themen = value;
                    }
                }
            }
            /// <summary>
            /// One section of an HTML mail body: an optional h2 heading, text before the table, the
            /// table and text after it. The static properties return opening tags with inline
            /// styles that the callers close.
            /// </summary>
            public class Thema
            {
                public string Name
                {
                    get { return this._name; }
                    set { this._name = value; }
                }
                public string InfoZeile_prä
                {
                    get { return _infozeile_prä; }
                    set { _infozeile_prä = value; }
                }
                public string InfoZeile_suff
                {
                    get { return _infozeile_suff; }
                    set { _infozeile_suff = value; }
                }
                public bool Tabelle_mit_Rahmen { get; set; }
                public bool Tabelle_mit_Spaltenüberschriften { get; set; }
                public DataTable Tabelle { get { return _tabelle; } set { _tabelle = value; } }

                public static string CSSp
                {
                    get { return @"<p style = ""font-family: tahoma;font-size: 12px;""> "; }
                }
                public static string CSSh2
                {
                    get { return @"<h2 style = ""font-family: tahoma;text-align: left;color: black;font-size: 13px;text-decoration: underline;""> "; }
                }
                public static string CSStable
                {
                    get { return @"<table style = ""text-align:left;background-color:white;font-family: tahoma;font-size: 12px; width:90%; ""> "; }
                }
                /// <summary>
                /// The int becomes the border width in pixels; Mail_Erstelle_Tabelle passes 1 for a
                /// framed table and 0 for none. Example: CSStd(1) gives "border:1px solid green".
                /// </summary>
                public static string CSStd(int rahmenstärke)
                {
                    return @"<td style = ""font-family: tahoma;font-size: 12px;color:black; background-color:white; border:" + rahmenstärke + "px solid green;\"> ";
                }
                public static string CSSth
                {
                    get
                    {
                        return @"<th style = ""display: table-cell;vertical-align: inherit; font-weight: bold; text-align: left; color:white; background-color:yellowgreen; border:1px solid black;""> ";
                    }
                }
                /// <summary>
                /// Returns an empty builder when there is no suffix text, so callers can append the
                /// result without checking.
                /// </summary>
                public StringBuilder Mail_Erstelle_ThemenSuffix()
                {
                    StringBuilder builder_suff = new StringBuilder("");
                    if (this._infozeile_suff.Length > 0)
                    {
                        builder_suff = new StringBuilder(CSSp + this._infozeile_suff + "</p>");
                    }
                    return builder_suff;
                }
                /// <summary>
                /// Writes the heading only for a non-empty name and the prefix paragraph only for a
                /// non-empty prefix; with both empty the builder stays empty.
                /// </summary>
                public StringBuilder Mail_Erstelle_Themenüberschrift()
                {
                    StringBuilder themenüberschriftundprä = new StringBuilder("");
                    if (Allgemein.NVL(this._name, "") != "")
                    {
                        themenüberschriftundprä.AppendLine(CSSh2 + this._name + "</h2>");
                    }
                    if (Allgemein.NVL(this._infozeile_prä, "") != "")
                    {
                        themenüberschriftundprä.AppendLine(CSSp);
                        themenüberschriftundprä.Append(this._infozeile_prä);
                        themenüberschriftundprä.AppendLine("</p>");
                        themenüberschriftundprä.AppendLine(CSSp);

                    }
                    return themenüberschriftundprä;
                }

                /// <summary>
                /// Builds the table row by row from _tabelle. Column captions come from
                /// DataColumn.ToString, which gives the column name, and are written only when
                /// Tabelle_mit_Spaltenüberschriften is set.
                /// </summary>
                public StringBuilder Mail_Erstelle_Tabelle()
                {
                    StringBuilder tabelle = new StringBuilder("");
                    tabelle.AppendLine(CSStable);
                    tabelle.AppendLine("  <tr>");
                    foreach (DataColumn spalte in _tabelle.Columns)
                    {
                        if (this.Tabelle_mit_Spaltenüberschriften)
                            tabelle.Append(CSSth + spalte?.ToString() + " </th>");
                    }

                    if (this.Tabelle_mit_Spaltenüberschriften)
                        tabelle.AppendLine("</tr>");

                    foreach (DataRow zeile in _tabelle.Rows)
                    {
                        tabelle.Append("<tr>");
                        // ItemArray follows column order; DBNull.ToString returns "", so database
                        // nulls appear as empty cells.
                        foreach (Object zelle in zeile.ItemArray)
                        {
                            if (this.Tabelle_mit_Rahmen)
                                tabelle.Append(CSStd(1) + zelle?.ToString() + " </td>"
                                );
                            else
                                tabelle.Append(CSStd(0) + zelle?.ToString() + " </td>");
                        }
                        tabelle.Append("  </tr>");
                        tabelle.AppendLine("");
                    }
                    tabelle.AppendLine("</table>");

                    return tabelle;
                }
                private string _name = "";
                private string _infozeile_prä = "";
                private string _infozeile_suff = "";
                /// <summary>
                /// Public field that backs the Tabelle property; starts as an empty DataTable,
                /// which gives a table without data rows.
                /// </summary>
                public DataTable _tabelle = new DataTable();
            }
        }

        /// <summary>
        /// Common settings for both sides, filled by Lesen from T_EMAIL_CLIENT. The field defaults
        /// apply whenever the row lacks the matching optional column.
        /// </summary>
        public class EMailClientDaten
        {
            public bool erfolg;
            private bool _tatsächlichverschicken;
            public StringBuilder status = new StringBuilder("");
            /// <summary>
            /// Defaults to test mode; Lesen sets false only for an explicit "NEIN" in TESTMODUS.
            /// </summary>
            private bool _testmodus = true; // testmodus um Fälle zu simulieren
            /// <summary>
            /// Used when MAX_GROESSE_MAILANHAENGE is missing or not convertible.
            /// </summary>
            private int _maxzulaessigeanhanggroesse = 20;
            private string _aktion_bei_Überschreitung_der_max_zulaessigen_Anhanggroesse = "Fehler";

            /// <summary>
            /// Ignores the result of Lesen; both derived classes use the parameterless constructor
            /// instead and keep Lesen's result themselves.
            /// </summary>
            public EMailClientDaten(Datenbankfunktionen.mdb MDB, Datenbankfunktionen.Orcl ORCL, string ksi, string EinOderAusgang)
            {
                Lesen(MDB, ORCL, ksi, EinOderAusgang);
            }
            public EMailClientDaten()
            {


            }
            public string Host { get; internal set; }
            public int Port { get; internal set; }
            public string Anmeldename { get; internal set; }
            public string Passwort { get; internal set; }
            public string Eingangsprotokoll { get; internal set; }
            public string Absender { get; internal set; }
            public bool TatsächlichVerschicken
            {
                get { return _tatsächlichverschicken; }
                internal set { _tatsächlichverschicken = value; }
            }
            public bool Testmodus
            {
                get { return _testmodus; }
                internal set { _testmodus = value; }
            }
            public int Max_zulaessige_Anhanggroesse
            {
                get { return _maxzulaessigeanhanggroesse; }
                internal set { _maxzulaessigeanhanggroesse = value; }
            }
            public string Aktion_bei_Überschreitung_der_max_zulaessigen_Anhanggroesse
            {
                get { return _aktion_bei_Überschreitung_der_max_zulaessigen_Anhanggroesse; }
                internal set { _aktion_bei_Überschreitung_der_max_zulaessigen_Anhanggroesse = value; }
            }

            // holt die Clientparameter aus ORACLE 
            internal bool Lesen(Datenbankfunktionen.mdb MDB, Datenbankfunktionen.Orcl ORCL, string ksi, string EinOderAusgang)
            {
                // Checks the schema name, picks the T_EMAIL_CLIENT row for the direction and the
                // location, and copies host, port, login, decrypted password and flags from the
                // first row. It returns false on an invalid schema, no rows, a missing column
                // required for the direction or any other exception. The schema pattern matches
                // the one in LeseParameterAusOracle, since ksi is concatenated into the SQL.
                if (!Regex.IsMatch(ksi ?? "", @"^[A-Za-z0-9_$#]+$"))
                {
                    return false;
                }
                // EinOderAusgang is placed in quotes unchecked; the callers in this class pass
                // only "EIN" or "AUS".
                string abfr = "SELECT * FROM " + ksi + ".T_EMAIL_CLIENT" +
                                   " WHERE EINAUS = '" + EinOderAusgang + "' ";
                // The location filter depends only on whether either of two fixed marker files
                // exists; the first case adds one ORT value, and otherwise "Kunde" is used.
                if (File.Exists(@"X:\CyraRia\_Verwaltung\[-CyraRia Identifikation SYVELIO-].txt")
                    || File.Exists(@"X:\SYVELIO Systemhaus\CyraRia\Verwaltung\[-CyraRia Identifikation SYVELIO-].txt"))
                {
                    abfr += " AND ORT = 'SYVELIO'";
                }
                else
                {
                    abfr += " AND ORT = 'Kunde'";
                }
                try
                {
                    ORCL.Abfrage("anmeldedaten", abfr, "ANMELDENAME");
                    if (ORCL.AbfragenDict["anmeldedaten"].Values.Count == 0)
                    {
                        return false;
                    }

                    // Only the first row is used; if several rows match, the others are ignored.
                    Host = ORCL.AbfragenDict["anmeldedaten"].First().Value["HOST"];
                    Port = Convert.ToInt32(ORCL.AbfragenDict["anmeldedaten"].First().Value["PORT"]);
                    Anmeldename = ORCL.AbfragenDict["anmeldedaten"].First().Value["ANMELDENAME"];
                    // The PWD column is stored encrypted and decrypted here, so Passwort holds the
                    // usable login value.
                    Passwort = StringVerschluesselung.TripleDes.Decrypt(ORCL.AbfragenDict["anmeldedaten"].First().Value["PWD"]);
                    try
                    {
                        // A missing EIN_PROTOKOLL column fails only for incoming settings;
                        // outgoing settings go on without it.
                        Eingangsprotokoll = ORCL.AbfragenDict["anmeldedaten"].First().Value["EIN_PROTOKOLL"];
                    }
                    catch
                    {
                        if (!(EinOderAusgang == "AUS")) return false;
                    }
                    try
                    {
                        // A missing ABSENDER column fails only for outgoing settings, with a
                        // message box; incoming settings go on.
                        Absender = ORCL.AbfragenDict["anmeldedaten"].First().Value["ABSENDER"];
                    }
                    catch
                    {
                        if (!(EinOderAusgang == "EIN"))
                        {
                            MeldungsFenster.Zeigen("Fehler in der Parametrierung! (Angabe des Absenders für die ausgehenden EMails fehlt)\r\nBitte an SYVELIO melden");
                            return false;
                        }
                    }

                    // Case-insensitive: "ja" or "JA" give true, and anything else, including an
                    // empty value, gives false.
                    if (ORCL.AbfragenDict["anmeldedaten"].First().Value["TATS_VERSCHICKEN"].ToString().ToUpper() == "JA")
                    {
                        this.TatsächlichVerschicken = true;
                    }
                    else
                    {
                        this.TatsächlichVerschicken = false;
                    }
                    // Inverted check: only "NEIN" in any case turns test mode off, so an empty or
                    // unknown value keeps it on.
                    if (ORCL.AbfragenDict["anmeldedaten"].First().Value["TESTMODUS"].ToString().ToUpper() != "NEIN")
                    {
                        this.Testmodus = true;
                    }
                    else
                    {
                        this.Testmodus = false;
                    }
                    try
                    {
                        // Convert.ToInt16 throws for values above 32767 or for non-numeric text;
                        // the empty catch then keeps the default of 20.
                        this.Max_zulaessige_Anhanggroesse = Convert.ToInt16(ORCL.AbfragenDict["anmeldedaten"].First().Value["MAX_GROESSE_MAILANHAENGE"]);
                    }
                    catch
                    {
                    }
                    try
                    {
                        // A missing column keeps the default "Fehler".
                        this.Aktion_bei_Überschreitung_der_max_zulaessigen_Anhanggroesse = ORCL.AbfragenDict["anmeldedaten"].First().Value["AKTION_MAXGROESSE_UEBERSCHRTTN"].ToString();
                    }
                    catch
                    {
                    }                    
                    

                    return true;

                }
                catch (Exception ee)
                {
                    // Any other failure, such as a missing required column like HOST or PWD, ends
                    // in a message box and false.
                    MeldungsFenster.Zeigen(ee);
                    return false;
                }

            }
        }

        /// <summary>
        /// Base mail shared by incoming and outgoing mails: an addressee, plain fields, and
        /// attachments numbered by int key.
        /// </summary>
        public class EMail : Protokollierung
        {
            Adressat _adressat;
            Dictionary<int, Anhang> _anhaenge = new Dictionary<int, Anhang>();
            public EMail()
            {
                _adressat = new Adressat();
            }
            public string Absender { get; set; }
            public Adressat Empfänger
            {
                get { return _adressat; }
                set { _adressat = value; }
            }
            public string Id_Aufgabe { get; set; }
            public string Betreff { get; set; }
            public string Eingangsdatum { get; set; }
            public int MailIndexPop3 { get; set; }
            public string Text { get; set; }
            public Dictionary<int, Anhang> Anhänge
            {
                get { return _anhaenge; }
                set { _anhaenge = value; }
            }
            /// <summary>
            /// Adds up file sizes in MB, with bytes / 1024 / 1024. Example: 3,145,728 bytes count
            /// as 3.0. If Length throws, for example for a missing file, that attachment adds
            /// nothing to the total. The out builder gets one "name: size MB" line per attachment,
            /// rounded to two decimals.
            /// </summary>
            public double Anhänge_HoleGesamtgroesse_MB(out StringBuilder templistemitanhangdateien)
            {
                templistemitanhangdateien = new StringBuilder();
                double dateigroesse = 0;
                double gesamtgroesse = 0;
                foreach (Anhang zumVersendenderAnhang in _anhaenge.Values)
                {
                    try
                    {
                        dateigroesse = Convert.ToDouble(zumVersendenderAnhang.DateiFürVersand.Length) / 1024 / 1024;
                        gesamtgroesse += dateigroesse;
                    }
                    catch
                    {
                    }
                    templistemitanhangdateien.AppendLine(zumVersendenderAnhang.DateiFürVersand.Name + ":\t" + Math.Round(dateigroesse, 2) + " MB");
                }
                return gesamtgroesse;
            }
            /// <summary>
            /// Keeps one attachment per full path, the first one that the Values enumeration
            /// yields, and renumbers the keys from 1 without gaps. Example: {1: a.pdf, 2: b.pdf, 3:
            /// a.pdf} becomes {1: a.pdf, 2: b.pdf}.
            /// </summary>
            public void Anhänge_EntferneMehrfache()
            {
                List<Anhang> anhaenge_einzigartig = new List<Anhang>();
                anhaenge_einzigartig = this._anhaenge.Values.GroupBy(elem => new { elem.DateiFürVersand.FullName }).Select(group => group.First()).ToList();
                this._anhaenge.Clear();
                // A fresh dictionary replaces the cleared one, so the renumbered keys start from
                // an empty map.
                this._anhaenge = new Dictionary<int, Anhang>();
                int z = 1;
                foreach (Anhang anhd in anhaenge_einzigartig)
                {
                    this._anhaenge.Add(z, anhd);
                    z++;
                }
            }

            /// <summary>
            /// Attachment entry in one of two forms: a file to send, or a type with a BODYSTRUCTURE
            /// substring. Fields that the chosen constructor does not set stay null, so
            /// DateiFürVersand is null for the second form.
            /// </summary>
            public class Anhang
            {
                FileInfo _dateifürversand;
                string _dateityp;
                string _bodystructure_substring;

                public Anhang(FileInfo DateipfadFürVersand)
                {
                    this._dateifürversand = DateipfadFürVersand;
                }
                public Anhang(string DateiTyp, string BODYSTRUCTURE_SUBSTRING)
                {
                    this._dateityp = DateiTyp;
                    this._bodystructure_substring = BODYSTRUCTURE_SUBSTRING;
                }
                public FileInfo DateiFürVersand
                {
                    get
                    {
                        return _dateifürversand;
                    }
                    set
                    {
                        _dateifürversand = value;
                    }
                }
                public string BODYSTRUCTURE_Substring
                {
                    get
                    {
                        return _bodystructure_substring;
                    }
                    set
                    {
                        _bodystructure_substring = value;
                    }
                }
                public string Dateityp
                {
                    get
                    {
                        return _dateityp;
                    }
                    set
                    {
                        this._dateityp = value;
                    }
                }
            }
        }

        /// <summary>
        /// Extends Adresse with a template file, Cc and Bcc. All three default to "" rather than
        /// null, so callers can concatenate them safely.
        /// </summary>
        public class Adressat : Adresse
        {
            private string _vorlagendatei = "";

            private string _cc = ""; // cc:  xyz@mail
            private string _bcc = ""; // bcc:  xyz@mail

            public Adressat()
            {
            }
            /// <summary>
            /// Leaves Cc and Bcc at their "" defaults; the six-argument form below sets them as
            /// well.
            /// </summary>
            public Adressat(string EMail, string Nachname, string Anrede, string VorlagenDatei)
            {
                this.EMail1 = EMail;
                this.Nachname1 = Nachname;
                this.Anrede1 = Anrede;
                this._vorlagendatei = VorlagenDatei;
            }
            public Adressat(string EMail, string Nachname, string Anrede, string VorlagenDatei, string Cc, string Bcc)
            {
                this.EMail1 = EMail;
                this.Nachname1 = Nachname;
                this.Anrede1 = Anrede;
                this._vorlagendatei = VorlagenDatei;
                this._cc = Cc;
                this._bcc = Bcc;
            }
            public string Bcc
            {
                get
                {
                    return _bcc;
                }
                set
                {
                    _bcc = value;
                }
            }
            public string Cc
            {
                get
                {
                    return _cc;
                }
                set
                {
                    _cc = value;
                }
            }
            public string Vorlagendatei
            {
                get
                {
                    return _vorlagendatei;
                }
                set
                {
                    _vorlagendatei = value;
                }
            }
        }
        #endregion
    }
    #endregion
}
