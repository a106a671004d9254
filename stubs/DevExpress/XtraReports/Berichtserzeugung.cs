// Ersatz für die Dokumenterzeugung der DevExpress-Berichte: legt die Bänder eines Berichts mit seinen Daten in
// Folge auf Seiten (Seitenkopf/-fuß, Gruppen, Unterberichte über Beziehungen), wertet Bindungen, Ausdrücke,
// Formatierungsregeln und Stile aus und hält jeden Inhalt mit Lage, Schrift und Text auf der Seite fest.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using DevExpress.Data;
using DevExpress.Drawing;
using DevExpress.XtraPrinting;

namespace DevExpress.XtraReports.UI
{
    /// <summary>Datenzeilen eines Berichts oder Unterberichts beim Erzeugen.</summary>
    internal class Datenkontext
    {
        public Datenkontext(XtraReportBase basis, IList<object> zeilen, Datenkontext eltern, XtraReport bericht)
        {
            Basis = basis;
            Zeilen = zeilen;
            Eltern = eltern;
            Bericht = bericht;
        }

        public XtraReportBase Basis { get; }
        public IList<object> Zeilen { get; }
        public Datenkontext Eltern { get; }
        public XtraReport Bericht { get; }
        public int Index { get; set; } = -1;
        public object Zeile => Index >= 0 && Index < Zeilen.Count ? Zeilen[Index] : null;

        /// <summary>Feld der aktuellen Zeile; "beziehung.spalte" zählt als "spalte"; sonst aus den übergeordneten Daten.</summary>
        public object Feld(string name)
        {
            if (string.IsNullOrEmpty(name))
                return Zeile;
            var berechnet = Berechnet(name);
            if (berechnet != null)
                return Ausdruck.Auswerten(berechnet.Expression, n => Berichtserzeugung.Wert(n, this));
            string spalte = name.Contains(".") ? name.Substring(name.LastIndexOf('.') + 1) : name;
            for (var k = this; k != null; k = k.Eltern)
            {
                object wert;
                if (k.Lesen(name, spalte, out wert))
                    return wert;
            }
            return null;
        }

        private CalculatedField Berechnet(string name)
        {
            for (var k = this; k != null; k = k.Eltern)
            {
                var feld = k.Basis?.CalculatedFields[name];
                if (feld != null)
                    return feld;
            }
            return Bericht?.CalculatedFields[name];
        }

        private bool Lesen(string name, string spalte, out object wert)
        {
            wert = null;
            var zeile = Zeile;
            if (zeile is DataRowView drv)
            {
                var spalten = drv.Row.Table.Columns;
                if (spalten.Contains(spalte))
                {
                    wert = drv[spalte];
                    return true;
                }
                return false;
            }
            if (zeile is DataRow dr)
            {
                if (dr.Table.Columns.Contains(spalte))
                {
                    wert = dr[spalte];
                    return true;
                }
                return false;
            }
            if (zeile != null)
            {
                var eigenschaft = TypeDescriptor.GetProperties(zeile).Find(spalte, true);
                if (eigenschaft != null)
                {
                    wert = eigenschaft.GetValue(zeile);
                    return true;
                }
            }
            return false;
        }
    }

    internal class Berichtserzeugung
    {
        private readonly XtraReport _bericht;
        private readonly float _dpi;
        private readonly float _breite;
        private readonly float _hoehe;
        private readonly DXMargins _raender;
        private readonly List<Page> _seiten = new List<Page>();
        private Page _seite;
        private float _y;
        private bool _seiteLeer;
        private bool _berichtskopfAufSeite;
        private bool _berichtsfussAufSeite;
        private Datenkontext _hauptKontext;
        private int _letzterIndex = -1;

        public Berichtserzeugung(XtraReport bericht)
        {
            _bericht = bericht;
            _dpi = bericht.Dpi;
            _breite = bericht.PageWidth;
            _hoehe = bericht.PageHeight;
            _raender = bericht.Margins;
        }

        private float Inhaltsbreite => _breite - _raender.Left - _raender.Right;
        private float Unterkante => _hoehe - _raender.Bottom - (Band<PageFooterBand>(_bericht)?.Visible == true ? Band<PageFooterBand>(_bericht).HeightF : 0);

        private static T Band<T>(XtraReportBase basis) where T : Band => basis.Bands.OfType<T>().FirstOrDefault();

        public void Erzeugen()
        {
            if (!_bericht.MeldeVorDruck())
                return;
            // The main report's ReportPrintOptions are not read here, so a report with an empty
            // data source still gets its pages even when PrintOnEmptyDataSource is false, which in
            // DevExpress suppresses the document.
            var zeilen = Zeilen(_bericht, null);
            _hauptKontext = new Datenkontext(_bericht, zeilen, null, _bericht);
            _bericht.Kontext = _hauptKontext;
            try
            {
                _hauptKontext.Index = zeilen.Count > 0 ? 0 : -1;
                NeueSeite();
                var kopf = Band<ReportHeaderBand>(_bericht);
                if (kopf != null && kopf.Visible)
                {
                    _hauptKontext.Index = zeilen.Count > 0 ? 0 : -1;
                    BandDrucken(kopf, _hauptKontext);
                    _berichtskopfAufSeite = true;
                }
                DatenDrucken(_bericht, _hauptKontext);
                var fuss = Band<ReportFooterBand>(_bericht);
                if (fuss != null && fuss.Visible)
                {
                    _hauptKontext.Index = zeilen.Count - 1;
                    // The report footer follows the last band directly; PrintAtBottom is not read,
                    // whereas DevExpress moves such a footer to the bottom of the last page.
                    BandDrucken(fuss, _hauptKontext);
                    _berichtsfussAufSeite = true;
                }
                SeiteAbschliessen();
            }
            finally
            {
                _bericht.Kontext = null;
            }
            foreach (var seite in _seiten)
                _bericht.Pages.Add(seite);
            SeitenereignisseMelden();
            _bericht.MeldeNachDruck();
        }

        #region Daten

        /// <summary>Zeilen eines Berichts oder Unterberichts, gefiltert nach FilterString und sortiert nach Gruppen.</summary>
        private IList<object> Zeilen(XtraReportBase basis, Datenkontext eltern)
        {
            IList<object> zeilen;
            var elternZeile = eltern?.Zeile as DataRowView;
            if (basis is DetailReportBand && (basis.DataSource == null || elternZeile != null && BeziehungVorhanden(elternZeile, basis.DataMember)))
            {
                if (elternZeile != null && BeziehungVorhanden(elternZeile, basis.DataMember))
                    zeilen = elternZeile.CreateChildView(Beziehung(elternZeile, basis.DataMember)).Cast<object>().ToList();
                else if (elternZeile?.DataView.Table.DataSet != null && !string.IsNullOrEmpty(basis.DataMember))
                    zeilen = DatenListe.Zeilen(elternZeile.DataView.Table.DataSet, basis.DataMember);
                else if (string.IsNullOrEmpty(basis.DataMember))
                    zeilen = new List<object> { null };
                else
                    zeilen = new List<object>();
            }
            else if (basis.DataSource == null)
            {
                // ohne Daten wird der Detailbereich einmal gedruckt
                return new List<object> { null };
            }
            else
            {
                zeilen = DatenListe.Zeilen(basis.DataSource, basis.DataMember);
            }

            if (!string.IsNullOrWhiteSpace(basis.FilterString))
            {
                var gefiltert = new List<object>();
                var probe = new Datenkontext(basis, zeilen, eltern, _bericht);
                for (int i = 0; i < zeilen.Count; i++)
                {
                    probe.Index = i;
                    if (Ausdruck.Bedingung(basis.FilterString, n => Wert(n, probe)))
                        gefiltert.Add(zeilen[i]);
                }
                zeilen = gefiltert;
            }

            var sortierung = new List<GroupField>();
            foreach (var gruppe in basis.Bands.OfType<GroupHeaderBand>().OrderByDescending(g => g.Level))
                sortierung.AddRange(gruppe.GroupFields.Where(f => f.SortOrder != XRColumnSortOrder.None));
            var detail = Band<DetailBand>(basis);
            if (detail != null)
                sortierung.AddRange(detail.SortFields.Where(f => f.SortOrder != XRColumnSortOrder.None));
            if (sortierung.Count > 0 && zeilen.Count > 1)
            {
                var probe = new Datenkontext(basis, zeilen, eltern, _bericht);
                var schluessel = new Dictionary<object, object[]>();
                var liste = zeilen.Select((z, i) => new { Zeile = z, Index = i }).ToList();
                var werte = liste.ToDictionary(e => e.Index, e =>
                {
                    probe.Index = e.Index;
                    return sortierung.Select(f => probe.Feld(f.FieldName)).ToArray();
                });
                liste.Sort((a, b) =>
                {
                    for (int k = 0; k < sortierung.Count; k++)
                    {
                        int v = WertVergleich(werte[a.Index][k], werte[b.Index][k]);
                        if (sortierung[k].SortOrder == XRColumnSortOrder.Descending)
                            v = -v;
                        if (v != 0)
                            return v;
                    }
                    return a.Index.CompareTo(b.Index);
                });
                zeilen = liste.Select(e => e.Zeile).ToList();
            }
            return zeilen;
        }

        private static int WertVergleich(object a, object b)
        {
            if (a == DBNull.Value) a = null;
            if (b == DBNull.Value) b = null;
            if (a == null || b == null)
                return a == null ? (b == null ? 0 : -1) : 1;
            if (a is IComparable vergleichbar && a.GetType() == b.GetType())
                return vergleichbar.CompareTo(b);
            return string.Compare(Convert.ToString(a), Convert.ToString(b), StringComparison.CurrentCulture);
        }

        private static string Beziehung(DataRowView zeile, string dataMember)
        {
            if (string.IsNullOrEmpty(dataMember))
                return null;
            var beziehungen = zeile.DataView.Table.DataSet?.Relations;
            if (beziehungen == null)
                return null;
            foreach (var teil in Enumerable.Reverse(dataMember.Split('.')))
                if (beziehungen.Contains(teil) && beziehungen[teil].ParentTable == zeile.Row.Table)
                    return teil;
            return null;
        }

        private static bool BeziehungVorhanden(DataRowView zeile, string dataMember) => Beziehung(zeile, dataMember) != null;

        /// <summary>Wert eines Namens in einem Ausdruck: Parameter, DataSource-Angaben, ReportItems oder Datenfeld.</summary>
        internal static object Wert(string name, Datenkontext kontext)
        {
            var bericht = kontext.Bericht;
            if (name.StartsWith("Parameters.", StringComparison.OrdinalIgnoreCase))
            {
                var parameter = bericht?.Parameters[name.Substring("Parameters.".Length)];
                return parameter?.Value;
            }
            if (name.Equals("DataSource.RowCount", StringComparison.OrdinalIgnoreCase))
                return kontext.Zeilen.Count;
            if (name.Equals("DataSource.CurrentRowIndex", StringComparison.OrdinalIgnoreCase))
                return kontext.Index;
            if (name.StartsWith("ReportItems.", StringComparison.OrdinalIgnoreCase))
            {
                var teile = name.Split('.');
                var element = bericht?.FindControl(teile[1], true);
                if (element == null)
                    return null;
                if (teile.Length < 3)
                    return element.Text;
                var eigenschaft = element.GetType().GetProperty(teile[2], BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                return eigenschaft?.GetValue(element, null);
            }
            return kontext.Feld(name);
        }

        #endregion

        #region Bänder in Folge

        /// <summary>Druckt die Datenzeilen eines (Unter-)Berichts: Gruppenköpfe, Detail, Unterberichte, Gruppenfüße.</summary>
        private void DatenDrucken(XtraReportBase basis, Datenkontext kontext)
        {
            var zeilen = kontext.Zeilen;
            var koepfe = basis.Bands.OfType<GroupHeaderBand>().OrderByDescending(g => g.Level).ToList();
            var fuesse = basis.Bands.OfType<GroupFooterBand>().ToList();
            var detail = Band<DetailBand>(basis);
            var unterberichte = basis.Bands.OfType<DetailReportBand>().OrderBy(d => d.Level).ToList();

            Func<int, int, object[]> schluessel = (gruppe, index) =>
            {
                int alt = kontext.Index;
                kontext.Index = index;
                var werte = koepfe[gruppe].GroupFields.Select(f => kontext.Feld(f.FieldName)).ToArray();
                kontext.Index = alt;
                return werte;
            };
            Func<int, int, int, bool> gewechselt = (gruppe, a, b) =>
            {
                for (int g = 0; g <= gruppe; g++)
                {
                    var x = schluessel(g, a);
                    var y = schluessel(g, b);
                    for (int k = 0; k < x.Length; k++)
                        if (!Ausdruck.Gleich(x[k], y[k]))
                            return true;
                }
                return false;
            };

            for (int i = 0; i < zeilen.Count; i++)
            {
                kontext.Index = i;
                // Group headers print only when a group key changes; RepeatEveryPage and
                // GroupUnion are not read, so unlike DevExpress a group continued on a new page
                // gets no repeated header and is not kept together with its first detail row.
                for (int g = 0; g < koepfe.Count; g++)
                    if (i == 0 || gewechselt(g, i - 1, i))
                        BandDrucken(koepfe[g], kontext);

                // MultiColumn and HierarchyPrintOptions of the detail band are not read: each row
                // prints once across the full width without indentation, whereas DevExpress can
                // lay rows out in several columns or as an indented tree.
                if (detail != null)
                    BandDrucken(detail, kontext);

                foreach (var unter in unterberichte)
                    UnterberichtDrucken(unter, kontext);

                for (int g = koepfe.Count - 1; g >= 0; g--)
                {
                    if (i == zeilen.Count - 1 || gewechselt(g, i, i + 1))
                    {
                        // A group footer's PrintAtBottom is not read either, so the footer follows
                        // its last row instead of moving to the bottom of the page as in
                        // DevExpress.
                        var fuss = fuesse.FirstOrDefault(f => f.Level == koepfe[g].Level) ?? (koepfe.Count == 1 && fuesse.Count == 1 ? fuesse[0] : null);
                        if (fuss != null)
                            BandDrucken(fuss, kontext);
                    }
                }
            }
            // Gruppenfüße ohne passenden Kopf am Ende
            if (zeilen.Count > 0)
                foreach (var fuss in fuesse.Where(f => !koepfe.Any(k => k.Level == f.Level) && !(koepfe.Count == 1 && fuesse.Count == 1)))
                    BandDrucken(fuss, kontext);
        }

        private void UnterberichtDrucken(DetailReportBand unter, Datenkontext eltern)
        {
            if (!unter.Visible || !unter.MeldeVorDruck())
                return;
            var zeilen = Zeilen(unter, eltern);
            var kontext = new Datenkontext(unter, zeilen, eltern, _bericht);
            var vorher = unter.Kontext;
            unter.Kontext = kontext;
            try
            {
                if (zeilen.Count == 0 && !unter.ReportPrintOptions.PrintOnEmptyDataSource)
                    return;
                if (unter.PageBreak == PageBreak.BeforeBand && !_seiteLeer)
                    Seitenwechsel();
                var kopf = Band<ReportHeaderBand>(unter);
                if (kopf != null)
                {
                    kontext.Index = zeilen.Count > 0 ? 0 : -1;
                    BandDrucken(kopf, kontext);
                }
                DatenDrucken(unter, kontext);
                var fuss = Band<ReportFooterBand>(unter);
                if (fuss != null)
                {
                    kontext.Index = zeilen.Count - 1;
                    BandDrucken(fuss, kontext);
                }
                if (unter.PageBreak == PageBreak.AfterBand)
                    Seitenwechsel();
                unter.MeldeNachDruck();
            }
            finally
            {
                unter.Kontext = vorher;
            }
        }

        private void NeueSeite()
        {
            _seite = new Page(_breite, _hoehe, _dpi);
            _seiten.Add(_seite);
            var zeichen = _bericht.Watermark;
            // Only a text watermark is drawn, always as the page's first content so that it lies
            // behind the rest; ImageSource and ShowBehind are not read, unlike DevExpress, which
            // can draw a picture watermark and can put the watermark in front.
            if (!string.IsNullOrEmpty(zeichen.Text))
            {
                int alpha = Math.Max(0, Math.Min(255, 255 - zeichen.TextTransparency));
                _seite.Inhalte.Add(new Seiteninhalt
                {
                    Art = InhaltArt.Text,
                    Rahmen = new RectangleF(0, 0, _breite, _hoehe),
                    Text = zeichen.Text,
                    Schrift = zeichen.Font,
                    Schriftfarbe = Color.FromArgb(alpha, zeichen.ForeColor),
                    Ausrichtung = TextAlignment.MiddleCenter
                });
            }
            _berichtskopfAufSeite = false;
            _berichtsfussAufSeite = false;
            var oben = Band<TopMarginBand>(_bericht);
            if (oben != null && oben.Visible)
                Platzieren(oben, _hauptKontext, 0, false);
            _y = _raender.Top;
            var kopf = Band<PageHeaderBand>(_bericht);
            bool ohneKopf = kopf != null && _seiten.Count == 1 && Band<ReportHeaderBand>(_bericht) != null
                && (kopf.PrintOn == PrintOnPages.NotWithReportHeader || kopf.PrintOn == PrintOnPages.NotWithReportHeaderAndReportFooter);
            if (kopf != null && kopf.Visible && !ohneKopf)
                _y += Platzieren(kopf, _hauptKontext, _y, false);
            _seiteLeer = true;
        }

        private void SeiteAbschliessen()
        {
            // Seitenfuß und unterer Rand zeigen die Daten der letzten Zeile auf der Seite
            int aktuell = _hauptKontext.Index;
            if (_letzterIndex >= 0)
                _hauptKontext.Index = _letzterIndex;
            try
            {
                SeitenfussDrucken();
            }
            finally
            {
                _hauptKontext.Index = aktuell;
            }
        }

        private void SeitenfussDrucken()
        {
            var fuss = Band<PageFooterBand>(_bericht);
            bool ohneFuss = fuss != null && (_berichtsfussAufSeite && (fuss.PrintOn == PrintOnPages.NotWithReportFooter || fuss.PrintOn == PrintOnPages.NotWithReportHeaderAndReportFooter)
                || _berichtskopfAufSeite && (fuss.PrintOn == PrintOnPages.NotWithReportHeader || fuss.PrintOn == PrintOnPages.NotWithReportHeaderAndReportFooter));
            if (fuss != null && fuss.Visible && !ohneFuss)
                Platzieren(fuss, _hauptKontext, _hoehe - _raender.Bottom - fuss.HeightF, false);
            var unten = Band<BottomMarginBand>(_bericht);
            if (unten != null && unten.Visible)
                Platzieren(unten, _hauptKontext, _hoehe - _raender.Bottom, false);
        }

        private void Seitenwechsel()
        {
            SeiteAbschliessen();
            NeueSeite();
        }

        /// <summary>Druckt ein Band an der aktuellen Stelle; passt es nicht mehr auf die Seite, auf eine neue.</summary>
        private void BandDrucken(Band band, Datenkontext kontext)
        {
            if (band == null || !band.Visible)
                return;
            if ((band.PageBreak == PageBreak.BeforeBand || band.PageBreak == PageBreak.BeforeBandExceptFirstEntry && kontext.Index > 0) && !_seiteLeer)
                Seitenwechsel();
            if (!band.MeldeVorDruck())
                return;
            // ein Seitenumbruch-Element oben im Band bricht vor dem Band um
            if (!_seiteLeer && band.Controls.OfType<XRPageBreak>().Any(p => p.Visible && Umrechnen(p.TopF, p.Dpi) < 1f))
                Seitenwechsel();
            var inhalte = new List<Seiteninhalt>();
            bool umbruch;
            float hoehe = Anordnen(band, kontext, inhalte, out umbruch);
            if (_y + hoehe > Unterkante && !_seiteLeer)
                Seitenwechsel();
            // Ein Band, das auch auf einer neuen Seite nicht passt, wird zwischen seinen Elementen geteilt:
            // was nicht mehr ganz auf die Seite passt, kommt samt dem Folgenden auf die nächste.
            float schnitt;
            while (_y + hoehe > Unterkante && (schnitt = Schnittstelle(inhalte, Unterkante - _y)) > 0)
            {
                var oben = inhalte.Where(i => i.Rahmen.Top < schnitt).ToList();
                var rest = inhalte.Except(oben).ToList();
                Verschieben(oben, _raender.Left, _y);
                _seite.Inhalte.AddRange(oben);
                Verschieben(rest, 0, -schnitt);
                inhalte = rest;
                hoehe -= schnitt;
                Seitenwechsel();
            }
            Verschieben(inhalte, _raender.Left, _y);
            _seite.Inhalte.AddRange(inhalte);
            _y += hoehe;
            _seiteLeer = false;
            _letzterIndex = _hauptKontext.Index;
            band.MeldeNachDruck();
            if (umbruch || band.PageBreak == PageBreak.AfterBand
                || band.PageBreak == PageBreak.AfterBandExceptLastEntry && kontext.Index < kontext.Zeilen.Count - 1)
                Seitenwechsel();
        }

        /// <summary>Die tiefste Oberkante eines Inhalts, über der alles in "platz" passt und die keinen Inhalt durchschneidet; 0, wenn keine.</summary>
        private static float Schnittstelle(List<Seiteninhalt> inhalte, float platz)
        {
            return inhalte.Select(i => i.Rahmen.Top)
                .Where(y => y > 0.5f && !inhalte.Any(i => i.Rahmen.Top < y - 0.01f && (i.Rahmen.Bottom > y + 0.01f || i.Rahmen.Bottom > platz + 0.01f)))
                .DefaultIfEmpty(0).Max();
        }

        /// <summary>Legt ein Band fest an eine Stelle der Seite (Ränder, Seitenkopf und -fuß); gibt die Höhe zurück.</summary>
        private float Platzieren(Band band, Datenkontext kontext, float y, bool meldeLeer)
        {
            if (!band.MeldeVorDruck())
                return 0;
            var inhalte = new List<Seiteninhalt>();
            bool umbruch;
            float hoehe = Anordnen(band, kontext, inhalte, out umbruch);
            Verschieben(inhalte, _raender.Left, y);
            _seite.Inhalte.AddRange(inhalte);
            band.MeldeNachDruck();
            return hoehe;
        }

        private static void Verschieben(List<Seiteninhalt> inhalte, float dx, float dy)
        {
            foreach (var inhalt in inhalte)
            {
                inhalt.Rahmen = new RectangleF(inhalt.Rahmen.X + dx, inhalt.Rahmen.Y + dy, inhalt.Rahmen.Width, inhalt.Rahmen.Height);
                inhalt.LinieVon = new PointF(inhalt.LinieVon.X + dx, inhalt.LinieVon.Y + dy);
                inhalt.LinieBis = new PointF(inhalt.LinieBis.X + dx, inhalt.LinieBis.Y + dy);
            }
        }

        #endregion

        #region Elemente eines Bands

        /// <summary>Wertet die Elemente eines Bands aus und legt sie an (Koordinaten relativ zum Band); Rückgabe: Bandhöhe.</summary>
        private float Anordnen(Band band, Datenkontext kontext, List<Seiteninhalt> inhalte, out bool umbruch)
        {
            umbruch = false;
            Binden(band, kontext);
            Auswerten(band, kontext);
            float hoehe = Umrechnen(band.HeightF, band.Dpi);
            float unten = KinderAnordnen(band, kontext, inhalte, hoehe, ref umbruch);
            return Math.Max(hoehe, unten);
        }

        private float Umrechnen(float wert, float dpi) => dpi > 0 && dpi != _dpi ? wert * _dpi / dpi : wert;

        /// <summary>Setzt die Datenbindungen aller Elemente (zuerst, damit Ausdrücke auf andere Elemente sehen).</summary>
        private void Binden(XRControl element, Datenkontext kontext)
        {
            foreach (var binding in element.DataBindings.ToList())
            {
                object wert = kontext.Feld(binding.DataMember);
                wert = element.MeldeBindung(binding, wert);
                EigenschaftSetzen(element, binding.PropertyName, wert, binding.FormatString);
            }
            foreach (var kind in element.Controls)
                Binden(kind, kontext);
        }

        /// <summary>Wertet Ausdrücke der Elemente aus (ExpressionBindings).</summary>
        private void Auswerten(XRControl element, Datenkontext kontext)
        {
            foreach (var ausdruck in element.ExpressionBindings)
            {
                if (string.IsNullOrEmpty(ausdruck.PropertyName))
                    continue;
                object wert = Ausdruck.Auswerten(ausdruck.Expression, n => Wert(n, kontext));
                EigenschaftSetzen(element, ausdruck.PropertyName, wert, null);
            }
            foreach (var kind in element.Controls)
                Auswerten(kind, kontext);
        }

        private static void EigenschaftSetzen(XRControl element, string name, object wert, string format)
        {
            if (wert == DBNull.Value)
                wert = null;
            if (string.Equals(name, "Text", StringComparison.OrdinalIgnoreCase))
            {
                if (string.IsNullOrEmpty(format) && !string.IsNullOrEmpty(element.TextFormatString) && !(element is XRPageInfo))
                    format = element.TextFormatString;
                string text;
                if (wert == null)
                    text = element.NullValueText ?? string.Empty;
                else if (!string.IsNullOrEmpty(format))
                    text = format.Contains("{0") ? string.Format(CultureInfo.CurrentCulture, format, wert) : (wert is IFormattable f ? f.ToString(format, CultureInfo.CurrentCulture) : wert.ToString());
                else
                    text = Convert.ToString(wert, CultureInfo.CurrentCulture);
                element.Text = text;
                return;
            }
            var eigenschaft = element.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            if (eigenschaft == null || !eigenschaft.CanWrite)
                return;
            var typ = eigenschaft.PropertyType;
            try
            {
                if (wert == null)
                {
                    if (!typ.IsValueType)
                        eigenschaft.SetValue(element, typ == typeof(string) ? string.Empty : null, null);
                    return;
                }
                if (typ.IsInstanceOfType(wert))
                    eigenschaft.SetValue(element, wert, null);
                else if (typ == typeof(Image) && wert is byte[] bytes)
                    eigenschaft.SetValue(element, Image.FromStream(new System.IO.MemoryStream(bytes)), null);
                else if (typ == typeof(string))
                    eigenschaft.SetValue(element, string.IsNullOrEmpty(format) ? Convert.ToString(wert, CultureInfo.CurrentCulture) : string.Format(format, wert), null);
                else if (typ.IsEnum)
                    eigenschaft.SetValue(element, wert is string s ? Enum.Parse(typ, s, true) : Enum.ToObject(typ, wert), null);
                else if (typ == typeof(bool))
                    eigenschaft.SetValue(element, Ausdruck.Wahr(wert), null);
                else if (typ == typeof(Color))
                    eigenschaft.SetValue(element, wert is string farbe ? ColorTranslator.FromHtml(farbe) : Color.FromArgb(Convert.ToInt32(wert)), null);
                else
                    eigenschaft.SetValue(element, Convert.ChangeType(wert, typ, CultureInfo.CurrentCulture), null);
            }
            catch (Exception)
            {
                // ein Wert, der nicht passt, lässt die Eigenschaft wie sie ist
            }
        }

        /// <summary>Legt die Kinder eines Containers an (relativ zu ihm); wachsende Elemente schieben darunterliegende nach unten,
        /// unten verankerte Elemente folgen dem gewachsenen Container.</summary>
        private float KinderAnordnen(XRControl container, Datenkontext kontext, List<Seiteninhalt> inhalte, float hoeheContainer, ref bool umbruch)
        {
            var alle = container.Controls.Where(k => !(k is Band)).OrderBy(k => k.TopF).ToList();
            var verankert = alle.Where(k => (k.AnchorVertical & VerticalAnchorStyles.Bottom) != 0).ToList();
            var kinder = alle.Except(verankert).ToList();
            var wachstum = new List<KeyValuePair<float, float>>();   // (ursprüngliche Unterkante, Zuwachs)
            float unten = 0;
            foreach (var kind in kinder)
            {
                float top = Umrechnen(kind.TopF, kind.Dpi);
                float verschiebung = wachstum.Where(w => w.Key <= top + 0.5f).Select(w => w.Value).DefaultIfEmpty(0).Max();
                var aussehen = Aussehen.Fuer(kind, kontext, _bericht);
                if (!aussehen.Sichtbar || !kind.MeldeVorDruck())
                    continue;
                if (kind is XRPageBreak)
                {
                    // oben im Band: schon vor dem Band umgebrochen; sonst nach dem Band
                    if (top + verschiebung >= 1f || !(container is Band))
                        umbruch = true;
                    continue;
                }
                var rahmen = new RectangleF(Umrechnen(kind.LeftF, kind.Dpi), top + verschiebung, Umrechnen(kind.WidthF, kind.Dpi), Umrechnen(kind.HeightF, kind.Dpi));
                float hoehe = ElementAnlegen(kind, aussehen, kontext, rahmen, inhalte, ref umbruch);
                float zuwachs = hoehe - rahmen.Height;
                if (Math.Abs(zuwachs) > 0.01f)
                    wachstum.Add(new KeyValuePair<float, float>(top + rahmen.Height, verschiebung + zuwachs));
                else if (verschiebung != 0)
                    wachstum.Add(new KeyValuePair<float, float>(top + rahmen.Height, verschiebung));
                unten = Math.Max(unten, rahmen.Y + hoehe);
                kind.MeldeNachDruck();
            }
            float zuwachsContainer = Math.Max(0, unten - hoeheContainer);
            foreach (var kind in verankert)
            {
                var aussehen = Aussehen.Fuer(kind, kontext, _bericht);
                if (!aussehen.Sichtbar || !kind.MeldeVorDruck())
                    continue;
                var rahmen = new RectangleF(Umrechnen(kind.LeftF, kind.Dpi), Umrechnen(kind.TopF, kind.Dpi), Umrechnen(kind.WidthF, kind.Dpi), Umrechnen(kind.HeightF, kind.Dpi));
                if ((kind.AnchorVertical & VerticalAnchorStyles.Top) != 0)
                    rahmen.Height += zuwachsContainer;
                else
                    rahmen.Y += zuwachsContainer;
                float hoehe = ElementAnlegen(kind, aussehen, kontext, rahmen, inhalte, ref umbruch);
                unten = Math.Max(unten, rahmen.Y + hoehe);
                kind.MeldeNachDruck();
            }
            return unten;
        }

        /// <summary>Legt ein Element an; gibt seine (gewachsene) Höhe zurück.</summary>
        private float ElementAnlegen(XRControl element, Aussehen aussehen, Datenkontext kontext, RectangleF rahmen, List<Seiteninhalt> inhalte, ref bool umbruch)
        {
            switch (element)
            {
                case XRTable tabelle:
                    return TabelleAnlegen(tabelle, aussehen, kontext, rahmen, inhalte);
                case XRLine linie:
                    {
                        var inhalt = Neu(InhaltArt.Linie, rahmen, aussehen);
                        inhalt.Raender = BorderSide.None;
                        inhalt.Linienbreite = linie.LineWidth * _dpi / 96f;
                        float mx = rahmen.X + rahmen.Width / 2, my = rahmen.Y + rahmen.Height / 2;
                        switch (linie.LineDirection)
                        {
                            case LineDirection.Vertical: inhalt.LinieVon = new PointF(mx, rahmen.Top); inhalt.LinieBis = new PointF(mx, rahmen.Bottom); break;
                            case LineDirection.Slant: inhalt.LinieVon = new PointF(rahmen.Left, rahmen.Bottom); inhalt.LinieBis = new PointF(rahmen.Right, rahmen.Top); break;
                            case LineDirection.BackSlant: inhalt.LinieVon = new PointF(rahmen.Left, rahmen.Top); inhalt.LinieBis = new PointF(rahmen.Right, rahmen.Bottom); break;
                            default: inhalt.LinieVon = new PointF(rahmen.Left, my); inhalt.LinieBis = new PointF(rahmen.Right, my); break;
                        }
                        inhalte.Add(inhalt);
                        return rahmen.Height;
                    }
                case XRPictureBox bildfeld:
                    {
                        var inhalt = Neu(InhaltArt.Bild, rahmen, aussehen);
                        inhalt.Bild = bildfeld.Bild();
                        inhalt.Bildgroesse = bildfeld.Sizing;
                        inhalte.Add(inhalt);
                        return rahmen.Height;
                    }
                case XRPanel rahmenfeld:
                    {
                        var innen = new List<Seiteninhalt>();
                        float unten = KinderAnordnen(rahmenfeld, kontext, innen, rahmen.Height, ref umbruch);
                        float hoehe = rahmenfeld.CanGrow ? Math.Max(rahmen.Height, unten) : rahmen.Height;
                        var kasten = Neu(InhaltArt.Kasten, new RectangleF(rahmen.X, rahmen.Y, rahmen.Width, hoehe), aussehen);
                        inhalte.Add(kasten);
                        Verschieben(innen, rahmen.X, rahmen.Y);
                        inhalte.AddRange(innen);
                        return hoehe;
                    }
                case XRCheckBox kaestchen:
                    {
                        var inhalt = Neu(InhaltArt.Text, rahmen, aussehen);
                        // The check box becomes a text glyph placed before its text, rather than a
                        // drawn check box as in DevExpress.
                        string zeichen = kaestchen.CheckState == System.Windows.Forms.CheckState.Checked ? "\u2612" : kaestchen.CheckState == System.Windows.Forms.CheckState.Indeterminate ? "\u25A3" : "\u2610";
                        inhalt.Text = string.IsNullOrEmpty(kaestchen.Text) ? zeichen : zeichen + " " + kaestchen.Text;
                        inhalt.Quelle = kaestchen.HatPrintOnPage ? kaestchen : null;
                        inhalte.Add(inhalt);
                        return rahmen.Height;
                    }
                default:
                    return TextAnlegen(element, aussehen, kontext, rahmen, inhalte, ref umbruch);
            }
        }

        /// <summary>Beschriftung, Zelle, Seitennummer, formatierter Text: Text im Rahmen, bei CanGrow so hoch wie nötig.</summary>
        private float TextAnlegen(XRControl element, Aussehen aussehen, Datenkontext kontext, RectangleF rahmen, List<Seiteninhalt> inhalte, ref bool umbruch)
        {
            var inhalt = Neu(InhaltArt.Text, rahmen, aussehen);
            inhalt.Text = element.Text ?? string.Empty;
            inhalt.Umbruch = element.Multiline || element.WordWrap;
            inhalt.Winkel = (element as XRLabel)?.Angle ?? 0;
            if (element is XRPageInfo seitenfeld && seitenfeld.PageInfo != PageInfo.None)
            {
                inhalt.Seitenangabe = seitenfeld.PageInfo;
                inhalt.Seitenformat = seitenfeld.TextFormatString;
            }
            if (element.HatPrintOnPage)
                inhalt.Quelle = element;
            float hoehe = rahmen.Height;
            if (inhalt.Seitenangabe == PageInfo.None)
            {
                if (element.CanShrink && string.IsNullOrEmpty(inhalt.Text) && element.Controls.Count == 0)
                    hoehe = 0;
                else if (element.CanGrow && !string.IsNullOrEmpty(inhalt.Text) && inhalt.Winkel % 180 == 0)
                {
                    var abstand = aussehen.Abstand;
                    float innenBreite = rahmen.Width - abstand.In(abstand.Left + abstand.Right, _dpi);
                    float noetig = Textmessung.Hoehe(inhalt.Text, aussehen.Schrift, innenBreite, inhalt.Umbruch, _dpi) + abstand.In(abstand.Top + abstand.Bottom, _dpi);
                    hoehe = Math.Max(rahmen.Height, noetig);
                }
            }
            // Elemente in einer Zelle oder Beschriftung
            if (element.Controls.Count > 0)
            {
                var innen = new List<Seiteninhalt>();
                float unten = KinderAnordnen(element, kontext, innen, rahmen.Height, ref umbruch);
                Verschieben(innen, rahmen.X, rahmen.Y);
                hoehe = Math.Max(hoehe, element.CanGrow ? unten : 0);
                inhalt.Rahmen = new RectangleF(rahmen.X, rahmen.Y, rahmen.Width, hoehe);
                inhalte.Add(inhalt);
                inhalte.AddRange(innen);
                return hoehe;
            }
            inhalt.Rahmen = new RectangleF(rahmen.X, rahmen.Y, rahmen.Width, hoehe);
            if (hoehe > 0)
                inhalte.Add(inhalt);
            return hoehe;
        }

        /// <summary>Tabelle: Zeilen untereinander, Zellen nach Gewicht; eine Zeile ist so hoch wie ihre höchste Zelle.</summary>
        private float TabelleAnlegen(XRTable tabelle, Aussehen aussehen, Datenkontext kontext, RectangleF rahmen, List<Seiteninhalt> inhalte)
        {
            float y = rahmen.Y;
            bool umbruch = false;
            var kasten = Neu(InhaltArt.Kasten, rahmen, aussehen);
            inhalte.Add(kasten);
            foreach (var zeile in tabelle.Rows)
            {
                var zeilenAussehen = Aussehen.Fuer(zeile, kontext, _bericht);
                if (!zeilenAussehen.Sichtbar || !zeile.MeldeVorDruck())
                    continue;
                float zeilenHoehe = Umrechnen(zeile.HeightF, zeile.Dpi);
                var zellen = zeile.Cells.ToList();
                double summe = zellen.Sum(z => z.Weight);
                if (summe <= 0)
                    summe = zellen.Count;
                var zellInhalte = new List<KeyValuePair<List<Seiteninhalt>, float>>();
                float x = rahmen.X;
                float hoechste = zeilenHoehe;
                foreach (var zelle in zellen)
                {
                    float zellBreite = (float)(rahmen.Width * (summe > 0 ? (zelle.Weight > 0 ? zelle.Weight : 1) / summe : 0));
                    var zellAussehen = Aussehen.Fuer(zelle, kontext, _bericht);
                    var liste = new List<Seiteninhalt>();
                    if (zellAussehen.Sichtbar && zelle.MeldeVorDruck())
                    {
                        float h = TextAnlegen(zelle, zellAussehen, kontext, new RectangleF(x, y, zellBreite, zeilenHoehe), liste, ref umbruch);
                        hoechste = Math.Max(hoechste, h);
                        zelle.MeldeNachDruck();
                    }
                    zellInhalte.Add(new KeyValuePair<List<Seiteninhalt>, float>(liste, zellBreite));
                    x += zellBreite;
                }
                // alle Zellen einer Zeile gleich hoch
                foreach (var paar in zellInhalte)
                    foreach (var inhalt in paar.Key)
                        if (inhalt.Art == InhaltArt.Text && Math.Abs(inhalt.Rahmen.Y - y) < 0.01f)
                            inhalt.Rahmen = new RectangleF(inhalt.Rahmen.X, inhalt.Rahmen.Y, inhalt.Rahmen.Width, hoechste);
                foreach (var paar in zellInhalte)
                    inhalte.AddRange(paar.Key);
                y += hoechste;
                zeile.MeldeNachDruck();
            }
            float hoehe = Math.Max(y - rahmen.Y, 0);
            kasten.Rahmen = new RectangleF(rahmen.X, rahmen.Y, rahmen.Width, hoehe);
            return hoehe;
        }

        private Seiteninhalt Neu(InhaltArt art, RectangleF rahmen, Aussehen aussehen)
        {
            return new Seiteninhalt
            {
                Art = art,
                Rahmen = rahmen,
                Schrift = aussehen.Schrift,
                Schriftfarbe = aussehen.Vordergrund,
                Hintergrund = aussehen.Hintergrund,
                Raender = aussehen.Raender,
                Randfarbe = aussehen.Randfarbe,
                Randbreite = aussehen.Randbreite,
                Ausrichtung = aussehen.Ausrichtung,
                Abstand = aussehen.Abstand
            };
        }

        #endregion

        /// <summary>Meldet PrintOnPage für Elemente, deren Seite und Seitenzahl jetzt feststehen.</summary>
        private void SeitenereignisseMelden()
        {
            for (int i = 0; i < _seiten.Count; i++)
            {
                foreach (var inhalt in _seiten[i].Inhalte.ToList())
                {
                    if (!(inhalt.Quelle is XRControl element))
                        continue;
                    string vorher = element.Text;
                    element.Text = inhalt.Text;
                    if (!element.MeldeAufSeite(i, _seiten.Count))
                        _seiten[i].Inhalte.Remove(inhalt);
                    else if (!(element is XRCheckBox))
                        inhalt.Text = element.Text;
                    element.Text = vorher;
                }
            }
        }
    }

    /// <summary>Wirksames Aussehen eines Elements: eigene Werte, Stil, Formatierungsregeln, geerbte Werte.</summary>
    internal class Aussehen
    {
        public DXFont Schrift;
        public Color Vordergrund;
        public Color Hintergrund;
        public BorderSide Raender;
        public Color Randfarbe;
        public float Randbreite;
        public TextAlignment Ausrichtung;
        public PaddingInfo Abstand;
        public bool Sichtbar;

        public static Aussehen Fuer(XRControl e, Datenkontext kontext, XtraReport bericht)
        {
            var a = new Aussehen
            {
                Schrift = e.Font,
                Vordergrund = e.ForeColor,
                Hintergrund = e.BackColor,
                Raender = e.Borders,
                Randfarbe = e.BorderColor,
                Randbreite = e.BorderWidth,
                Ausrichtung = e.TextAlignment,
                Abstand = e.Padding,
                Sichtbar = e.Visible
            };
            var stil = string.IsNullOrEmpty(e.StyleName) ? null : bericht.StyleSheet[e.StyleName];
            if (stil != null)
            {
                if (stil.Font != null && !(e.EigeneSchrift && e.StylePriority.UseFont)) a.Schrift = stil.Font;
                if (!stil.ForeColor.IsEmpty && !(e.EigeneForeColor && e.StylePriority.UseForeColor)) a.Vordergrund = stil.ForeColor;
                if (!stil.BackColor.IsEmpty && !(e.EigeneBackColor && e.StylePriority.UseBackColor)) a.Hintergrund = stil.BackColor;
                if (!stil.BorderColor.IsEmpty && !(e.EigeneBorderColor && e.StylePriority.UseBorderColor)) a.Randfarbe = stil.BorderColor;
                if (stil.BordersWert.HasValue && !(e.EigeneBorders && e.StylePriority.UseBorders)) a.Raender = stil.BordersWert.Value;
                if (stil.BorderWidthWert.HasValue && !e.StylePriority.UseBorderWidth) a.Randbreite = stil.BorderWidthWert.Value;
                if (stil.PaddingWert.HasValue && !(e.EigenePadding && e.StylePriority.UsePadding)) a.Abstand = stil.PaddingWert.Value;
                if (stil.TextAlignmentWert.HasValue && !(e.EigeneAusrichtung && e.StylePriority.UseTextAlignment)) a.Ausrichtung = stil.TextAlignmentWert.Value;
            }
            foreach (var regel in e.FormattingRules)
            {
                bool trifft;
                try { trifft = Ausdruck.Bedingung(regel.Condition, n => Berichtserzeugung.Wert(n, kontext)); }
                catch (FormatException) { trifft = false; }
                if (!trifft)
                    continue;
                var f = regel.Formatting;
                if (f.Font != null) a.Schrift = f.Font;
                if (!f.ForeColor.IsEmpty) a.Vordergrund = f.ForeColor;
                if (!f.BackColor.IsEmpty) a.Hintergrund = f.BackColor;
                if (!f.BorderColor.IsEmpty) a.Randfarbe = f.BorderColor;
                if (f.BordersWert.HasValue) a.Raender = f.BordersWert.Value;
                if (f.BorderWidthWert.HasValue) a.Randbreite = f.BorderWidthWert.Value;
                if (f.TextAlignmentWert.HasValue) a.Ausrichtung = f.TextAlignmentWert.Value;
                if (f.PaddingWert.HasValue) a.Abstand = f.PaddingWert.Value;
                if (f.Visible != DevExpress.Utils.DefaultBoolean.Default) a.Sichtbar = f.Visible == DevExpress.Utils.DefaultBoolean.True;
            }
            return a;
        }
    }
}
