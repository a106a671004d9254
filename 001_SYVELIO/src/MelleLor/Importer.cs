namespace MelleLor
{
    /// <summary>
    /// Prozessor für die Übernahme von Daten (der Import selbst liegt in BearbeiteAufgabe der abgeleiteten Klasse).
    /// </summary>
    public abstract class Importer : Prozessor
    {
        protected Importer() : base()
        {
        }

        protected Importer(bool ausgabefensterAnzeigen) : base(ausgabefensterAnzeigen)
        {
        }
    }
}
