namespace syneVo
{
	/// <summary>
	/// Auswahl des Steckplatzes der Splitterbox, mit dem der gewählte Steckplatz verbunden wird
	/// (TKNetz.SplitterboxEingang_Verbinden): eine andere Rangiereinheit im Knoten des Patchfeldes und
	/// einer ihrer Steckplätze; dieselbe Auswahl wie bei den Ausgängen, nur der gewählte Steckplatz selbst
	/// </summary>
	public partial class FormPrjLWLSplitterboxEingangVerbinden : FormPrjLWLSplitterboxAusgangVerbinden
	{
		#region Eigenschaften
		public string AusSplitterboxId { get { return AusFaserIds[0]; } }
		#endregion Eigenschaften

		#region Konstruktor
		public FormPrjLWLSplitterboxEingangVerbinden()
		{
			lbSteckplatz.Text = "Steckplatz:";
			Text = "Splitterbox-Eingang verbinden";
		}
		#endregion Konstruktor
	}
}
