using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;

using syneVo;
using DBFactory = syneVo.DBFactory;
using DevExpress.XtraSplashScreen;
using SYVELIO;

namespace RennoLix.FENBEZO
{
	public class SpuelungenImportieren
	{
		FormHaupt m_FormHaupt;

		CultureInfo m_KulturInfo;		

		DbCommand m_CmdSpülungSchreiben;
		DbCommand m_CmdProtokollSchreiben;

		HashSet<string> m_SpülungenVorhandenSet = new HashSet<string>();

		Dictionary<string, string> m_ProkisRennoLixSchlüsselMap = new Dictionary<string, string>();

		int m_Import_Nr_Next = 1;
		int m_nSpuelungenImportiert;

		public SpuelungenImportieren( FormHaupt frmHauptEin )
		{
			m_FormHaupt = frmHauptEin;
		}

		public bool Ausfuehren()
		{
			List<string> DateiPfadListe = new List<string>();
			using ( System.Windows.Forms.OpenFileDialog dlgE = new System.Windows.Forms.OpenFileDialog() )
			{
				dlgE.CheckFileExists = true;
				dlgE.Multiselect = true;
				dlgE.Title = "Wählen Sie die zu importierenden Spülungsdateien";
				dlgE.Filter = "Import-Dateien (*.asc)|*.asc";
				if ( dlgE.ShowDialog() == System.Windows.Forms.DialogResult.OK )
				{
					foreach ( string Pfad in dlgE.FileNames )
					{
						DateiPfadListe.Add( Pfad );
					}
				}
				else
				{
					return false;
				}
			}

			if ( DateiPfadListe.Count == 0 )
			{
				MeldungsFenster.Zeigen( "keine Dateien ausgewählt", "Spülungen importieren" );
				return false;
			}

			m_FormHaupt.m_DB.TransaktionBeginnen();
			try
			{
				m_FormHaupt.SplashScreenManager.ShowWaitForm();
				m_FormHaupt.SplashScreenManager.SetWaitFormCaption( "importiere Spülungen" );
				m_FormHaupt.SplashScreenManager.SetWaitFormDescription( string.Empty );

				if ( !Init() )
				{
					return false;
				}

				foreach ( string Pfad in DateiPfadListe )
				{
					if ( !ProkisSSDateiImportieren( Pfad ) )
					{
						return false;
					}
				}
			}
			finally
			{
				if ( m_FormHaupt.SplashScreenManager != null && m_FormHaupt.SplashScreenManager.IsSplashFormVisible )
				{
					m_FormHaupt.SplashScreenManager.CloseWaitForm();
				}
				m_FormHaupt.DataGridFuellen( "", true );
			}
			m_FormHaupt.m_DB.TransaktionBeenden();

			System.Windows.Forms.MessageBox.Show( string.Format( "{0} Spülungen übernommen", m_nSpuelungenImportiert ), "Import Spülungen", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information );

			return true;
		}

		bool Init()
		{
			DBFactory MyDB = m_FormHaupt.m_DB;
			m_KulturInfo = new CultureInfo( "de-DE" );

			string SQL = @"
SELECT
 coalesce(max(nummer) + 1, 1) as NrNext

FROM
 t_si_imp_wartungen
";
			if ( !MyDB.SQLAbfrage( SQL ) )
			{
				return false;
			}
			if ( MyDB.Reader.Read() )
			{
				m_Import_Nr_Next = Convert.ToInt32( MyDB.Reader["NrNext"] );
				MyDB.Reader.Close();
			}


			SQL = @"
SELECT
 rp.Schluessel as Prokis_Schluessel,
 rc.Schluessel as RennoLix_Schluessel

FROM
 FENBEZO_Fachschalen_Para.T_Kanal_Referenz_Prokis rp

  LEFT JOIN FENBEZO_Fachschalen_Para.T_KANAL_ZUORDNUNG_PROKIS_KANAL zu
   ON zu.id_ref_Prokis = rp.id_guid

  LEFT JOIN FENBEZO_Fachschalen_Para.T_Kanal_Referenz_cvKanal rc
   ON rc.id_guid = zu.id_ref_cvKanal

WHERE
 rp.Thema = 'W1 > WART_ART'
 and rp.Schluessel is not null
";
			if ( !MyDB.SQLAbfrage( SQL ) )
			{
				return false;
			}
			while ( MyDB.Reader.Read() )
			{
				String Prokis_Schluessel = MyDB.Reader[0].ToString();
				String RennoLix_Schluessel = MyDB.Reader[1].ToString();
                

				m_ProkisRennoLixSchlüsselMap[Prokis_Schluessel] = RennoLix_Schluessel;
			}
			MyDB.Reader.Close();

			// vorhandene Spülungen einlesen
			SQL = @"
SELECT
haltungsnummer || '|' ||  art || '|' || to_char( datum, 'DD.MM.YYYY') as SpuelId 
FROM
t_si_haltung_wartungen

";
			if ( !MyDB.SQLAbfrage( SQL ) )
			{
				return false;
			}
			while ( MyDB.Reader.Read() )
			{
				String SpuelId = MyDB.Reader["SpuelId"].ToString();
				m_SpülungenVorhandenSet.Add( SpuelId );
			}
			MyDB.Reader.Close();

			// Kommando zum Schreiben von Spülungen
			m_CmdSpülungSchreiben = MyDB.Verbindung.CreateCommand();
			DbCommand Cmd;
			Cmd = m_CmdSpülungSchreiben;
			SQL = @"
INSERT INTO t_si_haltung_wartungen (
haltungsnummer,
art,
datum,
ablagerung,
kfz_aufw,
beschreibung,
bemerkungen,
id_import
) VALUES 
(
:haltungsnummer,
:art,
:datum,
:ablagerung,
:kfz_aufw,
:beschreibung,
:bemerkungen,
:id_import
)
";
			Cmd.CommandText = SQL;
			DbParameter PAR;
			PAR = Cmd.CreateParameter();
			PAR.ParameterName = "haltungsnummer";
			PAR.DbType = System.Data.DbType.String;
			Cmd.Parameters.Add( PAR );
			PAR = Cmd.CreateParameter();
			PAR.ParameterName = "art";
			PAR.DbType = System.Data.DbType.String;
			Cmd.Parameters.Add( PAR );
			PAR = Cmd.CreateParameter();
			PAR.ParameterName = "datum";
			PAR.DbType = System.Data.DbType.Date;
			Cmd.Parameters.Add( PAR );
			PAR = Cmd.CreateParameter();
			PAR.ParameterName = "ablagerung";
			PAR.DbType = System.Data.DbType.String;
			Cmd.Parameters.Add( PAR );
			PAR = Cmd.CreateParameter();
			PAR.ParameterName = "kfz_aufw";
			PAR.DbType = System.Data.DbType.Int32;
			Cmd.Parameters.Add( PAR );
			PAR = Cmd.CreateParameter();
			PAR.ParameterName = "beschreibung";
			PAR.DbType = System.Data.DbType.String;
			Cmd.Parameters.Add( PAR );
			PAR = Cmd.CreateParameter();
			PAR.ParameterName = "bemerkungen";
			PAR.DbType = System.Data.DbType.String;
			Cmd.Parameters.Add( PAR );
			PAR = Cmd.CreateParameter();
			PAR.ParameterName = "id_import";
			PAR.DbType = System.Data.DbType.String;
			Cmd.Parameters.Add( PAR );

			// Kommando zum Schreiben des Protokolleintrags
			m_CmdProtokollSchreiben = MyDB.Verbindung.CreateCommand();
			Cmd = m_CmdProtokollSchreiben;
			SQL = @"
INSERT INTO t_si_imp_wartungen 
(
id_guid, 
nummer,
import_datei_name,
import_datei_datum,
import_datei_inhalt,
spuel_uebernommen_anzahl,
spuel_uebersprungen_anzahl
)
values
(
:id_guid, 
:nummer,
:import_datei_name,
to_date( :import_datei_datum, 'DD.MM.YYYY' ),
:import_datei_inhalt,
:spuel_uebernommen_anzahl,
:spuel_uebersprungen_anzahl
)

";
			Cmd.CommandText = SQL;
			PAR = Cmd.CreateParameter();
			PAR.ParameterName = "id_guid";
			PAR.DbType = System.Data.DbType.String;
			Cmd.Parameters.Add( PAR );
			PAR = Cmd.CreateParameter();
			PAR.ParameterName = "nummer";
			PAR.DbType = System.Data.DbType.Int32;
			Cmd.Parameters.Add( PAR );
			PAR = Cmd.CreateParameter();
			PAR.ParameterName = "import_datei_name";
			PAR.DbType = System.Data.DbType.String;
			Cmd.Parameters.Add( PAR );
			PAR = Cmd.CreateParameter();
			PAR.ParameterName = "import_datei_datum";
			PAR.DbType = System.Data.DbType.String;
			Cmd.Parameters.Add( PAR );
			PAR = Cmd.CreateParameter();
			PAR.ParameterName = "import_datei_inhalt";
			PAR.DbType = System.Data.DbType.String;
			Cmd.Parameters.Add( PAR );
			PAR = Cmd.CreateParameter();
			PAR.ParameterName = "spuel_uebernommen_anzahl";
			PAR.DbType = System.Data.DbType.Int32;
			Cmd.Parameters.Add( PAR );
			PAR = Cmd.CreateParameter();
			PAR.ParameterName = "spuel_uebersprungen_anzahl";
			PAR.DbType = System.Data.DbType.Int32;
			Cmd.Parameters.Add( PAR );


			return true;
		}

		class SpülungInfo
		{
			public string Halt_Num;
			public string Wart_Dat;
			public string KFZ_Aufw;
			public string Wart_Art;
			public string Ablagerung;
			public string Beschreib;
			public string Bemerk;
		}

		bool ProkisSSDateiImportieren( string DateiPfadEin )
		{
			// Spülungen einlesen			
			List<SpülungInfo> Spuelung_Liste = new List<SpülungInfo>();
			SpülungInfo Spuelung = new SpülungInfo();
			ImportInfo ImpInfo = new ImportInfo();
			ImpInfo.import_datei_name = Path.GetFileName( DateiPfadEin );
			DateTime Datum = File.GetCreationTime( DateiPfadEin );
			ImpInfo.import_datei_datum = Convert.ToString( Datum, m_KulturInfo ).Substring( 0, 10 );

			using ( StreamReader Reader = new StreamReader( DateiPfadEin, System.Text.Encoding.Default ) )
			{
				while ( !Reader.EndOfStream )
				{
					string Zeile = Reader.ReadLine().Trim().Replace( "\n", "" ).Replace( "\r", "" );
					if ( Zeile == "--" )
					{
						// Spülung beendet
						if ( !string.IsNullOrEmpty( Spuelung.Halt_Num ) )
						{
							// prüfen ob eine identische Spülung schon in Bestand ist
							string SpuelId = Spuelung.Halt_Num + "|" + Spuelung.Wart_Art + "|" + Spuelung.Wart_Dat;
							if ( !m_SpülungenVorhandenSet.Contains( SpuelId ) )
							{
								// in die Spuelungsliste aufnehmen
								Spuelung_Liste.Add( Spuelung );
								m_SpülungenVorhandenSet.Add( SpuelId );
							}
							else
							{
								ImpInfo.spuel_uebersprungen_anzahl++;
							}
						}
						Spuelung = new SpülungInfo();
					}
					else
					{
						if ( Zeile.StartsWith( "WA " ) )
						{
							if ( Zeile.StartsWith( "WA HALT_NUM" ) )
							{
								Spuelung.Halt_Num = Zeile.Replace( "WA HALT_NUM", "" ).Trim();
							}
							else if ( Zeile.StartsWith( "WA WART_DAT" ) )
							{
								Spuelung.Wart_Dat = Zeile.Replace( "WA WART_DAT", "" ).Trim();
							}
							else if ( Zeile.StartsWith( "WA KFZ_AUFW" ) )
							{
								Spuelung.KFZ_Aufw = Zeile.Replace( "WA KFZ_AUFW", "" ).Trim();
							}
							else if ( Zeile.StartsWith( "WA WART_ART" ) )
							{
								Spuelung.Wart_Art = Zeile.Replace( "WA WART_ART", "" ).Trim();

								// ggf. umwandeln in RennoLixschlüssel
								if ( m_ProkisRennoLixSchlüsselMap.ContainsKey( Spuelung.Wart_Art ) )
								{
									Spuelung.Wart_Art = m_ProkisRennoLixSchlüsselMap[Spuelung.Wart_Art];
								}
							}
							else if ( Zeile.StartsWith( "WA ABLAGERUNG" ) )
							{
								Spuelung.Ablagerung = Zeile.Replace( "WA ABLAGERUNG", "" ).Trim();
							}
							else if ( Zeile.StartsWith( "WA BESCHREIB" ) )
							{
								Spuelung.Beschreib = Zeile.Replace( "WA BESCHREIB", "" ).Trim();
							}
							else if ( Zeile.StartsWith( "WA BEMERK" ) )
							{
								Spuelung.Bemerk = Zeile.Replace( "WA BEMERK", "" ).Trim();
							}
						}

					}
				}
			}

			// protokollieren
			if ( Spuelung_Liste.Count > 0 )
			{
				ImpInfo.nummer = m_Import_Nr_Next++;
				ImpInfo.spuel_uebernommen_anzahl = Spuelung_Liste.Count;
				m_nSpuelungenImportiert += Spuelung_Liste.Count;

				// Spuelungen schreiben
				DbCommand Cmd;
				Cmd = m_CmdSpülungSchreiben;

				foreach ( var MyWa in Spuelung_Liste )
				{
					for ( int i = 0; i < Cmd.Parameters.Count; i++ )
					{
						Cmd.Parameters[i].Value = DBNull.Value;
					}
					try
					{
						Cmd.Parameters["haltungsnummer"].Value = MyWa.Halt_Num;
						if ( MyWa.Wart_Dat != "" )
						{
							Cmd.Parameters["datum"].Value = Convert.ToDateTime( MyWa.Wart_Dat, m_KulturInfo );
						}
						if ( MyWa.KFZ_Aufw != "" )
						{
							Cmd.Parameters["kfz_aufw"].Value = Convert.ToInt32( MyWa.KFZ_Aufw );
						}
						Cmd.Parameters["art"].Value = MyWa.Wart_Art;
						if ( MyWa.Ablagerung != "" )
						{
							Cmd.Parameters["ablagerung"].Value = MyWa.Ablagerung;
						}
                        if (!string.IsNullOrEmpty(MyWa.Beschreib))
                        {
                            Cmd.Parameters["beschreibung"].Value = MyWa.Beschreib;
                        }
                        if ( !string.IsNullOrEmpty( MyWa.Bemerk ) )
						{
							Cmd.Parameters["bemerkungen"].Value = MyWa.Bemerk;
						}

						Cmd.Parameters["id_import"].Value = ImpInfo.id_guid;

						Cmd.ExecuteNonQuery();
					}
					catch ( Exception Ex )
					{
						MeldungsFenster.Zeigen( Ex.Message + "\n" + Ex.StackTrace );
						return false;
					}
				}
				using ( StreamReader Reader = new StreamReader( DateiPfadEin, System.Text.Encoding.Default ) )
				{
					ImpInfo.import_datei_inhalt = Reader.ReadToEnd();
				}
				if ( !ProtokollSchreiben( ImpInfo ) )
				{
					return false;
				}

			}
			return true;
		}

		class ImportInfo
		{
			public string id_guid = System.Guid.NewGuid().ToString();
			public int nummer;
			public string import_datei_name;
			public string import_datei_datum;
			public string import_datei_inhalt;
			public int spuel_uebernommen_anzahl;
			public int spuel_uebersprungen_anzahl;
		};

		bool ProtokollSchreiben( ImportInfo ImpInfoEin )
		{
			DbCommand Cmd = m_CmdProtokollSchreiben;

			for ( int i = 0; i < Cmd.Parameters.Count; i++ )
			{
				Cmd.Parameters[i].Value = DBNull.Value;
			}
			try
			{
				Cmd.Parameters["id_guid"].Value = ImpInfoEin.id_guid;
				Cmd.Parameters["nummer"].Value = ImpInfoEin.nummer;
				Cmd.Parameters["import_datei_name"].Value = ImpInfoEin.import_datei_name;
				Cmd.Parameters["import_datei_datum"].Value = ImpInfoEin.import_datei_datum;
				Cmd.Parameters["import_datei_inhalt"].Value = ImpInfoEin.import_datei_inhalt;
				Cmd.Parameters["spuel_uebernommen_anzahl"].Value = ImpInfoEin.spuel_uebernommen_anzahl;
				Cmd.Parameters["spuel_uebersprungen_anzahl"].Value = ImpInfoEin.spuel_uebersprungen_anzahl;

				Cmd.ExecuteNonQuery();
			}
			catch ( Exception Ex )
			{
				MeldungsFenster.Zeigen( Ex.Message + "\n" + Ex.StackTrace );
				return false;
			}
			return true;
		}

	}
}
