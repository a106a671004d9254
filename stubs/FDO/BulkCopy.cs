// Ersatz für Autodesk.Fdo.Fdo.Utilities.BulkCopy: kopiert Features je Abbildungsklasse (mit Filter)
// von der Quell- in die Zielverbindung des FDO-Ersatzes.
using System.Collections.ObjectModel;
using System.Linq;
using OSGeo.FDO;
using OSGeo.FDO.Connections;

namespace Autodesk.Fdo.Fdo.Utilities.BulkCopy
{
    /// <summary>Werte für BulkCopy.Options (Bitmaske).</summary>
    public static class BulkCopyOptions
    {
        public const int ErrorOnDataLoss = 1;
        public const int Overwrite = 2;
    }

    public class MappingClass
    {
        public string SourceClassName { get; set; }
        public string TargetClassName { get; set; }
        public OSGeo.FDO.Filter.Filter Filter { get; set; }
    }

    public class MappingClassCollection : Collection<MappingClass>
    {
    }

    public class MappingSchema
    {
        public string SourceSchemaName { get; set; }
        public string TargetSchemaName { get; set; }
        public MappingClassCollection MappingClasses { get; } = new MappingClassCollection();
    }

    public class MappingSchemaCollection : Collection<MappingSchema>
    {
    }

    public class BulkCopy
    {
        public IConnection SourceConnection { get; set; }
        public IConnection TargetConnection { get; set; }
        public MappingSchemaCollection MappingSchemas { get; } = new MappingSchemaCollection();
        public int TransactionSize { get; set; }
        public int Options { get; set; }

        /// <summary>Kopiert alle Features jeder Abbildungsklasse, die ihren Filter erfüllen.</summary>
        public void Execute()
        {
            var quelle = (SqliteFeatureConnection)SourceConnection;
            var ziel = (SqliteFeatureConnection)TargetConnection;
            foreach (MappingSchema schema in MappingSchemas)
                foreach (MappingClass mc in schema.MappingClasses)
                {
                    string qKlasse = SqliteFeatureConnection.Klasse(mc.SourceClassName);
                    string zKlasse = SqliteFeatureConnection.Klasse(mc.TargetClassName ?? mc.SourceClassName);
                    var ids = quelle.Treffer(qKlasse, mc.Filter);
                    var spalten = quelle.Spalten(qKlasse).Where(s => s != "FeatId").ToList();
                    ziel.KlasseSicherstellen(zKlasse, spalten);
                    if ((Options & BulkCopyOptions.Overwrite) != 0)
                        using (var leeren = ziel.Befehl("DELETE FROM [" + zKlasse + "]"))
                            leeren.ExecuteNonQuery();
                    if (ids.Count == 0)
                        continue;
                    var t = ziel.Db.BeginTransaction();
                    using (var lesen = quelle.Befehl("SELECT " + string.Join(", ", spalten.Select(s => "[" + s + "]")) + " FROM [" + qKlasse + "] WHERE FeatId IN (" + string.Join(",", ids) + ")"))
                    using (var r = lesen.ExecuteReader())
                    using (var schreiben = new System.Data.SQLite.SQLiteCommand("INSERT INTO [" + zKlasse + "] (" + string.Join(", ", spalten.Select(s => "[" + s + "]")) + ") VALUES ("
                        + string.Join(", ", spalten.Select((s, i) => "@p" + i)) + ")", ziel.Db, t))
                    {
                        while (r.Read())
                        {
                            schreiben.Parameters.Clear();
                            for (int i = 0; i < spalten.Count; i++)
                                schreiben.Parameters.AddWithValue("@p" + i, r.GetValue(i));
                            schreiben.ExecuteNonQuery();
                        }
                    }
                    t.Commit();
                }
        }
    }
}
