// Ersatz für Autodesk.AutoCAD.Runtime (AutoCAD .NET-Schnittstelle): Befehlsattribut, Datentypen der Ergebnispuffer, Ausnahme.
using System;

namespace Autodesk.AutoCAD.Runtime
{
    /// <summary>
    /// Kennzeichnet eine statische Methode als Befehl der Befehlszeile (Name wie eingegeben)
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class CommandMethodAttribute : Attribute
    {
        public CommandMethodAttribute(string globalName)
        {
            GlobalName = globalName;
        }

        public string GlobalName { get; private set; }
    }

    /// <summary>
    /// Typcodes der Ergebnispuffer (Lisp)
    /// </summary>
    public enum LispDataType
    {
        Int16 = 5003,
    }

    /// <summary>
    /// Fehler der Zeichnungsdatenbank (z.B. gelöschtes Objekt öffnen, Layer 0 löschen, Schlüssel fehlt)
    /// </summary>
    public class Exception : System.Exception
    {
        public Exception(string meldung) : base(meldung)
        {
        }
    }
}
