/*
 * Static Windows Forms helpers. One builds checked ListView items from strings, one keeps a
 * selection list in step with a CheckedListBox whose item 0 acts as an "all" entry, and two end an
 * operation. The selection helper changes the caller's list in place and returns that same list.
 * The two ending helpers add an event to the log, write it, close both connections and reset the
 * cursor; only the first also shows a message.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SYVELIO;
using static SYVELIO.Datenbankfunktionen;


namespace TelbeNia
{
    public static class Allgemeines
    {
        /// <summary>
        /// Erstellt alle Items für ein Listview mit Häkchen aus einer Liste von Strings der Funktion.
        /// </summary>
        internal static List<ListViewItem> Forms_Listviewlisteerstellen_alleanhaken(List<string> WerteFuerListBox)
        {

            List<ListViewItem> _listviewitems = new List<ListViewItem>();
            ListViewItem _item;

            // Each string becomes Name, Text and Tag of one checked item, so duplicates give
            // duplicate items and an empty list gives an empty result.
            foreach (string s in WerteFuerListBox)
            {
                _item = new ListViewItem();
                _item.Name = s;
                _item.Checked = true;
                _item.Text = s;
                _item.Tag = s;
                _listviewitems.Add(_item);

            }
            return _listviewitems;


        }
        /// <summary>
        /// Hilfsfunktion für die Manipulation von checkedListBoxen mit Option Alle.
        /// </summary>
        /// <returns>liefert die Liste mit den aktuell ausgewählten Werten</returns>
        internal static List<string> Forms_HäkchenSetzenWerteAuswählen(ItemCheckEventArgs e, List<string> ausgewaehlte_werte, CheckedListBox checkedListBox)
        {
            checkedListBox.UseWaitCursor = false;



            // NewValue is the state the clicked item is about to get; in ItemCheck the box still
            // reports the old state.
            if (e.NewValue == CheckState.Checked)
            {
                // Index 0 is the "all" entry, so checking it checks items 1 to the end and adds
                // each non-empty text not yet in the list.
                if (e.Index == 0)
                {
                    for (int i = 1; i < checkedListBox.Items.Count; i++)
                    {
                        checkedListBox.SetItemChecked(i, true);
                        if (checkedListBox.Items[i].ToString() != "" && !ausgewaehlte_werte.Contains(checkedListBox.Items[i].ToString()))
                        {
                            ausgewaehlte_werte.Add(checkedListBox.Items[i].ToString());
                            Console.WriteLine("hinzugefuegt: " + checkedListBox.Items[i].ToString());

                        }
                    }

                }
                else
                {
                    Console.WriteLine(checkedListBox.Items[e.Index].ToString() + " hinzugefuegt.");
                    // Appended without a presence check, so a value already in the list ends up
                    // there twice.
                    ausgewaehlte_werte.Add(checkedListBox.Items[e.Index].ToString());

                }
            }
            else
            {
                if (e.Index == 0)
                {
                    // Item 0 itself is skipped; its own "Alle" entry is removed after the loop.
                    for (int i = 1; i < checkedListBox.Items.Count; i++)
                    {
                        //von alle das Häkchen entfernen
                        checkedListBox.SetSelected(i, true);
                        // Selecting item i first makes Text return that item, which is what the
                        // Remove below deletes.
                        checkedListBox.SetItemChecked(i, false);
                        ausgewaehlte_werte.Remove(checkedListBox.Text);
                        // Also drops any empty entries, which the add branch never inserts.
                        ausgewaehlte_werte.Remove("");
                        Console.WriteLine("entfernt: " + checkedListBox.Items[i].ToString());


                    }
                    ausgewaehlte_werte.Remove("Alle");
                }
                else
                {
                    //von einzelnen das Häkchen entfernen
                    ausgewaehlte_werte.Remove(checkedListBox.Text);
                    // Text is the currently selected item, which need not be Items[e.Index].
                    ausgewaehlte_werte.Remove("");
                    Console.WriteLine(checkedListBox.Items[e.Index].ToString() + " entfernt.");

                }
            }
            return ausgewaehlte_werte;

        }
        /// <summary>
        /// Protokolliert die Fehlermeldung, schließt die Verbindungen und zeigt die Meldung an
        /// </summary>
        public static SYVELIO.Protokollierung.Ereignis EndeMitFehlermeldungUndProtokollierung(string Fehlermeldung, Protokollierung Proto,
                                                                        Orcl _orcl, mdb _mdb)
        {
            SYVELIO.Protokollierung.Ereignis e = new SYVELIO.Protokollierung.Ereignis(true, Fehlermeldung, true, true, 1);

            // The event is added and the log written before the connections close, so the message
            // is stored even if closing fails.
            Proto.Meldungsliste.Add(e);
            Proto.Schreibe();

            _mdb.VerbSchliessen();
            _orcl.VerbSchliessen();
            // An empty message is still logged but shows no dialog.
            if (Fehlermeldung != "")
            {
                // The dialog adds the full path of the log file so the user can find it.
                SYVELIO.MeldungsFenster.Zeigen(Fehlermeldung + "\r\n\r\nProtokoll unter\n" + Proto.Protokolldatei.FullName, "Fehler");
            }
            System.Windows.Forms.Cursor.Current = Cursors.Default;
            return e;
        }


        /// <summary>
        /// Protokolliert die Fehlermeldung und schließt die Verbindungen, ohne eine Meldung anzuzeigen
        /// </summary>
        public static SYVELIO.Protokollierung.Ereignis EndeOhneFehlermeldungMitProtokollierung(string Fehlermeldung,
                                                                                        Protokollierung Proto,
                                                                                        Orcl _orcl, mdb _mdb)
        {
            // Same steps as the helper above, minus the dialog; the event is returned so the
            // caller can keep using it.
            SYVELIO.Protokollierung.Ereignis e = new SYVELIO.Protokollierung.Ereignis(true, Fehlermeldung, true, true, 1);

            Proto.Meldungsliste.Add(e);
            Proto.Schreibe();

            _mdb.VerbSchliessen();
            _orcl.VerbSchliessen();

            System.Windows.Forms.Cursor.Current = Cursors.Default;
            return e;

        }
    }
}
