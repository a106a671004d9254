/*
 * Connects to a parameter Access database and reads and changes entities of the active AutoCAD
 * drawing. Init opens Parameter.mdb from the start-up directory, and the instance methods then
 * query its tables for general parameters and descriptor references. Static helpers read an
 * entity's extended data (XData) section by application name: descriptors under CV-DESK, detail
 * and master links under CV-DETAIL and CV-MASTER as hex handles, and properties under CyraRia.
 * Highlighting and marking record what they changed in static lists, so the matching off call can
 * undo it across calls and instances. Init must succeed before any method that queries the
 * database, and Dispose closes the connection again.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Windows;
using SYVELIO;
using TransactionManager = Autodesk.AutoCAD.DatabaseServices.TransactionManager;

namespace CyraRia
{
  public class CyraRiaAPI : IDisposable
  {
    // Zum Highlighting, um besser sehen zu können, welche Objekte gefunden
    // wurden
    public static List<ObjectId> m_ObjekteHighlighted = new List<ObjectId>(1000);

    // Markierung Zeug
    public static List<EntityInfo> m_Markierung_Objekte = new List<EntityInfo>(1000);
    /// <summary>
    /// Overwritten from the parameter table by ElementeMarkierenEin; ElementeMarkierenAus treats an
    /// entity as still marked only while its color index equals this value.
    /// </summary>
    static private int m_Markierung_FarbNr = 1;    // Wie Rot

    /// <summary>
    /// Captured once, when the type is first used, so a later change of the process's current
    /// directory does not move the Parameter.mdb that Init opens.
    /// </summary>
    static public string m_AktDir = System.Environment.CurrentDirectory;

    // DB
    public DB m_DBPara = new DB();

    // Für APPS
    static public string Sparte { get; set; }
    static public string Fachschale { get; set; }

    #region Öffentliche Funktionen

    public CyraRiaAPI()
    {
    }

    /// <summary>
    /// Builds a Jet 4.0 OLE DB connection string for Parameter.mdb in m_AktDir and returns whatever
    /// DB.Verbinden reports; a missing file or provider shows up only as false.
    /// </summary>
    public bool Init()
    {
      bool fg;
      string PathPara = System.IO.Path.Combine(m_AktDir, "Parameter.mdb");
      string ConnectionParaStr = string.Format("Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Persist Security Info=False", PathPara);
      fg = m_DBPara.Verbinden(ConnectionParaStr);
      if (!fg)
        return false;

      return true;
    }

    public void Dispose()
    {
      // Checks the state first so that Dispose can be called after a failed Init or a second time
      // without closing a connection that is not open.
      if (m_DBPara.Verbindung.State == System.Data.ConnectionState.Open)
        m_DBPara.Verbindung.Close();
    }

    // Hochkommas für SQL-Literale verdoppeln
    private static string SQLText(string Wert)
    {
      // Doubling quotes keeps a quote inside a value from ending the SQL literal early, e.g. a'b
      // becomes a''b. Null stays null, and string.Format then inserts nothing, so the query
      // compares against an empty literal.
      return Wert == null ? null : Wert.Replace("'", "''");
    }

    /// <summary>
    /// Reads one value from T_AllgemeinePara by Thema and ParameterName. ParaWert is only assigned
    /// when a row is found; otherwise it keeps the caller's value. fgFlrMdg decides whether a
    /// missing row is also reported in a message window.
    /// </summary>
    public bool GibParAllg(string Thema, string ParaName, ref string ParaWert, bool fgFlrMdg)
    {
      bool fg;
      // Access
      string strSQL = string.Format("SELECT ParameterWert FROM T_AllgemeinePara WHERE Thema='{0}' AND ParameterName='{1}'", SQLText(Thema), SQLText(ParaName));
      // SQLAbfrage leaves its result in m_DBPara.Reader, which the following lines read; only the
      // first matching row is used.
      fg = m_DBPara.SQLAbfrage(strSQL);
      if (!fg)
        return false;
      // Access
      if (m_DBPara.Reader.Read())
      {
        ParaWert = m_DBPara.Reader["ParameterWert"].ToString().Trim();
        m_DBPara.Reader.Close();
        return true;
      }
      if (fgFlrMdg)
      {
        string strMessage = string.Format("kann Parameter für Thema: {0} und Name: {1} nicht in T_AllgemeinePara finden!", Thema, ParaName);
        MeldungsFenster.Zeigen(strMessage);
      }
      return false;
    }

    // Deskriptoren in ein Dictionary einlesen
    public static bool DeskErmitteln(ObjectId EntId, ref Dictionary<string, string> DeskListeAus)
    {
      bool ret = false;
      Database db;
      TransactionManager tm;
      Transaction trans;
      Entity ent;
      string XData;
      int iBlankPos;
      string DeskName;
      string DeskWert;
      ResultBuffer rb;
      TypedValue[] wert;

      try
      {
        db = Application.DocumentManager.MdiActiveDocument.Database;
        tm = db.TransactionManager;
        trans = tm.StartTransaction();
        using (trans)
        {
          ent = (Entity)tm.GetObject(EntId, OpenMode.ForRead, false);
          rb = ent.XData;
          if (rb != null)
          {
            DeskListeAus = new Dictionary<string, string>();
            wert = rb.AsArray();
            foreach (TypedValue val in wert)
            {
              switch (val.TypeCode)
              {
                case 1001:
                  if (val.Value.ToString() == "CV-DESK")
                    ret = true;
                  else
                    ret = false;
                  break;
                case 1000:
                  if (ret)
                  {
                    XData = val.Value.ToString();
                    // Splits at the first blank, e.g. "MaterialNr 7913979" gives name "MaterialNr"
                    // and value "7913979". A string with no blank, or one that starts with a
                    // blank, gives -1 or 0 and is skipped.
                    iBlankPos = XData.IndexOf(' ');
                    if (iBlankPos > 0)
                    {
                      DeskName = XData.Substring(0, iBlankPos).Trim();
                      DeskWert = XData.Substring(iBlankPos, XData.Length - iBlankPos).Trim();
                      // Dictionary.Add throws on a name that appears twice; the outer catch then
                      // turns the whole call into false.
                      DeskListeAus.Add(DeskName, DeskWert);
                    }
                  }
                  break;
              }
            }
            if (DeskListeAus.Count == 0)
            {
              // Returning here leaves the transaction uncommitted, and the using block aborts it;
              // nothing was opened for write, so nothing is lost.
              return false;
            }
            trans.Commit();
            return true;
          }
          return false;
        }
      }
      catch (System.Exception)
      {
      }
      return false;
    }

    // Deskriptoren suchen
    static public bool DeskSuchen(string DeskName, string DeskWert, ref ObjectId ObjIdGefunden)
    {
      Document AcDocApp = Application.DocumentManager.MdiActiveDocument;
      Database AcDB = AcDocApp.Database;

      TypedValue[] tv = new TypedValue[1];
      tv.SetValue(new TypedValue(1001, "CV-DESK"), 0);
      SelectionFilter sf = new SelectionFilter(tv);
      PromptSelectionResult psr = AcDocApp.Editor.SelectAll(sf);

      if (psr.Status != PromptStatus.OK)
      { return false; }

      SelectionSet Obj = psr.Value;
      // Die gefundene Menge enthaelt eine Liste von Identifikationsnummern der Entitäten (ObjectIds)
      foreach (SelectedObject obj in Obj)
      {
        if (obj != null)
        {
          ObjectId objId = obj.ObjectId;
          Dictionary<string, string> DeskListeAus = new Dictionary<string, string>();
          bool fgUDVGef = DeskErmitteln(objId, ref DeskListeAus);
          if (fgUDVGef && DeskListeAus.ContainsKey(DeskName))
          {
            string strDeskWertTest = DeskListeAus[DeskName];
            if (strDeskWertTest == DeskWert)
            {
              ObjIdGefunden = objId; 
              return true;
            }
          }
        }
      }

      return false;
    }

    /// <summary>
    /// Unlike XDataErmitteln, the 1001 app-name entry itself is kept in the list, and the name
    /// check ignores case, so "CyraRia" also matches.
    /// </summary>
    static public bool EigenschaftenErmitteln(ObjectId EntId, ref List<TypedValue> EigListeAus)
    {
      // Same section-flag pattern as DeskErmitteln, but the flag is tested after the 1001 check,
      // so the CyraRia name entry lands in the list along with its values. A later 1001 of another
      // application switches collection off again.
      bool ret = false;
      Database db;
      TransactionManager tm;

      try
      {
        db = Application.DocumentManager.MdiActiveDocument.Database;
        tm = db.TransactionManager;
        using (Transaction trans = tm.StartTransaction())
        {
          Entity ent = (Entity)tm.GetObject(EntId, OpenMode.ForRead, false);
          ResultBuffer rb = ent.XData;
          if (rb != null)
          {
            EigListeAus = new List<TypedValue>();
            TypedValue[] wert = rb.AsArray();
            foreach (TypedValue val in wert)
            {
              if (val.TypeCode == 1001)
              {
                if (val.Value.ToString().ToUpper() == "CYRARIA")
                  ret = true;
                else
                  ret = false;
              }
              if (ret)
              {
                EigListeAus.Add(val);
              }
            }
            // Zero entries here means the entity has XData but no CyraRia section.
            if (EigListeAus.Count == 0)
            {
              return false;
            }
            trans.Commit();
            return true;
          }
          return false;
        }
      }
      catch (System.Exception)
      {
      }
      return false;
    }

    static public ObjectId ObjectIdAusHandle(string strHandle)
    {
      Database AcDB = Application.DocumentManager.MdiActiveDocument.Database;
      // The handle text is read as hexadecimal, e.g. "1A3" becomes 419. More than eight hex digits
      // throw OverflowException, because the value is parsed into an int before the Handle is
      // built.
      int iDec = System.Int32.Parse(strHandle, System.Globalization.NumberStyles.AllowHexSpecifier);
      Handle DHandle = new Handle(iDec);
      return AcDB.GetObjectId(false, DHandle, 0);
    }

    /// <summary>
    /// Highlighting changes only the display, so a read-only open is enough. Each id is remembered
    /// in m_ObjekteHighlighted so that HighLightAus can undo it. The same id can be added more than
    /// once.
    /// </summary>
    static public bool HighLightEin(ObjectId EntId)
    {
      try
      {
        Database db = Application.DocumentManager.MdiActiveDocument.Database;
        TransactionManager tm = db.TransactionManager;
        using (Transaction trans = tm.StartTransaction())
        {
          Entity ent = (Entity)tm.GetObject(EntId, OpenMode.ForRead, false);
          ent.Highlight();
          m_ObjekteHighlighted.Add(ent.ObjectId);
          trans.Commit();
        }
      }
      catch (System.Exception Ex)
      {
        MeldungsFenster.Zeigen(Ex);
        return false;
      }
      return true;
    }

    /// <summary>
    /// Unhighlights every remembered entity in one transaction. If any of them cannot be opened,
    /// the exception skips Clear, so the list keeps all ids for a later attempt.
    /// </summary>
    static public bool HighLightAus()
    {
      Database db;
      TransactionManager tm;

      try
      {
        db = Application.DocumentManager.MdiActiveDocument.Database;
        tm = db.TransactionManager;
        using (Transaction trans = tm.StartTransaction())
        {
          foreach (ObjectId objId in m_ObjekteHighlighted)
          {
            Entity ent = (Entity)tm.GetObject(objId, OpenMode.ForRead, false);
            ent.Unhighlight();
          }
          m_ObjekteHighlighted.Clear();
          trans.Commit();
        }
      }
      catch (System.Exception Ex)
      {
        MeldungsFenster.Zeigen(Ex);
        return false;
      }
      return true;
    }

    /// <summary>
    /// Single-entity form of ElementeMarkierenEin; the entity's details are marked as well.
    /// </summary>
    public bool ElementMarkierenEin(ObjectId ObjId)
    {
      List<ObjectId> ObjIdEin = new List<ObjectId>();
      ObjIdEin.Add(ObjId);
      return ElementeMarkierenEin(ObjIdEin);
    }
    // Ein Barbarischer Weg zur Markierung
    public bool ElementeMarkierenEin(List<ObjectId> ObjIdFeldEin)
    {
      bool fg;

      string Wert = "";
      List<ObjectId> PickUp = new List<ObjectId>(1000);

      // Both parameters must exist in T_AllgemeinePara. If either is missing, the method returns
      // before any entity is changed.
      fg = GibParAllg("cvUDV", "Markierung_Farbnummer", ref Wert, true);
      if (!fg)
        return false;
      // Convert.ToInt16 throws on a non-numeric value. This line is outside the try block, so the
      // exception reaches the caller.
      m_Markierung_FarbNr = Convert.ToInt16(Wert);
      fg = GibParAllg("cvUDV", "Markierung_Linienstärke", ref Wert, true);
      if (!fg)
        return false;

      // The previous marking is undone first, so the colors recorded below are the entities' own
      // and not the marker color, and m_Markierung_Objekte holds only the new set.
      ElementeMarkierenAus();

      try
      {
        Database db = Application.DocumentManager.MdiActiveDocument.Database;
        TransactionManager tm = db.TransactionManager;
        using (Transaction trans = tm.StartTransaction())
        {
          foreach (ObjectId ObjId in ObjIdFeldEin)
          {
            List<ObjectId> DetailIdFeldNaechste = new List<ObjectId>();
            // The result is ignored: an entity without CV-DETAIL links just yields an empty list,
            // and then only the entity itself is marked. The helper opens its own transaction
            // nested inside this one.
            DetailsNaechsteErmitteln(ObjId, ref DetailIdFeldNaechste);
            DetailIdFeldNaechste.Add(ObjId);
            foreach (ObjectId EntId in DetailIdFeldNaechste)
            {
              Entity ent = (Entity)tm.GetObject(EntId, OpenMode.ForWrite, false);
              if (ent != null)
              {
                EntityInfo entInfo = new EntityInfo();
                entInfo.ObjId = EntId;
                // Plott ergiebt FarbNr = 256 == ByLayer nach Ausführung von entInfo.FarbNr = ent.ColorIndex bzw. entInfo.LinienStaerke = ent.LineWeight - beide Werte ende
                // Ursache FarbNr bzw. Linienstärke = ByLayer
                entInfo.FarbNr = ent.ColorIndex;
                entInfo.LinienStaerke = ent.LineWeight;
                ent.ColorIndex = m_Markierung_FarbNr;
                // entInfo.LinienStaerke  == ByLayer !!!  Ursache ByLayer gesetzt
                // Plott ergiebt LinienStaerke = -3 == ByLayer nach Ausführung von entInfo.LinienStaerke = ent.LineWeight
                // Ursache LinienStaerke = ByLayer
                ent.LineWeight = Autodesk.AutoCAD.DatabaseServices.LineWeight.LineWeight050;
                // The recorded originals are what ElementeMarkierenAus writes back later.
                m_Markierung_Objekte.Add(entInfo);
                PickUp.Add(entInfo.ObjId);
              }
            }
          }
          // Every recolored entity is also collected in PickUp, which is handed on as the
          // pick-first selection after the changes are committed.
          trans.Commit();

          // Ein Vegas PickUp -> nicht ganz ungefährlich
          AcadDienste.PickFirstSetErsellen(PickUp);

        }
      }
      catch (System.Exception Ex)
      {
        MeldungsFenster.Zeigen(Ex);
        return false;
      }

      return true;
    }


    // Geloester Hack
    public bool ElementeMarkierenAus()
    {
      try
      {
        Database db = Application.DocumentManager.MdiActiveDocument.Database;
        TransactionManager tm = db.TransactionManager;
        using (Transaction trans = tm.StartTransaction())
        {
          foreach (EntityInfo entInfo in m_Markierung_Objekte)
          {
            // A per-entity catch means an erased or unreadable entity is skipped instead of
            // stopping the restore of the others.
            try
            { 
              Entity ent = (Entity)tm.GetObject(entInfo.ObjId, OpenMode.ForWrite, false);
              if (ent != null)
              {
                if (ent.ColorIndex == m_Markierung_FarbNr)
                {
                  ent.ColorIndex = entInfo.FarbNr;
                  ent.LineWeight = entInfo.LinienStaerke;
                }
              }
            }
            catch (System.Exception)
            { }
          }
          trans.Commit();
          // The list is cleared only after a successful commit. If the outer transaction fails,
          // the entries stay for another try.
          m_Markierung_Objekte.Clear();
        }
      }
      catch (System.Exception Ex)
      {
        MeldungsFenster.Zeigen(Ex);
        return false;
      }

      return true;
    }

    /// <summary>
    /// Turns every 1005 handle in the entity's CV-MASTER section into an ObjectId and appends it to
    /// the caller's list, which is not cleared first. It returns false when there is no such
    /// section or no handle in it, and shows a message if a handle cannot be resolved.
    /// </summary>
    public static bool MasterErmitteln(ObjectId EntId, ref List<ObjectId> MasterFeldAus)
    {
      try
      {
        Database db = Application.DocumentManager.MdiActiveDocument.Database;
        TransactionManager tm = db.TransactionManager;
        Transaction trans = tm.StartTransaction();
        using (trans)
        {
          List<TypedValue> XDataFeld = new List<TypedValue>();
          bool fg = XDataErmitteln(EntId, "CV-MASTER", ref XDataFeld);
          if (!fg)
            return false;
          foreach (TypedValue XRecord in XDataFeld)
          {
            if (XRecord.TypeCode == 1005)
            {
              ObjectId objId = ObjectIdAusHandle(XRecord.Value.ToString());
              MasterFeldAus.Add(objId);
            }
          }
          if (MasterFeldAus.Count == 0)
          {
            return false;
          }
          trans.Commit();
          return true;
        }
      }
      catch (System.Exception Ex)
      {
        MeldungsFenster.Zeigen(Ex);
      }
      return false;
    }

    /// <summary>
    /// Same as MasterErmitteln for the CV-DETAIL section. ElementeMarkierenEin relies on it to find
    /// the entities it marks together with each given entity.
    /// </summary>
    public static bool DetailsNaechsteErmitteln(ObjectId EntId, ref List<ObjectId> DetailFeldAus)
    {
      try
      {
        Database db = Application.DocumentManager.MdiActiveDocument.Database;
        TransactionManager tm = db.TransactionManager;
        Transaction trans = tm.StartTransaction();
        using (trans)
        {
          List<TypedValue> XDataFeld = new List<TypedValue>();
          bool fg = XDataErmitteln(EntId, "CV-DETAIL", ref XDataFeld);
          if (!fg)
            return false;
          foreach (TypedValue XRecord in XDataFeld)
          {
            if (XRecord.TypeCode == 1005)
            {
              ObjectId objId = ObjectIdAusHandle(XRecord.Value.ToString());
              DetailFeldAus.Add(objId);
            }
          }
          trans.Commit();
          if (DetailFeldAus.Count == 0)
          {
            return false;
          }
          return true;
        }
      }
      catch (System.Exception Ex)
      {
        MeldungsFenster.Zeigen(Ex);
      }
      return false;
    }

    /// <summary>
    /// Appends the values of the section named AppName to XDataFeld, leaving out the 1001 name
    /// entry itself. The name comparison is exact and case-sensitive. If several sections carry the
    /// same name, all of them are collected.
    /// </summary>
    public static bool XDataErmitteln(ObjectId EntId, string AppName, ref List<TypedValue> XDataFeld)
    {
      bool ret = false;
      try
      {
        Database db = Application.DocumentManager.MdiActiveDocument.Database;
        TransactionManager tm = db.TransactionManager;
        using (Transaction trans = tm.StartTransaction())
        {
          Entity ent = (Entity)tm.GetObject(EntId, OpenMode.ForRead, false);
          ResultBuffer rb = ent.XData;
          if (rb != null)
          {
            TypedValue[] XData = rb.AsArray();
            foreach (TypedValue val in XData)
            {
              if (val.TypeCode == 1001)
              {
                if (val.Value.ToString() == AppName)
                  ret = true;
                else
                  ret = false;
              }
              else if (ret)
              {
                XDataFeld.Add(val);
              }
            }
            if (XDataFeld.Count == 0)
            {
              return false;
            }
            trans.Commit();
            return true;
          }
          return false;
        }
      }
      catch (System.Exception Ex)
      {
        MeldungsFenster.Zeigen(Ex);
        return false;
      }
    }

    /// <summary>
    /// Writes every XData item of the entity to the command line, one per line, e.g. "TypCode: 1001
    /// Wert: CV-DESK". Nothing is filtered by application name.
    /// </summary>
    public static bool XDataListen(ObjectId EntId)
    {
      Editor AcEditor;
      Database db;
      TransactionManager tm;

      try
      {
        AcEditor = Application.DocumentManager.MdiActiveDocument.Editor;
        db = Application.DocumentManager.MdiActiveDocument.Database;
        tm = db.TransactionManager;
        using (Transaction trans = tm.StartTransaction())
        {
          Entity ent = (Entity)tm.GetObject(EntId, OpenMode.ForRead, false);
          ResultBuffer rb = ent.XData;
          if (rb != null)
          {
            TypedValue[] wert = rb.AsArray();
            foreach (TypedValue val in wert)
            {
              // val.TypeCode == 1001   // AppName
              // val.TypCode  == 1005   // Objekt Handle
              // val.TypeCode == 1000   // String Data Field im Format: "DeskName Deskriptor" e.g. "MaterialNr 7913979"
              // val.Value                        // val.Value is Object
              AcEditor.WriteMessage("TypCode: {0}  Wert: {1}\n", val.TypeCode, val.Value.ToString());
            }
          }
          trans.Commit();
        }
      }
      catch (System.Exception Ex)
      {
        MeldungsFenster.Zeigen(Ex);
        return false;
      }
      return true;
    }

    /// <summary>
    /// Looks through the CV_LOEELE dictionary under the drawing's named objects dictionary. A key
    /// matches either the number itself or the number with a leading minus, e.g. "4711" or "-4711".
    /// </summary>
    public static bool IstENumGeloescht(string ENum)
    {

      // Get a reference to the current document, database and editor.
      Document doc = Application.DocumentManager.MdiActiveDocument;
      Database db = doc.Database;
      bool fg = false;

      using (Transaction trans = db.TransactionManager.StartTransaction())
      {
        try
        {
          DBDictionary nod = (DBDictionary)trans.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);
          // If CV_LOEELE does not exist, GetAt throws. The catch then aborts the transaction, and
          // the method returns false.
          ObjectId oidLoeSel = nod.GetAt("CV_LOEELE");

          DBDictionary loeselnod = (DBDictionary)trans.GetObject(oidLoeSel, OpenMode.ForRead);
          foreach (DBDictionaryEntry item in loeselnod)
          {
            DictionaryEntry de = (DictionaryEntry)item;
            string strENum = de.Key.ToString();
            if (strENum == ENum || strENum == "-" + ENum)
              fg = true;
          }
          trans.Commit();
        }
        catch (System.Exception)
        {
          trans.Abort();
        }
      }
      return fg;
    }

    #endregion

    #region private Funktionen

    /// <summary>
    /// Looks up the first T_UDV_Verweise row for a descriptor name and returns its table id and
    /// field name. If no row is found, both outputs keep their previous values.
    /// </summary>
    public bool UDVVerweisErmitteln(string DeskName, ref string UDVTabellenId, ref string UDVFeldName)
    {
      bool fg = false;
      // Access
      string strSQL = string.Format("SELECT * FROM T_UDV_Verweise WHERE DeskriptorName = '{0}'", SQLText(DeskName));
      fg = m_DBPara.SQLAbfrage(strSQL);
      if (!fg)
        return false;
      // Access
      if (m_DBPara.Reader.Read())
      {
        UDVTabellenId = m_DBPara.Reader["UDVTabId"].ToString().Trim();
        UDVFeldName = m_DBPara.Reader["UDVFeldName"].ToString().Trim();
        m_DBPara.Reader.Close();
        return true;
      }
      return false;
    }
    /// <summary>
    /// Reverse of UDVVerweisErmitteln: looks up the first row by table id and returns the
    /// descriptor name, field name and the UDVFeldENum column.
    /// </summary>
    public bool UDVDeskriptorErmitteln(string UDVTabId, ref string DeskName, ref string UDVFeldName, ref string UDVFeldENum)
    {
      bool fg = false;
      // Access
      string strSQL = string.Format("SELECT * FROM T_UDV_Verweise WHERE UDVTabId = '{0}'", SQLText(UDVTabId));
      fg = m_DBPara.SQLAbfrage(strSQL);
      if (!fg)
        return false;
      // Access
      if (m_DBPara.Reader.Read())
      {
        DeskName = m_DBPara.Reader["DeskriptorName"].ToString().Trim();
        UDVFeldName = m_DBPara.Reader["UDVFeldName"].ToString().Trim();
        UDVFeldENum = m_DBPara.Reader["UDVFeldENum"].ToString().Trim();
        m_DBPara.Reader.Close();
        return true;
      }
      return false;
    }


    #endregion 
  }
}
