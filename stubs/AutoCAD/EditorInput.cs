// Ersatz für Autodesk.AutoCAD.EditorInput (AutoCAD .NET-Schnittstelle): Befehlszeile mit Eingabeaufforderungen und
// Auswahlsätzen. Die Antworten auf Aufforderungen stellt der Gastgeber vorher in Editor.Antworten ein (Text, Handle
// eines Elementes, Handles einer Auswahl mit Komma getrennt); fehlt eine Antwort, gilt die Aufforderung als abgebrochen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.EditorInput
{
    /// <summary>
    /// Only three statuses exist here, so a caller never gets the other AutoCAD statuses, such as
    /// None or Keyword.
    /// </summary>
    public enum PromptStatus
    {
        Cancel = -5002,
        Error = -5001,
        OK = 5100,
    }

    public abstract class PromptOptions
    {
        protected PromptOptions(string message)
        {
            Message = message;
        }

        public string Message { get; set; }
    }

    public class PromptStringOptions : PromptOptions
    {
        public PromptStringOptions(string message) : base(message)
        {
        }

        public bool AllowSpaces { get; set; }
    }

    /// <summary>
    /// AutoCAD's options also offer SetRejectMessage and AddAllowedClass to limit what may be
    /// picked, but this stub has neither and accepts any element whose handle is given.
    /// </summary>
    public class PromptEntityOptions : PromptOptions
    {
        public PromptEntityOptions(string message) : base(message)
        {
        }
    }

    public class PromptResult
    {
        internal PromptResult(PromptStatus status, string text)
        {
            Status = status;
            StringResult = text;
        }

        public PromptStatus Status { get; private set; }
        public string StringResult { get; private set; }
    }

    public class PromptEntityResult : PromptResult
    {
        internal PromptEntityResult(PromptStatus status, ObjectId id) : base(status, "")
        {
            ObjectId = id;
        }

        public ObjectId ObjectId { get; private set; }
    }

    public class PromptSelectionResult
    {
        internal PromptSelectionResult(PromptStatus status, SelectionSet value)
        {
            Status = status;
            Value = value;
        }

        public PromptStatus Status { get; private set; }
        public SelectionSet Value { get; private set; }
    }

    public class SelectedObject
    {
        internal SelectedObject(ObjectId id)
        {
            ObjectId = id;
        }

        public ObjectId ObjectId { get; private set; }
    }

    /// <summary>
    /// This stub offers only Count and enumeration, while AutoCAD's SelectionSet also has
    /// GetObjectIds and an indexer.
    /// </summary>
    public class SelectionSet : IEnumerable
    {
        private readonly List<SelectedObject> m_Objekte;

        internal SelectionSet(IEnumerable<ObjectId> ids)
        {
            m_Objekte = ids.Select(i => new SelectedObject(i)).ToList();
        }

        public int Count { get { return m_Objekte.Count; } }

        public IEnumerator GetEnumerator() { return m_Objekte.GetEnumerator(); }
    }

    /// <summary>
    /// Auswahlfilter: alle Bedingungen müssen passen. Typ (0), Blockname (2), Layer (8) mit AutoCAD-Platzhaltern,
    /// Anwendungsname der XData (1001): das Element trägt XData dieser Anwendung.
    /// </summary>
    public class SelectionFilter
    {
        static SelectionFilter()
        {
            NativErsatz.Laden();
        }

        public SelectionFilter(TypedValue[] value)
        {
            Werte = value ?? new TypedValue[0];
        }

        internal TypedValue[] Werte { get; private set; }

        [DllImport("AcadErsatz", CharSet = CharSet.Unicode, EntryPoint = "acutWcMatchEx")]
        private static extern bool WcMatch(string str, string pat, bool ignoreCase);

        internal bool Passt(Entity ent)
        {
            foreach (TypedValue tv in Werte)
            {
                string muster = Convert.ToString(tv.Value);
                switch (tv.TypeCode)
                {
                    case (short)DxfCode.Start:
                        if (!WcMatch(ent.DxfName, muster, true)) return false;
                        break;
                    case (short)DxfCode.BlockName:
                        if (!WcMatch(ent.BlockName, muster, true)) return false;
                        break;
                    case (short)DxfCode.LayerName:
                        if (!WcMatch(ent.Layer, muster, true)) return false;
                        break;
                    case (short)DxfCode.ExtendedDataRegAppName:
                        ResultBuffer xd = ent.XData;
                        if (xd == null || !xd.AsArray().Any(x => x.TypeCode == (short)DxfCode.ExtendedDataRegAppName && WcMatch(Convert.ToString(x.Value), muster, true)))
                            return false;
                        break;
                    // AutoCAD filters also accept other group codes, such as colour 62, and -4
                    // operators for OR and NOT groups, but any such code throws here.
                    default:
                        throw new NotSupportedException("Filtercode " + tv.TypeCode + " kennt der AutoCAD-Ersatz nicht");
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Befehlszeile des Dokuments
    /// </summary>
    public class Editor
    {
        private readonly ApplicationServices.Document m_Doc;

        internal Editor(ApplicationServices.Document doc)
        {
            m_Doc = doc;
            Antworten = new Queue<string>();
            ImpliedSelection = new ObjectId[0];
            Protokoll = new StringBuilder();
        }

        /// <summary>
        /// Antworten auf die nächsten Eingabeaufforderungen (vom Gastgeber eingestellt)
        /// </summary>
        public Queue<string> Antworten { get; private set; }

        /// <summary>
        /// Text der Befehlszeile: Aufforderungen, Antworten, WriteMessage
        /// </summary>
        public StringBuilder Protokoll { get; private set; }

        /// <summary>
        /// zuletzt mit SetImpliedSelection gesetzte Auswahl (Griffe)
        /// </summary>
        public ObjectId[] ImpliedSelection { get; private set; }

        private string Antwort(string aufforderung)
        {
            Protokoll.Append(aufforderung);
            if (Antworten.Count == 0)
            {
                Protokoll.AppendLine("*Abbruch*");
                return null;
            }
            string antwort = Antworten.Dequeue();
            Protokoll.AppendLine(antwort);
            return antwort;
        }

        private IEnumerable<Entity> Elemente()
        {
            return m_Doc.Database.Objekte.OfType<Entity>().Where(e => !e.IsErased);
        }

        public PromptResult GetString(PromptStringOptions options)
        {
            string antwort = Antwort(options.Message);
            if (antwort == null)
                return new PromptResult(PromptStatus.Cancel, "");
            // ohne AllowSpaces beendet ein Leerzeichen die Eingabe
            if (!options.AllowSpaces && antwort.IndexOf(' ') >= 0)
                antwort = antwort.Substring(0, antwort.IndexOf(' '));
            return new PromptResult(PromptStatus.OK, antwort);
        }

        public PromptEntityResult GetEntity(PromptEntityOptions options)
        {
            string antwort = Antwort(options.Message + ": ");
            if (antwort == null)
                return new PromptEntityResult(PromptStatus.Cancel, ObjectId.Null);
            Entity ent = ElementZuHandle(antwort);
            if (ent == null)
                return new PromptEntityResult(PromptStatus.Error, ObjectId.Null);
            return new PromptEntityResult(PromptStatus.OK, ent.ObjectId);
        }

        private Entity ElementZuHandle(string handle)
        {
            long wert;
            if (!long.TryParse(handle.Trim(), System.Globalization.NumberStyles.AllowHexSpecifier, null, out wert))
                return null;
            return Elemente().FirstOrDefault(e => e.Handle.Value == wert);
        }

        /// <summary>
        /// Auswahl durch den Anwender: die Antwort nennt die Handles (mit Komma getrennt); es bleiben die, die zum Filter passen
        /// </summary>
        public PromptSelectionResult GetSelection(SelectionFilter filter)
        {
            string antwort = Antwort("Objekte wählen: ");
            if (antwort == null)
                return new PromptSelectionResult(PromptStatus.Cancel, null);
            List<ObjectId> ids = new List<ObjectId>();
            foreach (string teil in antwort.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                Entity ent = ElementZuHandle(teil);
                if (ent != null && (filter == null || filter.Passt(ent)) && !ids.Contains(ent.ObjectId))
                    ids.Add(ent.ObjectId);
            }
            return Ergebnis(ids);
        }

        public PromptSelectionResult SelectAll(SelectionFilter filter)
        {
            return Ergebnis(Elemente().Where(e => filter == null || filter.Passt(e)).Select(e => e.ObjectId).ToList());
        }

        private static PromptSelectionResult Ergebnis(List<ObjectId> ids)
        {
            // eine leere Auswahl meldet AutoCAD als Fehler
            if (ids.Count == 0)
                return new PromptSelectionResult(PromptStatus.Error, null);
            return new PromptSelectionResult(PromptStatus.OK, new SelectionSet(ids));
        }

        public void SetImpliedSelection(ObjectId[] selectedObjects)
        {
            ImpliedSelection = (selectedObjects ?? new ObjectId[0]).ToArray();
        }

        public void WriteMessage(string message, params object[] parameter)
        {
            // AutoCAD prints the message on its command line, but here it only goes into
            // Protokoll, alongside the prompts and answers that Antwort logs.
            Protokoll.Append(string.Format(message, parameter));
        }
    }
}
