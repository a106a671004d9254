namespace PrjObviro
{
    //#############################################################################################
    //# Projectname:      VA-Backend
    //# Programm:         Release.cs
    //# Kurzbeschreibung: Informationen im Header von Programmen und Fehlerfenster
    //#############################################################################################

    /// <summary>
    /// Informationen im Programmheader und im Fehlerfenster
    /// </summary>
    public class Release
    {
        /// <summary>
        /// Ausgabe für Titelzeile von Backend
        /// </summary>
        public readonly string sRelease = "NEW multimodell interface V001.0";
    }
}
