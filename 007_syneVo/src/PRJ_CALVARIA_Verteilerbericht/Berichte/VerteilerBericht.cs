/*
 * Prints a landscape distribution-cabinet report from a DataSet: header labels bind to columns of
 * the v_verteiler_bericht table, and a nested detail report lists the child rows reached through
 * the verteiler_abgaenge_relation relation. The constructor sets the data source before it adds
 * the bindings.
 */
using DevExpress.XtraReports.Parameters;
using DevExpress.XtraReports.UI;
using System;
using System.Data;

namespace PRJ_CALVARIA_Verteilerbericht.Berichte
{
	public partial class VerteilerBericht : XtraReport
	{
		private readonly DataSet _dataSet;

		private string _filterString = string.Empty;
		public string Filter
		{
			get
			{
				return _filterString;
			}
			set
			{
				_filterString = value;
				// Example: Filter = "3,7" yields FilterString "[id] in (3,7)"; the value is
				// inserted unchanged.
				this.FilterString = string.Format("[id] in ({0})", _filterString);
			}
		}

        public VerteilerBericht(DataSet dataSet)
		{
			InitializeComponent();
			_dataSet = dataSet;

			this.DataSource = _dataSet;
			this.DataMember = "v_verteiler_bericht";

			// The relation path, not the child table name, scopes each detail list to the current
			// parent row.
			DetailReport.DataMember = "v_verteiler_bericht.verteiler_abgaenge_relation";

            Parameter param = new Parameter();
			param.Name = "id";
			param.Type = typeof(int);
			// Hidden, so the print preview does not prompt for it.
			param.Visible = false;
			Parameters.Add(param);

			SetzeDataBindings();
		}

		private void SetzeDataBindings()
		{
			lblHeaderNummer.DataBindings.Add("Text", _dataSet, "nummer");
			dataStandort.DataBindings.Add("Text", _dataSet, "standort");
			dataHersteller.DataBindings.Add("Text", _dataSet, "hersteller");
			dataGroesse.DataBindings.Add("Text", _dataSet, "groesse");
			dataBearbeitungsstand.DataBindings.Add("Text", _dataSet, "bearbeitungsstand", "{0:dd.MM.yyyy}");
			dataBearbeiter.DataBindings.Add("Text", _dataSet, "bearbeiter");
			lblNummerRandUnten.DataBindings.Add("Text", _dataSet, "nummer");

			// These cells use a null source, so the relation path resolves against DetailReport's
			// data member.
			var dataMember2 = "verteiler_abgaenge_relation";
			dataAbgang.DataBindings.Add("Text", null, dataMember2 + ".nummer_bericht");
			dataZiel.DataBindings.Add("Text", null, dataMember2 + ".ziel");
			dataLageInfo.DataBindings.Add("Text", null, dataMember2 + ".ziel_sonstiges_bemerkung");
			dataKabel.DataBindings.Add("Text", null, dataMember2 + ".kabel");
			dataStrecke_1.DataBindings.Add("Text", null, dataMember2 + ".strecke_1");
			dataStrecke_2.DataBindings.Add("Text", null, dataMember2 + ".strecke_2");
			dataNhGroesse.DataBindings.Add("Text", null, dataMember2 + ".sicherungsgroesse");
			dataAbsicherung.DataBindings.Add("Text", null, dataMember2 + ".ausloesewert");

		}
	}
}
