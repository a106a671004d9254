namespace PrjKanal.Inspektionseinspielung.StammdatenKorrektur
{
  /// <summary>
  /// Eine Zeile aus T_Kanal_Layer: Layer-Präfix je Kanalnutzung und Rohrsystem.
  /// </summary>
  public struct LayerDef
  {
    public string Kanalnutzung;
    public string Rohrsystem;
    public string LayerPräfix;
  }
}
