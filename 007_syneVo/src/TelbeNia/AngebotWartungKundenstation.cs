/*
 * Keeps the main form passed in at construction and declares two enumerations: the kinds of
 * document and the two output formats, Word and PDF.
 */
using System.Windows.Forms;
using System.Data.OleDb;
using Word = Microsoft.Office.Interop.Word;

namespace TelbeNia
{
    public class AngebotWartungKundenstation
    {
        syneVo.FormHaupt m_FormHaupt;
        
        public AngebotWartungKundenstation(syneVo.FormHaupt FormHauptEin)
        {
            this.m_FormHaupt = FormHauptEin;
        }

        /// <summary>
        /// Member names join their words with underscores because enum identifiers cannot hold
        /// spaces.
        /// </summary>
        public enum Dokument
        {
            Kalkulation,
            Angebot,
            Zusendung_Angebot,
            Vertrag,
            Kündigung_Neuangebot,
            Vertrag_Rücksendung
        }

        public enum Format
        {
            Word,
            PDF
        }
    }
}
