// Ersatz für DevExpress.Data: Hilfe zum Lesen gebundener Datenquellen (DataTable, DataView, Listen) für die
// Steuerelemente und Berichte des Ersatzes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;

namespace DevExpress.Data
{
    internal static class DatenListe
    {
        /// <summary>Die Zeilen einer Datenquelle (DataTable und DataSet über ihre DefaultView, sonst die Liste).</summary>
        public static IList<object> Zeilen(object quelle, string dataMember = null)
        {
            var ergebnis = new List<object>();
            if (quelle == null)
                return ergebnis;
            if (quelle is DataSet ds)
            {
                DataTable tabelle = null;
                string name = dataMember;
                if (!string.IsNullOrEmpty(name) && name.Contains("."))
                    name = name.Substring(0, name.IndexOf('.'));
                if (!string.IsNullOrEmpty(name) && ds.Tables.Contains(name))
                    tabelle = ds.Tables[name];
                else if (ds.Tables.Count > 0)
                    tabelle = ds.Tables[0];
                quelle = tabelle;
                if (quelle == null)
                    return ergebnis;
            }
            if (quelle is DataTable dt)
                quelle = dt.DefaultView;
            else if (quelle is IListSource ls && !(quelle is IList))
                quelle = ls.GetList();
            if (quelle is IEnumerable folge && !(quelle is string))
            {
                foreach (var zeile in folge)
                    ergebnis.Add(zeile);
            }
            else
            {
                ergebnis.Add(quelle);
            }
            return ergebnis;
        }

        /// <summary>Der Wert eines Felds einer Zeile (Spalte einer DataRow/DataRowView oder Eigenschaft); ohne Namen die Zeile selbst.</summary>
        public static object Feld(object zeile, string feld)
        {
            if (zeile == null)
                return null;
            if (string.IsNullOrEmpty(feld))
                return zeile is DataRowView leer ? leer.Row : zeile;
            if (zeile is DataRowView drv)
                return drv.Row.Table.Columns.Contains(feld) ? Wert(drv[feld]) : null;
            if (zeile is DataRow dr)
                return dr.Table.Columns.Contains(feld) ? Wert(dr[feld]) : null;
            var eigenschaft = TypeDescriptor.GetProperties(zeile).Find(feld, true);
            return eigenschaft != null ? eigenschaft.GetValue(zeile) : null;
        }

        private static object Wert(object wert) => wert == DBNull.Value ? null : wert;

        /// <summary>Die Feldnamen einer Datenquelle.</summary>
        public static IList<string> Felder(object quelle)
        {
            var namen = new List<string>();
            DataTable tabelle = quelle as DataTable ?? (quelle as DataView)?.Table ?? ((quelle as DataSet)?.Tables.Count > 0 ? ((DataSet)quelle).Tables[0] : null);
            if (tabelle != null)
            {
                foreach (DataColumn spalte in tabelle.Columns)
                    namen.Add(spalte.ColumnName);
                return namen;
            }
            var zeilen = Zeilen(quelle);
            if (zeilen.Count > 0)
                foreach (PropertyDescriptor eigenschaft in TypeDescriptor.GetProperties(zeilen[0]))
                    namen.Add(eigenschaft.Name);
            return namen;
        }
    }
}
