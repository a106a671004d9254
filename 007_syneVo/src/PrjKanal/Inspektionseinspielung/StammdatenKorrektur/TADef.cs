/*
 * Holds the object, reference, part, name, prefix, suffix and decimal-place settings.
 */
namespace PrjKanal.Inspektionseinspielung.StammdatenKorrektur
{
  public class TADef
  {
    public string Objekt;
    public string Verweis;
    public int Teil;
    public string DeskName;
    public string Praefix;
    public string Suffix;
    public int Dezimalstellen = -1;
  }
}
