// Ersatz für Autodesk.AutoCAD.ApplicationServices (AutoCAD .NET-Schnittstelle): das Programm mit einem aktiven
// Dokument (Zeichnung und Befehlszeile). Befehle, die ein Zusatz mit SendStringToExecute anstößt, werden gesammelt
// (ausgeführt hätte sie AutoCAD nach dem laufenden Befehl).
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public class Document
    {
        /// <summary>
        /// neues Dokument mit leerer Zeichnung
        /// </summary>
        public Document()
        {
            Database = new Database();
            Editor = new Editor(this);
            GesendeteBefehle = new List<string>();
        }

        public Database Database { get; private set; }

        public Editor Editor { get; private set; }

        /// <summary>
        /// mit SendStringToExecute angestoßene Befehlstexte
        /// </summary>
        public List<string> GesendeteBefehle { get; private set; }

        public void SendStringToExecute(string command, bool activate, bool wrapUpInactiveDoc, bool echoCommand)
        {
            GesendeteBefehle.Add(command);
        }
    }

    public class DocumentCollection
    {
        internal DocumentCollection()
        {
            MdiActiveDocument = new Document();
        }

        public Document MdiActiveDocument { get; set; }
    }

    /// <summary>
    /// Hauptfenster des Programms (nur sein Handle)
    /// </summary>
    public class Window
    {
        internal Window()
        {
        }

        public IntPtr Handle { get { return new IntPtr(1); } }
    }
}

namespace Autodesk.AutoCAD.ApplicationServices.Core
{
    public static class Application
    {
        static Application()
        {
            NativErsatz.Laden();
        }

        private static readonly DocumentCollection s_Dokumente = new DocumentCollection();
        private static readonly Window s_Hauptfenster = new Window();

        public static DocumentCollection DocumentManager { get { return s_Dokumente; } }

        public static Window MainWindow { get { return s_Hauptfenster; } }
    }
}
