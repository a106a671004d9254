namespace syneVo
{
    /// <summary>
    /// Datenbanksystem einer Datenquelle (Spalte DBMS in T_Daten_Provider)
    /// </summary>
    public enum DBMS
    {
        Jet,
        MSAccess,
        MySQL,
        Oracle,
        Postgres,
        SQLServer,
        SQLite
    }
}
