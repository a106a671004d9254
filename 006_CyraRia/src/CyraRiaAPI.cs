/*
 * Reads and updates extended entity data (XData) in the active AutoCAD drawing, and looks up
 * settings in two Access databases through the SYVELIO DB wrapper. An instance is built first and
 * then Init connects Parameter.mdb and cvUdv\cvUdv.mdb; the instance methods then query those
 * connections. The static helpers each open a short transaction on the active document and scan
 * XData group by group, where a registered application name entry such as CV-DESK, CYRARIA,
 * CV-MASTER or CV-DETAIL starts a group. Stored handles are turned into ObjectIds through
 * ObjectIdAusHandle. Two static lists record which entities were highlighted or recoloured, so
 * that HighLightAus and ElementeMarkierenAus can undo those changes later.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

using SYVELIO;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using cAux = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace CyraRia
   {
   public class CyraRiaAPI : IDisposable
      {
      /// <summary>
      /// Entities highlighted by HighLightEin. The list is static, so it is shared by all
      /// instances, and it keeps growing until HighLightAus unhighlights the entries and clears it.
      /// The value 1000 is only the starting capacity.
      /// </summary>
      static public List <ObjectId>  m_ObjekteHighlighted = new List <ObjectId>   (1000);
      /// <summary>
      /// The original colour and lineweight of each entity recoloured by ElementeMarkierenEin.
      /// ElementeMarkierenAus uses these records to restore the entities and then empties the list.
      /// </summary>
      static public List <EntityInfo>  m_Markierung_Objekte = new List <EntityInfo>   (1000);


      public string m_JetProvider;
      public static string  Sparte { get; set; }
	   public static string  Fachschale { get; set; }
      /// <summary>
      /// This is evaluated once, when the type is initialised. Init builds both database paths from
      /// it, so changing the current directory afterwards does not move them.
      /// </summary>
      static public  string m_AktDir = Environment.CurrentDirectory;
      /// <summary>
      /// Holds the colour index last read from Markierung_Farbnummer, and it stays 1 until the
      /// first marking. ElementeMarkierenAus restores an entity only if its colour still equals
      /// this value.
      /// </summary>
      static int  m_Markierung_FarbNr = 1;


      /// <summary>
      /// Both DB wrappers start without a connection. Init has to connect them before GibParAllg,
      /// ElementeMarkierenEin or the UDV lookups can query anything.
      /// </summary>
      public CyraRiaAPI ()
	      {
	      m_DBPara = new SYVELIO.DB();
	      m_DBUdv = new SYVELIO.DB();
	      OleDbDienste.GibJetOleDbProvider (out m_JetProvider);
	      }

      /// <summary>
      /// Connects the parameter database first and the UDV database second. Init returns false at
      /// the first connection that fails, so a false result can leave Parameter.mdb connected while
      /// cvUdv.mdb is not.
      /// </summary>
      public bool Init ()
         {
         String   ProviderString = "";
      
	      OleDbDienste.GibJetOleDbProvider (out ProviderString);

         String   dbPfad = System.IO.Path.Combine (m_AktDir, "Parameter.mdb");

	      // For example, if m_AktDir is C:\app, the string becomes "<provider>;Data
	      // Source=C:\app\Parameter.mdb;Persist Security Info=False".
	      String	ConString = String.Format ("{0};Data Source={1};Persist Security Info=False", 
		      ProviderString, dbPfad);
	      if (!m_DBPara.Verbinden (ConString))
		      return false;

	      dbPfad = System.IO.Path.Combine (m_AktDir, "cvUdv\\cvUdv.mdb");

		   ConString = String.Format ("{0};Data Source={1};Persist Security Info=False",
			   ProviderString, dbPfad);
	      if (!m_DBUdv.Verbinden (ConString))
		      return false;

         return true;
         }

      public DB m_DBPara;
      public DB m_DBUdv;

	   /// <summary>
	   /// Closes the parameter connection, and only when its state is Open.
	   /// </summary>
	   public void Dispose()
		   {
		   if (m_DBPara.Verbindung.State == ConnectionState.Open)
			   m_DBPara.Verbindung.Close();
		   }

      /// <summary>
      /// Doubles each single quote so the value can be placed inside a quoted SQL literal; for
      /// example, a'b becomes a''b. A null value stays null, and string.Format renders it as empty
      /// text.
      /// </summary>
      private static string SqlText (string Wert)
         {
         return Wert == null ? null : Wert.Replace ("'", "''");
         }

	   /// <summary>
	   /// Reads the first row of T_AllgemeinePara that matches Thema and ParameterName, and puts
	   /// the trimmed ParameterWert into ParaWert. When no row matches, ParaWert is left unchanged,
	   /// and a message is shown only when fgFlrMdg is true.
	   /// </summary>
	   public  bool GibParAllg(string Thema, string ParaName, ref string ParaWert, bool fgFlrMdg)
		{
		string SQlString = string.Format("SELECT ParameterWert FROM T_AllgemeinePara WHERE Thema='{0}' AND ParameterName='{1}'",
			SqlText (Thema), SqlText (ParaName));

		if (!m_DBPara.SQLAbfrage(SQlString)) return false;

		if (m_DBPara.Reader.Read())
		{
			ParaWert = m_DBPara.Reader["ParameterWert"].ToString().Trim();

			m_DBPara.Reader.Close();

			return true;
		}
		else
			if (fgFlrMdg)
				MeldungsFenster.Zeigen(String.Format("kann Parameter für Thema: {0} und Name: {1} nicht in T_AllgemeinePara finden!",
					Thema, ParaName));

		return false;
	   }

      /// <summary>
      /// Builds name/value pairs from the ASCII strings in CV-DESK or CV-SSZEIGER groups. Each
      /// string is split at its first space: "Strasse Hauptweg 1" gives the key Strasse and the
      /// value Hauptweg 1. A string with no space, or one that starts with a space (Idx 0), is
      /// skipped. A key that appears twice makes Add throw; the empty catch swallows this and the
      /// method returns false.
      /// </summary>
      public static bool DeskErmitteln (ObjectId EntId, ref Dictionary <string, string> DeskListeAus)
         {
         Boolean  fgDesk = false;

         try 
            {
            String                  sWert;
            TransactionManager Tm = cAux.DocumentManager.MdiActiveDocument.Database.TransactionManager;

            using (Transaction Ta = Tm.StartTransaction ())
               {
               ResultBuffer XDaArr = ((Entity) Tm.GetObject (EntId, OpenMode.ForRead)).XData;

               if (XDaArr != null)
                  {
                  // The caller's dictionary is replaced only when the entity has XData at all.
                  DeskListeAus = new Dictionary <String, String> ();

                  foreach (TypedValue Typ in XDaArr.AsArray ()) 
                     {
                     // Each application name entry starts a new group, and the flag decides
                     // whether the strings that follow in that group are collected.
                     if (Typ.TypeCode == (int) DxfCode.ExtendedDataRegAppName) 
                        {
                        if ((Typ.Value.ToString () == "CV-DESK")     ||
                            (Typ.Value.ToString () == "CV-SSZEIGER"))
                           fgDesk = true;
                        else
                           fgDesk = false;
                        }
                     else if (Typ.TypeCode == (int) DxfCode.ExtendedDataAsciiString) 
                        {
                        if (fgDesk)
                           {
                           sWert = Typ.Value.ToString ();
                           int   Idx = sWert.IndexOf (' ');

                           if (Idx > 0)
                              {
                              String   DeskName  = sWert.Substring (0, Idx).Trim ();
                              String   DeskWert  = sWert.Substring (Idx, sWert.Length - Idx).Trim ();

                              DeskListeAus.Add (DeskName, DeskWert);
                              }
                           }
                        }
                     }

                  // Returning here disposes the transaction without committing it. Only read
                  // access was used, so nothing is lost.
                  if (DeskListeAus.Count == 0)
                     return false;
      
                  Ta.Commit ();
           
                  return true;
                  }
               else 
                  return false;
               }
            }
         catch (System.Exception) {}

         return false;
         }

      /// <summary>
      /// Finds the first entity in the active drawing that carries CV-DESK XData and whose
      /// descriptor DeskName has exactly the value DeskWert. The comparison is case-sensitive.
      /// DeskErmitteln also collects CV-SSZEIGER strings from the same entity, so a match can come
      /// from that group. If nothing matches, ObjIdGefunden is left unchanged.
      /// </summary>
      public static  bool  DeskSuchen (String DeskName, String DeskWert, ref ObjectId ObjIdGefunden)
         {
         Document                cDoc      = cAux.DocumentManager.MdiActiveDocument;
         Database                cDb       = cDoc.Database;

         TypedValue[]            cTv       = new TypedValue [1];
         cTv.SetValue (new TypedValue ((int)DxfCode.ExtendedDataRegAppName, "CV-DESK"), 0);
         SelectionFilter               cSf       = new SelectionFilter (cTv);
         PromptSelectionResult   cPsrF     = cDoc.Editor.SelectAll (cSf);

         // A status other than OK, for example when no entity passes the filter, means there is
         // nothing to search.
         if (cPsrF.Status != PromptStatus.OK)
            return false;

         foreach (SelectedObject cObj in cPsrF.Value)
            {
            if (cObj != null)
               {
               ObjectId                EntId   = cObj.ObjectId;
               Dictionary <String, String> EigListeAus = new Dictionary<string, string>();

               if (DeskErmitteln (EntId, ref EigListeAus))
                  {
                  if (EigListeAus.ContainsKey (DeskName) && EigListeAus [DeskName] == DeskWert)
                     {
                     ObjIdGefunden = EntId;
                     return true;
                     }
                  }
               }
            }

         return false;
         }

	   /// <summary>
	   /// Replaces EigListeAus with a new list whenever the entity has XData. If none of the XData
	   /// belongs to CYRARIA, the list stays empty and the method returns false. The upper-case
	   /// comparison also accepts CyraRia or cyraria.
	   /// </summary>
	   public static bool EigenschaftenErmitteln(ObjectId EntId, ref  List<TypedValue> EigListeAus)
		   {
		   bool fgDesk = false;

		   try 
			   {
            Document             cDoc = cAux.DocumentManager.MdiActiveDocument;
            TransactionManager   Tm = cDoc.Database.TransactionManager;

 			   using (Transaction Ta = Tm.StartTransaction())
				   {
				   ResultBuffer XDaArr = ((Entity)Tm.GetObject (EntId, OpenMode.ForRead)).XData;

				   if (XDaArr != null)
					   {
					   EigListeAus = new List <TypedValue>();

					   foreach (TypedValue Typ in XDaArr.AsArray()) 
						   {
						   if (Typ.TypeCode == (int)DxfCode.ExtendedDataRegAppName) 
							   {
							   // Any entry after the CYRARIA header, including that header itself,
							   // is collected until another application name appears.
							   if (Typ.Value.ToString().ToUpper() == "CYRARIA")
								   fgDesk = true;
							   else
								   fgDesk = false;
							   }

						   if (fgDesk)
							   {
							   EigListeAus.Add(Typ);
							   }
						   }

					   if (EigListeAus.Count == 0)
						   return false;
				   
					   Ta.Commit ();
				   
                  return true;
					   }
				   else
					   return false;
				   }
			   }
		   catch (System.Exception) {}

		   return false;
		   }

	   /// <summary>
	   /// ENumAus is set to 0 first, so it is 0 on every path that returns false, including an
	   /// entity with no Int32 in its CYRARIA group.
	   /// </summary>
	   public static bool ENumErmitteln(ObjectId EntId, out int ENumAus)
		   {
		   bool fgDesk = false;
		   ENumAus = 0;

		   try 
			   {
            Document             cDoc = cAux.DocumentManager.MdiActiveDocument;
            TransactionManager   Tm = cDoc.Database.TransactionManager;

 			   using (Transaction Ta = Tm.StartTransaction())
				   {
				   ResultBuffer XDaArr = ((Entity)Tm.GetObject (EntId, OpenMode.ForRead)).XData;

				   if (XDaArr != null)
					   {
					   TypedValue[] TypArr = XDaArr.AsArray();
					   int		i = 0;

					   foreach (TypedValue Typ in TypArr) 
						   {
						   i++;
						   if (Typ.TypeCode == (int) DxfCode.ExtendedDataRegAppName) 
							   {
							   if (Typ.Value.ToString().ToUpper() == "CYRARIA")
								   fgDesk = true;
							   else
								   fgDesk = false;
							   }

						   // Every entry after the CYRARIA header is examined, and the first Int32
						   // found there is returned.
						   if (fgDesk)
							   {
							   if (Typ.TypeCode == (int)DxfCode.ExtendedDataInteger32) 
								   {
								   ENumAus = Convert.ToInt32 (Typ.Value);
								   Ta.Commit ();
								   return true;
								   }
							   }
						   }
					   }
				   else
					   return false;
				   }
			   }
		   catch (System.Exception) {}

		   return false;
		   }

	   /// <summary>
	   /// Reads the text as a hexadecimal handle; for example, "1A3" becomes 419. The lookup passes
	   /// false, so no id is created for a handle that is not found. int.Parse throws on text that
	   /// is not hex or is too large for an int, and this method does not catch the exception.
	   /// </summary>
	   public static ObjectId ObjectIdAusHandle(string strHandle)
		   {
		   Document     cDoc = cAux.DocumentManager.MdiActiveDocument;
		   Database		cDb  = cDoc.Database;
		   int iHandle = int.Parse(strHandle, System.Globalization.NumberStyles.AllowHexSpecifier);
		   Handle Ha = new Handle(iHandle);
		   return cDb.GetObjectId(false, Ha, 0);
		   }

	   /// <summary>
	   /// Every successful call appends the id, even one that is already in the list, so an entity
	   /// can appear in the list twice.
	   /// </summary>
	   public static bool HighLightEin(ObjectId EntId)
		   {
		   try
			   {
            Document             cDoc = cAux.DocumentManager.MdiActiveDocument;
            TransactionManager   Tm = cDoc.Database.TransactionManager;

 			   using (Transaction Ta = Tm.StartTransaction())
				   {
				   Entity Ent = (Entity) (Tm.GetObject(EntId, OpenMode.ForRead));
				   Ent.Highlight();

				   m_ObjekteHighlighted.Add (Ent.ObjectId);

               Ta.Commit ();
               }
		      return true;
			   }
		   catch (System.Exception e)
			   {
			   MeldungsFenster.Zeigen (e);
			   return false;
			   }
		   }

	   /// <summary>
	   /// If one recorded entity cannot be opened, the exception leaves the loop before Clear runs.
	   /// The list then keeps all its entries and a message is shown.
	   /// </summary>
	   public static bool HighLightAus()
		   {
		   try
			   {
            Document             cDoc = cAux.DocumentManager.MdiActiveDocument;
            TransactionManager   Tm = cDoc.Database.TransactionManager;

 			   using (Transaction Ta = Tm.StartTransaction())
				   {
				   foreach (ObjectId EntId in m_ObjekteHighlighted)
					   {
					   Entity Ent = (Entity)Tm.GetObject(EntId, OpenMode.ForRead);
					   Ent.Unhighlight();
					   }

				   m_ObjekteHighlighted.Clear();

				   Ta.Commit ();
			      }

		      return true;
			   }
		   catch (System.Exception e)
			{
			   MeldungsFenster.Zeigen (e);
			   return false;
			   }
		   }

	   /// <summary>
	   /// Wraps the single id in a list so that the marking runs through the same path as for many
	   /// ids.
	   /// </summary>
	   public bool ElementMarkierenEin (ObjectId ObjId)
		   {
	      List <ObjectId>   ObjIdFeldEin = new List <ObjectId>   ();

         ObjIdFeldEin.Add (ObjId);
		   return ElementeMarkierenEin (ObjIdFeldEin);
	      }

	   /// <summary>
	   /// Marking stops if either parameter is missing. The lineweight applied below is always
	   /// LineWeight050.
	   /// </summary>
	   public bool ElementeMarkierenEin (List <ObjectId> ObjIdFeldEin)
		   {
         String   Wert        = "";
         List <ObjectId>   PickFirstSetFeld = new List <ObjectId>   (1000); 

	      if (!GibParAllg ("cvUDV", "Markierung_Farbnummer", ref Wert, true))
		      return false;

         // Convert.ToInt16 throws on text that is not numeric. This happens before the try block,
         // so the exception reaches the caller.
         m_Markierung_FarbNr = Convert.ToInt16 (Wert);

         if (!GibParAllg ("cvUDV", "Markierung_Linienstärke", ref Wert, true))
            return false;

	     // Restores the previous marking before the new one starts, so m_Markierung_Objekte then
	     // holds only the originals of the new set.
	     ElementeMarkierenAus ();

		   try
			   {
            Document             cDoc = cAux.DocumentManager.MdiActiveDocument;
            TransactionManager   Tm = cDoc.Database.TransactionManager;

 			   using (Transaction Ta = Tm.StartTransaction())
				   {
               foreach (ObjectId ObjIdEin in ObjIdFeldEin)
                  {
                  // For each input id, its CV-DETAIL entities and the id itself are recoloured.
                  // DetailsNaechsteErmitteln starts its own transaction inside Ta.
                  List <ObjectId>   ObjIdDetailsNaechste = new List <ObjectId>   ();

                  DetailsNaechsteErmitteln (ObjIdEin, ref ObjIdDetailsNaechste);
                  ObjIdDetailsNaechste.Add (ObjIdEin);

                  foreach (ObjectId ObjIdEntEin in ObjIdDetailsNaechste)
                     {
                     Entity   Ent = (Entity)(Tm.GetObject (ObjIdEntEin, OpenMode.ForWrite));

                     if (Ent != null)
                        {
                        // The original colour and lineweight are saved before they are
                        // overwritten, so that ElementeMarkierenAus can put them back.
                        EntityInfo Info = new EntityInfo ();

                        Info.ObjId        = ObjIdEntEin;
                        Info.FarbNr       = Ent.ColorIndex;
                        Info.LinienStaerke = Ent.LineWeight;
                                        
                        Ent.ColorIndex    = m_Markierung_FarbNr;
                        Ent.LineWeight    = LineWeight.LineWeight050;

                        m_Markierung_Objekte.Add (Info);
                        PickFirstSetFeld.Add     (Info.ObjId);
                        }
                     }
                  }
            
				   Ta.Commit ();
		         // Runs after the commit and receives every id that was recoloured in this call.
		         AcadDienste.PickFirstSetErsellen (PickFirstSetFeld);
               }

		      return true;
			   }
		   catch (System.Exception e)
			   {
			   MeldungsFenster.Zeigen (e);
			   return false;
			   }
	      }
      /// <summary>
      /// Restores only the entities that still have the marking colour, so an entity recoloured in
      /// the meantime keeps its new colour. Errors on single entities are ignored, and the list is
      /// cleared after the commit whatever happened to each entity.
      /// </summary>
      public bool ElementeMarkierenAus ()
         {
		   try
			   {
		      Document             cDoc = cAux.DocumentManager.MdiActiveDocument;
		      TransactionManager   Tm = cDoc.Database.TransactionManager;

		      using (Transaction Ta = Tm.StartTransaction())
               {
				   foreach (EntityInfo Info in m_Markierung_Objekte)
					   {
					   try
						   {
						   Entity Ent = (Entity)(Tm.GetObject(Info.ObjId, OpenMode.ForWrite));

						   if (Ent != null)
							   {
							   if (Ent.ColorIndex == m_Markierung_FarbNr)
								   {
								   Ent.ColorIndex = Info.FarbNr;
								   Ent.LineWeight = Info.LinienStaerke;
								   }
							   }
						   }
					   catch (System.Exception) {}
				      }
				   Ta.Commit();
				   m_Markierung_Objekte.Clear();
		         }
		
		   return true;
			   }
		   catch (System.Exception e)
			   {
			   MeldungsFenster.Zeigen (e);
			   return false;
			   }
         }

	   /// <summary>
	   /// Turns every handle in the CV-MASTER group into an ObjectId. The ids are appended to the
	   /// caller's list rather than replacing it, so the count check also counts entries that were
	   /// already there. Errors from parsing a handle are caught and shown.
	   /// </summary>
	   public static bool MasterErmitteln(ObjectId EntId, ref List <ObjectId> MasterFeldAus)
		   {
		   try 
			   {
		      Document             cDoc = cAux.DocumentManager.MdiActiveDocument;
		      TransactionManager   Tm = cDoc.Database.TransactionManager;

			   using (Transaction Ta = Tm.StartTransaction())
				   {
				   List <TypedValue> XDaFeldPln = new List <TypedValue> ();

				   if (XDataErmitteln (EntId, "CV-MASTER", ref XDaFeldPln))
					   {
					   foreach (TypedValue XDaPln in XDaFeldPln) 
						   {
						   if (XDaPln.TypeCode == (int)DxfCode.ExtendedDataHandle) 
							   {
							   ObjectId OgId = CyraRiaAPI.ObjectIdAusHandle(XDaPln.Value.ToString());
							   MasterFeldAus.Add(OgId);
							   }
						   }

					   if (MasterFeldAus.Count == 0)
						   return false;
					
					   Ta.Commit ();
					
                  return true;
					   }

            return false;
				   }
			   }
		   catch (System.Exception e)
			   {
			   MeldungsFenster.Zeigen (e);
			   return false;
			   }
		   }
	   
      /// <summary>
      /// Works like MasterErmitteln, but for the CV-DETAIL group, and it commits before the count
      /// check.
      /// </summary>
      public static bool DetailsNaechsteErmitteln(ObjectId EntId, ref List <ObjectId>   DetailFeldAus)
		   {
		   try 
			   {
		      Document             cDoc = cAux.DocumentManager.MdiActiveDocument;
		      TransactionManager   Tm = cDoc.Database.TransactionManager;

 			   using (Transaction Ta = Tm.StartTransaction())
				   {
				   List <TypedValue> XDaFelPln = new List <TypedValue> ();

				   if (XDataErmitteln (EntId, "CV-DETAIL", ref XDaFelPln))
					   {
				   
					   foreach (TypedValue XDaPln in XDaFelPln) 
						   {
						   if (XDaPln.TypeCode == (int)DxfCode.ExtendedDataHandle) 
							   {
							   ObjectId OgId = CyraRiaAPI.ObjectIdAusHandle(XDaPln.Value.ToString());
							   DetailFeldAus.Add(OgId);
							   }
						   }
				   
					   Ta.Commit ();
				   
					   if (DetailFeldAus.Count == 0)
						   return false;
				   
					   return true;
					   }

            return false;
				   }
			   }
		   catch (System.Exception e)
			   {
			   MeldungsFenster.Zeigen (e);
			   return false;
			   }
		   }

      /// <summary>
      /// Appends the entries that follow each AppName header, without the header itself, and
      /// entries from several groups with the same name are all added. The count check covers the
      /// whole list, including entries the caller had already put in it.
      /// </summary>
      public static bool XDataErmitteln (ObjectId EntId, String AppName, ref List <TypedValue> XDataFeld)
         {
		   bool	fgDesk = false;

		   try 
			   {
		      Document             cDoc = cAux.DocumentManager.MdiActiveDocument;
		      TransactionManager   Tm = cDoc.Database.TransactionManager;

 			   using (Transaction Ta = Tm.StartTransaction())
				   {
				   ResultBuffer XDaArr = ((Entity)Tm.GetObject (EntId, OpenMode.ForRead)).XData;

				   if (XDaArr != null)
					   {
					   foreach (TypedValue Item in XDaArr.AsArray()) 
						   {
						   if (Item.TypeCode == (int)DxfCode.ExtendedDataRegAppName) 
							   {
							   // The match against AppName is case-sensitive, unlike the CYRARIA
							   // checks that compare in upper case.
							   if (Item.Value.ToString() == AppName)
								   fgDesk = true;
							   else
								   fgDesk = false;
							   }
						   else
							   {
							   if (fgDesk)
								   XDataFeld.Add(Item);
							   }
						   }

					   if (XDataFeld.Count == 0)
						   return false;

					   Ta.Commit ();
					   return true;
					   }

            return false;
				   }
			   }
		   catch (System.Exception e)
			   {
			   MeldungsFenster.Zeigen (e);
			   return false;
			   }
         }
      
      /// <summary>
      /// Writes every XData entry to the command line as its type code and value. An entity without
      /// XData prints nothing and still returns true.
      /// </summary>
      public static bool XDataListen(ObjectId EntId)
		   {
		   try 
			   {
            Editor               cEd = cAux.DocumentManager.MdiActiveDocument.Editor;
		      Document             cDoc = cAux.DocumentManager.MdiActiveDocument;
		      TransactionManager   Tm = cDoc.Database.TransactionManager;

 			   using (Transaction Act = Tm.StartTransaction())
				   {
				   ResultBuffer XDaArr = ((Entity) Tm.GetObject (EntId, OpenMode.ForRead)).XData;

				   if (XDaArr != null)
					   {
					   foreach (TypedValue Item in XDaArr.AsArray()) 
						   {
						   cEd.WriteMessage ("TypCode: {0}  Wert: {1}\n", Item.TypeCode, Item.Value.ToString());
						   }
					   }
				   
					Act.Commit ();
				   }
			   }
		   catch (System.Exception e)
			   {
			   MeldungsFenster.Zeigen (e);
			   return false;
			   }

         return true;
         }

      /// <summary>
      /// Looks in the CV_LOEELE entry of the named objects dictionary. With ENum "12", both a key
      /// "12" and a key "-12" count as deleted. If CV_LOEELE is missing, GetAt throws, the
      /// transaction is aborted and the method returns false.
      /// </summary>
      static public bool IstENumGeloescht(string ENum)
		   {
		   Database		cDb = cAux.DocumentManager.MdiActiveDocument.Database;
		   bool Geloescht = false;

		   using (Transaction Ta = cDb.TransactionManager.StartTransaction())
			   {
			   try
				   {
				   ObjectId LoeEleId = ((DBDictionary)Ta.GetObject(cDb.NamedObjectsDictionaryId,
					   OpenMode.ForRead)).GetAt("CV_LOEELE");
				   DBDictionary LoeEle = (DBDictionary)Ta.GetObject(LoeEleId, OpenMode.ForRead);

				   foreach (DBDictionaryEntry Entry in LoeEle)
					   {
					   System.Collections.DictionaryEntry Eit = (System.Collections.DictionaryEntry)Entry;
					   string Schluessel = Eit.Key.ToString();
					   if (Schluessel == ENum || Schluessel == "-" + ENum)
						   {
						   Geloescht = true;
						   }
					   };

				   Ta.Commit();
				   }
			   catch (System.Exception) {Ta.Abort ();}
			   }

		   return Geloescht;
		   }
      
      /// <summary>
      /// Reads the first row of T_Sachdaten_Tabellen for the descriptor and returns its Id and
      /// DeskriptorFeld. When no row matches, both ref values are left unchanged.
      /// </summary>
      public bool UDVVerweisErmitteln (string DeskName, ref string UDVTabellenId, ref string UDVFeldName)
         {
		   string SQLString = string.Format ("SELECT * FROM T_Sachdaten_Tabellen WHERE DeskriptorName = '{0}'", SqlText (DeskName));

		   if (!m_DBUdv.SQLAbfrage(SQLString)) 
            return false;

		   if (m_DBUdv.Reader.Read())
			   {
			   UDVTabellenId = m_DBUdv.Reader["Id"].ToString().Trim();
			   UDVFeldName = m_DBUdv.Reader["DeskriptorFeld"].ToString().Trim();
			   m_DBUdv.Reader.Close();
			   return true;
			   }

		   return false;
	      }

	   /// <summary>
	   /// The reverse lookup by Id returns the descriptor name, its field and the DALSAREX_ENumFeld
	   /// column. When no row matches, all three ref values are left unchanged.
	   /// </summary>
	   public bool UDVDeskriptorErmitteln (string UDVTabId, ref string DeskName, ref string UDVFeldName, ref string UDVFeldENum)
		   {
		   string SQLString = string.Format ("SELECT * FROM T_Sachdaten_Tabellen WHERE Id = '{0}'", SqlText (UDVTabId));

		   if (!m_DBUdv.SQLAbfrage(SQLString)) 
            return false;

		   if (m_DBUdv.Reader.Read())
			   {
			   DeskName = m_DBUdv.Reader["DeskriptorName"].ToString().Trim();
			   UDVFeldName = m_DBUdv.Reader["DeskriptorFeld"].ToString().Trim();
			   UDVFeldENum = m_DBUdv.Reader["DALSAREX_ENumFeld"].ToString().Trim();
			   m_DBUdv.Reader.Close();
			   return true;
			   }

		   return false;
	      }

   }
}
