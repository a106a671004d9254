using System;

namespace syvaVio.UdvRechteVwg
{
	/// <summary>
	/// Element für die Eigenschaftsliste (Elementinformationen)
	/// </summary>
	public class UDVEigenschaft
	{
		/// <summary>
		/// Name der Feldgruppe
		/// </summary>
		public string FeldGruppe;

		/// <summary>
		/// Aliasname des Feldes aus der UDV SQLite-DB
		/// </summary>
		public string FeldName;

        /// <summary>
        /// Originalname des Feldes aus der UDV SQLite-DB
        /// </summary>
        public string FeldNameOriginal;

        /// <summary>
        /// Info-Text auf den beschriftungsformularfeld geschrieben wird
        /// </summary>
        public string FeldBeschreibung;

        /// <summary>
		/// Feldtyp
		/// </summary>
		public string FeldTyp;

        /// <summary>
        /// Format für die Anzeige
        /// </summary>
        public string Format;

		/// <summary>
		/// Wert des entsprechenden Datensatzes
		/// </summary>
		public string FeldWert;
        /// <summary>
        /// Wert des entsprechenden Datensatzes
        /// entsprechend der Vorgabe des Feldtyps und des eventuell vorhandenen Formats formatiert
        /// </summary>
        public string FeldWertFormatiert
        {
            get
            {
                
                // String fields are returned unchanged, even when a Format is set.
                if (this.FeldTyp == "String")
                {
                    return FeldWert;
                }

                DateTime d;
                // DateTime is parsed with the current culture and shown as a short date ("d").
                // Format is ignored for this type.
                if (this.FeldTyp == "DateTime" && DateTime.TryParse(FeldWert, out d))
                {
                    return d.ToString("d");
                }

                // Without a Format, numeric values keep their raw text.
                if (string.IsNullOrEmpty(this.Format))
                {
                    return FeldWert;
                }

                // Numeric types parse with the current culture. A failed parse or an unlisted type
                // falls through to the raw FeldWert. Example: Int32 "1234" with Format "N0" gives
                // "1,234" in an English culture.
                float f;
                if (this.FeldTyp == "Single" && Single.TryParse(FeldWert, out f))
                {
                    return f.ToString(Format);
                }
                
                double fd;
                if (this.FeldTyp == "Double" && Double.TryParse(FeldWert, out fd))
                {
                    return fd.ToString(Format);
                }

                decimal fdec;
                if (this.FeldTyp == "Decimal" && Decimal.TryParse(FeldWert, out fdec))
                {
                    return fdec.ToString(Format);
                }

                short s;
                if (this.FeldTyp == "Int16" && Int16.TryParse(FeldWert, out s))
                {
                    return s.ToString(Format);
                }

                int i;
                if (this.FeldTyp == "Int32" && Int32.TryParse(FeldWert, out i))
                {
                    return i.ToString(Format);
                }

                long l;
                if (this.FeldTyp == "Int64" && Int64.TryParse(FeldWert, out l))
                {
                    return l.ToString(Format);
                }

                return FeldWert;
            }
        }

        /// <summary>
        /// wenn das Feld eine Referenz ist, steht hier das entsprechende SQL-Kommando (z.B. aus der Projektverwaltung), ansonsten "" 
        /// </summary>
        public string Referenz_SQL = "";

        /// <summary>
        /// Feld sichtbar (angezeigt) bei der Objektauskunft
        /// default = true
        /// </summary>
        public bool sichtbar = true;
	}
}
