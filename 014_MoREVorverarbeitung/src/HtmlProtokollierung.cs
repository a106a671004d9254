using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace MoRE.Vorverarbeitung
{
    /// <summary>
    /// HTML-Protokoll einer Vorverarbeitung: ein Rahmen (Body) mit dem Platzhalter "HierkommtderBody",
    /// in den die gesammelten Tabellen (BodyElemente) eingesetzt werden.
    /// </summary>
    public class HtmlProtokollierung
    {
        public const string Platzhalter = "HierkommtderBody";

        public HtmlProtokollierung()
        {
            Body = Rahmen("");
            BodyElemente = new StringBuilder();
        }

        public StringBuilder Body { get; set; }

        public StringBuilder BodyElemente { get; set; }

        /// <summary>
        /// HTML-Seite mit Überschrift; an der Stelle des Platzhalters kommen später die Elemente hinein.
        /// </summary>
        public static StringBuilder Rahmen(string titel)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("<!DOCTYPE html>");
            sb.AppendLine("<html><head><meta charset=\"utf-8\"><title>" + WebUtility.HtmlEncode(titel) + "</title>");
            sb.AppendLine("<style>table{border-collapse:collapse;margin-bottom:1em}td,th{border:1px solid #999;padding:2px 6px;text-align:left}</style>");
            sb.AppendLine("</head><body>");
            sb.AppendLine("<h1>" + WebUtility.HtmlEncode(titel) + "</h1>");
            sb.AppendLine(Platzhalter);
            sb.AppendLine("</body></html>");
            return sb;
        }

        /// <summary>
        /// Tabelle Name/Wert mit Überschrift. Ist ein Dateipfad angegeben, steht er unter der Tabelle.
        /// </summary>
        public static StringBuilder Erstelle_Tabelle(string überschrift, Dictionary<string, string> inhaltdatatable, string dateipfad = "")
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("<h2>" + WebUtility.HtmlEncode(überschrift) + "</h2>");
            sb.AppendLine("<table>");
            if (inhaltdatatable != null)
                foreach (KeyValuePair<string, string> zeile in inhaltdatatable)
                    sb.AppendLine("<tr><th>" + WebUtility.HtmlEncode(zeile.Key) + "</th><td>" + WebUtility.HtmlEncode(zeile.Value ?? "") + "</td></tr>");
            sb.AppendLine("</table>");
            if (!string.IsNullOrEmpty(dateipfad))
                sb.AppendLine("<p>" + WebUtility.HtmlEncode(dateipfad) + "</p>");
            return sb;
        }

        /// <summary>
        /// Schreibt die Seite (Body) in die Datei.
        /// </summary>
        public void SchreibeInDatei(string dateiname)
        {
            File.WriteAllText(dateiname, Body.ToString(), Encoding.UTF8);
        }
    }
}
