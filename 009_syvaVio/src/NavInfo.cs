using Microsoft.Win32;
using System.Windows.Forms;

namespace syvaVio {
	/// <summary>
	/// Wird für Ist- und Sollwert der Navigation benutzt.
	/// </summary>
	public class NavInfo {
		public string ObjektKennung = "";	//Projekt/Datei-relevanter Teil des pa_objektkennung-Wertes des Datensatzes
		/// <summary>
		/// Suchen fills this with the Rechtswert as the first and the Hochwert as the second
		/// argument, after both parsed as numbers.
		/// </summary>
		public SYVELIO.Komplex Punkt = new SYVELIO.Komplex();
	}
}
