// Ersatz für System.Data.OleDb (Access-Engine): vorläufige Typen, bis der Ersatz über SQLite steht.
namespace JetOleDb
{
    public class OleDbConnection { }
    public class OleDbCommand { }
    public class OleDbDataReader { }
    public class OleDbDataAdapter { }
    public class OleDbParameter { }
    public class OleDbTransaction { }
    public class OleDbException : System.Exception { }
    public class OleDbEnumerator { }
    public class OleDbFactory { }
    public class OleDbConnectionStringBuilder { }
}
