/*
 * Holds one land parcel as a mutable data object: an integer id plus municipality, cadastral
 * district, parcel number and street as strings, all set by the constructor and each readable and
 * writable through its own property.
 */
namespace PrjDALRARIX
{
/// <summary>
/// Ein Flurstück, repräsentiert als Objekt
/// </summary>
	public class Flurstück
	{
#region Felder
#region private Felder
	   private int _id;
	   /// <summary>
	   /// The empty-string defaults are always overwritten by the constructor, which stores
	   /// whatever it is given, null included.
	   /// </summary>
	   private string _flurstuecksnummer = "";
	   private string _gemeinde = "";
	   private string _gemarkung = "";
	   private string _strasse = "";
#endregion
#endregion

#region Konstruktor

	   public Flurstück(int id, string gemeinde, string gemarkung, string flurstücksnummer, string strasse)
	   {
		  _id = id;
		  _gemeinde = gemeinde;
		  _gemarkung = gemarkung;
		  _flurstuecksnummer = flurstücksnummer;
		  _strasse = strasse;
	   }

	   #endregion

	   #region Eigenschaften

	   public int Id
	   {
		  get { return _id; }
		  set { _id = value; }
	   }

	   public string Gemeinde
	   {
		  set { _gemeinde = value; }
		  get { return _gemeinde; }
	   }

	   public string Gemarkung
	   {
		  set { _gemarkung = value; }
		  get { return _gemarkung; }
	   }

	   public string Strasse
	   {
		  set { _strasse = value; }
		  get { return _strasse; }
	   }

	   public string Flurstücksnummer
	   {
		  set { _flurstuecksnummer = value; }
		  get { return _flurstuecksnummer; }
	   }

#endregion
	}
}
