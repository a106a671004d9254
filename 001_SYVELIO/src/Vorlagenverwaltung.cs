/*
 * Copies the template file held in Datei into a cvUDV folder under the user's temp directory and
 * returns an ExcelDatei for the copy. One method picks the first free numbered name so earlier
 * copies stay; the other writes a fixed name and overwrites. Both reset the inherited _status to
 * true first and set it false on failure, with an Ereignis in Meldungsliste, so _status reflects
 * only the latest call. Datei must be set beforehand, since both methods read its Extension and
 * FullName.
 */
using System;
using SYVELIO;
using System.IO;
using System.Windows;
namespace SYVELIO
{
    public class Vorlagenverwaltung : Protokollierung
    {
        
        /// <summary>
        /// Template whose file is copied; the copy keeps its extension.
        /// </summary>
        private FileInfo _datei;
        public FileInfo Datei
        {
            set
            {
                this._datei = value;
            }
            get
            {
                return _datei;
            }
        }

        public ExcelDatei datErstelleKopieInTempMitHochgezaehlterNummer(string NamensstammDerKopieOhneNummer)
        {

            _status = true;

            // GetTempPath ends with a separator, so the stem sits directly inside cvUDV.
            string UDVPfad = Path.GetTempPath() + "cvUDV\\" + NamensstammDerKopieOhneNummer;
            
            int VersionsNummer = 1;
            
            // Counts up to the first unused name: with Vorlage_1 and Vorlage_2 present, the copy
            // becomes Vorlage_3 plus the template's extension.
            while (File.Exists(UDVPfad + "_" + VersionsNummer.ToString() + _datei.Extension))
            {
                VersionsNummer++;
                Console.WriteLine("   Hochzählen der Versionsnummer " + VersionsNummer.ToString());
            }
            FileInfo KopieDatei = new FileInfo(UDVPfad + "_" + VersionsNummer.ToString() + _datei.Extension);

          
            if (!Directory.Exists(KopieDatei.Directory.ToString()))
                Directory.CreateDirectory(KopieDatei.Directory.FullName);

            // Stays null if the copy or the ExcelDatei construction throws, so callers get null on
            // failure.
            ExcelDatei xlKopieDatei = null;
            try
            {
                File.Copy(_datei.FullName, KopieDatei.FullName);
                xlKopieDatei = new ExcelDatei(KopieDatei);
            }
            catch
            {
                // Any exception, such as a missing template, lands here.
                _status = false;
                this.Meldungsliste.Add(new Ereignis(true, "Kopie mit hochgezählter Nummer " + KopieDatei.FullName + " konnte nicht erstellt werden.\nBitte überprüfen:\n - existiert die Vorlagendatei\n" + _datei.FullName + "\n ? \n- gibt es im User\\temp-Ordner einen Ordner cvUDV?\n", true, true, 1));
            }


            return xlKopieDatei;
        }

        /// <summary>
        /// Überschreibt bestehende Datei!
        /// </summary>
        public ExcelDatei datErstelleKopieUeberschreibeAlteDatei(string NameDerKopieOhneErweiterung)
        {

            _status = true;
            // If creating this folder fails, _status turns false but the method still goes on to
            // try the copy.
            string UDVPfad = Path.GetTempPath().ToString() + "cvUDV\\";
            
            //PfadNameKopie muss auf Existenz geprüft werden, ob cvUDV Verzeichnis unter "TempPath" existiert. Falls nicht, neu anlegen!

            if (!Directory.Exists(UDVPfad))
            {
                try
                {
                    Directory.CreateDirectory(UDVPfad);
                }
                catch (Exception ex)
                {
                    
                    this.Meldungsliste.Add(new Ereignis(true, "cvUDV-Ordner konnte im Temp-Verzeichnis (" + UDVPfad  + ") nicht angelegt werden.\r\n" + ex));
                    _status = false;

                }
                
            }

            FileInfo KopieDatei = new FileInfo(UDVPfad + NameDerKopieOhneErweiterung + _datei.Extension);

            // Built before the copy exists and returned even when copying fails.
            ExcelDatei xlKopieDatei = new ExcelDatei(KopieDatei);

            // Dieser Funktton überschreibt vorhandene Datei!
            try
            {
                this.Meldungsliste.Add(new Ereignis(false, "Kopiere\r\n" + _datei.FullName + "\r\nnach \r\n" + KopieDatei.FullName));
                // The third argument lets File.Copy replace an earlier copy of the same name.
                File.Copy(_datei.FullName, KopieDatei.FullName,true);
                xlKopieDatei.Applikation.Quit();
            
            }
            catch
            {
                _status = false;
                this.Meldungsliste.Add(new Ereignis(true, "Die Kopie \n" +KopieDatei + "\n konnte nicht erstellt werden.\n\n War die Datei evtl. noch geöffnet?\n\nDann alte Datei bitte schliessen und \nSonderfunktion nochmals neu starten!\n\n Fals nicht, überprüfen Sie bitte:\n- existiert die Vorlagendatei\n" + _datei.FullName + "\n?\n- gibt es im User\\temp-Ordner einen Ordner cvUDV?\n",true,true,1));
                
                // Quit is called on both paths, so the returned object has its Applikation already
                // quit.
                xlKopieDatei.Applikation.Quit();
            }
            return xlKopieDatei;
        }
    }


     
}
