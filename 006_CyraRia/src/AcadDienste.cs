/*
 * Static helpers for the drawing in the active AutoCAD document. They combine native calls (window
 * focus through user32, point conversion and wildcard matching through AutoCAD's own libraries)
 * with managed routines that set a pick-first selection, erase entities on matching layers and
 * purge matching layers. Each drawing routine looks up MdiActiveDocument itself, so the routines
 * share no state and need no call order. The wildcard matcher is what decides which layers the
 * layer cleanup touches. The lineweight mapping and EntityInfo are plain data helpers for
 * describing entities.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;

using SYVELIO;

namespace CyraRia
{
    /// <summary>
    /// Every member is static and Dispose does nothing, so a using block around an instance
    /// releases nothing.
    /// </summary>
    public class AcadDienste : IDisposable
    {
        /// <summary>
        /// Setzt das Fenster AutoCAD bzw. BricsCAD in den Fokus.
        /// </summary>
        /// <param name="hWnd">handle pointer auf AutoCAD Hauptfenster holen: HwndSource.FromVisual(this).Handle;</param>
        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern IntPtr SetFocus(IntPtr hWnd);

        /// <summary>
        /// Native coordinate conversion that writes three doubles into result; TransToBKS wraps it
        /// with result buffers that carry the system codes.
        /// </summary>
        [DllImport("acad.exe", CallingConvention = CallingConvention.Cdecl)]
        public static extern int acedTrans(double[] point, IntPtr fromRb, IntPtr toRb, int disp, double[] result);

        /// <summary>
        /// Tests str against an AutoCAD wildcard pattern; LayerBereinigen calls it with ignoreCase
        /// true, so "temp*" also matches "TEMP_1".
        /// </summary>
        [DllImport("acdb18.dll", EntryPoint = "?acutWcMatchEx@@YA_NPB_W0_N@Z", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern bool acutWcMatchEx(string str, string pat, bool ignoreCase);

        public void Dispose()
        {
        }

        /// <summary>
        /// Returns false instead of throwing. A null list or a missing active document ends in the
        /// catch block, which shows the message window.
        /// </summary>
        public static bool PickFirstSetErsellen(List<ObjectId> ObjIds)
        {
            // erzeugt einen Grip-Selektionssatz der mit POFIRST oder SELECT (P) ins ACAD-Ausgangsskript
            try
            {
                Document AcDoc;
                AcDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

                // The ids become the implied (pick-first) selection, which a following command
                // picks up without prompting.
                AcDoc.Editor.SetImpliedSelection(ObjIds.ToArray());
            }
            catch (System.Exception ex)
            {
                MeldungsFenster.Zeigen(ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Erases every entity whose layer matches LayerMuster; FlrMdg decides whether a failing
        /// entity aborts the whole run or is skipped.
        /// </summary>
        public static bool ElementeLoeschenNachLayer(string LayerMuster, bool FlrMdg)
        {
            Document AcDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database acCurDb = AcDoc.Database;

            TypedValue[] TypVal = new TypedValue[1];
            // DXF group code 8 filters on layer name and accepts wildcard patterns, so one call
            // can cover several layers.
            TypVal.SetValue(new TypedValue((int)DxfCode.LayerName, LayerMuster), 0);

            SelectionFilter SelektionsKriterien = new SelectionFilter(TypVal);

            PromptSelectionResult SelRes = AcDoc.Editor.SelectAll(SelektionsKriterien);

            // If nothing matches, the status is not OK and the method returns true without opening
            // a transaction.
            if (SelRes.Status == PromptStatus.OK)
            {
                SelectionSet BlockSelSatz = SelRes.Value;

                using (Transaction pTransaktion = acCurDb.TransactionManager.StartTransaction())
                {
                    foreach (SelectedObject SelObj in BlockSelSatz)
                    {
                        if (SelObj != null)
                        {
                            try
                            {
                                // Every entity is opened for write inside the one transaction, so
                                // the erasures only become permanent at Commit.
                                Entity pEntity = pTransaktion.GetObject(SelObj.ObjectId, OpenMode.ForWrite, false) as Entity;

                                if (pEntity != null)
                                {
                                    pEntity.Erase(true);
                                }
                            }
                            catch (System.Exception ex)
                            {
                                // With FlrMdg the method returns false before Commit, and
                                // disposing the uncommitted transaction undoes the erasures
                                // already made in this call. Without it the failing entity is
                                // skipped silently and the rest are still erased.
                                if (FlrMdg)
                                {
                                    MeldungsFenster.Zeigen(ex);
                                    return false;
                                }
                            }
                        }
                    }
                    pTransaktion.Commit();
                }
            }
            return true;
        }

        /// <summary>
        /// Always returns true. Only Autodesk runtime exceptions from Erase are caught; any other
        /// failure propagates to the caller.
        /// </summary>
        public static bool LayerBereinigen(string LayerMuster)
        {
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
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
                    // Every layer record's name is tested against the pattern, and the matching
                    // ids are collected for Purge.
                    if (CyraRia.AcadDienste.acutWcMatchEx(acLyrTblRec.Name, LayerMuster, true))
                    {
                        acObjIdColl.Add(acObjId);
                    }
                }
                // Alle nicht benutzten Layertabelleneinträge (die man im dialog Layer von AutoCAD löschen kann) im Muster entfernen.
                // Dadurch können Layer im mehrfacheinsatz und Fremdzeichnungen bereinigt werden.
                acCurDb.Purge(acObjIdColl);
                // Purge has removed from the collection every id that is still referenced, so only
                // unused matching layers are erased here. One that still refuses erasure throws
                // and is skipped.
                foreach (ObjectId acObjId in acObjIdColl)
                {
                    SymbolTableRecord acSymTblRec = acTrans.GetObject(acObjId, OpenMode.ForWrite) as SymbolTableRecord;
                    try
                    {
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
        /// Maps the lineweight enum to a number equal to the digits in its name divided by 100,
        /// e.g. LineWeight053 gives 0.53.
        /// </summary>
        public static double LinienStaerkeNummerisch(LineWeight lw)
        {
            // gibt die Liniensärke des Objektes numerisch
            double Linienstaerke = 0;

            // Values without a case, such as ByLayer, ByBlock, Default or LineWeight000, leave the
            // result at 0. Callers therefore cannot tell an inherited weight from a zero weight.
            switch (lw)
            {
                case LineWeight.LineWeight005:
                    Linienstaerke = 0.05;
                    break;

                case LineWeight.LineWeight009:
                    Linienstaerke = 0.09;
                    break;

                case LineWeight.LineWeight013:
                    Linienstaerke = 0.13;
                    break;

                case LineWeight.LineWeight015:
                    Linienstaerke = 0.15;
                    break;

                case LineWeight.LineWeight018:
                    Linienstaerke = 0.18;
                    break;

                case LineWeight.LineWeight020:
                    Linienstaerke = 0.20;
                    break;

                case LineWeight.LineWeight025:
                    Linienstaerke = 0.25;
                    break;

                case LineWeight.LineWeight030:
                    Linienstaerke = 0.30;
                    break;

                case LineWeight.LineWeight035:
                    Linienstaerke = 0.35;
                    break;

                case LineWeight.LineWeight040:
                    Linienstaerke = 0.40;
                    break;

                case LineWeight.LineWeight050:
                    Linienstaerke = 0.5;
                    break;

                case LineWeight.LineWeight053:
                    Linienstaerke = 0.53;
                    break;

                case LineWeight.LineWeight060:
                    Linienstaerke = 0.6;
                    break;

                case LineWeight.LineWeight070:
                    Linienstaerke = 0.7;
                    break;

                case LineWeight.LineWeight080:
                    Linienstaerke = 0.8;
                    break;

                case LineWeight.LineWeight090:
                    Linienstaerke = 0.9;
                    break;

                case LineWeight.LineWeight100:
                    Linienstaerke = 1;
                    break;

                case LineWeight.LineWeight106:
                    Linienstaerke = 1.06;
                    break;

                case LineWeight.LineWeight120:
                    Linienstaerke = 1.20;
                    break;

                case LineWeight.LineWeight140:
                    Linienstaerke = 1.40;
                    break;

                case LineWeight.LineWeight158:
                    Linienstaerke = 1.58;
                    break;

                case LineWeight.LineWeight200:
                    Linienstaerke = 2.00;
                    break;

                case LineWeight.LineWeight211:
                    Linienstaerke = 2.11;
                    break;
            }

            return Linienstaerke;
        }

        public static void FokusAufAutoCAD()
        {
            // Passes the handle of AutoCAD's main window to SetFocus, so keyboard input goes back
            // to AutoCAD.
            SetFocus(Autodesk.AutoCAD.ApplicationServices.Core.Application.MainWindow.Handle);
        }

        /// <summary>
        /// Converts a point from the coordinate system coded 0 to the one coded 1 in acedTrans
        /// terms (WCS to UCS). The 0 passed as disp makes the input a point, not a displacement, so
        /// the UCS origin offset is applied. The acedTrans return value is not checked, so a failed
        /// call yields (0,0,0).
        /// </summary>
        public static Point3d TransToBKS(Point3d PAlt)
        {
            // Each buffer holds one 16-bit integer code. Only their unmanaged pointers reach
            // acedTrans, and the buffers are not disposed here.
            ResultBuffer Rb1 = new ResultBuffer(new TypedValue[] { new TypedValue((int)LispDataType.Int16, 0) });
            ResultBuffer Rb2 = new ResultBuffer(new TypedValue[] { new TypedValue((int)LispDataType.Int16, 1) });
            double[] e = new double[3];
            acedTrans(PAlt.ToArray(), Rb1.UnmanagedObject, Rb2.UnmanagedObject, 0, e);
            // e stays at zeros unless acedTrans fills it.
            Point3d p = new Point3d(e[0], e[1], e[2]);
            return p;
        }
    }

    /// <summary>
    /// Data holder that pairs an object id with a colour number and a lineweight, without any
    /// behaviour of its own.
    /// </summary>
    public class EntityInfo
    {
        public ObjectId ObjId;
        public int FarbNr;
        public LineWeight LinienStaerke;
    }
}
