/*
 * Holds an object paired with one attribute name and its value.
 */
namespace PrjKanal.Inspektionseinspielung.StammdatenKorrektur
{
  public class StammDatum
  {
    public Objekt Obj;
    public string AttributName;
    public string AttributWert;
  }
}
