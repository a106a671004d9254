/*
 * Drives the main window's column features the way a user would: a numeric column format, saved
 * column layouts switched from the menu, the right-click menu on a column header, and the column
 * picker opened from the top-left corner cell. Each test starts the window, some with extra
 * parameter SQL. Private controls are reached by field name through Privat. Protected mouse
 * handlers are raised by reflection where the grid has no public entry. Each test asserts that no
 * messages were recorded.
 */
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using static Tests.Fenster;

namespace Tests.Hauptfenster
{
    /// <summary>
    /// Spaltenanordnungen: im Dialog "verwalten" (QuataNia.Spaltenfunktionen) die aktuelle Darstellung unter einem Namen
    /// anlegen; das Menü "Spaltenanordnungen" wechselt zwischen Standardsicht und der Anordnung. Rechtsklick auf eine
    /// Spaltenüberschrift öffnet das Menü der Überschriften (ohne zu sortieren), auf die linke obere Ecke die Spaltenauswahl
    /// </summary>
    public class SpaltenTests : Hauptfenster
    {
        /// <summary>
        /// The top-level "Spaltenanordnungen" menu item, read from the form's private field on
        /// every access. Its drop-down holds the standard view and one entry per saved layout.
        /// </summary>
        private ToolStripMenuItem Menue => Privat<ToolStripMenuItem>(Form, "spaltenanordnungenToolStripMenuItem");

        [Fact]
        public void ZahlformatDerSpalteLaesstDieKulturDesProgrammsUnveraendert()
        {
            // The group separator is captured before start-up so the last assert can show that
            // formatting the column did not change the process culture.
            string tausender = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator;
            // Sets the standard .NET format "N2" (thousands grouping, two decimals) on field
            // einwohner of table Orte.
            Starten("UPDATE T_Sachdaten_Felder SET Format = 'N2' WHERE TabellenId = 'Orte' AND FeldName = 'einwohner';\n");

            Assert.Empty(Meldungen);
            // The first row's value comes out grouped with a space and with a point for decimals.
            Assert.Equal("250 000.00", Zelle(0, "Einwohner").FormattedValue);
            Assert.Equal(tausender, System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator);
        }

        [Fact]
        public void SpaltenanordnungAnlegenUndUmschalten()
        {
            Starten("INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('Kunde > Einstellungen > Spaltenanordnungen aktivieren', '1');\n");
            // Hiding Einwohner changes the current view, which is what "Neu..." takes over into
            // the new layout.
            DataGridViewColumn einwohner = Form.m_DataGrid.Columns[Zelle(0, "Einwohner").ColumnIndex];
            einwohner.Visible = false;

            // Neue Anordnung aus der Darstellung; derselbe Name ein zweites Mal lässt "Speichern" nicht zu
            bool zweitesMalSpeicherbar = true;
            // The callback must be registered before the menu click below opens the dialog. It
            // runs while the dialog is shown, so its result is only read after that click.
            BeiFenster("FormSpaltenanordnungenVerwalten", f =>
            {
                TextBox name = Steuerelemente(f).OfType<TextBox>().Single();
                Schaltflaeche(f, "Neu...");
                name.Text = "Ohne Einwohner";
                Schaltflaeche(f, "Speichern");
                // Entering the same name a second time must leave "Speichern" disabled. Its state
                // is captured before "Schliessen", while the dialog still exists.
                Schaltflaeche(f, "Neu...");
                name.Text = "Ohne Einwohner";
                zweitesMalSpeicherbar = Steuerelemente(f).OfType<Button>().Single(b => b.Text == "Speichern").Enabled;
                Schaltflaeche(f, "Schliessen");
            });
            Klick("verwaltenToolStripMenuItem");
            Assert.False(zweitesMalSpeicherbar);

            // Single on both lookups fails the test unless there is exactly one standard entry and
            // exactly one entry for the new layout.
            ToolStripItem standard = Menue.DropDownItems.Cast<ToolStripItem>().Single(i => i.Name == "SpaltenToolStripItemStandard");
            // die neue Anordnung ist gleich die aktive (im Menü mit " (aktiv)")
            ToolStripItem anordnung = Menue.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Ohne Einwohner (aktiv)");
            // DoEvents processes pending window messages, so work queued by the click is done
            // before the grid is checked.
            standard.PerformClick();
            Application.DoEvents();
            Assert.True(Form.m_DataGrid.Columns[Zelle(0, "Einwohner").ColumnIndex].Visible);
            // The same ToolStripItem object is checked again. So the entry is relabelled without
            // the " (aktiv)" suffix, not replaced.
            Assert.Equal("Ohne Einwohner", anordnung.Text);
            anordnung.PerformClick();
            Application.DoEvents();
            Assert.False(Form.m_DataGrid.Columns[Zelle(0, "Einwohner").ColumnIndex].Visible);
            Assert.Equal("Ohne Einwohner (aktiv)", anordnung.Text);
            Assert.Empty(Meldungen);
        }

        [Fact]
        public void RechtsklickAufDieUeberschriftOeffnetIhrMenue()
        {
            Starten();
            DataGridView grid = Form.m_DataGrid;
            // Row index -1 gives the rectangle of the column header cell, so the point lands in
            // the middle of the Name header.
            Rectangle kopf = grid.GetCellDisplayRectangle(Zelle(0, "Name").ColumnIndex, -1, false);
            var rechts = new MouseEventArgs(MouseButtons.Right, 1, kopf.X + kopf.Width / 2, kopf.Y + kopf.Height / 2, 0);
            // Monos Reihenfolge beim Loslassen: erst der Klick, dann MouseUp
            foreach (string ereignis in new[] { "OnMouseDown", "OnMouseClick", "OnMouseUp" })
                typeof(DataGridView).GetMethod(ereignis, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(grid, new object[] { rechts });
            Assert.True(Privat<ContextMenuStrip>(Form, "contextMenuSpaltenueberschrift").Visible);
            // The header right-click must not sort by that column.
            Assert.Null(grid.SortedColumn);

            // senkrechte Überschriften: die Kopfzeile wird so hoch wie das längste Wort
            int hoehe = grid.ColumnHeadersHeight;
            // The height is compared with the value read before the click, so the header row must
            // actually grow.
            Privat<ToolStripItem>(Form, "linksAusgerichtetToolStripMenuItem").PerformClick();
            Application.DoEvents();
            Assert.True(grid.ColumnHeadersHeight > hoehe);
            Assert.Empty(Meldungen);
        }

        [Fact]
        public void RechtsklickAufDieLinkeObereEckeBlendetSpaltenAusUndEin()
        {
            Starten();
            DataGridView grid = Form.m_DataGrid;
            // Half the row header width and half the header height put the point in the corner
            // cell where row headers and column headers meet.
            var rechts = new MouseEventArgs(MouseButtons.Right, 1, grid.RowHeadersWidth / 2, grid.ColumnHeadersHeight / 2, 0);
            foreach (string ereignis in new[] { "OnMouseDown", "OnMouseClick", "OnMouseUp" })
                typeof(DataGridView).GetMethod(ereignis, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(grid, new object[] { rechts });

            // die Spaltenauswahl, die FormHaupt an das Grid gehängt hat (sie hört auf dessen MouseUp)
            var ereignisse = (System.ComponentModel.EventHandlerList)typeof(System.ComponentModel.Component).GetProperty("Events", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(grid);
            // Control keeps its handlers in Component.Events under static key objects.
            // MouseUpEvent is the key for MouseUp and is not public, hence the reflection.
            object mausHoch = typeof(Control).GetField("MouseUpEvent", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            // Of all MouseUp subscribers, exactly one must be a DataGridViewColumnSelector. Single
            // fails if the form attached none or several.
            object auswahl = ereignisse[mausHoch].GetInvocationList().Select(d => d.Target).OfType<DGVColumnSelector.DataGridViewColumnSelector>().Single();
            // Its private popup being visible shows that the corner click reached the selector.
            Assert.True(Privat<ToolStripDropDown>(auswahl, "_popup").Visible);
            CheckedListBox liste = Privat<CheckedListBox>(auswahl, "_spaltenListe");
            // The list has one entry per grid column in this order, so index 2 below is Einwohner.
            Assert.Equal(new[] { "Nummer", "Name", "Einwohner" }, liste.Items.Cast<object>().Select(i => i.ToString()));
            DataGridViewColumn einwohner = grid.Columns[Zelle(0, "Einwohner").ColumnIndex];
            // Unchecking hides the column at once, without pumping messages, and checking shows it
            // again.
            liste.SetItemChecked(2, false);
            Assert.False(einwohner.Visible);
            liste.SetItemChecked(2, true);
            Assert.True(einwohner.Visible);
            Assert.Empty(Meldungen);
        }
    }
}
