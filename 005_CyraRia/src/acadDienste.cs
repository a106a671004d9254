/*
 * Static helpers for the active AutoCAD drawing. They set the pickfirst selection, erase entities
 * whose layer matches a pattern, and purge unused layers matching a pattern. They also turn a
 * lineweight enum into a numeric width, give the main window focus, and map a point from world to
 * user coordinates through native calls. The methods share no state. Each method that touches a
 * drawing reads MdiActiveDocument when it is called, so an active document must exist then. Two of
 * them report failures through MeldungsFenster.Zeigen and return false instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using System.Windows.Forms;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;

using SYVELIO;

namespace CyraRia
{
    /// <summary>
    /// Hilfefunktionen zu AutoCAD
    /// </summary>
    public class AcadDienste: IDisposable
    {


        #region Shellzugriff

        /// <summary>
        /// API-Funktion verwenden
        /// </summary>
        /// <param Name="hWnd"></param>
        /// <returns></returns>
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// API-Funktion verwenden
        /// </summary>
        /// <param Name="hWnd"></param>
        /// <returns></returns>
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern IntPtr SetFocus(IntPtr hWnd);
        #endregion



        /// <summary>
        /// Native ObjectARX point transform bound directly from acad.exe with the Cdecl convention.
        /// It writes the transformed coordinates into the caller-supplied result array and returns
        /// a status code.
        /// </summary>
        [DllImport("acad.exe", CallingConvention = CallingConvention.Cdecl)]
        public static extern int acedTrans
          (double[] point,
          IntPtr fromRb,
          IntPtr toRb,
          int disp,
          double[] result);


        /// <summary>
        /// WCMatchEx des AutoCAD-Runtime aufrufen und auf den Rückgabeparametervom Typ Boolean anpassen.
        /// 
        /// </summary>
        /// <param name="str">Zu prüfender Name</param>
        /// <param name="pat">Wildcardzeichen</param>
        /// <param name="ignoreCase">Bool. Wert gibt an ob Groß-und Kleinschreibung berücksichtigt wird</param>
        /// <returns>Rückgabe vom Typbool</returns>
        [DllImport("acdb18.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "?acutWcMatchEx@@YA_NPB_W0_N@Z")]
        public static extern bool acutWcMatchEx(string str, string pat, bool ignoreCase);

        public void Dispose()
        {
        }

        /// <summary>
        /// Makes the given ids the editor's implied (pickfirst) selection, so a following command
        /// can act on them without prompting. Any exception is shown to the user and turns into
        /// false, including a null list, which fails at ToArray.
        /// </summary>
        public static bool PickFirstSetErsellen(List<ObjectId> ObjIds)
        {
            try
            {
                Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
                ed.SetImpliedSelection(ObjIds.ToArray());
            }
            catch (System.Exception ex)
            {
                MeldungsFenster.Zeigen(ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Erases every entity in the drawing whose layer name matches LayerMuster, all inside one
        /// transaction. If nothing matches, SelectAll does not return OK, so nothing is erased and
        /// the result is still true.
        /// </summary>
        public static bool ElementeLoeschenNachLayer(string LayerMuster, Boolean FlrMdg)
        {

            Document acDoc = Application.DocumentManager.MdiActiveDocument;

            // Get the current data base object
            Database acCurDb = acDoc.Database;

            // The filter holds only a layer-name condition, so SelectAll looks at entities of
            // every type across the whole database.
            TypedValue[] acTypValAr = new TypedValue[1];
            acTypValAr.SetValue(new TypedValue((int)DxfCode.LayerName, LayerMuster), 0);
            SelectionFilter acSelFtr = new SelectionFilter(acTypValAr);
            PromptSelectionResult acSSPrompt;
            acSSPrompt = acDoc.Editor.SelectAll(acSelFtr);
            if (acSSPrompt.Status == PromptStatus.OK)
            {
                SelectionSet acSSet;
                acSSet = acSSPrompt.Value;
                // Start a transaction
                TransactionManager TransMng = acCurDb.TransactionManager;
                using (Transaction acTrans = TransMng.StartTransaction())
                {
                    foreach (SelectedObject acSSetObj in acSSet)
                    {
                        if (acSSetObj != null)
                        {
                            try
                            {
                                // The cast throws for objects that are not entities, and so does
                                // opening a locked object for write. Both cases land in the catch
                                // below.
                                Entity acEnt = (Entity)acTrans.GetObject(acSSetObj.ObjectId, OpenMode.ForWrite, false);
                                if (acEnt != null)
                                {
                                    acEnt.Erase(true);
                                }
                            }
                            catch (System.Exception ex)
                            {
                                // With FlrMdg set, the first failure shows a message and returns
                                // early. The using block then disposes the transaction without
                                // Commit, so erasures already made in this call are rolled back as
                                // well. Without FlrMdg the failing object is skipped.
                                if (FlrMdg)
                                {
                                    MeldungsFenster.Zeigen(ex);
                                    return false;
                                }
                                continue;
                            }
                        }
                    }
                    // Only this commit makes the erasures permanent.
                    acTrans.Commit();
                }
            }
            return true;
        }

        /// <summary>
        /// Deletes layers whose names match LayerMuster (case-insensitive) only when the drawing no
        /// longer references them. Layers that cannot be erased are skipped silently, so the method
        /// always returns true.
        /// </summary>
        public static bool LayerBereinigen(string LayerMuster)
        {
            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            Database acCurDb = acDoc.Database;

            using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
            {
                LayerTable acLyrTbl = acTrans.GetObject(acCurDb.LayerTableId,
                                                OpenMode.ForRead, false) as LayerTable;

                // Parameter Objektkollektion
                ObjectIdCollection acObjIdColl = new ObjectIdCollection();

                // Layereiten bearbeiten welche dem Muster aus dem Parameter entsprechen
                foreach (ObjectId acObjId in acLyrTbl)
                {
                    LayerTableRecord acLyrTblRec = acTrans.GetObject(acObjId, OpenMode.ForRead) as LayerTableRecord;
                    // The third argument true makes the wildcard match ignore case, so the pattern
                    // "wand*" also selects a layer named "WAND_1".
                    if (CyraRia.AcadDienste.acutWcMatchEx(acLyrTblRec.Name, LayerMuster, true))
                    {
                        acObjIdColl.Add(acObjId);
                    }
                }
                // Alle nicht benutzten Layertabelleneinträge (die man im dialog Layer von AutoCAD löschen kann) im Muster entfernen.
                // Dadurch können Layer im mehrfacheinsatz und Fremdzeichnungen bereinigt werden.
                acCurDb.Purge(acObjIdColl);
                // Purge has removed from the collection every id that is still referenced.
                // Example: if matching layers "A1" (used by entities) and "A2" (empty) were
                // collected, only "A2" remains here and is erased.
                foreach (ObjectId acObjId in acObjIdColl)
                {
                    SymbolTableRecord acSymTblRec = acTrans.GetObject(acObjId, OpenMode.ForWrite) as SymbolTableRecord;
                    try
                    {
                        // Erasing can still fail, for example on the current layer. That exception
                        // is swallowed so the remaining layers are still processed.
                        acSymTblRec.Erase(true);
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception)
                    {
                        // ErrorStatus.PrimaryLayer 
                        // ErrorStatus.AmbiguousOutput  Mehrdeutige Ausgabe
                        continue;
                    }
                }
                acTrans.Commit();
            }
            return true;
        }

        /// <summary>
        /// Umrechnungsfaktor für Linienstärken 
        /// vergl. Autodesk online help -> Object Enabler Programmin Guide -> LineWeight Enumeration
        /// </summary>
        /// <param name="lw"></param>
        /// <returns></returns>
        public static double LinienStaerkeNummerisch(LineWeight lw)
        {
            // Stays 0.0 for any enum value without a case below, such as ByLayer or ByBlock.
            // Callers cannot tell those apart from LineWeight000.
            double LineWigth = 0.0;

            // The enum names carry the width in hundredths of a millimetre, so each case divides
            // that number by 100. Example: LineWeight053 gives 0.53 and LineWeight211 gives 2.11.
            switch(lw)
            {
                case LineWeight.LineWeight000: { LineWigth = 0d;    break; }
                case LineWeight.LineWeight005: { LineWigth = 0.05; break; }
                case LineWeight.LineWeight009: { LineWigth = 0.09; break; }
                case LineWeight.LineWeight013: { LineWigth = 0.13; break; }
                case LineWeight.LineWeight015: { LineWigth = 0.15; break; }
                case LineWeight.LineWeight018: { LineWigth = 0.18; break; }
                case LineWeight.LineWeight020: { LineWigth = 0.2; break; }
                case LineWeight.LineWeight025: { LineWigth = 0.25; break; }
                case LineWeight.LineWeight030: { LineWigth = 0.3; break; }
                case LineWeight.LineWeight035: { LineWigth = 0.35; break; }
                case LineWeight.LineWeight040: { LineWigth = 0.4; break; }
                case LineWeight.LineWeight050: { LineWigth = 0.5; break; }
                case LineWeight.LineWeight053: { LineWigth = 0.53; break; }
                case LineWeight.LineWeight060: { LineWigth = 0.6; break; }
                case LineWeight.LineWeight070: { LineWigth = 0.7; break; }
                case LineWeight.LineWeight080: { LineWigth = 0.8; break; }
                case LineWeight.LineWeight090: { LineWigth = 0.9; break; }
                case LineWeight.LineWeight100: { LineWigth = 1.0; break; }
                case LineWeight.LineWeight106: { LineWigth = 1.06; break; }
                case LineWeight.LineWeight120: { LineWigth = 1.2; break; }
                case LineWeight.LineWeight140: { LineWigth = 1.4; break; }
                case LineWeight.LineWeight158: { LineWigth = 1.58; break; }
                case LineWeight.LineWeight200: { LineWigth = 2.0; break; }
                case LineWeight.LineWeight211: { LineWigth = 2.11; break; }
            }
            return LineWigth;
        }

        /// <summary>
        /// Moves keyboard focus to the AutoCAD main window, for example after a modeless form had
        /// it. The return value of SetFocus is ignored.
        /// </summary>
        public static void FokusAufAutoCAD()
        {
            IntPtr hwnd = Application.MainWindow.Handle;
            SetFocus(hwnd);
        }

        /// <summary>
        /// Maps a point through acedTrans using the 5003 result-buffer code. The buffer named
        /// "from" carries 0 and is passed as the source, the one named "to" carries 1 and is the
        /// target; that order drives the direction, so swapping the arguments swaps the result.
        /// </summary>
        public static Point3d TransToBKS(Point3d PAlt)
        {
            // to UCS
            ResultBuffer toBuf =
              new ResultBuffer(new TypedValue(5003, 1));
            // from WCS
            ResultBuffer frBuf =
              new ResultBuffer(new TypedValue(5003, 0));
            // pResu is the same array as pt, not a copy, and acedTrans fills it in place.
            double[] pt = new double[3];
            double[] pResu = pt;
            // The 0 for disp makes acedTrans treat the input as a point rather than a
            // displacement, so the origin shift between the systems is applied. The returned
            // status is not checked, so a failed call yields (0,0,0).
            acedTrans(
              PAlt.ToArray(),
              frBuf.UnmanagedObject,
              toBuf.UnmanagedObject,
              0,
              pResu
            );
            //wcs to ucs
            Point3d p = new Point3d(pResu[0], pResu[1], pResu[2]);
            return p;
        }

    }
    /// <summary>
    /// Plain data holder pairing an object id with a colour number and a lineweight. It has no
    /// behaviour of its own, and its fields are set and read by callers.
    /// </summary>
    public class EntityInfo
    {
        public ObjectId ObjId;
        public int FarbNr;
        public LineWeight LinienStaerke;
    }
}
