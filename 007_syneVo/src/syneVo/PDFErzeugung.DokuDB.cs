using SYVELIO;
using System;
using System.IO;
using System.Text.RegularExpressions;


namespace syneVo
{
    public partial class PDFErzeugung
    {
		/// <summary>
		/// Opens either the Access document database or the alternative data source and returns
		/// false after logging on the first failed step.
		/// </summary>
		private bool DokuDBVerbindungHerstellen(ObjektHerkunft herkunft)
		{
			// Without an origin the paths come from the current project's parameter database; with
			// one they are built from the origin's project folder and its own parameter database
			// is queried.
			if (herkunft == null)
			{
				//lese Parameter
				if (!this.GibParAllg("DokuVwg > MdbPfad", ref m_DokuVwgMdb, null))
				{
					if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.hoch, String.Format("      \t  Parameter ermitteln fehlgeschlagen! Parameter: {0}", "DokuVwg > MdbPfad"));
					return false;
				}
				if (!this.GibParAllg("DokuVwg > OrdnerDokumente", ref m_DokuVwgOrdner, null))
				{
					if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.hoch, String.Format("      \t  Parameter ermitteln fehlgeschlagen! Parameter: {0}", "DokuVwg > OrdnerDokumente"));
					return false;
				}

				//Alternativer Dateninhalte wie z.B. für Dokumentationen
				m_fgDokuAlternativ = false;
				m_DokuVwgDatenquelle = "";
				// The return value is ignored on purpose: a missing "Datenquelle" parameter simply
				// means the default Access file is used.
				this.GibParAllg("DokuVwg > Datenquelle", ref m_DokuVwgDatenquelle, null);
				if (!string.IsNullOrWhiteSpace(m_DokuVwgDatenquelle))
				{
					m_fgDokuAlternativ = true;
				}

				// The pattern matches a leading backslash (UNC or root path) or a colon anywhere
				// (drive letter); anything else counts as relative and is resolved against the
				// folder of the parameter database, e.g. "Dokumente" next to
				// "D:\Proj\syneVo\syneVo.mdb" becomes "D:\Proj\syneVo\Dokumente".
				if (!Regex.IsMatch(m_DokuVwgOrdner, @"^\\|:")) // falls relativer Pfad, hänge es an den Pfad der Parameter-DB an 
				{
					m_DokuVwgOrdner = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), m_DokuVwgOrdner));
				}

				// Only one of the two connections is set up per call, decided by whether a data
				// source parameter is set.
				if (!m_fgDokuAlternativ)
				{
					//wenn alle notwendigen Informationen vorhanden sind mit Doku-DB verbinden, sonst dies überspringen 
					if (m_DokuVwgMdb != "") //Standard = MDB
					{
						if (!Regex.IsMatch(m_DokuVwgMdb, @"^\\|:")) // falls relativer Pfad, hänge es an den Pfad der Parameter-DB an 
						{
							m_DokuVwgMdb = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), m_DokuVwgMdb));
						}
					}
					else
					{
						if (m_Log != null) { m_Log.Eintrag(Log.Wichtigkeit.hoch, String.Format("      \t  Pfad zur Dokumenten-DB ermitteln fehlgeschlagen!")); ; }
						return false;
					}

					m_DBDoku = new SYVELIO.DB(); //Verbindung zur Doku-DB aufbauen

					// Errors are logged here instead of being shown as dialogs, so the connection
					// object must not report them itself.
					m_DBDoku.FehlerMeldungAusgeben = false;
					// The Jet provider and the resolved file path form the whole connection
					// string, so a relative path must already be expanded at this point.
					string sDBDokuVbdg = string.Format("{0};Data Source={1};Persist Security Info=False", m_JetProvider, m_DokuVwgMdb);

					if (!m_DBDoku.Verbinden(sDBDokuVbdg))
					{
						if (m_Log != null) { m_Log.Eintrag(Log.Wichtigkeit.hoch, String.Format("      \t  Verbindung zur Dokumenten-DB fehlgeschlagen!\r\n\r\nVerbindungsstring: {0}\r\n", sDBDokuVbdg)); }
						return false;
					}
				}
				else
				{
					// User and password start empty and are passed by reference so the connect
					// call can fill them.
					string user = "";
					string password = "";

					if (!DokuDBAlternativDatenQuelleVerbinden(m_DokuVwgDatenquelle, ref m_DBMSDoku, ref user, ref password))
					{
						if (m_Log != null) { m_Log.Eintrag(Log.Wichtigkeit.hoch, String.Format("      \t  Verbindung zur Dokumenten-DB fehlgeschlagen! Datenquelle: {0}", m_DokuVwgDatenquelle)); }
						return false;
					}
                    m_DBDokuAlternativ.FehlerMeldungAusgeben = false;
                }
			}
			else
			{
				//Herkunft: Parameter ermitteln
				m_DokuVwgHerkunftMdb = System.IO.Path.Combine(herkunft.m_ProjektVerzeichnis, "Dokumentenverwaltung\\cvDokuVwg.mdb");
				m_DokuVwgHerkunftOrdner = System.IO.Path.Combine(herkunft.m_ProjektVerzeichnis, "Dokumentenverwaltung\\Dokumente");
				// Path.Combine yields a non-empty string whenever the constant part is appended,
				// so the else branch below only guards the check itself.
				m_MDBParaHerkunftPfad = System.IO.Path.Combine(herkunft.m_ProjektVerzeichnis, "syneVo\\syneVo.mdb");

				//Herkunft: mit Parameter-DB der Herkunft verbinden
				if (m_MDBParaHerkunftPfad != "")
				{
					if (!Regex.IsMatch(m_MDBParaHerkunftPfad, @"^\\|:")) // falls relativer Pfad, hänge es an den Pfad der Parameter-DB an 
					{
						m_MDBParaHerkunftPfad = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), m_MDBParaHerkunftPfad));
					}
				}
				else
				{
					if (m_Log != null) { m_Log.Eintrag(Log.Wichtigkeit.hoch, String.Format("      \t  Pfad zur Herkunft-Parameter-DB ermitteln fehlgeschlagen!")); ; }
					return false;
				}

				//Herkunft: Parameter ermitteln
				m_DokuVwgDatenquelle = "";

				//Alternativer Dateninhalte wie z.B. für Dokumentationen
				m_fgDokuAlternativ = false;
				// Reads from the origin's parameter database, which must already be connected.
				this.GibParAllg("DokuVwg > Datenquelle", ref m_DokuVwgDatenquelle, herkunft);
				if (!string.IsNullOrWhiteSpace(m_DokuVwgDatenquelle))
				{
					m_fgDokuAlternativ = true;
				}

				if (!Regex.IsMatch(m_DokuVwgHerkunftOrdner, @"^\\|:")) // falls relativer Pfad, hänge es an den Pfad der Parameter-DB an 
				{
					// Relative parts are resolved against the origin's parameter database, not the
					// current one.
					m_DokuVwgHerkunftOrdner = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(m_MDBParaHerkunftPfad), m_DokuVwgHerkunftOrdner));
				}


				if (!m_fgDokuAlternativ)
				{
					//Herkunft: wenn alle notwendigen Informationen vorhanden sind mit MDB-DB verbinden, sonst dies überspringen 
					if (m_DokuVwgHerkunftMdb != "")
					{
						if (!Regex.IsMatch(m_DokuVwgHerkunftMdb, @"^\\|:")) // falls relativer Pfad, hänge es an den Pfad der Parameter-DB an 
						{
							m_DokuVwgHerkunftMdb = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(m_MDBParaHerkunftPfad), m_DokuVwgHerkunftMdb));
						}
					}
					else
					{
						if (m_Log != null) { m_Log.Eintrag(Log.Wichtigkeit.hoch, String.Format("      \t  Pfad zur Herkunft-Dokumenten-DB ermitteln fehlgeschlagen!")); ; }
						return false;
					}

					m_DBDoku = new SYVELIO.DB(); //Verbindung zur Doku-DB aufbauen
					m_DBDoku.FehlerMeldungAusgeben = false;
					string sDBDokuVbdg = string.Format("{0};Data Source={1};Persist Security Info=False", m_JetProvider, m_DokuVwgHerkunftMdb);
					if (!m_DBDoku.Verbinden(sDBDokuVbdg))
					{
						if (m_Log != null) { m_Log.Eintrag(Log.Wichtigkeit.hoch, String.Format("      \t  Verbindung zur Herkunft-Dokumenten-DB fehlgeschlagen!\r\n\r\nVerbindungsstring: {0}\r\n", sDBDokuVbdg)); }
						return false;
                    }
				}
                else
				{
					string user = "";
					string password = "";

					if (!DokuDBAlternativDatenQuelleVerbinden(m_DokuVwgDatenquelle, ref m_DBMSDoku, ref user, ref password))
					{
						if (m_Log != null) { m_Log.Eintrag(Log.Wichtigkeit.hoch, String.Format("      \t  Verbindung zur Dokumenten-DB fehlgeschlagen! Datenquelle: {0}", m_DokuVwgDatenquelle)); }
						return false;
					}
					m_DBDokuAlternativ.FehlerMeldungAusgeben = false;
				}
			}
			return true;
		}

		/// <summary>
		/// Doubles single quotes so a value can sit inside a quoted SQL literal, e.g. O'Brien
		/// becomes O''Brien; null converts to an empty string.
		/// </summary>
		private static string SqlText(object value)
		{
			return Convert.ToString(value).Replace("'", "''");
		}

		/// <summary>
		/// Looks up a general parameter; with the SYVELIO flag a name with "_SYVELIO" suffix is tried first
		/// and wins if present, otherwise the plain name is used.
		/// </summary>
		private bool GibParAllg(string ParaName, ref string ParaWert, ObjektHerkunft herkunft = null, bool fgFlrMdg=false)
		{
			string Sql;

			if (herkunft == null)
			{
				if (m_fgSYVELIO) //z.B. "VB6-Ausführung"
				{
					// If the suffixed query fails or returns no row, control falls through to the
					// plain name lookup.
					Sql = String.Format("SELECT Wert FROM T_Allgemeine_Parameter WHERE Name = '{0}'", SqlText(ParaName + "_SYVELIO"));

					if (m_DBPara.SQLAbfrage(Sql))
					{
						if (m_DBPara.Reader.Read())
						{
							// Values are trimmed, so whitespace-only entries read as empty.
							ParaWert = m_DBPara.Reader["Wert"].ToString().Trim();
							m_DBPara.Reader.Close();
							return true;
						}
					}
				}

				Sql = String.Format("SELECT Wert FROM T_Allgemeine_Parameter WHERE Name = '{0}'", SqlText(ParaName));

				if (!m_DBPara.SQLAbfrage(Sql))
				{
					return false;
				}

				if (m_DBPara.Reader.Read())
				{
					ParaWert = m_DBPara.Reader["Wert"].ToString().Trim();
					m_DBPara.Reader.Close();
					return true;
				}
				else
				{
                    // Fehlermeldung, falls Parameter nicht gefunden wurde
                    if ((fgFlrMdg)) {
                        SYVELIO.MeldungsFenster.Zeigen(string.Format("UDV: kann Parameter '{0}' nicht in T_Allgemeine_Parameter finden!", ParaName));
                    }

					return false;
				}
			}
			else
			{
				if (m_fgSYVELIO) //z.B. "VB6-Ausführung"
				{
					Sql = String.Format("SELECT Wert FROM T_Allgemeine_Parameter WHERE Name = '{0}'", SqlText(ParaName + "_SYVELIO"));

					if (m_DBParaHerkunft.SQLAbfrage(Sql))
					{
						if (m_DBParaHerkunft.Reader.Read())
						{
							ParaWert = m_DBParaHerkunft.Reader["Wert"].ToString().Trim();
							m_DBParaHerkunft.Reader.Close();
							return true;
						}
					}
				}

				Sql = String.Format("SELECT Wert FROM T_Allgemeine_Parameter WHERE Name = '{0}'", SqlText(ParaName));

				if (!m_DBParaHerkunft.SQLAbfrage(Sql))
				{
					return false;
				}

				if (m_DBParaHerkunft.Reader.Read())
				{
					ParaWert = m_DBParaHerkunft.Reader["Wert"].ToString().Trim();
					m_DBParaHerkunft.Reader.Close();
					return true;
				}
				else
				{
                    // Fehlermeldung, falls Parameter nicht gefunden wurde
                    if ((fgFlrMdg)) {
                        SYVELIO.MeldungsFenster.Zeigen(string.Format("UDV: kann Parameter '{0}' nicht in T_Allgemeine_Parameter finden!", ParaName));
                    }

					return false;
				}
			}
		}



		/// <summary>
		/// Looks up a parameter for the current table, identified by the table info id; ParaWert is
		/// cleared first so every failure path leaves it empty.
		/// </summary>
		private bool GibParTab(string ParaName, ref string ParaWert, ObjektHerkunft herkunft = null)
		{
			ParaWert = "";

			if (herkunft == null)
			{
				try
				{
					if (m_fgSYVELIO) //z.B. "VB6-Ausführung"
					{
						// The same "_SYVELIO" override rule applies as for general parameters.
						string Sql = String.Format("SELECT Wert FROM T_Vwg_AppParameter WHERE Name = '{0}' AND TabellenId = '{1}'", SqlText(ParaName + "_SYVELIO"), SqlText(m_TabellenInfo.Id));

						if (m_DBPara.SQLAbfrage(Sql))
						{
							if (m_DBPara.Reader.HasRows == true)
							{
								if (m_DBPara.Reader.Read())
								{
									ParaWert = m_DBPara.Reader["Wert"].ToString().Trim();
									m_DBPara.Reader.Close();

									return true; //wenn SYVELIO-Para gefunden, dann wird keine Para ohne "_SYVELIO" benötigt
								}
							}
						}
					}

					{
						string Sql = String.Format("SELECT Wert FROM T_Vwg_AppParameter WHERE Name = '{0}' AND TabellenId = '{1}'", SqlText(ParaName), SqlText(m_TabellenInfo.Id));
						if (!m_DBPara.SQLAbfrage(Sql))
						{
							if (m_DBPara != null)
								m_DBPara.Reader.Close();
							return false;
						}


						// An empty result is treated as a missing parameter and returns false with
						// an empty value.
						if (!m_DBPara.Reader.HasRows)
						{
							if (m_DBPara != null)
								m_DBPara.Reader.Close();
							return false;
						}


						if (m_DBPara.Reader.Read())
						{
							ParaWert = m_DBPara.Reader["Wert"].ToString().Trim();
							if (m_DBPara != null)
								m_DBPara.Reader.Close();

							return true;
						}

						if (m_DBPara != null)
							m_DBPara.Reader.Close();

						return false;
					}

				}
				catch (Exception)
				{
					if (m_DBPara != null)
						m_DBPara.Reader.Close();
					return false;
				}
			}
			else
			{
				// Same lookup against the origin's parameter database.
				try
				{
					if (m_fgSYVELIO) //z.B. "VB6-Ausführung"
					{
						string sql = String.Format("SELECT Wert FROM T_Vwg_AppParameter WHERE Name = '{0}' AND TabellenId = '{1}'", SqlText(ParaName + "_SYVELIO"), SqlText(m_TabellenInfo.Id));

						if (m_DBParaHerkunft.SQLAbfrage(sql))
						{
							if (m_DBParaHerkunft.Reader.HasRows == true)
							{
								if (m_DBParaHerkunft.Reader.Read())
								{
									ParaWert = m_DBParaHerkunft.Reader["Wert"].ToString().Trim();
									m_DBParaHerkunft.Reader.Close();

									return true; //wenn SYVELIO-Para gefunden, dann wird keine Para ohne "_SYVELIO" benötigt
								}
							}
						}
					}

					{
						string sql = String.Format("SELECT Wert FROM T_Vwg_AppParameter WHERE Name = '{0}' AND TabellenId = '{1}'", SqlText(ParaName), SqlText(m_TabellenInfo.Id));
						if (!m_DBParaHerkunft.SQLAbfrage(sql))
						{
							if (m_DBParaHerkunft != null)
								m_DBParaHerkunft.Reader.Close();
							return false;
						}


						if (!m_DBParaHerkunft.Reader.HasRows)
						{
							if (m_DBParaHerkunft != null)
								m_DBParaHerkunft.Reader.Close();
							return false;
						}


						if (m_DBParaHerkunft.Reader.Read())
						{
							ParaWert = m_DBParaHerkunft.Reader["Wert"].ToString().Trim();
							if (m_DBParaHerkunft != null)
								m_DBParaHerkunft.Reader.Close();

							return true;
						}

						if (m_DBParaHerkunft != null)
                        	m_DBParaHerkunft.Reader.Close();

						return false;
					}

				}
				catch (Exception)
				{
					if (m_DBParaHerkunft != null)
						m_DBParaHerkunft.Reader.Close();
					return false;
				}
			}
		}
	}
}
