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
        None = 5000,
        Double = 5001,
        Point2d = 5002,
        Int16 = 5003,
        Angle = 5004,
        Text = 5005,
        ObjectId = 5006,
        SelectionSet = 5007,
        Orientation = 5008,
        Point3d = 5009,
        Int32 = 5010,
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
