/*
 * Holds plain in-memory records for surveying a supply point. A Speisepunkt root owns lists of
 * medium-voltage installations, low-voltage installations and transformers; each installation owns
 * bays, and each bay owns switches and, on the medium-voltage side, protection devices. Every
 * constructor except Dokument's and Stammdaten's takes a flag that, when true, stamps the object
 * with a freshly generated uppercase GUID string and, when false, leaves its identifier empty for
 * the caller to assign. All text fields start as empty strings, all counters at zero and all child
 * lists as new empty lists, so none of those fields is null right after construction. Stammdaten
 * stands apart as a flat record with fixed numbered slots for one medium-voltage installation, two
 * low-voltage installations and five transformers.
 */
using System;
using System.Collections.Generic;

namespace PrjObviro
{
    // Hilfsklassen für die Stammdaten
    public partial class SpeisepunktStammdaten
    {
        // Dokumenten Klasse
        public partial class Dokument
        {
            /// <summary>
            /// Takes no arguments and sets nothing. Unlike the other holders it has no new-object
            /// flag and creates no identifier, so documents get no GUID from this constructor.
            /// </summary>
            public Dokument()
            {

            }
        } // class Dokument

        // Speisepunkt Hauptklasse -------------------------------------------------------------------
        public class Speisepunkt
        {
            /// <summary>
            /// Starts as an empty string even when fgNeu is true. Unlike ALLG_ID_STATION it is
            /// never generated here, so whoever creates or loads the record must assign it.
            /// </summary>
            public string ID_ERFASSUNG;
            /// <summary>
            /// Starts at 0 and is not derived from anything in this class; any numbering is up to
            /// the code that fills the record.
            /// </summary>
            public int    NUMMER;

            /// <summary>
            /// Acts as this supply point's identifier: a new GUID string when built with fgNeu
            /// true, empty otherwise. The child classes and Stammdaten name their key ID_GUID
            /// instead, so code copying identifiers between them must map the names explicitly.
            /// </summary>
            public string ALLG_ID_STATION;
            public string ALLG_PROJEKTBEZEICHNUNG;
            public string ALLG_STATIONSBEZEICHNUNG;
            public string ALLG_ID_GEBAEUDE;
            public string ALLG_RAUM;
            /// <summary>
            /// Kept as plain text. Nothing here parses or checks it, so its format is whatever the
            /// writing code puts in.
            /// </summary>
            public string ALLG_DATUM;
            /// <summary>
            /// Four fixed person slots: a fifth person has nowhere to go, and unused slots stay
            /// empty strings rather than null.
            /// </summary>
            public string ALLG_PERSON1;
            public string ALLG_PERSON2;
            public string ALLG_PERSON3;
            public string ALLG_PERSON4;
            public string ALLG_BEMERKUNGEN;

            /// <summary>
            /// These three counters are independent of the lists below. The constructor sets them
            /// to 0, and nothing in this class keeps them equal to m_MSAnlagen.Count,
            /// m_NSAnlagen.Count or m_Trafos.Count, so code that adds or removes entries must
            /// update them itself if it relies on them.
            /// </summary>
            public int ANZAHL_MS_ANLAGEN;
            public int ANZAHL_NS_ANLAGEN;
            public int ANZAHL_TRAFOS;

            /// <summary>
            /// Child collections, created empty by the constructor. Each entry carries its own
            /// nested lists, so the supply point is the root of a tree that reaches down to
            /// individual switches and protection devices.
            /// </summary>
            public List<Mittelspannungsanlage>       m_MSAnlagen;
            public List<Niederspannungsanlage>       m_NSAnlagen;
            public List<Trafo>                       m_Trafos;
            /// <summary>
            /// Stores the constructor's flag unchanged; nothing in this class writes it again.
            /// Later code can use it to tell whether the object got a generated identifier or was
            /// built with an empty one.
            /// </summary>
            public bool                              m_fgNeu;

            /// <summary>
            /// Gives every field a non-null start value: strings empty, counters 0, lists new and
            /// empty. Only the station identifier depends on fgNeu.
            /// </summary>
            public Speisepunkt(bool fgNeu)
            {
                m_fgNeu = fgNeu;

                // Guid.NewGuid().ToString() gives the standard 36-character hyphenated form of 32
                // hex digits in groups of 8-4-4-4-12. ToUpper capitalises the letters, and the two
                // Replace calls strip any curly braces. With fgNeu false the result is the empty
                // string, so such an object has no identity until one is assigned.
                ALLG_ID_STATION         = ( m_fgNeu) ? Guid.NewGuid().ToString().ToUpper().Replace( "{","").Replace( "}","") : "";
                ID_ERFASSUNG            = "";
                NUMMER                  = 0;
                ALLG_PROJEKTBEZEICHNUNG = "";
                ALLG_STATIONSBEZEICHNUNG= "";
                ALLG_ID_GEBAEUDE        = "";
                ALLG_RAUM               = "";
                ALLG_DATUM              = "";
                ALLG_PERSON1            = "";
                ALLG_PERSON2            = "";
                ALLG_PERSON3            = "";
                ALLG_PERSON4            = "";
                ALLG_BEMERKUNGEN        = "";
                ANZAHL_MS_ANLAGEN       = 0;
                ANZAHL_NS_ANLAGEN       = 0;
                ANZAHL_TRAFOS           = 0;
                // Fresh lists per instance mean two supply points never share a child list, and
                // callers can Add straight away without a null check.
                m_MSAnlagen             = new List<Mittelspannungsanlage>();
                m_NSAnlagen             = new List<Niederspannungsanlage>();
                m_Trafos                = new List<Trafo>();
            }

        } // class Speisepunkt

        // Mittelspannungsanlage Klasse
        public class Mittelspannungsanlage
        {
            /// <summary>
            /// Identifier of the installation, set by the same rule as the station ID: a generated
            /// uppercase GUID when fgNeu is true, empty otherwise.
            /// </summary>
            public string ID_GUID;
            public int    NUMMER;
            public string HERSTELLER;
            public string TYP;
            /// <summary>
            /// The year of manufacture is a string, so it is neither validated nor usable in
            /// arithmetic without parsing by the caller.
            /// </summary>
            public string BAUJAHR;
            public string ISOLIERMEDIUM;
            public string ERRICHTER;
            public string BETREIBER;
            public string UEBERSICHTSSCHALTPLAN;
            public string STOERBOGEN;
            public string BEMERKUNGEN;

            /// <summary>
            /// Starts at 0 and is not kept in step with m_Felder.Count by this class; whoever adds
            /// bays decides whether to update it.
            /// </summary>
            public int ANZAHL_FELDER;
            /// <summary>
            /// Bays of this installation, starting empty. Each Mittelspannungsfeld holds its own
            /// switch and protection lists.
            /// </summary>
            public List<Mittelspannungsfeld> m_Felder;
            /// <summary>
            /// Documents attached to this installation. The list starts empty and nothing here
            /// fills it.
            /// </summary>
            public List<Dokument> m_Dokumente;

            public bool m_fgNeu;

            /// <summary>
            /// Sets the flag first, because the ID assignment below reads m_fgNeu rather than the
            /// parameter. Every other field gets an empty or zero value regardless of the flag.
            /// </summary>
            public Mittelspannungsanlage(bool fgNeu)
            {
                m_fgNeu=              fgNeu;

                // Same GUID formatting as the other holders: uppercase hyphenated text when new,
                // empty string when not.
                ID_GUID             = ( m_fgNeu) ? Guid.NewGuid().ToString().ToUpper().Replace( "{","").Replace( "}","") : "";
                NUMMER              = 0;
                HERSTELLER          = "";
                TYP                 = "";
                BAUJAHR             = "";
                ISOLIERMEDIUM       = "";
                ERRICHTER           = "";
                BETREIBER           = "";
                UEBERSICHTSSCHALTPLAN= "";
                STOERBOGEN          = "";
                BEMERKUNGEN         = "";
                ANZAHL_FELDER       = 0;
                m_Felder            = new List<Mittelspannungsfeld>();
                m_Dokumente         = new List<Dokument>();
            }

        } // class Mittelspannungsanlage

        // Mittelspannungsfeld Klasse
        public class Mittelspannungsfeld
        {
            /// <summary>
            /// Bay identifier, generated only when the bay is built with fgNeu true; it is
            /// independent of the parent installation's ID, and nothing in this class links the
            /// two.
            /// </summary>
            public string ID_GUID;
            public string BEZEICHNUNG;
            public string TYP;
            public string HERSTELLER;
            public string HERSTELLNUMMER;
            public string BAUJAHR;
            public string EIGENTUEMER;
            public string ERRICHTER;
            public string BETREIBER;
            public string ISOLIERMEDIUM;
            /// <summary>
            /// Electrical ratings are held as strings with no unit, range or number checks, so any
            /// comparison or calculation needs parsing by the caller.
            /// </summary>
            public string NENNSPANNUNG;
            public string BETRIEBSSPANNUNG;
            public string BLITZSTOSSSPANNUNG;
            public string SAMMELSCHIENE;
            public string NENNSTROM;
            public string KURZZEITSTROM;
            public string KURZSCHLUSSDAUER;
            public string STEUERSPANNUNG;
            public string HILFSSPANNUNG;
            public string FREQUENZ;
            public string PRUEFPFLICHTIGE_KSA;
            public string ERDSCHLUSS_RICHTUNG;
            public string EINBAU_MK_ANZEIGER;
            public string UEBERSICHTSSCHALTPLAN;
            public string STOERLICHTBOGEN;
            public string BEMERKUNGEN;

            /// <summary>
            /// A per-bay boolean that starts false; no code in this class sets it true, and it does
            /// not depend on fgNeu.
            /// </summary>
            public bool fgEintragen;

            /// <summary>
            /// Medium-voltage bays carry both switches and protection devices, whereas the
            /// low-voltage bay class has only a switch list.
            /// </summary>
            public List<Mittelspannungsschalter> m_Schalter;
            public List<Mittelspannungsschutz>   m_Schutz;

            public bool m_fgNeu;

            /// <summary>
            /// Initialises the bay's many descriptive strings to empty so none is null, sets
            /// fgEintragen to false and creates both child lists.
            /// </summary>
            public Mittelspannungsfeld(bool fgNeu)
            {
                m_fgNeu                     = fgNeu;

                // Generates an uppercase GUID string for a new bay; for a bay built with fgNeu
                // false the ID stays empty until assigned.
                ID_GUID                     = ( m_fgNeu) ? Guid.NewGuid().ToString().ToUpper().Replace( "{","").Replace( "}","") : "";
                BEZEICHNUNG                 = "";
                TYP                         = "";
                HERSTELLER                  = "";
                HERSTELLNUMMER              = "";
                BAUJAHR                     = "";
                EIGENTUEMER                 = "";
                ERRICHTER                   = "";
                BETREIBER                   = "";
                ISOLIERMEDIUM               = "";
                NENNSPANNUNG                = "";
                BETRIEBSSPANNUNG            = "";
                BLITZSTOSSSPANNUNG          = "";
                SAMMELSCHIENE               = "";
                NENNSTROM                   = "";
                KURZZEITSTROM               = "";
                KURZSCHLUSSDAUER            = "";
                STEUERSPANNUNG              = "";
                HILFSSPANNUNG               = "";
                FREQUENZ                    = "";
                PRUEFPFLICHTIGE_KSA         = "";
                ERDSCHLUSS_RICHTUNG         = "";
                EINBAU_MK_ANZEIGER          = "";
                UEBERSICHTSSCHALTPLAN       = "";
                STOERLICHTBOGEN             = "";
                BEMERKUNGEN                 = "";
                // The bay starts unmarked whatever fgNeu is; only later code changes this flag.
                fgEintragen                 = false;

                // Both lists are created new per bay so switches and protection entries are never
                // shared between bays.
                m_Schalter                  = new List<Mittelspannungsschalter>();
                m_Schutz                    = new List<Mittelspannungsschutz>();
            }

        } // class Mittelspannungsfeld

        // Mittelspannungsschalter Klasse
        public class Mittelspannungsschalter
        {
            /// <summary>
            /// Switch identifier, generated only when fgNeu is true; it is the only field whose
            /// start value depends on the flag.
            /// </summary>
            public string ID_GUID;
            public string BEZEICHNUNG;
            public string TYP;
            public string HERSTELLER;
            public string HERSTELLNUMMER;
            public string BAUJAHR;
            public string EIGENTUEMER;
            public string SCHALTVERMOEGEN;
            public string AUSLOESEEINHEIT;
            public string SCHALTERART;
            public string EINBAUART;
            public string BEMERKUNGEN;

            /// <summary>
            /// Starts false on every switch; a new and a loaded switch look the same here apart
            /// from ID_GUID.
            /// </summary>
            public bool fgEintragen;
            public bool m_fgNeu;

            /// <summary>
            /// Leaf object: it has no child lists, so construction only fills strings, the two
            /// flags and the conditional ID.
            /// </summary>
            public Mittelspannungsschalter( bool fgNeu)
            {
                m_fgNeu                     = fgNeu;

                // GUID formatting identical to the parent classes, giving an uppercase hyphenated
                // string or, when fgNeu is false, an empty one.
                ID_GUID                     = ( m_fgNeu) ? Guid.NewGuid().ToString().ToUpper().Replace( "{","").Replace( "}","") : "";
                BEZEICHNUNG                 = "";
                TYP                         = "";
                HERSTELLER                  = "";
                HERSTELLNUMMER              = "";
                BAUJAHR                     = "";
                EIGENTUEMER                 = "";
                SCHALTVERMOEGEN             = "";
                AUSLOESEEINHEIT             = "";
                SCHALTERART                 = "";
                EINBAUART                   = "";
                BEMERKUNGEN                 = "";
                fgEintragen                 = false;
            }
        } // class Mittelspannungsschalter
        // Mittelspannungsschutz Klasse
        public class Mittelspannungsschutz
        {
            /// <summary>
            /// Identifier of the protection device, generated only when built with fgNeu true.
            /// </summary>
            public string ID_GUID;
            public string BEZEICHNUNG;
            /// <summary>
            /// Protection devices carry location text and version and replacement fields that the
            /// switch classes lack; all start empty.
            /// </summary>
            public string LAGEINFO;
            public string TYP;
            public string HERSTELLER;
            public string HERSTELLNUMMER;
            public string BAUJAHR;
            public string EIGENTUEMER;
            public string FUNKTION;
            public string VERSION;
            public string AUSTAUSCH;
            public string BEMERKUNGEN;

            /// <summary>
            /// Starts false for each protection device, matching the bay and switch classes.
            /// </summary>
            public bool fgEintragen;
            public bool m_fgNeu;

            /// <summary>
            /// Leaf object like the switches: no lists, only strings, the two flags and the
            /// conditional ID.
            /// </summary>
            public Mittelspannungsschutz( bool fgNeu)
            {
                m_fgNeu                     = fgNeu;

                // Produces an uppercase GUID string when fgNeu is true, otherwise leaves the ID
                // empty.
                ID_GUID                     = ( m_fgNeu) ? Guid.NewGuid().ToString().ToUpper().Replace( "{","").Replace( "}","") : "";
                BEZEICHNUNG                 = "";
                LAGEINFO                    = "";
                TYP                         = "";
                HERSTELLER                  = "";
                HERSTELLNUMMER              = "";
                BAUJAHR                     = "";
                EIGENTUEMER                 = "";
                FUNKTION                    = "";
                VERSION                     = "";
                AUSTAUSCH                   = "";
                BEMERKUNGEN                 = "";
                fgEintragen                 = false;
            }
        } // class Mittelspannungsschutz

        // Niederspannungsanlage Klasse
        public class Niederspannungsanlage
        {
            /// <summary>
            /// Installation identifier, set by the same fgNeu rule; its fields mirror
            /// Mittelspannungsanlage one for one.
            /// </summary>
            public string ID_GUID;
            public int    NUMMER;
            public string HERSTELLER;
            public string TYP;
            public string BAUJAHR;
            public string ISOLIERMEDIUM;
            public string ERRICHTER;
            public string BETREIBER;
            public string UEBERSICHTSSCHALTPLAN;
            public string STOERBOGEN;
            public string BEMERKUNGEN;

            /// <summary>
            /// Starts at 0 and is not tied to m_Felder.Count; updating it is up to the code that
            /// changes the bay list.
            /// </summary>
            public int ANZAHL_FELDER;
            /// <summary>
            /// Low-voltage bays; each entry holds only a switch list, with no protection list.
            /// </summary>
            public List<Niederspannungsfeld> m_Felder;
            public List<Dokument> m_Dokumente;

            public bool m_fgNeu;

            /// <summary>
            /// Same initialisation pattern as the medium-voltage installation: every string empty,
            /// counter 0, both lists new.
            /// </summary>
            public Niederspannungsanlage(bool fgNeu)
            {
                m_fgNeu             = fgNeu;

                // Reads m_fgNeu, which must be assigned first; when true the ID is a new uppercase
                // GUID string, when false it is empty.
                ID_GUID             = ( m_fgNeu) ? Guid.NewGuid().ToString().ToUpper().Replace( "{","").Replace( "}","") : "";
                NUMMER              = 0;
                HERSTELLER          = "";
                TYP                 = "";
                BAUJAHR             = "";
                ISOLIERMEDIUM       = "";
                ERRICHTER           = "";
                BETREIBER           = "";
                UEBERSICHTSSCHALTPLAN = "";
                STOERBOGEN          = "";
                BEMERKUNGEN         = "";
                ANZAHL_FELDER       = 0;
                m_Felder            = new List<Niederspannungsfeld>();
                m_Dokumente         = new List<Dokument>();
            }

        } // class Niederspannungsanlage

        // Niederspannungsfeld Klasse
        public class Niederspannungsfeld
        {
            /// <summary>
            /// Bay identifier, generated only for bays built with fgNeu true.
            /// </summary>
            public string ID_GUID;
            public string BEZEICHNUNG;
            public string TYP;
            public string HERSTELLER;
            public string HERSTELLNUMMER;
            public string BAUJAHR;
            public string EIGENTUEMER;
            public string ERRICHTER;
            public string BETREIBER;
            public string ISOLIERMEDIUM;
            /// <summary>
            /// The rating fields match the medium-voltage bay exactly and are likewise plain
            /// strings without unit or number checks.
            /// </summary>
            public string NENNSPANNUNG;
            public string BETRIEBSSPANNUNG;
            public string BLITZSTOSSSPANNUNG;
            public string SAMMELSCHIENE;
            public string NENNSTROM;
            public string KURZZEITSTROM;
            public string KURZSCHLUSSDAUER;
            public string STEUERSPANNUNG;
            public string HILFSSPANNUNG;
            public string FREQUENZ;
            public string PRUEFPFLICHTIGE_KSA;
            public string ERDSCHLUSS_RICHTUNG;
            public string EINBAU_MK_ANZEIGER;
            public string UEBERSICHTSSCHALTPLAN;
            public string STOERLICHTBOGEN;
            public string BEMERKUNGEN;

            /// <summary>
            /// Starts false and is not linked to fgNeu; other code decides when to set it.
            /// </summary>
            public bool fgEintragen;

            /// <summary>
            /// The only child list of a low-voltage bay; it starts empty and is owned by this bay
            /// alone.
            /// </summary>
            public List<Niederspannungsschalter> m_Schalter;

            public bool m_fgNeu;

            /// <summary>
            /// Fills every descriptive string with an empty value, clears fgEintragen and creates
            /// the switch list.
            /// </summary>
            public Niederspannungsfeld(bool fgNeu)
            {
                m_fgNeu             = fgNeu;

                // Uppercase GUID string when new, empty string otherwise, as in every other
                // holder.
                ID_GUID                     = ( m_fgNeu) ? Guid.NewGuid().ToString().ToUpper().Replace( "{","").Replace( "}","") : "";
                BEZEICHNUNG                 = "";
                TYP                         = "";
                HERSTELLER                  = "";
                HERSTELLNUMMER              = "";
                BAUJAHR                     = "";
                EIGENTUEMER                 = "";
                ERRICHTER                   = "";
                BETREIBER                   = "";
                ISOLIERMEDIUM               = "";
                NENNSPANNUNG                = "";
                BETRIEBSSPANNUNG            = "";
                BLITZSTOSSSPANNUNG          = "";
                SAMMELSCHIENE               = "";
                NENNSTROM                   = "";
                KURZZEITSTROM               = "";
                KURZSCHLUSSDAUER            = "";
                STEUERSPANNUNG              = "";
                HILFSSPANNUNG               = "";
                FREQUENZ                    = "";
                PRUEFPFLICHTIGE_KSA         = "";
                ERDSCHLUSS_RICHTUNG         = "";
                EINBAU_MK_ANZEIGER          = "";
                UEBERSICHTSSCHALTPLAN       = "";
                STOERLICHTBOGEN             = "";
                BEMERKUNGEN                 = "";
                fgEintragen                 = false;

                m_Schalter                   = new List<Niederspannungsschalter>();
            }
        } // class Niederspannungsfeld

        // Niederspannungsschalter Klasse
        public class Niederspannungsschalter
        {
            /// <summary>
            /// Switch identifier, generated only when fgNeu is true; the field set matches the
            /// medium-voltage switch.
            /// </summary>
            public string ID_GUID;
            public string BEZEICHNUNG;
            public string TYP;
            public string HERSTELLER;
            public string HERSTELLNUMMER;
            public string BAUJAHR;
            public string EIGENTUEMER;
            public string SCHALTVERMOEGEN;
            public string AUSLOESEEINHEIT;
            public string SCHALTERART;
            public string EINBAUART;
            public string BEMERKUNGEN;

            /// <summary>
            /// Both flags are public fields: fgEintragen starts false, and m_fgNeu keeps the
            /// constructor argument.
            /// </summary>
            public bool fgEintragen;
            public bool m_fgNeu;

            /// <summary>
            /// Leaf object with no lists; construction sets strings to empty, clears fgEintragen
            /// and sets the conditional ID.
            /// </summary>
            public Niederspannungsschalter(bool fgNeu)
            {
                m_fgNeu = fgNeu;

                // Same GUID-to-uppercase conversion as elsewhere, or an empty ID when the switch
                // is not new.
                ID_GUID                     = (m_fgNeu) ? Guid.NewGuid().ToString().ToUpper().Replace( "{","").Replace( "}","") : "";
                BEZEICHNUNG                 = "";
                TYP                         = "";
                HERSTELLER                  = "";
                HERSTELLNUMMER              = "";
                BAUJAHR                     = "";
                EIGENTUEMER                 = "";
                SCHALTVERMOEGEN             = "";
                AUSLOESEEINHEIT             = "";
                SCHALTERART                 = "";
                EINBAUART                   = "";
                BEMERKUNGEN                 = "";
                fgEintragen                 = false;
            }
        } // class Niederspannungsschalter

        // Trafo Klasse
        public class Trafo
        {
            /// <summary>
            /// Transformer identifier, generated when fgNeu is true. Transformers hang directly off
            /// Speisepunkt, not off an installation or bay.
            /// </summary>
            public string ID_GUID;
            public string BEZEICHNUNG;
            public string HERSTELLER;
            public string TYP;
            public string HERSTELLNUMMER;
            public string BAUJAHR;
            public string ISOLIERMEDIUM;
            /// <summary>
            /// Power, voltages and currents are strings; the upper-side (_OS) and lower-side (_US)
            /// values are separate fields, and none is parsed or cross-checked here.
            /// </summary>
            public string NENNLEISTUNG;
            public string NENNSPANNUNG_OS;
            public string NENNSPANNUNG_US;
            public string NENNSTROM_OS;
            public string NENNSTROM_US;
            public string GESAMTGEWICHT;
            public string KUEHLMITTELGEWICHT;
            /// <summary>
            /// Short-circuit voltage percentage held as text; no numeric range is enforced.
            /// </summary>
            public string UK_PROZENT;
            public string SCHALTGRUPPE;
            public string BEMERKUNGEN;

            /// <summary>
            /// Documents attached to the transformer, starting empty; this is the transformer's
            /// only child list.
            /// </summary>
            public List<Dokument> m_Dokumente;

            /// <summary>
            /// Keeps the constructor flag. Transformers have no fgEintragen field, unlike bays,
            /// switches and protection devices.
            /// </summary>
            public bool m_fgNeu;

            /// <summary>
            /// Initialises every string to empty and creates the document list; only ID_GUID
            /// depends on fgNeu.
            /// </summary>
            public Trafo(bool fgNeu)
            {
                m_fgNeu             = fgNeu;

                // Uppercase GUID string for a new transformer, empty string otherwise.
                ID_GUID             = ( m_fgNeu) ? Guid.NewGuid().ToString().ToUpper().Replace( "{","").Replace( "}","") : "";
                BEZEICHNUNG         = "";
                HERSTELLER          = "";
                TYP                 = "";
                HERSTELLNUMMER      = "";
                BAUJAHR             = "";
                ISOLIERMEDIUM       = "";
                NENNLEISTUNG        = "";
                NENNSPANNUNG_OS     = "";
                NENNSPANNUNG_US     = "";
                NENNSTROM_OS        = "";
                NENNSTROM_US        = "";
                GESAMTGEWICHT       = "";
                KUEHLMITTELGEWICHT  = "";
                UK_PROZENT          = "";
                SCHALTGRUPPE        = "";
                BEMERKUNGEN         = "";
                m_Dokumente         = new List<Dokument>();
            }
        } // class Trafo

        // FINALE UEBERTRAG Stammdaten Hauptklasse -------------------------------------------------------------------
        public class Stammdaten
        {
            /// <summary>
            /// Stammdaten has no fgNeu flag, and its constructor sets this to empty, so it never
            /// generates an identifier itself; the value must be assigned.
            /// </summary>
            public string  ID_GUID;
            /// <summary>
            /// These general fields mirror the ALLG_ fields of Speisepunkt, except that the station
            /// key here is ID_GUID rather than ALLG_ID_STATION.
            /// </summary>
            public string  ALLG_PROJEKTBEZEICHNUNG;
            public string  ALLG_STATIONSBEZEICHNUNG;
            public string  ALLG_ID_GEBAEUDE;
            public string  ALLG_RAUM;
            public string  ALLG_DATUM;
            public string  ALLG_PERSON1;
            public string  ALLG_PERSON2;
            public string  ALLG_PERSON3;
            public string  ALLG_PERSON4;
            public string  ALLG_BEMERKUNGEN;
            // MSA                                              //
            public int     MSA_ANZAHL_FELDER;
            /// <summary>
            /// A single set of MSA_ fields means this flat record holds one medium-voltage
            /// installation, while Speisepunkt.m_MSAnlagen can hold any number. Bay, switch and
            /// protection details have no fields here at all.
            /// </summary>
            public string  MSA_HERSTELLER;
            public string  MSA_TYP;
            public string  MSA_BAUJAHR;
            public string  MSA_ISOLIERMEDIUM;
            public string  MSA_ERRICHTER;
            public string  MSA_BETREIBER;
            public string  MSA_UEBERSICHTSSCHALTPLAN;
            public string  MSA_STOERBOGEN;
            public string  MSA_BEMERKUNGEN;
            // NSA                                              //
            public int     NSA_ANZAHL_ANLAGEN;
            /// <summary>
            /// Two numbered low-voltage slots, NSA1_ and NSA2_, each with its own bay count. A
            /// third entry of Speisepunkt.m_NSAnlagen has no place in this record.
            /// </summary>
            public int     NSA1_ANZAHL_FELDER;
            public string  NSA1_HERSTELLER;
            public string  NSA1_TYP;
            public string  NSA1_BAUJAHR;
            public string  NSA1_ISOLIERMEDIUM;
            public string  NSA1_ERRICHTER;
            public string  NSA1_BETREIBER;
            public string  NSA1_UEBERSICHTSSCHALTPLAN;
            public string  NSA1_STOERBOGEN;
            public string  NSA1_BEMERKUNGEN;
            /// <summary>
            /// Second low-voltage slot, laid out exactly like the first; it stays empty strings and
            /// 0 when only one installation is filled in.
            /// </summary>
            public int     NSA2_ANZAHL_FELDER;
            public string  NSA2_HERSTELLER;
            public string  NSA2_TYP;
            public string  NSA2_BAUJAHR;
            public string  NSA2_ISOLIERMEDIUM;
            public string  NSA2_ERRICHTER;
            public string  NSA2_BETREIBER;
            public string  NSA2_UEBERSICHTSSCHALTPLAN;
            public string  NSA2_STOERBOGEN;
            public string  NSA2_BEMERKUNGEN;
            // TRAFO                                            //
            public int     TRAFO_ANZAHL;
            /// <summary>
            /// Five fixed transformer slots, TRAFO1_ to TRAFO5_, each mirroring the Trafo class
            /// fields except ID_GUID and m_Dokumente, so transformer identifiers and documents are
            /// not carried in this record.
            /// </summary>
            public string  TRAFO1_BEZEICHNUNG;
            public string  TRAFO1_HERSTELLER;
            public string  TRAFO1_TYP;
            public string  TRAFO1_HERSTELLNUMMER;
            public string  TRAFO1_BAUJAHR;
            public string  TRAFO1_ISOLIERMEDIUM;
            public string  TRAFO1_NENNLEISTUNG;
            public string  TRAFO1_NENNSPANNUNG_OS;
            public string  TRAFO1_NENNSPANNUNG_US;
            public string  TRAFO1_NENNSTROM_OS;
            public string  TRAFO1_NENNSTROM_US;
            public string  TRAFO1_GESAMTGEWICHT;
            public string  TRAFO1_KUEHLMITTELGEWICHT;
            public string  TRAFO1_UK_PROZENT;
            public string  TRAFO1_SCHALTGRUPPE;
            public string  TRAFO1_BEMERKUNGEN;

            /// <summary>
            /// Second transformer slot, same layout as the first.
            /// </summary>
            public string  TRAFO2_BEZEICHNUNG;
            public string  TRAFO2_HERSTELLER;
            public string  TRAFO2_TYP;
            public string  TRAFO2_HERSTELLNUMMER;
            public string  TRAFO2_BAUJAHR;
            public string  TRAFO2_ISOLIERMEDIUM;
            public string  TRAFO2_NENNLEISTUNG;
            public string  TRAFO2_NENNSPANNUNG_OS;
            public string  TRAFO2_NENNSPANNUNG_US;
            public string  TRAFO2_NENNSTROM_OS;
            public string  TRAFO2_NENNSTROM_US;
            public string  TRAFO2_GESAMTGEWICHT;
            public string  TRAFO2_KUEHLMITTELGEWICHT;
            public string  TRAFO2_UK_PROZENT;
            public string  TRAFO2_SCHALTGRUPPE;
            public string  TRAFO2_BEMERKUNGEN;

            /// <summary>
            /// Third transformer slot, same layout as the first.
            /// </summary>
            public string  TRAFO3_BEZEICHNUNG;
            public string  TRAFO3_HERSTELLER;
            public string  TRAFO3_TYP;
            public string  TRAFO3_HERSTELLNUMMER;
            public string  TRAFO3_BAUJAHR;
            public string  TRAFO3_ISOLIERMEDIUM;
            public string  TRAFO3_NENNLEISTUNG;
            public string  TRAFO3_NENNSPANNUNG_OS;
            public string  TRAFO3_NENNSPANNUNG_US;
            public string  TRAFO3_NENNSTROM_OS;
            public string  TRAFO3_NENNSTROM_US;
            public string  TRAFO3_GESAMTGEWICHT;
            public string  TRAFO3_KUEHLMITTELGEWICHT;
            public string  TRAFO3_UK_PROZENT;
            public string  TRAFO3_SCHALTGRUPPE;
            public string  TRAFO3_BEMERKUNGEN;

            /// <summary>
            /// Fourth transformer slot, same layout as the first.
            /// </summary>
            public string  TRAFO4_BEZEICHNUNG;
            public string  TRAFO4_HERSTELLER;
            public string  TRAFO4_TYP;
            public string  TRAFO4_HERSTELLNUMMER;
            public string  TRAFO4_BAUJAHR;
            public string  TRAFO4_ISOLIERMEDIUM;
            public string  TRAFO4_NENNLEISTUNG;
            public string  TRAFO4_NENNSPANNUNG_OS;
            public string  TRAFO4_NENNSPANNUNG_US;
            public string  TRAFO4_NENNSTROM_OS;
            public string  TRAFO4_NENNSTROM_US;
            public string  TRAFO4_GESAMTGEWICHT;
            public string  TRAFO4_KUEHLMITTELGEWICHT;
            public string  TRAFO4_UK_PROZENT;
            public string  TRAFO4_SCHALTGRUPPE;
            public string  TRAFO4_BEMERKUNGEN;

            /// <summary>
            /// Fifth and last transformer slot; a sixth transformer has no fields here.
            /// </summary>
            public string  TRAFO5_BEZEICHNUNG;
            public string  TRAFO5_HERSTELLER;
            public string  TRAFO5_TYP;
            public string  TRAFO5_HERSTELLNUMMER;
            public string  TRAFO5_BAUJAHR;
            public string  TRAFO5_ISOLIERMEDIUM;
            public string  TRAFO5_NENNLEISTUNG;
            public string  TRAFO5_NENNSPANNUNG_OS;
            public string  TRAFO5_NENNSPANNUNG_US;
            public string  TRAFO5_NENNSTROM_OS;
            public string  TRAFO5_NENNSTROM_US;
            public string  TRAFO5_GESAMTGEWICHT;
            public string  TRAFO5_KUEHLMITTELGEWICHT;
            public string  TRAFO5_UK_PROZENT;
            public string  TRAFO5_SCHALTGRUPPE;
            public string  TRAFO5_BEMERKUNGEN;
            // UEBERNAHME                                       //
            public string  UEBERNAHMEDATUM;

            /// <summary>
            /// Sets every string to empty and every counter to 0, so unused slots read as empty
            /// rather than null. It takes no arguments and creates no identifier.
            /// </summary>
            public Stammdaten()
            {
                // Left empty here and never generated by this class, unlike the ID fields of the
                // other holders.
                ID_GUID                 = "";
                // Allgemeines                                           //
                ALLG_PROJEKTBEZEICHNUNG = "";
                ALLG_STATIONSBEZEICHNUNG= "";
                ALLG_ID_GEBAEUDE        = "";
                ALLG_RAUM               = "";
                ALLG_DATUM              = "";
                ALLG_PERSON1            = "";
                ALLG_PERSON2            = "";
                ALLG_PERSON3            = "";
                ALLG_PERSON4            = "";
                ALLG_BEMERKUNGEN        = "";
                // Mittelspannungsanlage                                 //
                MSA_ANZAHL_FELDER       = 0;
                // Medium-voltage slot values start empty, with the bay count at 0.
                MSA_HERSTELLER          = "";
                MSA_TYP                 = "";
                MSA_BAUJAHR             = "";
                MSA_ISOLIERMEDIUM       = "";
                MSA_ERRICHTER           = "";
                MSA_BETREIBER           = "";
                MSA_UEBERSICHTSSCHALTPLAN
                    = "";
                MSA_STOERBOGEN          = "";
                MSA_BEMERKUNGEN         = "";
                // Niederspannungsanlage                                 //
                NSA_ANZAHL_ANLAGEN      = 0;
                // Both low-voltage bay counts start at 0, as does the installation count above
                // them.
                NSA1_ANZAHL_FELDER      = 0;
                NSA1_HERSTELLER         = "";
                NSA1_TYP                = "";
                NSA1_BAUJAHR            = "";
                NSA1_ISOLIERMEDIUM      = "";
                NSA1_ERRICHTER          = "";
                NSA1_BETREIBER          = "";
                NSA1_UEBERSICHTSSCHALTPLAN
                    = "";
                NSA1_STOERBOGEN         = "";
                NSA1_BEMERKUNGEN        = "";
                NSA2_ANZAHL_FELDER      = 0;
                NSA2_HERSTELLER         = "";
                NSA2_TYP                = "";
                NSA2_BAUJAHR            = "";
                NSA2_ISOLIERMEDIUM      = "";
                NSA2_ERRICHTER          = "";
                NSA2_BETREIBER          = "";
                NSA2_UEBERSICHTSSCHALTPLAN
                    = "";
                NSA2_STOERBOGEN         = "";
                NSA2_BEMERKUNGEN        = "";
                // Trafo                                                 //
                TRAFO_ANZAHL            = 0;
                // All five transformer slots start as empty strings, and the transformer count is
                // 0 until set by the filling code.
                TRAFO1_BEZEICHNUNG      = "";
                TRAFO1_HERSTELLER       = "";
                TRAFO1_TYP              = "";
                TRAFO1_HERSTELLNUMMER   = "";
                TRAFO1_BAUJAHR          = "";
                TRAFO1_ISOLIERMEDIUM    = "";
                TRAFO1_NENNLEISTUNG     = "";
                TRAFO1_NENNSPANNUNG_OS  = "";
                TRAFO1_NENNSPANNUNG_US  = "";
                TRAFO1_NENNSTROM_OS     = "";
                TRAFO1_NENNSTROM_US     = "";
                TRAFO1_GESAMTGEWICHT    = "";
                TRAFO1_KUEHLMITTELGEWICHT
                    = "";
                TRAFO1_UK_PROZENT       = "";
                TRAFO1_SCHALTGRUPPE     = "";
                TRAFO1_BEMERKUNGEN      = "";
                TRAFO2_BEZEICHNUNG      = "";
                TRAFO2_HERSTELLER       = "";
                TRAFO2_TYP              = "";
                TRAFO2_HERSTELLNUMMER   = "";
                TRAFO2_BAUJAHR          = "";
                TRAFO2_ISOLIERMEDIUM    = "";
                TRAFO2_NENNLEISTUNG     = "";
                TRAFO2_NENNSPANNUNG_OS  = "";
                TRAFO2_NENNSPANNUNG_US  = "";
                TRAFO2_NENNSTROM_OS     = "";
                TRAFO2_NENNSTROM_US     = "";
                TRAFO2_GESAMTGEWICHT    = "";
                TRAFO2_KUEHLMITTELGEWICHT
                    = "";
                TRAFO2_UK_PROZENT       = "";
                TRAFO2_SCHALTGRUPPE     = "";
                TRAFO2_BEMERKUNGEN      = "";
                TRAFO3_BEZEICHNUNG      = "";
                TRAFO3_HERSTELLER       = "";
                TRAFO3_TYP              = "";
                TRAFO3_HERSTELLNUMMER   = "";
                TRAFO3_BAUJAHR          = "";
                TRAFO3_ISOLIERMEDIUM    = "";
                TRAFO3_NENNLEISTUNG     = "";
                TRAFO3_NENNSPANNUNG_OS  = "";
                TRAFO3_NENNSPANNUNG_US  = "";
                TRAFO3_NENNSTROM_OS     = "";
                TRAFO3_NENNSTROM_US     = "";
                TRAFO3_GESAMTGEWICHT    = "";
                TRAFO3_KUEHLMITTELGEWICHT
                    = "";
                TRAFO3_UK_PROZENT       = "";
                TRAFO3_SCHALTGRUPPE     = "";
                TRAFO3_BEMERKUNGEN      = "";
                TRAFO4_BEZEICHNUNG      = "";
                TRAFO4_HERSTELLER       = "";
                TRAFO4_TYP              = "";
                TRAFO4_HERSTELLNUMMER   = "";
                TRAFO4_BAUJAHR          = "";
                TRAFO4_ISOLIERMEDIUM    = "";
                TRAFO4_NENNLEISTUNG     = "";
                TRAFO4_NENNSPANNUNG_OS  = "";
                TRAFO4_NENNSPANNUNG_US  = "";
                TRAFO4_NENNSTROM_OS     = "";
                TRAFO4_NENNSTROM_US     = "";
                TRAFO4_GESAMTGEWICHT    = "";
                TRAFO4_KUEHLMITTELGEWICHT
                    = "";
                TRAFO4_UK_PROZENT       = "";
                TRAFO4_SCHALTGRUPPE     = "";
                TRAFO4_BEMERKUNGEN      = "";
                TRAFO5_BEZEICHNUNG      = "";
                TRAFO5_HERSTELLER       = "";
                TRAFO5_TYP              = "";
                TRAFO5_HERSTELLNUMMER   = "";
                TRAFO5_BAUJAHR          = "";
                TRAFO5_ISOLIERMEDIUM    = "";
                TRAFO5_NENNLEISTUNG     = "";
                TRAFO5_NENNSPANNUNG_OS  = "";
                TRAFO5_NENNSPANNUNG_US  = "";
                TRAFO5_NENNSTROM_OS     = "";
                TRAFO5_NENNSTROM_US     = "";
                TRAFO5_GESAMTGEWICHT    = "";
                TRAFO5_KUEHLMITTELGEWICHT
                    = "";
                TRAFO5_UK_PROZENT       = "";
                TRAFO5_SCHALTGRUPPE     = "";
                TRAFO5_BEMERKUNGEN      = "";
                // Übernahme Erfasserdaten
                UEBERNAHMEDATUM         = "";
            }
        } // class Stammdaten
    }
}
