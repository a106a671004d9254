// Ersatz für Autodesk.AutoCAD.DatabaseServices (AutoCAD .NET-Schnittstelle): eine Zeichnung im Speicher mit Objekten
// (Elemente mit Layer, Farbe, Linienstärke, XData), Layertabelle, Wörterbüchern und Transaktionen, die beim Verwerfen
// die geänderten Objekte zurücksetzen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Colors;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum OpenMode
    {
        ForRead = 0,
        ForWrite = 1,
        ForNotify = 2,
    }

    /// <summary>
    /// DXF-Gruppencodes, nach denen gefiltert bzw. in XData gespeichert wird
    /// </summary>
    public enum DxfCode
    {
        Start = 0,
        BlockName = 2,
        LayerName = 8,
        ExtendedDataAsciiString = 1000,
        ExtendedDataRegAppName = 1001,
        ExtendedDataHandle = 1005,
        ExtendedDataInteger32 = 1071,
    }

    /// <summary>
    /// Linienstärke in 1/100 mm
    /// </summary>
    public enum LineWeight
    {
        ByLineWeightDefault = -3,
        ByBlock = -2,
        ByLayer = -1,
        LineWeight000 = 0,
        LineWeight005 = 5,
        LineWeight009 = 9,
        LineWeight013 = 13,
        LineWeight015 = 15,
        LineWeight018 = 18,
        LineWeight020 = 20,
        LineWeight025 = 25,
        LineWeight030 = 30,
        LineWeight035 = 35,
        LineWeight040 = 40,
        LineWeight050 = 50,
        LineWeight053 = 53,
        LineWeight060 = 60,
        LineWeight070 = 70,
        LineWeight080 = 80,
        LineWeight090 = 90,
        LineWeight100 = 100,
        LineWeight106 = 106,
        LineWeight120 = 120,
        LineWeight140 = 140,
        LineWeight158 = 158,
        LineWeight200 = 200,
        LineWeight211 = 211,
    }

    /// <summary>
    /// Objektkennung: Zeichnung und Handle
    /// </summary>
    public struct ObjectId : IEquatable<ObjectId>
    {
        internal ObjectId(Database db, long handle)
        {
            Database = db;
            HandleWert = handle;
        }

        internal readonly long HandleWert;

        public Database Database { get; private set; }

        public Handle Handle { get { return new Handle(HandleWert); } }

        public static ObjectId Null { get { return new ObjectId(); } }

        public bool Equals(ObjectId anderes)
        {
            return ReferenceEquals(Database, anderes.Database) && HandleWert == anderes.HandleWert;
        }

        public override bool Equals(object obj)
        {
            return obj is ObjectId && Equals((ObjectId)obj);
        }

        public override int GetHashCode()
        {
            return HandleWert.GetHashCode();
        }

        public static bool operator ==(ObjectId a, ObjectId b) { return a.Equals(b); }
        public static bool operator !=(ObjectId a, ObjectId b) { return !a.Equals(b); }

        public override string ToString()
        {
            return "(" + Handle + ")";
        }
    }

    public struct Handle
    {
        public Handle(long wert)
        {
            Value = wert;
        }

        public long Value { get; private set; }

        public override string ToString()
        {
            return Value.ToString("X");
        }
    }

    public class ObjectIdCollection : IEnumerable<ObjectId>
    {
        private readonly List<ObjectId> m_Ids = new List<ObjectId>();

        public ObjectIdCollection()
        {
        }

        public int Add(ObjectId id)
        {
            m_Ids.Add(id);
            return m_Ids.Count - 1;
        }

        /// <summary>
        /// Internal here, so code outside this assembly cannot call it; AutoCAD's
        /// ObjectIdCollection.Remove is public.
        /// </summary>
        internal void Remove(ObjectId id)
        {
            m_Ids.Remove(id);
        }

        public IEnumerator<ObjectId> GetEnumerator() { return m_Ids.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>
    /// Wert mit DXF-Typcode (Filter, XData, Ergebnispuffer)
    /// </summary>
    public struct TypedValue
    {
        public TypedValue(int typeCode, object value)
        {
            TypeCode = (short)typeCode;
            Value = value;
        }

        public short TypeCode { get; private set; }
        public object Value { get; private set; }

        public override string ToString()
        {
            return "(" + TypeCode + "," + Value + ")";
        }
    }

    /// <summary>
    /// Liste von TypedValues (XData eines Elementes, Argumente nativer Aufrufe)
    /// </summary>
    public class ResultBuffer : IEnumerable, IDisposable
    {
        static ResultBuffer()
        {
            NativErsatz.Laden();
        }

        private readonly List<TypedValue> m_Werte = new List<TypedValue>();

        public ResultBuffer()
        {
        }

        public ResultBuffer(params TypedValue[] werte)
        {
            m_Werte.AddRange(werte);
        }

        public void Add(TypedValue wert)
        {
            m_Werte.Add(wert);
        }

        public TypedValue[] AsArray()
        {
            return m_Werte.ToArray();
        }

        /// <summary>
        /// Zeiger für native Aufrufe; der Ersatz von acedTrans liest ihn nicht (nur Weltkoordinaten)
        /// </summary>
        public IntPtr UnmanagedObject { get { return IntPtr.Zero; } }

        public IEnumerator GetEnumerator() { return m_Werte.GetEnumerator(); }

        /// <summary>
        /// Empty here because the values live in a managed list; AutoCAD's ResultBuffer frees its
        /// native value chain on Dispose.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Objekt der Zeichnungsdatenbank
    /// </summary>
    public abstract class DBObject : IDisposable
    {
        internal Database m_Db;
        internal long m_Handle;
        private bool m_Geloescht;

        public ObjectId ObjectId { get { return m_Db == null ? ObjectId.Null : new ObjectId(m_Db, m_Handle); } }

        public Handle Handle { get { return new Handle(m_Handle); } }

        public bool IsErased { get { return m_Geloescht; } }

        internal OpenMode m_Modus = OpenMode.ForWrite;

        internal void SchreibenPruefen()
        {
            if (m_Modus != OpenMode.ForWrite)
                throw new Autodesk.AutoCAD.Runtime.Exception("eNotOpenForWrite");
            if (m_Db != null)
                m_Db.Geaendert(this);
        }

        public virtual void Erase(bool erasing)
        {
            SchreibenPruefen();
            m_Geloescht = erasing;
        }

        /// <summary>
        /// Zustand für das Zurücksetzen einer verworfenen Transaktion
        /// </summary>
        internal virtual object[] Sichern()
        {
            return new object[] { m_Geloescht };
        }

        internal virtual void Zuruecksetzen(object[] zustand)
        {
            m_Geloescht = (bool)zustand[0];
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Grafisches Element: Typ (DXF-Name, z.B. LWPOLYLINE, INSERT, MPOLYGON), bei Blockreferenzen der Blockname
    /// </summary>
    public class Entity : DBObject
    {
        private string m_Layer = "0";
        private int m_ColorIndex = 256;
        private LineWeight m_LineWeight = LineWeight.ByLayer;
        private ResultBuffer m_XData;
        private bool m_Hervorgehoben;

        /// <summary>
        /// Here Entity is a concrete class that takes a DXF name. In AutoCAD, Entity is abstract
        /// and the element type comes from its subclass.
        /// </summary>
        public Entity(string dxfName)
        {
            DxfName = dxfName;
            BlockName = "";
        }

        public string DxfName { get; private set; }

        public string BlockName { get; set; }

        public string Layer
        {
            get { return m_Layer; }
            // Here, a layer name without a record creates that record once the element belongs to
            // a drawing. AutoCAD instead throws for a layer name that is not in the drawing's
            // layer table.
            set { SchreibenPruefen(); m_Layer = value; if (m_Db != null) m_Db.LayerSicherstellen(value); }
        }

        public int ColorIndex
        {
            get { return m_ColorIndex; }
            set { SchreibenPruefen(); m_ColorIndex = value; }
        }

        public LineWeight LineWeight
        {
            get { return m_LineWeight; }
            set { SchreibenPruefen(); m_LineWeight = value; }
        }

        public ResultBuffer XData
        {
            get { return m_XData == null ? null : new ResultBuffer(m_XData.AsArray()); }
            set { SchreibenPruefen(); m_XData = value == null ? null : new ResultBuffer(value.AsArray()); }
        }

        /// <summary>
        /// true, solange das Element hervorgehoben ist
        /// </summary>
        public bool IsHighlighted { get { return m_Hervorgehoben; } }

        /// <summary>
        /// Here this only sets a flag; AutoCAD redraws the element highlighted on screen.
        /// </summary>
        public void Highlight()
        {
            m_Hervorgehoben = true;
        }

        public void Unhighlight()
        {
            m_Hervorgehoben = false;
        }

        internal override object[] Sichern()
        {
            return new object[] { base.Sichern(), m_Layer, m_ColorIndex, m_LineWeight, m_XData };
        }

        internal override void Zuruecksetzen(object[] zustand)
        {
            base.Zuruecksetzen((object[])zustand[0]);
            m_Layer = (string)zustand[1];
            m_ColorIndex = (int)zustand[2];
            m_LineWeight = (LineWeight)zustand[3];
            m_XData = (ResultBuffer)zustand[4];
        }

        public override string ToString()
        {
            return string.Format("{0} {1}{2} Layer={3} Farbe={4} Linienstärke={5}{6}{7}", Handle, DxfName,
                BlockName != "" ? " " + BlockName : "", Layer, ColorIndex, LineWeight,
                IsHighlighted ? " hervorgehoben" : "", IsErased ? " gelöscht" : "");
        }
    }

    public abstract class SymbolTableRecord : DBObject
    {
        private string m_Name = "";

        public string Name
        {
            get { return m_Name; }
            set { SchreibenPruefen(); m_Name = value; }
        }

        internal override object[] Sichern()
        {
            return new object[] { base.Sichern(), m_Name };
        }

        internal override void Zuruecksetzen(object[] zustand)
        {
            base.Zuruecksetzen((object[])zustand[0]);
            m_Name = (string)zustand[1];
        }
    }

    public class LayerTableRecord : SymbolTableRecord
    {
        private Color m_Color = Color.FromRgb(255, 255, 255);
        private LineWeight m_LineWeight = LineWeight.ByLineWeightDefault;

        public Color Color
        {
            get { return m_Color; }
            set { SchreibenPruefen(); m_Color = value; }
        }

        public LineWeight LineWeight
        {
            get { return m_LineWeight; }
            set { SchreibenPruefen(); m_LineWeight = value; }
        }

        public override void Erase(bool erasing)
        {
            // Layer 0 gehört zu jeder Zeichnung
            if (erasing && Name == "0")
                throw new Autodesk.AutoCAD.Runtime.Exception("eDeleteEntity");
            base.Erase(erasing);
        }

        internal override object[] Sichern()
        {
            return new object[] { base.Sichern(), m_Color, m_LineWeight };
        }

        internal override void Zuruecksetzen(object[] zustand)
        {
            base.Zuruecksetzen((object[])zustand[0]);
            m_Color = (Color)zustand[1];
            m_LineWeight = (LineWeight)zustand[2];
        }

        public override string ToString()
        {
            return string.Format("Layer {0} Farbe={1} Linienstärke={2}{3}", Name, Color, LineWeight, IsErased ? " gelöscht" : "");
        }
    }

    /// <summary>
    /// Layertabelle: Aufzählung liefert die nicht gelöschten Layer
    /// </summary>
    public class LayerTable : DBObject, IEnumerable<ObjectId>
    {
        internal readonly List<LayerTableRecord> m_Layer = new List<LayerTableRecord>();

        public ObjectId Add(LayerTableRecord layer)
        {
            SchreibenPruefen();
            ObjectId id = m_Db.Hinzufuegen(layer);
            m_Layer.Add(layer);
            return id;
        }

        public bool Has(string name)
        {
            return m_Layer.Any(l => !l.IsErased && string.Equals(l.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public IEnumerator<ObjectId> GetEnumerator()
        {
            return m_Layer.Where(l => !l.IsErased).Select(l => l.ObjectId).ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public struct DBDictionaryEntry
    {
        public DBDictionaryEntry(string key, ObjectId value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; private set; }
        public ObjectId Value { get; private set; }

        public static implicit operator DictionaryEntry(DBDictionaryEntry eintrag)
        {
            return new DictionaryEntry(eintrag.Key, eintrag.Value);
        }
    }

    /// <summary>
    /// Wörterbuch (z.B. das Named Objects Dictionary einer Zeichnung)
    /// </summary>
    public class DBDictionary : DBObject, IEnumerable<DBDictionaryEntry>
    {
        private readonly List<DBDictionaryEntry> m_Eintraege = new List<DBDictionaryEntry>();

        public ObjectId GetAt(string key)
        {
            foreach (DBDictionaryEntry e in m_Eintraege)
                if (string.Equals(e.Key, key, StringComparison.OrdinalIgnoreCase))
                    return e.Value;
            throw new Autodesk.AutoCAD.Runtime.Exception("eKeyNotFound");
        }

        public bool Contains(string key)
        {
            return m_Eintraege.Any(e => string.Equals(e.Key, key, StringComparison.OrdinalIgnoreCase));
        }

        public ObjectId SetAt(string key, DBObject wert)
        {
            SchreibenPruefen();
            ObjectId id = wert.m_Db == null ? m_Db.Hinzufuegen(wert) : wert.ObjectId;
            m_Eintraege.RemoveAll(e => string.Equals(e.Key, key, StringComparison.OrdinalIgnoreCase));
            m_Eintraege.Add(new DBDictionaryEntry(key, id));
            return id;
        }

        public IEnumerator<DBDictionaryEntry> GetEnumerator() { return m_Eintraege.ToList().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>
    /// Eine Zeichnung im Speicher: Objekte nach Handle, Layertabelle (mit Layer 0), Named Objects Dictionary
    /// </summary>
    public class Database : IDisposable
    {
        private readonly Dictionary<long, DBObject> m_Objekte = new Dictionary<long, DBObject>();
        private long m_NaechsterHandle = 0x10;
        private readonly LayerTable m_LayerTable;
        private readonly DBDictionary m_NOD;

        public Database()
        {
            TransactionManager = new TransactionManager(this);
            m_LayerTable = new LayerTable();
            LayerTableId = Hinzufuegen(m_LayerTable);
            m_NOD = new DBDictionary();
            NamedObjectsDictionaryId = Hinzufuegen(m_NOD);
            m_LayerTable.Add(new LayerTableRecord { Name = "0" });
        }

        public TransactionManager TransactionManager { get; private set; }

        public ObjectId LayerTableId { get; private set; }

        public ObjectId NamedObjectsDictionaryId { get; private set; }

        /// <summary>
        /// Nimmt ein neues Objekt in die Zeichnung auf (Elemente legen ihren Layer an, wenn er fehlt)
        /// </summary>
        public ObjectId Hinzufuegen(DBObject obj)
        {
            // Objects join the drawing directly and get handles counting up from 0x10. The
            // addition is not recorded in the open transaction, so Abort leaves added objects in
            // place; AutoCAD undoes objects added in an aborted transaction.
            obj.m_Db = this;
            obj.m_Handle = m_NaechsterHandle++;
            m_Objekte[obj.m_Handle] = obj;
            Entity ent = obj as Entity;
            if (ent != null)
                LayerSicherstellen(ent.Layer);
            return obj.ObjectId;
        }

        internal void LayerSicherstellen(string name)
        {
            if (!string.IsNullOrEmpty(name) && !m_LayerTable.Has(name))
            {
                LayerTableRecord layer = new LayerTableRecord { Name = name };
                Hinzufuegen(layer);
                m_LayerTable.m_Layer.Add(layer);
            }
        }

        /// <summary>
        /// Alle Objekte der Zeichnung (auch gelöschte), nach Handle geordnet
        /// </summary>
        public IEnumerable<DBObject> Objekte { get { return m_Objekte.Values.OrderBy(o => o.m_Handle).ToList(); } }

        internal DBObject Objekt(ObjectId id, bool openErased)
        {
            DBObject obj;
            if (!ReferenceEquals(id.Database, this) || !m_Objekte.TryGetValue(id.HandleWert, out obj))
                throw new Autodesk.AutoCAD.Runtime.Exception("eUnknownHandle");
            if (obj.IsErased && !openErased)
                throw new Autodesk.AutoCAD.Runtime.Exception("eWasErased");
            return obj;
        }

        internal void Geaendert(DBObject obj)
        {
            TransactionManager.Geaendert(obj);
        }

        /// <summary>
        /// createIfNotFound and identifier are ignored here, so an unknown handle always throws. In
        /// AutoCAD, createIfNotFound true returns an id instead.
        /// </summary>
        public ObjectId GetObjectId(bool createIfNotFound, Handle objHandle, int identifier)
        {
            if (!m_Objekte.ContainsKey(objHandle.Value))
                throw new Autodesk.AutoCAD.Runtime.Exception("eUnknownHandle");
            return new ObjectId(this, objHandle.Value);
        }

        /// <summary>
        /// Lässt in der Liste nur die Objekte, auf die nichts verweist (Layer: kein nicht gelöschtes Element darauf, nicht Layer 0)
        /// </summary>
        public void Purge(ObjectIdCollection ids)
        {
            // Only layer records are checked here, and ids of any other kind stay in the list.
            // AutoCAD's Purge also removes other objects that are still referenced.
            foreach (ObjectId id in ids.ToList())
            {
                LayerTableRecord layer = Objekt(id, true) as LayerTableRecord;
                if (layer == null)
                    continue;
                bool benutzt = layer.Name == "0" || m_Objekte.Values.OfType<Entity>()
                    .Any(e => !e.IsErased && string.Equals(e.Layer, layer.Name, StringComparison.OrdinalIgnoreCase));
                if (benutzt)
                    ids.Remove(id);
            }
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Transaktion: Änderungen an Objekten werden beim Verwerfen (Abort oder Dispose ohne Commit) zurückgesetzt;
    /// eine innere Transaktion gibt ihre Änderungen beim Commit an die äußere weiter.
    /// </summary>
    public class Transaction : IDisposable
    {
        private readonly TransactionManager m_Tm;
        internal readonly Dictionary<DBObject, object[]> m_Gesichert = new Dictionary<DBObject, object[]>();
        private bool m_Beendet;

        internal Transaction(TransactionManager tm)
        {
            m_Tm = tm;
        }

        public DBObject GetObject(ObjectId id, OpenMode mode)
        {
            return GetObject(id, mode, false);
        }

        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased)
        {
            DBObject obj = m_Tm.m_Db.Objekt(id, openErased);
            // Here the mode stays on the object after the transaction ends, so the object can
            // still be changed later without its state being saved for a rollback. In AutoCAD,
            // objects opened through a transaction are closed when it ends.
            obj.m_Modus = mode;
            return obj;
        }

        internal void Sichern(DBObject obj)
        {
            if (!m_Gesichert.ContainsKey(obj))
                m_Gesichert[obj] = obj.Sichern();
        }

        public void Commit()
        {
            if (m_Beendet)
                return;
            m_Beendet = true;
            m_Tm.Beenden(this, true);
        }

        public void Abort()
        {
            if (m_Beendet)
                return;
            m_Beendet = true;
            m_Tm.Beenden(this, false);
        }

        public void Dispose()
        {
            Abort();
        }
    }

    public class TransactionManager
    {
        internal readonly Database m_Db;
        private readonly List<Transaction> m_Offen = new List<Transaction>();

        internal TransactionManager(Database db)
        {
            m_Db = db;
        }

        public Transaction StartTransaction()
        {
            Transaction t = new Transaction(this);
            m_Offen.Add(t);
            return t;
        }

        internal Transaction TopTransaction { get { return m_Offen.Count == 0 ? null : m_Offen[m_Offen.Count - 1]; } }

        public DBObject GetObject(ObjectId id, OpenMode mode)
        {
            return GetObject(id, mode, false);
        }

        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased)
        {
            if (TopTransaction == null)
                throw new Autodesk.AutoCAD.Runtime.Exception("eNoActiveTransactions");
            return TopTransaction.GetObject(id, mode, openErased);
        }

        internal void Geaendert(DBObject obj)
        {
            if (TopTransaction != null)
                TopTransaction.Sichern(obj);
        }

        internal void Beenden(Transaction t, bool festschreiben)
        {
            int stelle = m_Offen.IndexOf(t);
            if (stelle < 0)
                return;
            // innere, noch offene Transaktionen enden mit der äußeren
            for (int i = m_Offen.Count - 1; i > stelle; i--)
                m_Offen[i].Abort();
            m_Offen.Remove(t);
            if (festschreiben)
            {
                if (m_Offen.Count > 0)
                    foreach (var kvp in t.m_Gesichert)
                        if (!TopTransaction.m_Gesichert.ContainsKey(kvp.Key))
                            TopTransaction.m_Gesichert[kvp.Key] = kvp.Value;
            }
            else
            {
                foreach (var kvp in t.m_Gesichert)
                    kvp.Key.Zuruecksetzen(kvp.Value);
            }
        }
    }
}
