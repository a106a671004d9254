using System;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;

namespace SYVELIO
{
    public class Datei
    {
        [DllImport("Shlwapi.dll", CharSet = CharSet.Unicode)]
        public static extern uint AssocQueryString( ASSOCF flags, ASSOCSTR str, 
            string pszAssoc, string pszExtra, [Out]StringBuilder pszOut, ref uint pcchOut );

        /// <summary>
        /// Gibt das Programm an, welches mit der übergebenen Endung ausgeführt wird.
        /// </summary>
        /// <param name="erweiterung">Die Endung, mit der der Programmnamen abgefragt werden soll.</param>
        /// <param name="nurFriendlyAppName">true: Anzeigename des Programms statt des Programmpfads.</param>
        /// <returns></returns>
        public static string GibStandardProgramm( string erweiterung, bool nurFriendlyAppName, bool fehlermeldungAusgeben = false )
        {
            if ( string.IsNullOrEmpty( erweiterung ) )
            {
                if ( fehlermeldungAusgeben )
                    throw new ArgumentNullException( "erweiterung" );

                return string.Empty;
            }

            // Adds a leading dot if missing, so "pdf" and ".pdf" give the same result.
            if ( erweiterung[ 0 ] != '.' )
                erweiterung = "." + erweiterung;

            uint pcchOut = 0;
            try
            {
                // The first call passes no buffer to get the needed length; 1 is the code it
                // returns in that case.
                if ( AssocQueryString( ASSOCF.ASSOCF_NONE, ( nurFriendlyAppName ? ASSOCSTR.ASSOCSTR_FRIENDLYAPPNAME : ASSOCSTR.ASSOCSTR_EXECUTABLE ), erweiterung, null, null, ref pcchOut ) != 1 ) 
                    throw new InvalidOperationException( "Kann Standardprogramm nicht ermitteln" );

                // pcchOut counts characters including the terminating null.
                StringBuilder pszOut = new StringBuilder( (int)pcchOut );
                if ( AssocQueryString( ASSOCF.ASSOCF_NONE, ( nurFriendlyAppName ? ASSOCSTR.ASSOCSTR_FRIENDLYAPPNAME : ASSOCSTR.ASSOCSTR_EXECUTABLE ), erweiterung, null, pszOut, ref pcchOut ) != 0 ) 
                    throw new InvalidOperationException( "Kann Standardprogramm nicht ermitteln" );
                return pszOut.ToString();

            }
            catch( Exception ex )
            {
                // Failures show a message box only when asked; this flag also controls whether
                // empty input throws.
                if ( fehlermeldungAusgeben )
                    MessageBox.Show( ex.Message );

                return string.Empty;
            }

        }

        /// <summary>
        /// Überträgt den Pfad einer Quelldatei und benennt die neue Zieldatei um.
        /// </summary>
        /// <param name="QuellPfad">Der Originalpfad.</param>
        /// <param name="DateiName">Der zu kopierende Dateiname.</param>
        /// <returns></returns>
        public static string PfadUebertragen( string QuellPfad, string DateiName )
        {
            string sNeuerPfad = string.Empty;

            try
            {
                // Returns null for invalid path characters. A root path gives a null directory,
                // which ends up as a leading backslash.
                sNeuerPfad = System.IO.Path.GetDirectoryName( QuellPfad );
            }
            catch ( Exception )
            {
                return null;
            }

            return string.Format( @"{0}\{1}", sNeuerPfad, DateiName );

        }

        /// <summary>
        /// Ermittelt den Namen des aktuellen Programms und gibt den kompletten Dateipfad inklusive Dateinamen aus.
        /// </summary>
        /// <returns></returns>
        public static string ProgPfad()
        {
            // This is the path of the assembly containing this code, which may be a library rather
            // than the exe.
            return Assembly.GetExecutingAssembly().Location;
        }



        /// <summary>
        /// Entfernt aus einem gegebenen Text alle Zeichen, die in Dateinamen nicht verwendet werden dürfen.
        /// </summary>
        /// <param name="PfadAlt">Der zu bereinigende Pfad.</param>
        /// <param name="NeuesZeichen">Ein optional einzufügendes Zeichen an Stelle des vormaligen.</param>
        /// <returns></returns>
        public static string UnerlaubteZeichenErsetzen( string PfadAlt, string NeuesZeichen )
        {
            // Works only on file name characters, so backslashes in a full path are replaced as
            // well.
            foreach ( char unerlaubtesZeichen in Path.GetInvalidFileNameChars() )
                PfadAlt = PfadAlt.Replace( System.Convert.ToString( unerlaubtesZeichen ), NeuesZeichen );

            return PfadAlt;
        }
    }

}
