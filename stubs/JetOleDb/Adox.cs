// Ersatz für ADOX (Microsoft ADO Ext. for DDL and Security) und ADODB (Microsoft ActiveX Data Objects), soweit der Code
// damit leere Access-Dateien anlegt: Catalog.Create legt hier eine leere SQLite-Datei an (über den Jet-Ersatz).
using System;
using System.Data.SQLite;
using System.IO;
using JetOleDb;

namespace ADOX
{
    public interface Catalog
    {
        object ActiveConnection { get; set; }
        object Create(string ConnectString);
    }

    public class CatalogClass : Catalog
    {
        public object ActiveConnection { get; set; }

        /// <summary>Legt die Datei aus "Data Source=" an (Fehler wie Jet, wenn sie schon da ist) und öffnet eine Verbindung darauf.</summary>
        public object Create(string ConnectString)
        {
            var b = new OleDbConnectionStringBuilder(ConnectString);
            string pfad = OleDbConnection.DateiPfad(b.DataSource);
            if (File.Exists(pfad))
            {
                throw new System.Runtime.InteropServices.COMException("Datenbank ist bereits vorhanden.", unchecked((int)0x80040E17));
            }
            SQLiteConnection.CreateFile(pfad);
            var con = new ADODB.ConnectionClass();
            con.Open(ConnectString);
            ActiveConnection = con;
            return con;
        }
    }

    public class Table
    {
        public string Name { get; set; }
    }
}

namespace ADODB
{
    public interface _Connection
    {
        void Close();
    }

    public interface Connection : _Connection
    {
    }

    public class ConnectionClass : Connection
    {
        private OleDbConnection m_Verbindung;

        public void Open(string ConnectionString)
        {
            m_Verbindung = new OleDbConnection(ConnectionString);
            m_Verbindung.Open();
        }

        public void Close()
        {
            if (m_Verbindung == null) throw new System.Runtime.InteropServices.COMException("Der Vorgang ist für ein geschlossenes Objekt nicht zulässig.", unchecked((int)0x800A0E78));
            m_Verbindung.Close();
            m_Verbindung = null;
        }
    }
}
