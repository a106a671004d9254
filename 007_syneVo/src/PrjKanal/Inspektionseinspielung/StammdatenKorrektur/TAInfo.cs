namespace PrjKanal.Inspektionseinspielung.StammdatenKorrektur
{
  /// <summary>
  /// Ein Textattribut eines Objekts: Objektnummer, Verweis und Suffix/Präfix.
  /// </summary>
  public struct TAInfo
  {
    public int ENum;
    public string Verweis;
    public string SuffixPrefix;
  }
}
