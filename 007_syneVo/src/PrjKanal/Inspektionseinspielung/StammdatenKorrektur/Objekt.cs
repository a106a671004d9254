namespace PrjKanal.Inspektionseinspielung.StammdatenKorrektur
{
  /// <summary>
  /// Objektarten der Kanal-Objekte, deren Stammdaten korrigiert werden.
  /// </summary>
  public enum eObjektTyp
  {
    Schacht,
    Schachtdeckel,
    Haltung,
    Leitungspunkt,
    Leitung
  }

  /// <summary>
  /// Ein Kanal-Objekt: Art, Bezeichnung und Objektnummer (ENum).
  /// </summary>
  public struct Objekt
  {
    public eObjektTyp Typ;
    public string Bezeichnung;
    public int ENum;
  }
}
