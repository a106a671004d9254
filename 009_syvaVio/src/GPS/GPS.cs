/*
 * Reads the first line of a semicolon-separated GPS log into a GPSInfo, converting geographic
 * coordinates to UTM, and also converts Gauss-Krüger coordinates to degrees and back. GibInfo
 * parses the fields by position. Values that already look like metric grid values are kept as they
 * are. Everything else goes as latitude and longitude through ConvertLatLongToUTM, which hands the
 * work to LatLongtoUTM and UTMLetterDesignator. diTransGK_Geo turns a Gauss-Krüger
 * Rechtswert/Hochwert on the Bessel ellipsoid into degrees, and diTransGeo_GK inverts it by
 * calling diTransGK_Geo repeatedly and correcting a starting guess. All methods are static and
 * share no state.
 */
using System;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;
using System.Globalization;

namespace syvaVio.GPS
{
    #region Klasse GPSInfo

    /// <summary>
    /// Unterklasse von GPS
    /// </summary>
    public class GPSInfo
    {
        /// <summary>
        /// 
        /// </summary>
        public string Zeit;
        /// <summary>
        /// 
        /// </summary>
        public double RechtsWert;
        /// <summary>
        /// 
        /// </summary>
        public double HochWert;
        /// <summary>
        /// 
        /// </summary>
        public double Hoehe;
        /// <summary>
        /// 
        /// </summary>
        public int nSatelliten;
        /// <summary>
        /// 
        /// </summary>
        public int Qualitaet;
        /// <summary>
        /// 
        /// </summary>
        public string UTMZone;
        /// <summary>
        /// 
        /// </summary>
        public string GPSSignal; // K=Keinen Signal für die GPS-Daten D=Es sind GPS-Daten vorhanden. U=Untersuchung nötig
    }

    #endregion Klasse GPSInfo

    #region Klasse GPS

    /// <summary>
    /// 
    /// </summary>
    public class GPS
    {

        #region GibInfo

        /// <summary>
        /// 
        /// </summary>
        /// <param name="LogPfadEin"></param>
        /// <returns></returns>
        public static GPSInfo GibInfo(string LogPfadEin)
        {
            // Locals collect the raw fields. Any field missing from a short line stays 0, so a
            // missing correction adds nothing.
            double dRechtsWert = 0;
            double dHochWert = 0;
            double dRechtsGPSKorrektur = 0;
            double dHochGPSKorrektur = 0;
            string sLogEintrag = "";
            GPSInfo GPSInfo = new GPSInfo();

            // A missing file, or a null or empty path, yields null rather than an empty GPSInfo.
            if (!File.Exists(LogPfadEin))
                return null;

            // Only the first line is read, decoded with the system default encoding. An empty file
            // leaves sLogEintrag as "".
            using (StreamReader reader = new StreamReader(LogPfadEin, Encoding.Default))
            {
                if (!reader.EndOfStream)
                {
                    sLogEintrag = reader.ReadLine();
                }
            }

            // An empty line splits into a single empty field, so only Zeit is set and every number
            // stays 0. Fields past index 7 fall through the switch unused.
            string[] LogEintraege = Regex.Split(sLogEintrag, ";");

            int i = 0;
            foreach (var LogEintrag in LogEintraege)
            {
                switch (i)
                {
                    case 0: // Zeit
                        GPSInfo.Zeit = LogEintrag;
                        break;
                    case 1: // Rechtswert
                        // Numbers must use '.' as the decimal separator whatever the machine
                        // culture is. An empty or non-numeric field throws a FormatException out
                        // of GibInfo.
                        dRechtsWert = Convert.ToDouble(LogEintrag, CultureInfo.InvariantCulture.NumberFormat);
                        break;
                    case 2: // Hochwert
                        dHochWert = Convert.ToDouble(LogEintrag, CultureInfo.InvariantCulture.NumberFormat);
                        break;
                    case 3: // Hoehe
                        GPSInfo.Hoehe = Convert.ToDouble(LogEintrag, CultureInfo.InvariantCulture.NumberFormat);
                        break;
                    case 4: // Anzahl der Satelliten
                        // Convert.ToInt16 parses with the current culture and throws an
                        // OverflowException above 32767. The result widens into the int field.
                        GPSInfo.nSatelliten = Convert.ToInt16(LogEintrag);
                        break;
                    case 5: // Qualität der GPS-Messung (1 = einfache GPS Messung / 2 = Differenz Korrektur GPS)
                        GPSInfo.Qualitaet = Convert.ToInt16(LogEintrag);
                        break;
                    case 6: // Rechtswert-Korrektur
                        dRechtsGPSKorrektur = Convert.ToDouble(LogEintrag, CultureInfo.InvariantCulture.NumberFormat);
                        break;
                    case 7: // Hochwert-Korrektur
                        dHochGPSKorrektur = Convert.ToDouble(LogEintrag, CultureInfo.InvariantCulture.NumberFormat);
                        break;
                }
                i++;
            }

            // Koordinatenumrechnung bei vorhandenen Zahlenwerten (in WGS84)
            if (dRechtsWert > 1000000 && dRechtsWert < 9999999)
            {
                // A Rechtswert strictly between 1,000,000 and 9,999,999 is taken as already
                // projected and copied unchanged (e.g. 3512345.6), and UTMZone stays null.
                // Anything else, e.g. 10.5, is treated as degrees, with Hochwert as latitude and
                // Rechtswert as longitude.
                GPSInfo.RechtsWert = dRechtsWert;
                GPSInfo.HochWert = dHochWert;
            }
            else
                ConvertLatLongToUTM(dHochWert, dRechtsWert, out GPSInfo.RechtsWert, out GPSInfo.HochWert, out GPSInfo.UTMZone);

            // The corrections are added in metres in both branches, after any conversion.
            GPSInfo.RechtsWert += dRechtsGPSKorrektur;
            GPSInfo.HochWert += dHochGPSKorrektur;

            return GPSInfo;
        }

        #endregion GibInfo

        #region TransLaengeBreiteNachUTM
        /// <summary>
        /// 
        /// </summary>
        /// <param name="LaengeEin"></param>
        /// <param name="BreiteEin"></param>
        /// <param name="dRechtsEin"></param>
        /// <param name="dHochEin"></param>
        /// <param name="RechtsWert"></param>
        /// <param name="HochWert"></param>
        /// <param name="UTMZone"></param>
        /// <returns></returns>
        public static bool TransLaengeBreiteNachUTM(double LaengeEin, double BreiteEin, double dRechtsEin, double dHochEin, out double RechtsWert, out double HochWert, out string UTMZone)
        {
            // BreiteEin is passed on as latitude and LaengeEin as longitude; the offsets are added
            // afterwards in metres. Always returns true.
            ConvertLatLongToUTM(BreiteEin, LaengeEin, out RechtsWert, out HochWert, out UTMZone);
            RechtsWert = RechtsWert + dRechtsEin;
            HochWert = HochWert + dHochEin;
            return true;
        }

        #endregion TransLaengeBreiteNachUTM

        #region UTM-Berechnung

        #region ConvertLatLongToUTM

        /// <summary>
        /// 
        /// </summary>
        /// <param name="dLat"></param>
        /// <param name="dLong"></param>
        /// <param name="Easting"></param>
        /// <param name="Northing"></param>
        /// <param name="UTMZone"></param>
        /// <returns></returns>
        private static bool ConvertLatLongToUTM(double dLat, double dLong,
                            out double Easting, out double Northing,
                            out string UTMZone)
        {
            // Only reorders the out parameters, since LatLongtoUTM yields northing before easting.
            // It always reports success and makes no range check on latitude or longitude.
            LatLongtoUTM(dLat, dLong, out Northing, out Easting, out UTMZone);
            return true;
        }

        #endregion

        #region LatLongtoUTM

        /// <summary>
        /// 
        /// </summary>
        /// <param name="Lat"></param>
        /// <param name="Long"></param>
        /// <param name="UTMNorthing"></param>
        /// <param name="UTMEasting"></param>
        /// <param name="Zone"></param>
        private static void LatLongtoUTM(double Lat, double Long,
                            out double UTMNorthing, out double UTMEasting,
                            out string Zone)
        {
            // Standard UTM on WGS 84: a is the equatorial radius in metres, eccSquared the first
            // eccentricity squared and k0 the scale factor on the central meridian.
            double a = 6378137.000;    // WGS 84 des Ellipsoiden
            double eccSquared = 0.00669438;     // WGS 84 des Ellipsoiden
            double k0 = 0.9996;
            double LongOrigin;
            double eccPrimeSquared;
            double N, T, C, A, M;
            // Atan(1) * 4 is pi.
            double Pi2 = System.Math.Atan(1) * 4;
            double Deg2Rad = Pi2 / 180;

            // Wraps longitudes east of 180 back into range: 190 gives 370 - 1 * 360 - 180 = -170.
            // The int cast truncates toward zero.
            double LongTemp = (Long + 180) - (int)((Long + 180) / 360) * 360 - 180; // -180.00 .. 179.9
            double LatRad = Lat * Deg2Rad;
            double LongRad = LongTemp * Deg2Rad;
            double LongOriginRad;
            int ZoneNumber;

            // Six-degree zones are numbered from 180° W: longitude 10.5 gives (int)(190.5 / 6) + 1
            // = 32.
            ZoneNumber = (int)((LongTemp + 180) / 6) + 1;

            // Between 56° and 64° N and from 3° to 12° E, zone 32 is used, so latitude 60,
            // longitude 4 moves from zone 31 to zone 32.
            if (Lat >= 56.0 && Lat < 64.0 && LongTemp >= 3.0 && LongTemp < 12.0)
                ZoneNumber = 32;

            // Spezielle Zonen für Svalbard
            if (Lat >= 72.0 && Lat < 84.0)
            {
                // Between 72° and 84° N only zones 31, 33, 35 and 37 are used from 0° to 42° E,
                // each widened over part of its neighbours. Zones 32, 34 and 36 never occur there.
                if (LongTemp >= 0.0 && LongTemp < 9.0)
                    ZoneNumber = 31;
                else if (LongTemp >= 9.0 && LongTemp < 21.0)
                    ZoneNumber = 33;
                else if (LongTemp >= 21.0 && LongTemp < 33.0)
                    ZoneNumber = 35;
                else if (LongTemp >= 33.0 && LongTemp < 42.0)
                    ZoneNumber = 37;
            }

            // Central meridian of the zone: zone 32 gives 31 * 6 - 180 + 3 = 9°.
            LongOrigin = (ZoneNumber - 1) * 6 - 180 + 3;  //+3 puts origin in middle of zone
            LongOriginRad = LongOrigin * Deg2Rad;

            // Latitude 50 in zone 32 gives "32U". Latitudes outside -80..84 get the letter 'Z'.
            Zone = ZoneNumber.ToString() + UTMLetterDesignator(Lat);

            // Second eccentricity squared, derived from the first.
            eccPrimeSquared = (eccSquared) / (1 - eccSquared);

            // N is the prime-vertical radius of curvature, T is tan² of the latitude, C is e'²
            // cos², and A is the longitude offset from the central meridian in radians times cos
            // latitude. These four feed the series below.
            N = a / System.Math.Sqrt(1 - eccSquared * System.Math.Sin(LatRad) * System.Math.Sin(LatRad));
            T = System.Math.Tan(LatRad) * System.Math.Tan(LatRad);

            C = eccPrimeSquared * System.Math.Cos(LatRad) * System.Math.Cos(LatRad);
            A = System.Math.Cos(LatRad) * (LongRad - LongOriginRad);

            // M is the meridian arc length from the equator to the latitude, expanded in powers of
            // eccSquared.
            M = a * ((1 - eccSquared / 4 - 3 * eccSquared * eccSquared / 64 - 5 * eccSquared * eccSquared * eccSquared / 256) * LatRad
                     - (3 * eccSquared / 8 + 3 * eccSquared * eccSquared / 32 + 45 * eccSquared * eccSquared * eccSquared / 1024) * System.Math.Sin(2 * LatRad)
                     + (15 * eccSquared * eccSquared / 256 + 45 * eccSquared * eccSquared * eccSquared / 1024) * System.Math.Sin(4 * LatRad)
                     - (35 * eccSquared * eccSquared * eccSquared / 3072) * System.Math.Sin(6 * LatRad));

            // The 500000 m false easting keeps eastings positive. A point on the central meridian
            // has A = 0 and gets exactly 500000.
            UTMEasting = (k0 * N * (A + (1 - T + C) * A * A * A / 6
                                         + (5 - 18 * T + T * T + 72 * C - 58 * eccPrimeSquared) * A * A * A * A * A / 120)
                         + 500000.0);

            UTMNorthing = (k0 * (M + N * System.Math.Tan(LatRad) * (A * A / 2 + (5 - T + 9 * C + 4 * C * C) * A * A * A * A / 24 + (61 - 58 * T + T * T + 600 * C - 330 * eccPrimeSquared) * A * A * A * A * A * A / 720)));
            // Southern latitudes get a 10000000 m false northing so that northings stay positive.
            if (Lat < 0)
                UTMNorthing = UTMNorthing + 10000000.0;
        }
        #endregion

        #region UTMLetterDesignator

        /// <summary>
        /// 
        /// </summary>
        /// <param name="Lat"></param>
        /// <returns></returns>
        private static char UTMLetterDesignator(double Lat)
        {
            char LetterDesignator;
            if ((84 >= Lat) && (Lat >= 72)) LetterDesignator = 'X';
            else if ((72 > Lat) && (Lat >= 64)) LetterDesignator = 'W';
            else if ((64 > Lat) && (Lat >= 56)) LetterDesignator = 'V';
            else if ((56 > Lat) && (Lat >= 48)) LetterDesignator = 'U';
            else if ((48 > Lat) && (Lat >= 40)) LetterDesignator = 'T';
            else if ((40 > Lat) && (Lat >= 32)) LetterDesignator = 'S';
            else if ((32 > Lat) && (Lat >= 24)) LetterDesignator = 'R';
            else if ((24 > Lat) && (Lat >= 16)) LetterDesignator = 'Q';
            else if ((16 > Lat) && (Lat >= 8)) LetterDesignator = 'P';
            else if ((8 > Lat) && (Lat >= 0)) LetterDesignator = 'N';
            else if ((0 > Lat) && (Lat >= -8)) LetterDesignator = 'M';
            else if ((-8 > Lat) && (Lat >= -16)) LetterDesignator = 'L';
            else if ((-16 > Lat) && (Lat >= -24)) LetterDesignator = 'K';
            else if ((-24 > Lat) && (Lat >= -32)) LetterDesignator = 'J';
            else if ((-32 > Lat) && (Lat >= -40)) LetterDesignator = 'H';
            else if ((-40 > Lat) && (Lat >= -48)) LetterDesignator = 'G';
            else if ((-48 > Lat) && (Lat >= -56)) LetterDesignator = 'F';
            else if ((-56 > Lat) && (Lat >= -64)) LetterDesignator = 'E';
            else if ((-64 > Lat) && (Lat >= -72)) LetterDesignator = 'D';
            else if ((-72 > Lat) && (Lat >= -80)) LetterDesignator = 'C';
            else LetterDesignator = 'Z'; //Fehler
            return LetterDesignator;
        }

        #endregion

        #endregion UTM-Berechnung

        #region Lage

        #region diTransGK_Geo
        /// <summary>
        ///   Transformiere von Gauß-Krüger nach  Geodätisch.
        /// </summary>
        /// <param name="Hoch"> Koordinate Y in m.
        /// <param name="Rechts">Koordinate X in m.
        /// <param name="Laenge"> Länge in Grad.
        /// <param name="Breite"> Breite in Grad. 
        /// </returns>
        public static bool diTransGK_Geo(double Hoch, double Rechts, out double Laenge, out double Breite)
        {
            // Inverse Gauss-Krüger on the Bessel ellipsoid with 3° zones. First the footpoint
            // latitude is found from the Hochwert. Then series corrections in the squared east
            // offset give latitude and longitude in degrees.
            int zone;
            double LaengeW, BreiteW, Vectr, LaengeM, LaengeD, BreiteD, Vectrb2, m_Vectr, m_R, m_t, m_etq, comdem, comdem2, comdem3;
            double U, Vect, tphi;

            double dPi = 4.0 * Math.Atan(1.0);	//	3.14159265358979
            double dRho = 180 / dPi;

            // m_ae is the Bessel semi-major axis and m_ee the second eccentricity squared. m_Q =
            // m_ae * sqrt(1 + m_ee) is therefore the polar radius of curvature. m_n to m_n4 are
            // the coefficients of the footpoint series.
            double m_ae = 6.37739715508e+06;		//Bessel
            double m_ee = 0.00671921879852;		//Bessel

            double m_Q = m_ae * Math.Sqrt(1 + m_ee);	//Bessel
            double m_b = 6.36674252115E+06;		//Bessel
            double m_n = 0.00500787550000;		//Bessel
            double m_n2 = 0.00002919540000;		//Bessel
            double m_n3 = 0.00000023300000;		//Bessel
            double m_n4 = 0.00000000220000;		//Bessel

            // Scale factor 1 on the central meridian.
            double m_k0 = 1.0;

            // Bestimme die Zone
            zone = (int)(Rechts / 1000000.0);
            // The millions digit(s) of the Rechtswert are the zone, and zone * 3 is the central
            // meridian: 3512345 gives zone 3 and 9°. m_R then becomes 3512345 - 3000000 - 500000 =
            // 12345 m east of that meridian.
            LaengeW = zone * 3.0;

            // Korrigiere Rechtswert
            m_R = Rechts - (LaengeW * 1000000.0) / 3.0 - 500000.0;

            // Berechne Breitengrenzen
            Vect = Hoch / m_k0 / m_b;

            // Vect is the Hochwert as an angle on a sphere of radius m_b. The series below turns
            // it into the footpoint latitude BreiteW in degrees.
            Vectr = Math.Cos(Vect);
            Vectrb2 = Vectr * Vectr;

            BreiteW = (Vect + Math.Sin(Vect) * Vectr * (m_n + Vectrb2 * (m_n2 + Vectrb2 * (m_n3 + Vectrb2 * m_n4)))) * dRho;
            // tphi holds the cosine of the footpoint latitude here and its tangent further down.
            // m_etq is eta², comdem = sqrt(1 + eta²) and comdem3 its square. m_Vectr ends as N²,
            // the square of the prime-vertical radius m_Q / comdem.
            tphi = Math.Cos(BreiteW / dRho);
            m_Vectr = tphi * tphi;
            m_etq = (m_ee) * (m_Vectr);
            comdem = Math.Sqrt(1 + m_etq);
            comdem3 = comdem * comdem;
            m_Vectr = (m_Q) / comdem;
            m_Vectr = m_Vectr * m_Vectr;

            tphi = Math.Tan(BreiteW / dRho);
            // U is tan² of the footpoint latitude, m_t is the square of the east offset in metres,
            // and comdem2 is k0².
            U = tphi * tphi;
            m_t = m_R * m_R;
            comdem2 = m_k0 * m_k0;

            // Breitengrenzen
            BreiteD = BreiteW - 0.5 * tphi * m_t / (comdem2) / (m_Vectr) * ((comdem3) - (1.0 / 12.0) * (5.0 + 3.0 * U + 6 * (m_etq) * (1 - U)) * m_t / (comdem2) / (m_Vectr)) * dRho;

            // Berechne Längengrenzen
            LaengeM = LaengeW / dRho + m_R / m_k0 / ((m_Q / comdem) * Math.Cos(BreiteW / dRho)) * (1.0 - (1.0 / 6.0) * m_t / (comdem2) / (m_Vectr) * (comdem3 + 2.0 * U - 0.05 * (5.0 + (U) * (28.0 + 24.0 * U)) * m_t / (comdem2) / (m_Vectr)));

            // LaengeM is in radians (central meridian plus offset), so it is converted to degrees.
            // The method always returns true.
            LaengeD = (LaengeM) * dRho;
            Laenge = LaengeD;
            Breite = BreiteD;

            return true;
        }
        #endregion diTransGK_Geo

        #region diTransGeo_GK

        //Rechtswert und Hochwert des Punktes, dann wird nach dem lokalen Referenzpunkt optimiert.
        public static bool diTransGeo_GK(double Laenge, double Breite, double m_R0, double m_H0, out double Rechts, out double Hoch)
        {
            // Inverts diTransGK_Geo numerically. m_R0 and m_H0 are the starting guess. Each round
            // maps the guess to degrees, turns the angular miss into metres on a sphere of radius
            // b0 and moves the guess by that amount.
            double LaengeWGS84, BreiteWGS84, OffLaenge, OffBreite;
            double x0, y0, Vec_Y, Vec_X;
            double b0 = 6366738.000000000;
            while (true)
            {
                x0 = m_H0;
                y0 = m_R0;

                // Laenge and Breite are compared directly with this result, so they must refer to
                // the same ellipsoid as diTransGK_Geo.
                diTransGK_Geo(x0, y0, out LaengeWGS84, out BreiteWGS84);
                OffLaenge = (Laenge - LaengeWGS84);
                OffBreite = (Breite - BreiteWGS84);

                // The latitude miss becomes north metres, and the longitude miss becomes east
                // metres shrunk by cos latitude. 0.001° of latitude gives 0.001 / 180 * pi *
                // 6366738 ≈ 111 m.
                Vec_X = (OffBreite) / 180.0 * Math.PI * b0;
                Vec_Y = (OffLaenge) / 180.0 * Math.PI * b0 * Math.Cos((BreiteWGS84) / 180.0 * Math.PI);

                // Konvergenz
                if (Math.Abs(Vec_X) < 0.1 && Math.Abs(Vec_Y) < 0.1)
                {
                    // The loop only ends once both steps are below 0.1 m; there is no limit on the
                    // number of rounds.
                    break;
                }
                // diTransGK_Geo reads the zone from the millions digit of the Rechtswert on every
                // round. The guess must therefore start in the intended zone, and the steps must
                // not carry it across a million boundary.
                m_R0 = y0 + Vec_Y;

                m_H0 = x0 + Vec_X;

            }

            // The outputs are the guess that passed the 0.1 m test.
            Hoch = m_H0;
            Rechts = m_R0;

            return true;
        }
        #endregion

        #region diTransGeoWGS84_GK
        /// <summary>
        /// Transformiere Vektoren von dem WGS84 Ellpsoid in Gauß Krüger.
        /// </summary>
        /// <param name="RechtsWert">Koordinate X in m.</param>
        /// <param name="HochWert">Koordinate Y in m.</param>
        /// <param name="LaengeWGS84">Länge in °.</param>
        /// <param name="BreiteWGS84">Breite in °.</param>
        public static bool diTransGeoWGS84_GK(double LaengeWGS84, double BreiteWGS84, double m_R0, double m_H0, out double Rechts, out double Hoch)
        {
            Rechts = 0;
            Hoch = 0;
            return true;
        }
        #endregion

        #endregion

    }

    #endregion Klasse UDVGPS

}
