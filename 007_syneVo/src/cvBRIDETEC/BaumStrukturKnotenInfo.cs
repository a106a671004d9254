#region using
#endregion
namespace cvBRIDETEC
{
	//
	// Zusammenfassung:
	//     Liefert Informationen zum ausgewählten Knoten im Strukturbaum auf diversen Register-Formularen
	public class BaumStrukturKnotenInfo
	{
		public enum eArt
		{
			Objekt,
			Ordner
		}

		public string TabId = "";
		public string SchluesselWert = "";
		/// <summary>
		/// A new instance is a folder node until Art is set; check Art before relying on the object
		/// identifiers.
		/// </summary>
		public eArt Art = eArt.Ordner;
		/// <summary>
		/// Tree levels start at 1, not 0.
		/// </summary>
		public int Stufe = 1;
		public string ObjektKennung = "";
		public string ObjektKennungLang = "";

		//
		// Zusammenfassung:
		//     Standardkonstruktor
		public BaumStrukturKnotenInfo()
		{
		}
	}
}
