namespace RennoLix
{
  /// <summary>
  /// Die Arten der Inserts, mit denen der IsybauXmlImportDatenbankSchreiber die ISYBAU-XML-Datensätze
  /// in den Importbereich schreibt (je Art ein gecachter Befehl).
  /// </summary>
  public enum InsertCommandArt
  {
    ImportUntersuchung,
    Auftrag,
    InspizierteAbwassertechnischeAnlage,
    OptischeInspektionRohrleitung,
    OptischeInspektionKnoten,
    Dichtheitspruefung,
    WeitereDichtheitspruefungsObjekte,
    InspektionsdatenZustandRohrleitung,
    InspektionsdatenZustandKnoten,
    Film,
    FilmObjekte
  }
}
