/*
 * Plain data holders for objects, their fields, hierarchy definitions, data values and external
 * files; none of them has behaviour beyond its constructor's defaults.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace syneVo
{
    public class UDVFeld
    {
        public string m_FeldName;
        public string m_FeldAlias;
        public string m_FeldGruppe;
        public string m_FeldIndex;
        public string m_FeldWert;
        public string m_FeldArt;
        public string m_FeldTyp;
        public bool m_Ausblenden;
        public bool m_NichtLeer;
        public bool m_PersonenbezogeneDaten;
        public string m_Zuordnung;
        public string m_UeberschriftFormat;
        public string m_UeberschriftFarbe;
        public Int32 m_UeberschriftGroesse;
        public Int32 m_Leerzeichen;
			
        /// <summary>
        /// This constructor sets nothing, so strings start null, bools false and Int32 fields 0;
        /// strings need a null check before use.
        /// </summary>
        public UDVFeld()
        {
        }
    }

    public class UDVObjekt
    {
        public string m_ObjektTyp;
        public string m_ObjektHerkunft;
        public string m_ObjektId;
        public string m_ObjektName;
        public string m_ObjektNummer;
        public string m_Textzusatz;
        /// <summary>
        /// m_Filter is the only UDVObjekt string the constructor does not set, so it stays null
        /// while the others start empty.
        /// </summary>
        public string m_Filter;
        public string m_NFCId;
        public string m_ObjektBezeichner;
        public string m_Bezeichner;
        public string m_Laengengrad;
        public string m_Breitengrad;
        public string m_MultiformularIds;
        public string m_Benutzer;
        public string m_Farbe;
        public Int32 m_AnzahlGruppen;
        public Int32 m_AnzahlFotos;

        public List<UDVFeld> m_Felder;
        public List<DokuVorlage> m_DokuVorlagen;
        public List<UDVDaten> m_Daten;

        /// <summary>
        /// The three lists are created here, so code can append fields, templates and data without
        /// creating them first.
        /// </summary>
        public UDVObjekt()
        {
            m_ObjektTyp = "";
            m_ObjektHerkunft = "";
            m_ObjektId = "";
            m_ObjektName = "";
            m_ObjektNummer = "";
            m_Textzusatz = "";
            m_NFCId = "";
            m_ObjektBezeichner = "";
            m_Bezeichner = "";
            m_Laengengrad = "";
            m_Breitengrad =  "";
            m_MultiformularIds = "";
            m_Benutzer = "";
            m_Farbe = "";
            m_AnzahlGruppen = 0;
            m_AnzahlFotos = 0;

            m_Felder = new List<UDVFeld>();
            m_DokuVorlagen = new List<DokuVorlage>();
            m_Daten = new List<UDVDaten>();
        }
    }

    public class UDVObjektHierarchie
    {
        public string m_ObjektTyp;
        public string m_ObjektTrenner;
        public string m_TabellenName;
        public string[] m_FeldNamen;

        /// <summary>
        /// m_FeldNamen is not created here and stays null until it is assigned.
        /// </summary>
        public UDVObjektHierarchie()
        {
            m_ObjektTyp = "";
            m_ObjektTrenner = "";
            m_TabellenName = "";
        }
    }

    public class UDVDaten
    {
        public string m_ObjektTyp;
        public string m_ObjektId;
        public string m_FeldName;
        public string m_FeldWert;
			
        /// <summary>
        /// Like UDVFeld, every field starts null because the constructor sets nothing.
        /// </summary>
        public UDVDaten()
        {
        }
    }

    public class ExterneDatei
    {
        public string m_ObjektTyp;
        public string m_ObjektId;
        public string m_FeldName;
        public string m_DateiPfad;

        /// <summary>
        /// The empty constructor leaves all four strings null until they are assigned.
        /// </summary>
        public ExterneDatei()
        {
        }
    }
}
