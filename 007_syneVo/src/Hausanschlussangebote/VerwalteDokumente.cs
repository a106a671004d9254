/*
 * Files an offer document in a document store and records any failure in the inherited event log.
 * It turns the civil-works code and the file extension into a remark text, hands that remark to
 * the given DokuVewg object together with offer-id labels, and then tells that object to move the
 * file. Afterwards it checks the object's status; if that status is false, it clears its own
 * status and copies the object's messages into its own event list.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Hausanschlussangebote
{
    public class VerwalteDokumente:SYVELIO.Protokollierung
    {
        public void schiebeAngebotInDokumentenverwaltung(int id, string Kunde, int omTB
            ,SYVELIO.Datenbankfunktionen.DokuVerwg DokuVewg, FileInfo DateiInfo, string Doku_OrdnerBezeichnung)
        {
            // Reset at the start of each call, so `_status` reflects only this call's outcome.
            _status = true;
            string om_oderMitTB;
            // The codes 0, 1 and 2 map to fixed texts; any other value gets a text ending in
            // question marks instead of throwing.
            switch (omTB)
            {
                case 0: om_oderMitTB = "ohne Tiefbau"; break;
                case 1: om_oderMitTB = "mit Tiefbau"; break;
                case 2: om_oderMitTB = "ohne und mit Tiefbau"; break;
                default: om_oderMitTB = "ohne oder mit Tiefbau??"; break;
            }
            string doku_Bemerkung = "";
            // The extension check ignores case, so ".PDF" also gets the "pdf vom" prefix, giving a
            // remark like "pdf vom <date>, <time> h, mit Tiefbau".
            if (string.Equals(DateiInfo.Extension, ".pdf", StringComparison.OrdinalIgnoreCase))
            {
                doku_Bemerkung = "pdf vom " + SYVELIO.Datumsfunktionen.HoleHeutigesDatum2stellig() + ", " +
                    SYVELIO.Datumsfunktionen.HoleAktuelleUhrzeit_Stunde_Minute() + " h, " + om_oderMitTB;
            }
            else
            {
                doku_Bemerkung = "vom " + SYVELIO.Datumsfunktionen.HoleHeutigesDatum2stellig() + ", " +
                    SYVELIO.Datumsfunktionen.HoleAktuelleUhrzeit_Stunde_Minute() + " h, " + om_oderMitTB;
            }

            // The parameters must be set before the move call that follows; the id string serves
            // as the offer label, the key value and the title text.
            DokuVewg.SetzeParameter(DateiInfo.Name.ToString(), doku_Bemerkung,
                            "[Angebot: Id " + id.ToString() + "]", "Angebote HA > Kontakte",
                            Doku_OrdnerBezeichnung, "", "ID", id.ToString(), "Angebot: " + id.ToString());
            DokuVewg.schiebeDokumentInDokumentenverwaltung();
            if (DokuVewg.Status == false)
            {
                _status = false;//false wenn ein Problem auftritt (false = Fehler vorhanden)
                // The store's own messages come first, followed by an event naming the document
                // database file.
                _ereignisliste.AddRange(DokuVewg.Meldungsliste);
                _ereignisliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "Doku-Vwg-mdb: "
                    + DokuVewg.DokumentenMdb.FullName, false, true, 2));
            }
        }
    }
}
